/*
 * One Twilio usage record: its account, category and description, the counted and billed
 * quantities with their units, the start and end of the period, and nested subresource URIs.
 * Quantities and prices are kept as strings, so turning them into numbers is up to the caller.
 */
using System;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Twilio
{
    public class UsageRecord
    {
        [JsonPropertyName("account_sid")]
        public string account_sid { get; set; }

        [JsonPropertyName("api_version")]
        public string api_version { get; set; }

        /// <summary>
        /// The only timestamp typed as DateTime, while start_date and end_date stay strings, so a
        /// malformed as_of value fails deserialization and malformed period dates do not.
        /// </summary>
        [JsonPropertyName("as_of")]
        public DateTime? as_of { get; set; }

        [JsonPropertyName("category")]
        public string category { get; set; }

        [JsonPropertyName("count")]
        public string count { get; set; }

        [JsonPropertyName("count_unit")]
        public string count_unit { get; set; }

        [JsonPropertyName("description")]
        public string description { get; set; }

        [JsonPropertyName("end_date")]
        public string end_date { get; set; }

        [JsonPropertyName("price")]
        public string price { get; set; }

        [JsonPropertyName("price_unit")]
        public string price_unit { get; set; }

        [JsonPropertyName("start_date")]
        public string start_date { get; set; }

        [JsonPropertyName("subresource_uris")]
        public SubresourceUris subresource_uris { get; set; }

        [JsonPropertyName("uri")]
        public string uri { get; set; }

        [JsonPropertyName("usage")]
        public string usage { get; set; }

        [JsonPropertyName("usage_unit")]
        public string usage_unit { get; set; }
    }
}
