/*
 * Deserializes one tax-code record whose keys carry Xero, KashFlow and QuickBooks Online details
 * alongside the generic id, name, code and rate value. All members are nullable, so an absent key
 * yields null rather than 0 or false.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class HaloTaxCode
    {
        [JsonPropertyName("id")]
        public int? id { get; set; }

        [JsonPropertyName("name")]
        public string? name { get; set; }

        [JsonPropertyName("code")]
        public string? code { get; set; }

        /// <summary>
        /// Read from a JSON number into a double, so 20 arrives as 20.0, and null stays distinct
        /// from a zero rate.
        /// </summary>
        [JsonPropertyName("value")]
        public double? value { get; set; }

        [JsonPropertyName("xero_tenant_id")]
        public string? xero_tenant_id { get; set; }

        [JsonPropertyName("xero_tenant_name")]
        public string? xero_tenant_name { get; set; }

        [JsonPropertyName("third_party_desc")]
        public string? third_party_desc { get; set; }

        [JsonPropertyName("is_composite")]
        public bool? is_composite { get; set; }

        [JsonPropertyName("kashflow_tenant_id")]
        public int? kashflow_tenant_id { get; set; }

        [JsonPropertyName("kashflow_tenant_name")]
        public string? kashflow_tenant_name { get; set; }

        [JsonPropertyName("qbocode")]
        public string? qbocode { get; set; }

        [JsonPropertyName("qbocode_name")]
        public string? qbocode_name { get; set; }

        /// <summary>
        /// A nested object with its own value and label strings, parsed through Qbotaxcode.
        /// </summary>
        [JsonPropertyName("qbotaxcode")]
        public Qbotaxcode? qbotaxcode { get; set; }

        [JsonPropertyName("qbo_company_name")]
        public string? qbo_company_name { get; set; }
    }
}
