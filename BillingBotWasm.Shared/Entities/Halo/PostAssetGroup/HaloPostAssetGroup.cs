/*
 * Two flat payload types for item groups. They have no JSON attributes, so key names come from the
 * property names unless the options set a naming policy. HaloInvoiceItemGroup repeats
 * HaloPostItem's group fields. All int and bool fields are non-nullable, so unset ones go out as 0
 * or false.
 */
namespace BillingBotWasm.Shared.Entities.Halo.PostAssetGroup;

public class HaloInvoiceItemGroup
{
    public int group_id { get; set; }
    public bool hideitems { get; set; }
    public bool includegrouppriceandqty { get; set; }
    public bool isgroupdesc { get; set; }
    public string item_shortdescription { get; set; }
    /// <summary>
    /// Typed object: when serialized, the runtime value decides the JSON, for example a double
    /// writes a number. When read by System.Text.Json, it comes back as a JsonElement.
    /// </summary>
    public object net_amount { get; set; }
    public object tax_amount { get; set; }
    public int tax_code { get; set; }
    public int tax_rate { get; set; }
}

public class HaloPostAssetGroup
{
    public string name { get; set; }
    public bool showasitem { get; set; }
    public int sequence { get; set; }
    public string nominalcode { get; set; }
    public string nominalcode_name { get; set; }
    public string nominalcodepurchase { get; set; }
    public string nominalcode_name_purchase { get; set; }
    public int tax_id { get; set; }
    public string tax_name { get; set; }
    public int tax_id_purchase { get; set; }
    public string tax_name_purchase { get; set; }
    public string itemcode_id { get; set; }
    public string itemcode_name { get; set; }
    public int qbo_item_type { get; set; }
    public int access_control_level { get; set; }
    public bool items_in_group_no_consign { get; set; }
    public string memo { get; set; }
}
