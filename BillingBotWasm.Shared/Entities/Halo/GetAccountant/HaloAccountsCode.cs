/*
 * Maps one account-code lookup row from JSON. Each JsonPropertyName pins the exact lowercase key,
 * and every member is nullable, so a key missing from the payload leaves that property null.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class HaloAccountsCode
    {
        [JsonPropertyName("lookupid")]
        public int? lookupid { get; set; }

        [JsonPropertyName("id")]
        public int? id { get; set; }

        [JsonPropertyName("name")]
        public string? name { get; set; }

        [JsonPropertyName("value2")]
        public string? value2 { get; set; }

        [JsonPropertyName("value4")]
        public string? value4 { get; set; }

        [JsonPropertyName("value3")]
        public string? value3 { get; set; }

    }
}
