/*
 * Models a Paddle subscription list response for System.Text.Json: a list of subscription records
 * plus meta. Each record nests billing details with payment terms, along with its current period,
 * cycle, items and management URLs. Properties have no attributes, so each binds to the JSON key
 * that matches its own name, and timestamps stay strings with no parsing.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Paddle
{
    public class PaddleSubscriptionDataResponse
    {
        public List<DataPaddle> data { get; set; }
        public MetaPaddle meta { get; set; }
    }

    public class DataPaddle
    {
        public string id { get; set; }
        public string status { get; set; }
        public string customer_id { get; set; }
        public string address_id { get; set; }
        /// <summary>
        /// Plain object fields such as this one receive a JsonElement, or null for a JSON null, so
        /// inspect their ValueKind before reading any contents.
        /// </summary>
        public object business_id { get; set; }
        public string currency_code { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string started_at { get; set; }
        public string first_billed_at { get; set; }
        public string next_billed_at { get; set; }
        public object paused_at { get; set; }
        public object canceled_at { get; set; }
        public string collection_mode { get; set; }
        public BillingDetails billing_details { get; set; }
        public CurrentBillingPeriod current_billing_period { get; set; }
        public object import_meta { get; set; }
        public BillingCycle billing_cycle { get; set; }
        public object scheduled_change { get; set; }
        public List<Item> items { get; set; }
        public object custom_data { get; set; }
        public ManagementUrls management_urls { get; set; }
        public object discount { get; set; }
    }

    public class BillingDetails
    {
        public bool enable_checkout { get; set; }
        public string purchase_order_number { get; set; }
        public object additional_information { get; set; }
        public PaymentTerms payment_terms { get; set; }
    }

    public class PaymentTerms
    {
        /// <summary>
        /// Non-nullable int: a missing key leaves zero, and a JSON null makes deserialization
        /// throw.
        /// </summary>
        public int frequency { get; set; }
        public string interval { get; set; }
    }
}
