/*
 * Models recurring invoice lines, a paged list of recurring invoices and a shipping address for
 * System.Text.Json, and defines three converters for values the default readers reject. Most
 * members bind through JsonPropertyName attributes; total_net_total, auto_increase_period and
 * auto_increase_last_date are the only ones routed through DoubleNaNConverter,
 * NullableIntConverter and NullableDateTimeConverter respectively. On read the converters turn a
 * "NaN" string, an unreadable int or an unparseable date into 0 or null; on write they emit
 * numbers, nulls or round-trip date strings, with NaN written as 0.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;

public class HaloRecurringInvoiceLine
{
    /// <summary>
    /// System.Text.Json reads elements typed object as JsonElement values, so callers must inspect
    /// each one; prorata_data, the quantity_ lists and taxRuleResult behave the same way, and all
    /// stay null when their key is missing.
    /// </summary>
    [JsonPropertyName("customfields")]
    public List<object>? customfields { get; set; }  // List of custom fields

    [JsonPropertyName("id")]
    public int? id { get; set; }

    [JsonPropertyName("ihid")]
    public int? ihid { get; set; }

    [JsonPropertyName("item_code")]
    public string? item_code { get; set; }

    [JsonPropertyName("item_shortdescription")]
    public string? item_shortdescription { get; set; }

    [JsonPropertyName("item_longdescription")]
    public string? item_longdescription { get; set; }

    [JsonPropertyName("nominal_code")]
    public string? nominal_code { get; set; }

    [JsonPropertyName("tax_code")]
    public string? tax_code { get; set; }

    /// <summary>
    /// Non-nullable value members like this one, unit_price and the totals take 0 when the key is
    /// absent, but a JSON null for them throws JsonException, unlike the int? and bool? members,
    /// which accept null.
    /// </summary>
    [JsonPropertyName("qty_order")]
    public double qty_order { get; set; }

    [JsonPropertyName("unit_price")]
    public double unit_price { get; set; }

    /// <summary>
    /// Taken as sent; nothing here checks it against qty_order times unit_price, so a line of 3 at
    /// 10.0 may arrive with a net_amount other than 30.0.
    /// </summary>
    [JsonPropertyName("net_amount")]
    public double net_amount { get; set; }

    [JsonPropertyName("tax_amount")]
    public double tax_amount { get; set; }

    [JsonPropertyName("tax_rate")]
    public double tax_rate { get; set; }

    [JsonPropertyName("itemonorder")]
    public bool? itemonorder { get; set; }

    [JsonPropertyName("dsite")]
    public int? dsite { get; set; }  // <-- Can be null from JSON, so nullable

    [JsonPropertyName("ddevnum")]
    public int? ddevnum { get; set; }

    [JsonPropertyName("_itemid")]
    public int? _itemid { get; set; }

    [JsonPropertyName("productnumber")]
    public string? productnumber { get; set; }

    [JsonPropertyName("unit_cost")]
    public double unit_cost { get; set; }

    [JsonPropertyName("asset_id")]
    public int? asset_id { get; set; }

    [JsonPropertyName("asset_inventory_number")]
    public string? asset_inventory_number { get; set; }

    [JsonPropertyName("contract_id")]
    public int? contract_id { get; set; }

    [JsonPropertyName("recurring_invoice_id")]
    public int? recurring_invoice_id { get; set; }

    [JsonPropertyName("recurring_invoice_line_id")]
    public int? recurring_invoice_line_id { get; set; }

    [JsonPropertyName("actioncode")]
    public int? actioncode { get; set; }

    [JsonPropertyName("site")]
    public int? site { get; set; }

    [JsonPropertyName("meter_id")]
    public int? meter_id { get; set; }

    [JsonPropertyName("ticket_id")]
    public int? ticket_id { get; set; }

    [JsonPropertyName("lineactiondate")]
    public DateTime? lineactiondate { get; set; }

    [JsonPropertyName("labourdepartmentid")]
    public int? labourdepartmentid { get; set; }

    [JsonPropertyName("salesorder_line")]
    public int? salesorder_line { get; set; }

    [JsonPropertyName("salesorder_line_id")]
    public int? salesorder_line_id { get; set; }

    [JsonPropertyName("meter_pricing_method")]
    public int? meter_pricing_method { get; set; }

    [JsonPropertyName("item_tax_code")]
    public int item_tax_code { get; set; }

    [JsonPropertyName("total_price")]
    public double total_price { get; set; }

    [JsonPropertyName("total_tax")]
    public double total_tax { get; set; }

    [JsonPropertyName("total_discount")]
    public double total_discount { get; set; }

    /// <summary>
    /// DoubleNaNConverter lets a "NaN" string here read as 0 and writes a NaN value as 0, because
    /// Utf8JsonWriter rejects NaN as a number.
    /// </summary>
    [JsonPropertyName("total_net_total")]
    [JsonConverter(typeof(DoubleNaNConverter))]
    public double total_net_total { get; set; }

    [JsonPropertyName("prepay_id")]
    public int? prepay_id { get; set; }

    [JsonPropertyName("calculate_price_from_assets")]
    public bool? calculate_price_from_assets { get; set; }

    [JsonPropertyName("calculate_price_from_users")]
    public bool? calculate_price_from_users { get; set; }

    [JsonPropertyName("recurring_invoice_price_type")]
    public int? recurring_invoice_price_type { get; set; }

    [JsonPropertyName("item_internal_reference")]
    public string? item_internal_reference { get; set; }

    [JsonPropertyName("item_external_reference")]
    public string? item_external_reference { get; set; }

    [JsonPropertyName("item_tax_name")]
    public string? item_tax_name { get; set; }

    [JsonPropertyName("override_ast_total")]
    public double override_ast_total { get; set; }

    [JsonPropertyName("prorata_next_invoice")]
    public bool prorata_next_invoice { get; set; }

    [JsonPropertyName("prorata_quantity")]
    public double prorata_quantity { get; set; }

    [JsonPropertyName("prorata_unit_price")]
    public double prorata_unit_price { get; set; }

    [JsonPropertyName("isinactive")]
    public bool? isinactive { get; set; }

    [JsonPropertyName("group_id")]
    public int group_id { get; set; }

    [JsonPropertyName("isgroupdesc")]
    public bool isgroupdesc { get; set; }

    [JsonPropertyName("kashflow_line_id")]
    public int? kashflow_line_id { get; set; }

    [JsonPropertyName("tax_code_overriden")]
    public bool? tax_code_overriden { get; set; }

    [JsonPropertyName("is_meter")]
    public bool? is_meter { get; set; }

    [JsonPropertyName("prorata_data")]
    public List<object>? prorata_data { get; set; }

    [JsonPropertyName("quantity_users")]
    public List<object>? quantity_users { get; set; }

    [JsonPropertyName("quantity_assets")]
    public List<object>? quantity_assets { get; set; }

    [JsonPropertyName("quantity_licences")]
    public List<object>? quantity_licences { get; set; }

    [JsonPropertyName("quantity_subscriptions")]
    public List<object>? quantity_subscriptions { get; set; }

    [JsonPropertyName("recurring_invoice_quantity_type")]
    public int? recurring_invoice_quantity_type { get; set; }

    [JsonPropertyName("min_meter_units")]
    public int? min_meter_units { get; set; }

    [JsonPropertyName("sequenceid")]
    public int? sequenceid { get; set; }

    [JsonPropertyName("autorenew")]
    public bool? autorenew { get; set; }

    [JsonPropertyName("intacct_location_id")]
    public string? intacct_location_id { get; set; }

    [JsonPropertyName("synced_to_intacct")]
    public bool? synced_to_intacct { get; set; }

    [JsonPropertyName("hideitems")]
    public bool? hideitems { get; set; }

    [JsonPropertyName("includegrouppriceandqty")]
    public bool? includegrouppriceandqty { get; set; }

    /// <summary>
    /// NullableIntConverter keeps null as null and turns "NaN", any other string, a fraction such
    /// as 2.5 or a number beyond int range into 0, so only whole int values pass through unchanged.
    /// </summary>
    [JsonPropertyName("auto_increase_period")]
    [JsonConverter(typeof(NullableIntConverter))]
    public int? auto_increase_period { get; set; }

    /// <summary>
    /// NullableDateTimeConverter turns an unparseable string or a non-string token into null here
    /// instead of throwing, and writes dates in round-trip "o" form.
    /// </summary>
    [JsonPropertyName("auto_increase_last_date")]
    [JsonConverter(typeof(NullableDateTimeConverter))]
    public DateTime? auto_increase_last_date { get; set; }

    [JsonPropertyName("onetimecharge")]
    public bool onetimecharge { get; set; }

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
    public double? baseprice { get; set; }

    [JsonPropertyName("discount")]
    public double? discount { get; set; }

    [JsonPropertyName("discount_perc")]
    public double? discount_perc { get; set; }

    [JsonPropertyName("exclude_auto_increase")]
    public bool? exclude_auto_increase { get; set; }

    [JsonPropertyName("supplier")]
    public int? supplier { get; set; }

    [JsonPropertyName("supplier_name")]
    public string? supplier_name { get; set; }

    [JsonPropertyName("hide_on_pdf")]
    public bool? hide_on_pdf { get; set; }

    [JsonPropertyName("invoice_class")]
    public string? invoice_class { get; set; }

    [JsonPropertyName("is_bundled_line")]
    public bool? is_bundled_line { get; set; }

    [JsonPropertyName("original_client_id")]
    public int? original_client_id { get; set; }

    [JsonPropertyName("minimum_line_total")]
    public double? minimum_line_total { get; set; }

    [JsonPropertyName("hide_grouped_items_price")]
    public bool? hide_grouped_items_price { get; set; }

    [JsonPropertyName("credit_id")]
    public int? credit_id { get; set; }

    [JsonPropertyName("taxRuleResult")]
    public List<object>? taxRuleResult { get; set; }
    /// <summary>
    /// Has no JsonPropertyName, so under default options it binds only from a key spelled
    /// RecordExist, stays false otherwise, and is written under that name on serialization.
    /// </summary>
    public bool RecordExist { get; set; }
}
/// <summary>
/// Paging wrapper whose members are all nullable, so a response lacking any paging key or the
/// invoices list still deserializes; check invoices for null before iterating.
/// </summary>
public class HaloRecurringInvoiceResponse
{
    [JsonPropertyName("page_no")]
    public int? page_no { get; set; }

    [JsonPropertyName("page_size")]
    public int? page_size { get; set; }

    /// <summary>
    /// Taken as sent, not counted from invoices, so it need not equal invoices.Count.
    /// </summary>
    [JsonPropertyName("record_count")]
    public int? record_count { get; set; }

    [JsonPropertyName("invoices")]
    public List<HaloRecurringInvoice>? invoices { get; set; }
}
/// <summary>
/// Every member is nullable, so a partial or empty address object deserializes without error.
/// </summary>
public class HaloRecurringInvoiceShipaddress
{
    [JsonPropertyName("id")]
    public int? id { get; set; }

    [JsonPropertyName("line1")]
    public string? line1 { get; set; }

    [JsonPropertyName("line2")]
    public string? line2 { get; set; }

    [JsonPropertyName("line3")]
    public string? line3 { get; set; }

    [JsonPropertyName("line4")]
    public string? line4 { get; set; }

    [JsonPropertyName("postcode")]
    public string? postcode { get; set; }
}

/// <summary>
/// Lets a double property accept the string "NaN", which the default reader refuses unless named
/// floating-point handling is enabled.
/// </summary>
public class DoubleNaNConverter : JsonConverter<double>
{
    public override double Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Check if the value is a string "NaN"
        if (reader.TokenType == JsonTokenType.String && reader.GetString() == "NaN")
        {
            // Maps "NaN" to 0 rather than double.NaN, so NaN does not spread into later
            // arithmetic; any other string, or a null, still reaches GetDouble and throws
            // InvalidOperationException.
            return 0;
        }
        else
        {
            // If it's a normal number, just parse it as a double
            return reader.GetDouble();
        }
    }

    public override void Write(Utf8JsonWriter writer, double value, JsonSerializerOptions options)
    {
        // Utf8JsonWriter.WriteNumberValue throws on NaN, so a NaN left in the property, for
        // example by arithmetic, is written as 0 instead of failing serialization.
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
/// <summary>
/// Reads int? leniently: null stays null, and every other token that GetInt32 cannot turn into an
/// int becomes 0 instead of an exception.
/// </summary>
public class NullableIntConverter : JsonConverter<int?>
{
    public override int? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
            return null;

        // Checked before GetInt32 because that call throws for any string token; this branch only
        // names the "NaN" case, which the catch below would also map to 0.
        if (reader.TokenType == JsonTokenType.String && reader.GetString() == "NaN")
            return 0; // Replace "NaN" string with 0

        // Try reading as number directly as int
        try
        {
            return reader.GetInt32();
        }
        catch
        {
            // Catches InvalidOperationException for strings and booleans and FormatException for
            // fractions such as 2.5 or values beyond int range, returning 0 for all of them, so a
            // bad value cannot be told apart from a real 0.
            return 0;
        }
    }

    public override void Write(Utf8JsonWriter writer, int? value, JsonSerializerOptions options)
    {
        if (value == null)
            writer.WriteNullValue();
        else
            writer.WriteNumberValue(value.Value);
    }
}
/// <summary>
/// Reads DateTime? without throwing: null and any non-string token give null, and a string gives
/// the parsed date, or null when parsing fails.
/// </summary>
public class NullableDateTimeConverter : JsonConverter<DateTime?>
{
    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
            return null;

        if (reader.TokenType == JsonTokenType.String)
        {
            var dateString = reader.GetString();
            // DateTime.TryParse follows the current culture, so an ambiguous day-month string can
            // parse to different dates, or fail, depending on where the code runs.
            if (DateTime.TryParse(dateString, out var date))
                return date;

            return null;
        }

        return null;
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        // The "o" pattern writes a round-trip string with fractional seconds and, for Utc or Local
        // kinds, the offset, which DateTime.TryParse in Read accepts again.
        if (value == null)
            writer.WriteNullValue();
        else
            writer.WriteStringValue(value.Value.ToString("o")); // ISO 8601 format
    }
}
