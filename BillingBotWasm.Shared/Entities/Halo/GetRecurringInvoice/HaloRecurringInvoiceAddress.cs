/*
 * Holds the address nested in a recurring invoice: an optional id, four address lines and a
 * postcode, each bound to its exact JSON key, with absent keys left null.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;

public class HaloRecurringInvoiceAddress
{
    [JsonPropertyName("id")]
    public int? id { get; set; }

    [JsonPropertyName("line1")]
    public string line1 { get; set; }

    [JsonPropertyName("line2")]
    public string line2 { get; set; }

    [JsonPropertyName("line3")]
    public string line3 { get; set; }

    [JsonPropertyName("line4")]
    public string line4 { get; set; }

    [JsonPropertyName("postcode")]
    public string postcode { get; set; }
}
