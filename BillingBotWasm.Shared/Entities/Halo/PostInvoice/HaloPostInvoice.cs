/*
 * Invoice payload with an optional id, client id, date and item lines. id has no attribute, so its
 * key follows the property name and any naming policy.
 */
using BillingBotWasm.Shared.Entities.Halo.PostAssetGroup;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.PostInvoice;

public class HaloPostInvoice
{
    public int? id { get; set; }

    [JsonPropertyName("client_id")]
    public int? client_id { get; set; }

    [JsonPropertyName("invoice_date")]
    public DateTime? invoice_date { get; set; }

    public List<HaloPostItem> lines { get; set; }
}
