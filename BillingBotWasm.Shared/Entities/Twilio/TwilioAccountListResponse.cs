/*
 * One page of a Twilio account listing: the accounts plus their paging positions and page URIs.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Twilio
{
    public class TwilioAccountListResponse
    {
        [JsonPropertyName("first_page_uri")]
        public string first_page_uri { get; set; }

        [JsonPropertyName("end")]
        public int? end { get; set; }

        /// <summary>
        /// Typed object, as next_page_uri below is too, so a string URI arrives as a JsonElement
        /// and a JSON null as null; read the value through the element's ValueKind.
        /// </summary>
        [JsonPropertyName("previous_page_uri")]
        public object previous_page_uri { get; set; }

        [JsonPropertyName("uri")]
        public string uri { get; set; }

        [JsonPropertyName("page_size")]
        public int? page_size { get; set; }

        [JsonPropertyName("start")]
        public int? start { get; set; }

        [JsonPropertyName("accounts")]
        public List<TwilioAccount> accounts { get; set; }

        [JsonPropertyName("next_page_uri")]
        public object next_page_uri { get; set; }

        [JsonPropertyName("page")]
        public int? page { get; set; }
    }
}
