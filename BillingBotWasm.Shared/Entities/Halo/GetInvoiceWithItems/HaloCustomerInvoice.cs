/*
 * Maps a Halo invoice with its line items: HaloInvoiceItems holds the header and a list of
 * HaloLineInvoice rows. DoubleNaNConverter is attached to one line total, so a string "NaN" in the
 * payload reads as 0 instead of failing. Header fields are nullable and stay null on a JSON null,
 * while most line fields are non-nullable and throw on one. When writing, the same converter turns
 * a NaN total into 0, so a read-and-write round trip never emits NaN for that field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems
{
    /// <summary>
    /// Every header field is nullable, so code needs HasValue or null checks before using one, such
    /// as invoice_date; an absent key and an explicit null look the same here.
    /// </summary>
    public class HaloInvoiceItems
    {
        [JsonPropertyName("id")]
        public int? id { get; set; }

        [JsonPropertyName("client_id")]
        public int? client_id { get; set; }

        [JsonPropertyName("name")]
        public string? name { get; set; }

        [JsonPropertyName("invoice_date")]
        public DateTime? invoice_date { get; set; }
        /// <summary>
        /// Has no attribute, so it binds to a key spelled lines unless the options rename it. It
        /// stays null when the key is absent.
        /// </summary>
        public List<HaloLineInvoice> lines { get; set; }
        /// <summary>
        /// Not derived from lines: it holds whatever the payload sends, or 0 when absent, and
        /// nothing here keeps it equal to lines.Count.
        /// </summary>
        public int linescount { get; set; }
    }

    /// <summary>
    /// One invoice line. Its money fields are doubles and only total_net_total has a converter, so
    /// a string "NaN" in any other double field makes deserialization throw under default number
    /// handling.
    /// </summary>
    public class HaloLineInvoice
    {
        [JsonPropertyName("customfields")]
        public List<object> customfields { get; set; }
        [JsonPropertyName("id")]
        public int id { get; set; }
        [JsonPropertyName("ihid")]
        public int ihid { get; set; }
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
        /// Quantity and prices are doubles, so a fractional quantity such as 1.5 is kept, and
        /// arithmetic on them carries binary rounding; for example, 0.1 plus 0.2 gives
        /// 0.30000000000000004.
        /// </summary>
        [JsonPropertyName("qty_order")]
        public double qty_order { get; set; }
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
        /// Non-nullable, unlike auto_increase_last_date below: an absent key gives
        /// DateTime.MinValue and a JSON null throws.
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
        [JsonPropertyName("total_price")]
        public double total_price { get; set; }
        [JsonPropertyName("total_tax")]
        public double total_tax { get; set; }
        [JsonPropertyName("total_discount")]
        public double total_discount { get; set; }
        /// <summary>
        /// The converter attribute replaces the built-in double handling for this property only,
        /// routing both reads and writes through DoubleNaNConverter.
        /// </summary>
        [JsonPropertyName("total_net_total")]
        [JsonConverter(typeof(DoubleNaNConverter))]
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
        [JsonPropertyName("prorata_data")]
        public List<object> prorata_data { get; set; }
        [JsonPropertyName("quantity_users")]
        public List<object> quantity_users { get; set; }
        [JsonPropertyName("quantity_assets")]
        public List<object> quantity_assets { get; set; }
        [JsonPropertyName("quantity_licences")]
        public List<object> quantity_licences { get; set; }
        [JsonPropertyName("quantity_subscriptions")]
        public List<object> quantity_subscriptions { get; set; }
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
        /// <summary>
        /// The nullable members from here on accept a JSON null and stay null when missing, so code
        /// that reads them needs HasValue or null checks.
        /// </summary>
        [JsonPropertyName("auto_increase_period")]
        public int? auto_increase_period { get; set; }
        [JsonPropertyName("auto_increase_last_date")]
        public DateTime? auto_increase_last_date { get; set; }
        [JsonPropertyName("onetimecharge")]
        public bool? onetimecharge { get; set; }
        [JsonPropertyName("onetimechargeinvoiceid")]
        public int? onetimechargeinvoiceid { get; set; }
        [JsonPropertyName("needsreviewbeforecreation")]
        public bool? needsreviewbeforecreation { get; set; }
        [JsonPropertyName("reviewed")]
        public bool? reviewed { get; set; }
        [JsonPropertyName("metertype")]
        public int? metertype { get; set; }
        [JsonPropertyName("dbc_id")]
        public string? dbc_id { get; set; }
        [JsonPropertyName("baseprice")]
        public double baseprice { get; set; }
        [JsonPropertyName("discount")]
        public double discount { get; set; }
        [JsonPropertyName("discount_perc")]
        public double discount_perc { get; set; }
        [JsonPropertyName("exclude_auto_increase")]
        public bool exclude_auto_increase { get; set; }
        [JsonPropertyName("supplier")]
        public int? supplier { get; set; }
        [JsonPropertyName("supplier_name")]
        public string? supplier_name { get; set; }
        [JsonPropertyName("hide_on_pdf")]
        public bool? hide_on_pdf { get; set; }
    }

    /// <summary>
    /// A System.Text.Json converter for double that maps NaN to 0 in both directions. A NaN that
    /// arrives as the string "NaN" never reaches the property, and a NaN in memory is never written
    /// out.
    /// </summary>
    public class DoubleNaNConverter : JsonConverter<double>
    {
        public override double Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
        {
            // The string check must come before GetDouble, because GetDouble on a String token
            // throws InvalidOperationException. Only the exact text "NaN" is accepted, so "nan" or
            // "Infinity" fall through to GetDouble.
            if (reader.TokenType == System.Text.Json.JsonTokenType.String && reader.GetString() == "NaN")
            {
                // Worked case: the token "NaN" reads as 0, so total_net_total becomes 0.0 and
                // looks the same as a real zero.
                return 0;
            }
            // A number token such as 12.5 returns 12.5; a null token or any other string makes
            // GetDouble throw, which surfaces as a deserialization error.
            return reader.GetDouble();
        }

        /// <summary>
        /// Writes 0 in place of NaN because JSON has no literal for it and Utf8JsonWriter rejects
        /// NaN in WriteNumberValue. Other values, such as 12.5, are written unchanged.
        /// </summary>
        public override void Write(System.Text.Json.Utf8JsonWriter writer, double value, System.Text.Json.JsonSerializerOptions options)
        {
            if (double.IsNaN(value))
            {
                writer.WriteNumberValue(0);
            }
            else
            {
                writer.WriteNumberValue(value);
            }
        }
    }
}
