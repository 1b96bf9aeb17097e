/*
 * Represents one asset group in list form, using non-nullable ints and bools and no
 * JsonPropertyName attributes. Key matching therefore depends on the serializer options in use,
 * and a missing numeric or flag key reads as 0 or false.
 */
namespace BillingBotWasm.Shared.Entities.Halo.GetAssetGroup
{
    public class HaloAssetGroup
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
        public string tcsnote { get; set; }
        public int qbo_item_type { get; set; }
    }
}
