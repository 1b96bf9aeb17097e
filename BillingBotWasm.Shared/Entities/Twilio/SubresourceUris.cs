/*
 * Holds the URI strings nested in a usage record, one for each time window from today and
 * yesterday through daily, monthly, yearly and all time. Each property binds to its JSON key
 * through JsonPropertyName.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Twilio
{
    public class SubresourceUris
    {
        [JsonPropertyName("all_time")]
        public string all_time { get; set; }

        [JsonPropertyName("daily")]
        public string daily { get; set; }

        [JsonPropertyName("last_month")]
        public string last_month { get; set; }

        [JsonPropertyName("monthly")]
        public string monthly { get; set; }

        [JsonPropertyName("this_month")]
        public string this_month { get; set; }

        [JsonPropertyName("today")]
        public string today { get; set; }

        [JsonPropertyName("yearly")]
        public string yearly { get; set; }

        [JsonPropertyName("yesterday")]
        public string yesterday { get; set; }
    }
}
