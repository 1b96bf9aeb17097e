/*
 * One Twilio account entry from an account list, with its status, names, sids, timestamps and a
 * nested set of subresource URIs. Dates are kept as raw strings, so no date parsing happens during
 * deserialization, and JsonPropertyName pins each key.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Twilio
{
    public class TwilioAccount
    {
        [JsonPropertyName("status")]
        public string status { get; set; }

        [JsonPropertyName("date_updated")]
        public string date_updated { get; set; }

        [JsonPropertyName("auth_token")]
        public string auth_token { get; set; }

        [JsonPropertyName("friendly_name")]
        public string friendly_name { get; set; }

        [JsonPropertyName("owner_account_sid")]
        public string owner_account_sid { get; set; }

        [JsonPropertyName("uri")]
        public string uri { get; set; }

        [JsonPropertyName("sid")]
        public string sid { get; set; }

        [JsonPropertyName("date_created")]
        public string date_created { get; set; }

        [JsonPropertyName("type")]
        public string type { get; set; }

        /// <summary>
        /// Read as an AccountSubresourceUris; left null when the key is absent.
        /// </summary>
        [JsonPropertyName("subresource_uris")]
        public AccountSubresourceUris subresource_uris { get; set; }
    }
}
