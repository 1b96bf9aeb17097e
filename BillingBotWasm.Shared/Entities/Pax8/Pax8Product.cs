/*
 * One catalog product bound by exact camelCase keys. vendorSku and altVendorSku are typed object,
 * so System.Text.Json fills them with a JsonElement for any non-null value.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8Product
{
    [JsonPropertyName("id")]
    public string id { get; set; }

    [JsonPropertyName("name")]
    public string name { get; set; }

    [JsonPropertyName("vendorName")]
    public string vendorName { get; set; }

    [JsonPropertyName("shortDescription")]
    public string shortDescription { get; set; }

    [JsonPropertyName("sku")]
    public string sku { get; set; }

    [JsonPropertyName("vendorSku")]
    public object vendorSku { get; set; }

    [JsonPropertyName("altVendorSku")]
    public object altVendorSku { get; set; }
}
