/*
 * Models the body of a Paddle customer-created webhook: an envelope with event and notification
 * ids, event type and time wraps the customer record in data. Attributes pin every JSON key, so
 * the C# names can change without altering binding.
 */
using System;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Paddle
{
    /// <summary>
    /// Has no properties, so any keys inside custom_data are read past and dropped under default
    /// serializer options.
    /// </summary>
    public class PaddleNewCustomerCustomData
    {
    }

    public class PaddleNewCustomerData
    {
        [JsonPropertyName("id")]
        public string? id { get; set; }

        [JsonPropertyName("name")]
        public string? name { get; set; }

        [JsonPropertyName("email")]
        public string? email { get; set; }

        [JsonPropertyName("locale")]
        public string locale { get; set; }

        [JsonPropertyName("status")]
        public string status { get; set; }

        [JsonPropertyName("custom_data")]
        public PaddleNewCustomerCustomData custom_data { get; set; }

        /// <summary>
        /// Nullable DateTime: a JSON null yields null, an ISO 8601 string is parsed, and a
        /// malformed string makes deserialization throw.
        /// </summary>
        [JsonPropertyName("created_at")]
        public DateTime? created_at { get; set; }

        [JsonPropertyName("updated_at")]
        public DateTime? updated_at { get; set; }

        [JsonPropertyName("marketing_consent")]
        public bool? marketing_consent { get; set; }
    }

    public class PaddleNewCustomerNotification
    {
        [JsonPropertyName("event_id")]
        public string? event_id { get; set; }

        [JsonPropertyName("event_type")]
        public string? event_type { get; set; }

        [JsonPropertyName("occurred_at")]
        public DateTime? occurred_at { get; set; }

        [JsonPropertyName("notification_id")]
        public string? notification_id { get; set; }

        [JsonPropertyName("data")]
        public PaddleNewCustomerData? data { get; set; }
    }
}
