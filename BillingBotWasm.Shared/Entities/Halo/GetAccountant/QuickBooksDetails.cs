/*
 * Binds the settings object of one QuickBooks Online connection: company and authorization state,
 * default tax codes, item groups, default accounts, sync options and receive_* switches. Each
 * member has a JsonPropertyName that fixes its snake_case key, and nearly all are nullable, so
 * missing keys stay null.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class QuickBooksDetails
    {
        [JsonPropertyName("id")]
        public int? id { get; set; }

        [JsonPropertyName("name")]
        public string? name { get; set; }

        [JsonPropertyName("country")]
        public string? country { get; set; }

        [JsonPropertyName("company_id")]
        public string? company_id { get; set; }

        [JsonPropertyName("company_name")]
        public string? company_name { get; set; }

        /// <summary>
        /// System.Text.Json accepts ISO 8601 text here, and a date in any other format makes
        /// deserialization throw.
        /// </summary>
        [JsonPropertyName("token_expiry")]
        public DateTime? token_expiry { get; set; }

        /// <summary>
        /// Null means the key was absent, which is distinct from an explicit false.
        /// </summary>
        [JsonPropertyName("authorized")]
        public bool? authorized { get; set; }

        [JsonPropertyName("redirect_uri")]
        public string? redirect_uri { get; set; }

        [JsonPropertyName("new_method")]
        public bool? new_method { get; set; }

        [JsonPropertyName("automatic_sales_tax")]
        public bool? automatic_sales_tax { get; set; }

        [JsonPropertyName("online_payments")]
        public bool? online_payments { get; set; }

        [JsonPropertyName("api_url")]
        public string? api_url { get; set; }

        [JsonPropertyName("client_id")]
        public string? client_id { get; set; }

        /// <summary>
        /// Default tax codes come as id and name pairs, and nothing here checks that the two halves
        /// of a pair refer to the same record.
        /// </summary>
        [JsonPropertyName("default_tax_code_id")]
        public int? default_tax_code_id { get; set; }

        [JsonPropertyName("default_tax_code_name")]
        public string? default_tax_code_name { get; set; }

        [JsonPropertyName("zero_tax_rate_id")]
        public int? zero_tax_rate_id { get; set; }

        [JsonPropertyName("zero_tax_rate_name")]
        public string? zero_tax_rate_name { get; set; }

        /// <summary>
        /// These int? settings are kept as the numbers that arrive, and this class does not
        /// interpret what each one selects.
        /// </summary>
        [JsonPropertyName("client_top_level")]
        public int? client_top_level { get; set; }

        [JsonPropertyName("client_name_field")]
        public int? client_name_field { get; set; }

        [JsonPropertyName("inventory_item_group")]
        public int? inventory_item_group { get; set; }

        [JsonPropertyName("non_inventory_item_group")]
        public int? non_inventory_item_group { get; set; }

        [JsonPropertyName("service_item_group")]
        public int? service_item_group { get; set; }

        [JsonPropertyName("enable_sync")]
        public bool? enable_sync { get; set; }

        /// <summary>
        /// A single string that sits alongside sync_entities_list, a list of value–label objects;
        /// both are bound independently, and nothing here keeps them consistent.
        /// </summary>
        [JsonPropertyName("sync_entities")]
        public string? sync_entities { get; set; }

        /// <summary>
        /// A missing key leaves this list null because it has no initializer, and a present array
        /// becomes a new List, even when it is empty.
        /// </summary>
        [JsonPropertyName("sync_entities_list")]
        public List<SyncEntitiesList> sync_entities_list { get; set; }

        [JsonPropertyName("show_message")]
        public bool? show_message { get; set; }

        [JsonPropertyName("deactivate_customers")]
        public bool? deactivate_customers { get; set; }

        /// <summary>
        /// Item and status settings arrive as bare integers and are passed along without
        /// interpretation.
        /// </summary>
        [JsonPropertyName("default_invoice_item")]
        public int? default_invoice_item { get; set; }

        [JsonPropertyName("default_order_item")]
        public int? default_order_item { get; set; }

        [JsonPropertyName("invoice_email_status")]
        public int? invoice_email_status { get; set; }

        [JsonPropertyName("supplier_top_level")]
        public int? supplier_top_level { get; set; }

        [JsonPropertyName("supplier_name_field")]
        public int? supplier_name_field { get; set; }

        /// <summary>
        /// The default order, sales, expense and asset accounts each come as an id plus a display
        /// name.
        /// </summary>
        [JsonPropertyName("default_order_account_id")]
        public int? default_order_account_id { get; set; }

        [JsonPropertyName("default_order_account_name")]
        public string? default_order_account_name { get; set; }

        [JsonPropertyName("order_email_status")]
        public int? order_email_status { get; set; }

        [JsonPropertyName("multi_currency")]
        public bool? multi_currency { get; set; }

        [JsonPropertyName("default_sales_account_id")]
        public int? default_sales_account_id { get; set; }

        [JsonPropertyName("default_sales_account_name")]
        public string? default_sales_account_name { get; set; }

        [JsonPropertyName("default_expense_account_id")]
        public int? default_expense_account_id { get; set; }

        [JsonPropertyName("default_expense_account_name")]
        public string? default_expense_account_name { get; set; }

        [JsonPropertyName("default_asset_account_id")]
        public int? default_asset_account_id { get; set; }

        [JsonPropertyName("default_asset_account_name")]
        public string? default_asset_account_name { get; set; }

        /// <summary>
        /// The receive_* flags are four independent switches for client and payment create and
        /// update events, and each is null when its key is absent.
        /// </summary>
        [JsonPropertyName("receive_client_created")]
        public bool? receive_client_created { get; set; }

        [JsonPropertyName("receive_client_updated")]
        public bool? receive_client_updated { get; set; }

        [JsonPropertyName("receive_payment_created")]
        public bool? receive_payment_created { get; set; }

        [JsonPropertyName("receive_payment_updated")]
        public bool? receive_payment_updated { get; set; }

    }
}
