/*
 * Wraps one page of Twilio usage records with paging data: page index and size, start and end
 * positions, a total, and URIs for the first, previous, next and last pages. The paging numbers
 * are nullable ints, so an absent or null value stays null rather than becoming zero.
 */
using BillingBotWasm.Shared.Entities.Twilio;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Twilio
{
    public class PaginatedUsageRecordResponse
    {
        [JsonPropertyName("end")]
        public int? end { get; set; }

        [JsonPropertyName("first_page_uri")]
        public string first_page_uri { get; set; }

        [JsonPropertyName("last_page_uri")]
        public string last_page_uri { get; set; }

        [JsonPropertyName("next_page_uri")]
        public string next_page_uri { get; set; }

        [JsonPropertyName("num_pages")]
        public int? num_pages { get; set; }

        [JsonPropertyName("page")]
        public int? page { get; set; }

        [JsonPropertyName("page_size")]
        public int? page_size { get; set; }

        [JsonPropertyName("previous_page_uri")]
        public string previous_page_uri { get; set; }

        [JsonPropertyName("start")]
        public int? start { get; set; }

        [JsonPropertyName("total")]
        public int? total { get; set; }

        [JsonPropertyName("uri")]
        public string uri { get; set; }

        /// <summary>
        /// Each element is read as a UsageRecord; a null or missing key leaves the list null.
        /// </summary>
        [JsonPropertyName("usage_records")]
        public List<UsageRecord> usage_records { get; set; }
    }
}
