/*
 * Describes one invoice line to send, with its fields grouped in regions by where their values
 * come from. Every JsonPropertyName matches its property name. Value fields are non-nullable, so
 * an unset number goes out as 0 and an unset bool as false. Unset strings and lists go out as null
 * unless the serializer options skip nulls.
 */
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities.Halo.PostAssetGroup;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.PostInvoice;

public class HaloPostItem
{
    #region Paddle
    /// <summary>
    /// int here, so a fractional pro-rata quantity has to be rounded before it is stored. The
    /// recurring invoice line type keeps the same field as a double.
    /// </summary>
    [JsonPropertyName("prorata_quantity")]
    public int prorata_quantity { get; set; }

    [JsonPropertyName("unit_price")]
    public double unit_price { get; set; }

    [JsonPropertyName("total_price")]
    public double total_price { get; set; }

    [JsonPropertyName("item_shortdescription")]
    public string item_shortdescription { get; set; }
    #endregion

    #region VAT Vendor
    [JsonPropertyName("item_tax_code")]
    public int item_tax_code { get; set; }

    /// <summary>
    /// tax_code is a string and item_tax_code an int, so a code cannot be copied between them
    /// without conversion.
    /// </summary>
    [JsonPropertyName("tax_code")]
    public string tax_code { get; set; }

    [JsonPropertyName("item_code")]
    public string item_code { get; set; }

    [JsonPropertyName("total_net_total")]
    public double total_net_total { get; set; }

    [JsonPropertyName("nominal_code")]
    public string nominal_code { get; set; }
    #endregion

    #region Descrição item
    [JsonPropertyName("item_longdescription")]
    public string item_longdescription { get; set; }
    #endregion

    #region Ingram Micro
    [JsonPropertyName("net_amount")]
    public double net_amount { get; set; }

    [JsonPropertyName("unit_cost")]
    public double unit_cost { get; set; }

    [JsonPropertyName("qty_order")]
    public double qty_order { get; set; }
    #endregion

    #region HaloProcessedLine
    [JsonPropertyName("group_id")]
    public int group_id { get; set; }

    [JsonPropertyName("hideitems")]
    public bool hideitems { get; set; }

    [JsonPropertyName("includegrouppriceandqty")]
    public bool includegrouppriceandqty { get; set; }

    [JsonPropertyName("isgroupdesc")]
    public bool isgroupdesc { get; set; }

    /// <summary>
    /// List&lt;object&gt;: each element is serialized by its runtime type, so any object placed
    /// here is written out with its own public properties.
    /// </summary>
    [JsonPropertyName("prorata_data")]
    public List<object> prorata_data { get; set; }

    [JsonPropertyName("quantity_users")]
    public List<object> quantity_users { get; set; }

    [JsonPropertyName("quantity_assets")]
    public List<object> quantity_assets { get; set; }

    [JsonPropertyName("quantity_licences")]
    public List<object> quantity_licences { get; set; }

    [JsonPropertyName("quantity_subscriptions")]
    public List<object> quantity_subscriptions { get; set; }
    #endregion
}
