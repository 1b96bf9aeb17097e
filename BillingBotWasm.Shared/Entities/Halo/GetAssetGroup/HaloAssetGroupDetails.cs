/*
 * Holds the full record of one asset group: the list fields plus sales and purchase nominal codes,
 * tax and item-code settings, access level and a per-tenant array of account mappings. No
 * attributes map the keys, so binding follows the serializer's naming options, and non-nullable
 * ints and bools default to 0 or false when absent.
 */
namespace BillingBotWasm.Shared.Entities.Halo.GetAssetGroup
{
    public class HaloAssetGroupDetails
    {
        public string guid { get; set; }
        public int id { get; set; }
        public string name { get; set; }
        public string memo { get; set; }
        public bool connector { get; set; }
        public bool showasitem { get; set; }
        public bool showasequip { get; set; }
        public bool showwarningifonrequest { get; set; }
        public bool moveassetonrequest { get; set; }
        public int defaultsite { get; set; }
        public bool items_in_group_no_consign { get; set; }
        public int sequence { get; set; }
        public bool isfixedasset { get; set; }
        public string nominalcode { get; set; }
        public string nominalcode_name { get; set; }
        public string nominalcodepurchase { get; set; }
        public string nominalcode_name_purchase { get; set; }
        public string tcsnote { get; set; }
        /// <summary>
        /// An array of per-tenant mappings; when its key is absent it stays null rather than an
        /// empty array.
        /// </summary>
        public HaloAssetGroup_accounts_mappings[] haloAssetGroup_accounts_mappings { get; set; }
        public int tax_id { get; set; }
        public string tax_name { get; set; }
        public int tax_id_purchase { get; set; }
        public string tax_name_purchase { get; set; }
        public string itemcode_id { get; set; }
        public string itemcode_name { get; set; }
        /// <summary>
        /// Nothing in this class requires the mappings array to be filled when this flag is true.
        /// </summary>
        public bool multipleaccountstenants { get; set; }
        public int qbo_item_type { get; set; }
        public int access_control_level { get; set; }

    }
    public class HaloAssetGroup_accounts_mappings
    {
        public int id { get; set; }
        public int gid { get; set; }
        public string tenantid { get; set; }
        public string tenant_name { get; set; }
        public string nominalcode { get; set; }
        public string nominalcode_name { get; set; }
        public string nominalcode_purchase { get; set; }
        public string nominalcode_name_purchase { get; set; }
        public string itemcode { get; set; }
        public string itemcode_name { get; set; }
        public string taxcode { get; set; }
        public string tax_name { get; set; }
        /// <summary>
        /// The purchase tax code is numeric here, while taxcode for sales is a string.
        /// </summary>
        public int taxcode_purchase { get; set; }
        public string tax_name_purchase { get; set; }
    }
}
