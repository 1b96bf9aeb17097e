/*
 * Binds the settings object of one Xero connection. It mirrors QuickBooksDetails for identity,
 * authorization, sync and receive_* switches, and adds Xero tenant fields, item codes, contact
 * archiving and invoice events. Every member is nullable and mapped to an exact lowercase key.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetAccountant
{
    public class XeroDetails
    {
        [JsonPropertyName("id")]
        public int? id { get; set; }

        [JsonPropertyName("name")]
        public string? name { get; set; }

        /// <summary>
        /// The explicit = null matches the default, so these strings stay null for a new instance
        /// and when the key is absent.
        /// </summary>
        [JsonPropertyName("tenant_id")]
        public string? tenant_id { get; set; } = null;

        [JsonPropertyName("tenant_name")]
        public string? tenant_name { get; set; } = null;

        /// <summary>
        /// Only ISO 8601 text parses here; any other date text makes deserialization throw.
        /// </summary>
        [JsonPropertyName("token_expiry")]
        public DateTime? token_expiry { get; set; }

        [JsonPropertyName("authorized")]
        public bool? authorized { get; set; }

        [JsonPropertyName("redirect_uri")]
        public string? redirect_uri { get; set; }

        [JsonPropertyName("client_top_level")]
        public int? client_top_level { get; set; }

        [JsonPropertyName("item_group")]
        public int? item_group { get; set; }

        [JsonPropertyName("isdefault")]
        public bool? isdefault { get; set; }

        /// <summary>
        /// Spelt enablesync here, while QuickBooksDetails reads enable_sync, so each attribute must
        /// match its own payload.
        /// </summary>
        [JsonPropertyName("enablesync")]
        public bool? enablesync { get; set; }

        /// <summary>
        /// Item codes are strings here, whereas QuickBooksDetails stores its default items as
        /// integer ids.
        /// </summary>
        [JsonPropertyName("default_item_code")]
        public string? default_item_code { get; set; }

        [JsonPropertyName("show_message")]
        public bool? show_message { get; set; }

        [JsonPropertyName("client_id")]
        public string? client_id { get; set; }

        [JsonPropertyName("sync_entities")]
        public string? sync_entities { get; set; }

        /// <summary>
        /// This nullable list stays null when the key is absent and becomes a new list when the
        /// array is present, even if it is empty.
        /// </summary>
        [JsonPropertyName("sync_entities_list")]
        public List<SyncEntitiesList>? sync_entities_list { get; set; }

        [JsonPropertyName("supplier_top_level")]
        public int? supplier_top_level { get; set; }

        [JsonPropertyName("archive_contacts")]
        public bool? archive_contacts { get; set; }

        [JsonPropertyName("default_order_item_code")]
        public string? default_order_item_code { get; set; }

        [JsonPropertyName("new_method")]
        public bool? new_method { get; set; }

        [JsonPropertyName("receive_client_created")]
        public bool? receive_client_created { get; set; }

        [JsonPropertyName("receive_client_updated")]
        public bool? receive_client_updated { get; set; }

        [JsonPropertyName("receive_invoice_created")]
        public bool? receive_invoice_created { get; set; }

        [JsonPropertyName("receive_invoice_updated")]
        public bool? receive_invoice_updated { get; set; }

        [JsonPropertyName("sync_currency_for_invoices")]
        public bool? sync_currency_for_invoices { get; set; }

    }
}
