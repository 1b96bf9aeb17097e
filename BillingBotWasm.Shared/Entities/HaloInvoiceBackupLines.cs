/*
 * Stores each line of a backed-up invoice as an EF Core row, and also serves as the
 * System.Text.Json shape of a line payload. Every property from id onward carries a
 * JsonPropertyName equal to its own name, while the three leading Guids are database-side keys.
 * Lines attach to a HaloInvoiceBackups row through InvoiceId, and TenantId scopes them to a
 * tenant. Clone gives a copy that can be changed without changing the original object.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Non-unique composite index in this column order, so queries filtering on InvoiceId (and then
    /// TenantId and ihid) can use it. It does not stop two rows from sharing all three values.
    /// </summary>
    [Index(nameof(InvoiceId), nameof(TenantId), nameof(ihid), Name = "Index1_HaloInvoiceBackupLines")]
    [Table("HaloInvoiceBackupLines")]
    public class HaloInvoiceBackupLines
    {
        /// <summary>
        /// Primary key of the row. It has no JsonPropertyName, so it is separate from the payload's
        /// own integer id below.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public Guid LineId { get; set; }
        /// <summary>
        /// Same name as the primary key of HaloInvoiceBackups, which is the name EF Core's
        /// foreign-key convention matches for that class's Lines collection. This ties the line to
        /// its parent backup.
        /// </summary>
        public Guid InvoiceId { get; set; }
        /// <summary>
        /// Stored on the line as well as on the parent, and included in the index, so line queries
        /// can filter by tenant directly.
        /// </summary>
        public Guid TenantId { get; set; }

        /// <summary>
        /// JsonPropertyName takes precedence over any naming policy in the serializer options, so
        /// each property reads and writes exactly the lowercase name shown even when the options
        /// would otherwise rename it.
        /// </summary>
        [JsonPropertyName("id")]
        public int id { get; set; }
        [JsonPropertyName("ihid")]
        public int ihid { get; set; }
        /// <summary>
        /// String fields stay null when the JSON omits them or sends null, unlike the value-typed
        /// fields that follow.
        /// </summary>
        [JsonPropertyName("item_code")]
        public string item_code { get; set; }
        [JsonPropertyName("item_shortdescription")]
        public string item_shortdescription { get; set; }
        [JsonPropertyName("item_longdescription")]
        public string item_longdescription { get; set; }
        [JsonPropertyName("nominal_code")]
        public string nominal_code { get; set; }
        [JsonPropertyName("tax_code")]
        public string tax_code { get; set; }
        /// <summary>
        /// Non-nullable numbers: a missing JSON member leaves 0, but an explicit JSON null for an
        /// int, double or bool makes System.Text.Json throw a JsonException.
        /// </summary>
        [JsonPropertyName("qty_order")]
        public double qty_order { get; set; }
        /// <summary>
        /// unit_price, net_amount, tax_amount and tax_rate are each stored as received. Nothing in
        /// this class checks that they agree with qty_order.
        /// </summary>
        [JsonPropertyName("unit_price")]
        public double unit_price { get; set; }
        [JsonPropertyName("net_amount")]
        public double net_amount { get; set; }
        [JsonPropertyName("tax_amount")]
        public double tax_amount { get; set; }
        [JsonPropertyName("tax_rate")]
        public double tax_rate { get; set; }
        [JsonPropertyName("comment_1")]
        public string comment_1 { get; set; }
        [JsonPropertyName("itemonorder")]
        public bool itemonorder { get; set; }
        [JsonPropertyName("dsite")]
        public int dsite { get; set; }
        [JsonPropertyName("ddevnum")]
        public int ddevnum { get; set; }
        /// <summary>
        /// The leading underscore is part of the wire name and is kept exactly by the attribute.
        /// </summary>
        [JsonPropertyName("_itemid")]
        public int _itemid { get; set; }
        [JsonPropertyName("productnumber")]
        public string productnumber { get; set; }
        [JsonPropertyName("unit_cost")]
        public double unit_cost { get; set; }
        [JsonPropertyName("asset_id")]
        public int asset_id { get; set; }
        [JsonPropertyName("asset_inventory_number")]
        public string asset_inventory_number { get; set; }
        [JsonPropertyName("contract_id")]
        public int contract_id { get; set; }
        [JsonPropertyName("recurring_invoice_id")]
        public int recurring_invoice_id { get; set; }
        [JsonPropertyName("recurring_invoice_line_id")]
        public int recurring_invoice_line_id { get; set; }
        [JsonPropertyName("actioncode")]
        public int actioncode { get; set; }
        [JsonPropertyName("meter_id")]
        public int meter_id { get; set; }
        [JsonPropertyName("ticket_id")]
        public int ticket_id { get; set; }
        /// <summary>
        /// Non-nullable DateTime: an absent value stays DateTime.MinValue, and System.Text.Json
        /// expects an ISO 8601 string for it.
        /// </summary>
        [JsonPropertyName("lineactiondate")]
        public DateTime lineactiondate { get; set; }
        [JsonPropertyName("labourdepartmentid")]
        public int labourdepartmentid { get; set; }
        [JsonPropertyName("salesorder_line")]
        public int salesorder_line { get; set; }
        [JsonPropertyName("salesorder_line_id")]
        public int salesorder_line_id { get; set; }
        [JsonPropertyName("item_tax_code")]
        public int item_tax_code { get; set; }
        /// <summary>
        /// These totals are stored as given. No member here derives them from quantity, price or
        /// discount.
        /// </summary>
        [JsonPropertyName("total_price")]
        public double total_price { get; set; }
        [JsonPropertyName("total_tax")]
        public double total_tax { get; set; }
        [JsonPropertyName("total_discount")]
        public double total_discount { get; set; }
        [JsonPropertyName("total_net_total")]
        public double total_net_total { get; set; }
        [JsonPropertyName("xero_lineid")]
        public string xero_lineid { get; set; }
        [JsonPropertyName("prepay_id")]
        public int prepay_id { get; set; }
        [JsonPropertyName("calculate_price_from_assets")]
        public bool calculate_price_from_assets { get; set; }
        [JsonPropertyName("calculate_price_from_users")]
        public bool calculate_price_from_users { get; set; }
        [JsonPropertyName("recurring_invoice_price_type")]
        public int recurring_invoice_price_type { get; set; }
        [JsonPropertyName("item_internal_reference")]
        public string item_internal_reference { get; set; }
        [JsonPropertyName("item_external_reference")]
        public string item_external_reference { get; set; }
        [JsonPropertyName("item_tax_name")]
        public string item_tax_name { get; set; }
        [JsonPropertyName("override_ast_total")]
        public double override_ast_total { get; set; }
        [JsonPropertyName("prorata_next_invoice")]
        public bool prorata_next_invoice { get; set; }
        [JsonPropertyName("prorata_quantity")]
        public double prorata_quantity { get; set; }
        [JsonPropertyName("prorata_unit_price")]
        public double prorata_unit_price { get; set; }
        [JsonPropertyName("isinactive")]
        public bool isinactive { get; set; }
        [JsonPropertyName("group_id")]
        public int group_id { get; set; }
        [JsonPropertyName("isgroupdesc")]
        public bool isgroupdesc { get; set; }
        [JsonPropertyName("kashflow_line_id")]
        public int kashflow_line_id { get; set; }
        [JsonPropertyName("tax_code_overriden")]
        public bool tax_code_overriden { get; set; }
        [JsonPropertyName("is_meter")]
        public bool is_meter { get; set; }
        [JsonPropertyName("recurring_invoice_quantity_type")]
        public int recurring_invoice_quantity_type { get; set; }
        [JsonPropertyName("min_meter_units")]
        public int min_meter_units { get; set; }
        [JsonPropertyName("sequenceid")]
        public int sequenceid { get; set; }
        [JsonPropertyName("autorenew")]
        public bool autorenew { get; set; }
        [JsonPropertyName("intacct_location_id")]
        public string intacct_location_id { get; set; }
        [JsonPropertyName("synced_to_intacct")]
        public bool synced_to_intacct { get; set; }
        [JsonPropertyName("auto_increase_period")]
        public int auto_increase_period { get; set; }
        /// <summary>
        /// Same rule as lineactiondate: when absent, the value is DateTime.MinValue rather than
        /// null.
        /// </summary>
        [JsonPropertyName("auto_increase_last_date")]
        public DateTime auto_increase_last_date { get; set; }
        [JsonPropertyName("onetimecharge")]
        public bool onetimecharge { get; set; }
        [JsonPropertyName("onetimechargeinvoiceid")]
        public int onetimechargeinvoiceid { get; set; }
        [JsonPropertyName("needsreviewbeforecreation")]
        public bool needsreviewbeforecreation { get; set; }
        [JsonPropertyName("reviewed")]
        public bool reviewed { get; set; }
        [JsonPropertyName("metertype")]
        public int metertype { get; set; }
        [JsonPropertyName("dbc_id")]
        public string dbc_id { get; set; }
        [JsonPropertyName("baseprice")]
        public double baseprice { get; set; }
        [JsonPropertyName("discount")]
        public double discount { get; set; }
        [JsonPropertyName("discount_perc")]
        public double discount_perc { get; set; }
        [JsonPropertyName("exclude_auto_increase")]
        public bool exclude_auto_increase { get; set; }
        [JsonPropertyName("supplier")]
        public int supplier { get; set; }
        [JsonPropertyName("supplier_name")]
        public string supplier_name { get; set; }
        [JsonPropertyName("hide_on_pdf")]
        public bool hide_on_pdf { get; set; }
        /// <summary>
        /// MemberwiseClone copies every field into a new object. The only reference fields are
        /// strings, which are immutable, so setting a property on the copy never alters the
        /// original. The result is typed object and must be cast back.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
