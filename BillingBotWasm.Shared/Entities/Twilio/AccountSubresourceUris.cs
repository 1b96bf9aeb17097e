/*
 * Holds the subresource URI strings nested in a Twilio account record, with one property for each
 * related resource such as calls, messages, usage and balance. Each JSON key is bound through
 * JsonPropertyName and every value is kept as a plain string, so building a full request URL from
 * it is up to the caller.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Twilio
{
    /// <summary>
    /// Only the listed keys bind: any other key in the subresource object is ignored by default,
    /// and a missing one leaves its property null.
    /// </summary>
    public class AccountSubresourceUris
    {
        [JsonPropertyName("addresses")]
        public string addresses { get; set; }

        [JsonPropertyName("conferences")]
        public string conferences { get; set; }

        [JsonPropertyName("signing_keys")]
        public string signing_keys { get; set; }

        [JsonPropertyName("transcriptions")]
        public string transcriptions { get; set; }

        [JsonPropertyName("connect_apps")]
        public string connect_apps { get; set; }

        [JsonPropertyName("sip")]
        public string sip { get; set; }

        [JsonPropertyName("authorized_connect_apps")]
        public string authorized_connect_apps { get; set; }

        [JsonPropertyName("usage")]
        public string usage { get; set; }

        [JsonPropertyName("keys")]
        public string keys { get; set; }

        [JsonPropertyName("applications")]
        public string applications { get; set; }

        [JsonPropertyName("recordings")]
        public string recordings { get; set; }

        [JsonPropertyName("short_codes")]
        public string short_codes { get; set; }

        [JsonPropertyName("calls")]
        public string calls { get; set; }

        [JsonPropertyName("notifications")]
        public string notifications { get; set; }

        [JsonPropertyName("incoming_phone_numbers")]
        public string incoming_phone_numbers { get; set; }

        [JsonPropertyName("queues")]
        public string queues { get; set; }

        [JsonPropertyName("messages")]
        public string messages { get; set; }

        [JsonPropertyName("outgoing_caller_ids")]
        public string outgoing_caller_ids { get; set; }

        [JsonPropertyName("available_phone_numbers")]
        public string available_phone_numbers { get; set; }

        /// <summary>
        /// Typed string like the rest, so a JSON value of any other kind at this key makes
        /// deserialization throw.
        /// </summary>
        [JsonPropertyName("balance")]
        public string balance { get; set; }
    }
}
