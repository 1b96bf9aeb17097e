/*
 * Describes a paged list of clients from the Halo API. HaloCustomerResponse carries paging counts
 * and a list of HaloCustomer entries, each with its own custom fields, and explicit
 * JsonPropertyName keys bind them all.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace BillingBotWasm.Shared.Entities.Halo.GetCustomers
{
    public class HaloCustomer
    {
        [JsonPropertyName("id")]
        public int id { get; set; }
        [JsonPropertyName("name")]
        public string name { get; set; }
        [JsonPropertyName("colour")]
        public string colour { get; set; }
        [JsonPropertyName("inactive")]
        public bool inactive { get; set; }
        [JsonPropertyName("toplevel_id")]
        public int toplevel_id { get; set; }
        [JsonPropertyName("toplevel_name")]
        public string toplevel_name { get; set; }
        [JsonPropertyName("customfields")]
        public List<HaloCustomerCustomField> customfields { get; set; }
        /// <summary>
        /// The only member without a JsonPropertyName attribute, so it is read from a key named
        /// Assigned if one is present and otherwise stays false until code sets it.
        /// </summary>
        public bool Assigned { get; set; }
    }

    public class HaloCustomerCustomField
    {
        [JsonPropertyName("id")]
        public int id { get; set; }
        [JsonPropertyName("name")]
        public string name { get; set; }
        [JsonPropertyName("label")]
        public string label { get; set; }
        [JsonPropertyName("type")]
        public int type { get; set; }
        /// <summary>
        /// Typed as object, so System.Text.Json fills it with a JsonElement, or with null for a
        /// JSON null. Callers must inspect ValueKind before reading a string or number from it.
        /// </summary>
        [JsonPropertyName("value")]
        public object? value { get; set; }
        [JsonPropertyName("display")]
        public string display { get; set; }
        [JsonPropertyName("characterlimit")]
        public int characterlimit { get; set; }
        [JsonPropertyName("characterlimittype")]
        public int characterlimittype { get; set; }
        [JsonPropertyName("inputtype")]
        public int inputtype { get; set; }
    }

    public class HaloCustomerResponse
    {
        [JsonPropertyName("page_no")]
        public int page_no { get; set; }
        [JsonPropertyName("page_size")]
        public int page_size { get; set; }
        [JsonPropertyName("record_count")]
        public int record_count { get; set; }
        [JsonPropertyName("clients")]
        public List<HaloCustomer> Clients { get; set; }
    }

}
