/*
 * Maps a Paddle subscription webhook body onto nested classes: the envelope wraps one subscription
 * record, and that record holds a billing cycle, the current billing period and a list of items.
 * Each item points at a price, which has a unit price and its own optional billing cycle. Every
 * property carries an explicit JsonPropertyName, so binding follows those strings rather than the
 * C# names. Values with no fixed type here are typed object, and timestamps are nullable DateTime
 * so that a JSON null does not fail.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Paddle
{
    public class PaddleSubscriptionData
    {
        [JsonPropertyName("id")]
        public string id { get; set; }

        /// <summary>
        /// A missing items key leaves this null, not empty, so any loop over items needs a null
        /// check first.
        /// </summary>
        [JsonPropertyName("items")]
        public List<PaddleSubscriptionItem> items { get; set; }

        [JsonPropertyName("status")]
        public string status { get; set; }

        /// <summary>
        /// Object-typed fields such as this one receive a JsonElement, so reading a value means
        /// checking its ValueKind and calling the matching getter.
        /// </summary>
        [JsonPropertyName("paused_at")]
        public object? paused_at { get; set; }

        [JsonPropertyName("address_id")]
        public string address_id { get; set; }

        /// <summary>
        /// Nullable DateTime: a JSON null gives null, an ISO 8601 string is parsed, and a string in
        /// any other form makes deserialization throw.
        /// </summary>
        [JsonPropertyName("created_at")]
        public DateTime? created_at { get; set; }

        [JsonPropertyName("started_at")]
        public DateTime? started_at { get; set; }

        [JsonPropertyName("updated_at")]
        public DateTime? updated_at { get; set; }

        [JsonPropertyName("business_id")]
        public string? business_id { get; set; }

        [JsonPropertyName("canceled_at")]
        public object? canceled_at { get; set; }

        [JsonPropertyName("discount")]
        public object? discount { get; set; }

        [JsonPropertyName("custom_data")]
        public object? custom_data { get; set; }

        [JsonPropertyName("customer_id")]
        public string customer_id { get; set; }

        /// <summary>
        /// Uses the same PaddleSubscriptionBillingCycle type as each item's price, so the
        /// subscription-level and price-level cycles deserialize the same way.
        /// </summary>
        [JsonPropertyName("billing_cycle")]
        public PaddleSubscriptionBillingCycle billing_cycle { get; set; }

        [JsonPropertyName("currency_code")]
        public string currency_code { get; set; }

        [JsonPropertyName("next_billed_at")]
        public DateTime? next_billed_at { get; set; }

        [JsonPropertyName("billing_details")]
        public object? billing_details { get; set; }

        [JsonPropertyName("collection_mode")]
        public string collection_mode { get; set; }

        [JsonPropertyName("first_billed_at")]
        public DateTime? first_billed_at { get; set; }

        [JsonPropertyName("scheduled_change")]
        public object? scheduled_change { get; set; }

        [JsonPropertyName("current_billing_period")]
        public PaddleSubscriptionCurrentBillingPeriod current_billing_period { get; set; }

        [JsonPropertyName("import_meta")]
        public object? import_meta { get; set; }
    }

    public class PaddleSubscriptionBillingCycle
    {
        [JsonPropertyName("interval")]
        public string interval { get; set; }

        /// <summary>
        /// Nullable int: a JSON null or a missing key leaves null, while a quoted number fails
        /// unless the serializer options allow reading numbers from strings.
        /// </summary>
        [JsonPropertyName("frequency")]
        public int? frequency { get; set; }
    }

    public class PaddleSubscriptionCurrentBillingPeriod
    {
        [JsonPropertyName("ends_at")]
        public DateTime? ends_at { get; set; }

        [JsonPropertyName("starts_at")]
        public DateTime? starts_at { get; set; }
    }

    public class PaddleSubscriptionItem
    {
        [JsonPropertyName("price")]
        public PaddleSubscriptionPrice price { get; set; }

        [JsonPropertyName("status")]
        public string status { get; set; }

        /// <summary>
        /// Nullable, so an absent quantity stays null and can be told apart from an explicit zero.
        /// </summary>
        [JsonPropertyName("quantity")]
        public int? quantity { get; set; }

        [JsonPropertyName("recurring")]
        public bool? recurring { get; set; }

        [JsonPropertyName("created_at")]
        public DateTime? created_at { get; set; }

        [JsonPropertyName("updated_at")]
        public DateTime? updated_at { get; set; }

        [JsonPropertyName("trial_dates")]
        public object? trial_dates { get; set; }

        [JsonPropertyName("next_billed_at")]
        public DateTime? next_billed_at { get; set; }

        [JsonPropertyName("previously_billed_at")]
        public DateTime? previously_billed_at { get; set; }
    }

    public class PaddleSubscriptionPrice
    {
        [JsonPropertyName("id")]
        public string id { get; set; }

        [JsonPropertyName("tax_mode")]
        public string tax_mode { get; set; }

        [JsonPropertyName("product_id")]
        public string product_id { get; set; }

        [JsonPropertyName("unit_price")]
        public PaddleSubscriptionUnitPrice unit_price { get; set; }

        [JsonPropertyName("description")]
        public string description { get; set; }

        [JsonPropertyName("trial_period")]
        public object? trial_period { get; set; }

        [JsonPropertyName("billing_cycle")]
        public PaddleSubscriptionBillingCycle? billing_cycle { get; set; }
    }

    public class PaddleSubscriptionNotification
    {
        [JsonPropertyName("event_id")]
        public string? event_id { get; set; }

        [JsonPropertyName("event_type")]
        public string? event_type { get; set; }

        [JsonPropertyName("occurred_at")]
        public DateTime? occurred_at { get; set; }

        [JsonPropertyName("notification_id")]
        public string? notification_id { get; set; }

        /// <summary>
        /// Unlike the envelope fields above, this one has no nullable annotation, yet a missing
        /// data key still leaves it null at runtime.
        /// </summary>
        [JsonPropertyName("data")]
        public PaddleSubscriptionData data { get; set; }
    }

    public class PaddleSubscriptionUnitPrice
    {
        /// <summary>
        /// The amount is kept as text: a JSON string binds as is, a bare JSON number here fails to
        /// bind, and turning the amount into a number is left to the caller.
        /// </summary>
        [JsonPropertyName("amount")]
        public string amount { get; set; }

        [JsonPropertyName("currency_code")]
        public string currency_code { get; set; }
    }
}
