/*
 * Holds one recurring invoice record read from JSON with System.Text.Json. Each property's
 * JsonPropertyName equals its own name, so the key it binds to is fixed exactly and ignores any
 * naming policy in the serializer options. Value-type fields are nullable, so a key that is absent
 * or JSON null gives null instead of 0, false or DateTime.MinValue; a JSON null read into a
 * non-nullable value type would make the deserializer throw. The nested address, ship address and
 * line objects are bound through their own types in the same pass.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;

public class HaloRecurringInvoice
{
    /// <summary>
    /// Nullable, so it has three states: true, false, or null when the key is absent or null; a
    /// test such as disabled == true treats null the same as false.
    /// </summary>
    [JsonPropertyName("disabled")]
    public bool? disabled { get; set; }

    [JsonPropertyName("id")]
    public int? id { get; set; }

    [JsonPropertyName("use")]
    public string use { get; set; }

    [JsonPropertyName("client_id")]
    public int? client_id { get; set; }

    [JsonPropertyName("client_name")]
    public string client_name { get; set; }

    [JsonPropertyName("sitenumber")]
    public int? sitenumber { get; set; }

    [JsonPropertyName("site_name")]
    public string site_name { get; set; }

    /// <summary>
    /// Kept as a string, and by default System.Text.Json will not read a JSON number into a string
    /// property, so a numeric value under this key throws; each property's type must match what the
    /// payload sends.
    /// </summary>
    [JsonPropertyName("accountsid")]
    public string accountsid { get; set; }

    [JsonPropertyName("uid")]
    public int? uid { get; set; }

    [JsonPropertyName("invoicenumber")]
    public string invoicenumber { get; set; }

    [JsonPropertyName("posted")]
    public bool? posted { get; set; }

    [JsonPropertyName("name")]
    public string name { get; set; }

    [JsonPropertyName("address1")]
    public string address1 { get; set; }

    [JsonPropertyName("address2")]
    public string address2 { get; set; }

    [JsonPropertyName("address3")]
    public string address3 { get; set; }

    [JsonPropertyName("address4")]
    public string address4 { get; set; }

    [JsonPropertyName("address5")]
    public string address5 { get; set; }

    [JsonPropertyName("deladdress1")]
    public string deladdress1 { get; set; }

    [JsonPropertyName("deladdress2")]
    public string deladdress2 { get; set; }

    [JsonPropertyName("deladdress3")]
    public string deladdress3 { get; set; }

    [JsonPropertyName("deladdress4")]
    public string deladdress4 { get; set; }

    [JsonPropertyName("deladdress5")]
    public string deladdress5 { get; set; }

    /// <summary>
    /// DateTime? values are parsed from ISO 8601 strings; a date in another format throws a
    /// JsonException, while null or a missing key yields null.
    /// </summary>
    [JsonPropertyName("invoice_date")]
    public DateTime? invoice_date { get; set; }

    [JsonPropertyName("schedule_date")]
    public DateTime? schedule_date { get; set; }

    [JsonPropertyName("last_modified")]
    public DateTime? last_modified { get; set; }

    [JsonPropertyName("notes_1")]
    public string notes_1 { get; set; }

    [JsonPropertyName("salesorder_id")]
    public int? salesorder_id { get; set; }

    [JsonPropertyName("datetype")]
    public int? datetype { get; set; }

    /// <summary>
    /// Integer-typed, so a fractional value such as 2.5 under this key would make the default
    /// reader throw, whereas percent below is double? and accepts it.
    /// </summary>
    [JsonPropertyName("percentold")]
    public int? percentold { get; set; }

    [JsonPropertyName("percent")]
    public double? percent { get; set; }

    [JsonPropertyName("type")]
    public int? type { get; set; }

    [JsonPropertyName("contract_id")]
    public int? contract_id { get; set; }

    [JsonPropertyName("contract_ref")]
    public string contract_ref { get; set; }

    [JsonPropertyName("datesent")]
    public DateTime? datesent { get; set; }

    [JsonPropertyName("currency")]
    public string currency { get; set; }

    [JsonPropertyName("currency_code")]
    public int? currency_code { get; set; }

    /// <summary>
    /// Rate and amounts are double? rather than decimal, so sums carry binary rounding; for
    /// example, 0.1 + 0.2 gives 0.30000000000000004.
    /// </summary>
    [JsonPropertyName("currency_conversion_rate")]
    public double? currency_conversion_rate { get; set; }

    [JsonPropertyName("paymentterms")]
    public int? paymentterms { get; set; }

    [JsonPropertyName("hideinvoice")]
    public bool? hideinvoice { get; set; }

    [JsonPropertyName("ticket_id")]
    public int? ticket_id { get; set; }

    [JsonPropertyName("invoicetype")]
    public int? invoicetype { get; set; }

    [JsonPropertyName("paymentstatus")]
    public int? paymentstatus { get; set; }

    [JsonPropertyName("xeroid")]
    public string xeroid { get; set; }

    [JsonPropertyName("amountpaid")]
    public double? amountpaid { get; set; }

    [JsonPropertyName("amountdue")]
    public double? amountdue { get; set; }

    [JsonPropertyName("emailstatus")]
    public int? emailstatus { get; set; }

    /// <summary>
    /// Bound through HaloRecurringInvoiceAddress; if the key is absent or null this reference stays
    /// null, so reading its lines needs a null check first.
    /// </summary>
    [JsonPropertyName("address")]
    public HaloRecurringInvoiceAddress address { get; set; }

    [JsonPropertyName("shipaddress")]
    public HaloRecurringInvoiceShipaddress shipaddress { get; set; }

    /// <summary>
    /// Left null, not an empty list, when the key is absent or null, so code that loops over the
    /// lines must guard against null.
    /// </summary>
    [JsonPropertyName("lines")]
    public List<HaloRecurringInvoiceLine> lines { get; set; }

    [JsonPropertyName("pdftemplate_id")]
    public int? pdftemplate_id { get; set; }

    [JsonPropertyName("revenue")]
    public double? revenue { get; set; }

    [JsonPropertyName("tax_total")]
    public double? tax_total { get; set; }

    [JsonPropertyName("total")]
    public double? total { get; set; }

    [JsonPropertyName("reference")]
    public string reference { get; set; }

    [JsonPropertyName("is_recurring_invoice")]
    public bool? is_recurring_invoice { get; set; }

    [JsonPropertyName("schedule_id")]
    public int? schedule_id { get; set; }

    [JsonPropertyName("lastcreated")]
    public DateTime? lastcreated { get; set; }

    [JsonPropertyName("nextcreationdate")]
    public DateTime? nextcreationdate { get; set; }

    [JsonPropertyName("period")]
    public int? period { get; set; }

    [JsonPropertyName("recurring_invoice_id")]
    public int? recurring_invoice_id { get; set; }

    [JsonPropertyName("add_contract_assets")]
    public int? add_contract_assets { get; set; }

    [JsonPropertyName("add_labour")]
    public int? add_labour { get; set; }

    [JsonPropertyName("add_project")]
    public int? add_project { get; set; }

    [JsonPropertyName("add_travel")]
    public int? add_travel { get; set; }

    [JsonPropertyName("add_mileage")]
    public int? add_mileage { get; set; }

    [JsonPropertyName("add_itemsissued")]
    public int? add_itemsissued { get; set; }

    [JsonPropertyName("add_prepay")]
    public int? add_prepay { get; set; }

    [JsonPropertyName("add_salesorder")]
    public int? add_salesorder { get; set; }

    /// <summary>
    /// Integer-typed, while qbo_company_id and the other external ids such as xeroid are strings,
    /// so each keeps the wire type it is given.
    /// </summary>
    [JsonPropertyName("qboid")]
    public int? qboid { get; set; }

    [JsonPropertyName("billingcategory")]
    public int? billingcategory { get; set; }

    [JsonPropertyName("xero_tenant_id")]
    public string xero_tenant_id { get; set; }

    [JsonPropertyName("xero_branding_theme_id")]
    public string xero_branding_theme_id { get; set; }

    [JsonPropertyName("xero_branding_theme_name")]
    public string xero_branding_theme_name { get; set; }

    [JsonPropertyName("due_date_int")]
    public int? due_date_int { get; set; }

    [JsonPropertyName("due_date_type")]
    public int? due_date_type { get; set; }

    [JsonPropertyName("internal_note")]
    public string internal_note { get; set; }

    [JsonPropertyName("kashflow_tenant_id")]
    public int? kashflow_tenant_id { get; set; }

    [JsonPropertyName("kashflow_pdf")]
    public string kashflow_pdf { get; set; }

    [JsonPropertyName("original_client_id")]
    public int? original_client_id { get; set; }

    [JsonPropertyName("xero_status")]
    public string xero_status { get; set; }

    [JsonPropertyName("snelstart_id")]
    public string snelstart_id { get; set; }

    [JsonPropertyName("startdate")]
    public DateTime? startdate { get; set; }

    [JsonPropertyName("enddate")]
    public DateTime? enddate { get; set; }

    [JsonPropertyName("date_created")]
    public DateTime? date_created { get; set; }

    /// <summary>
    /// A string, unlike the date fields around it, so it is bound as plain text with no date
    /// parsing and no failure on an unusual format.
    /// </summary>
    [JsonPropertyName("nextcreationperiod")]
    public string nextcreationperiod { get; set; }

    [JsonPropertyName("qbo_company_id")]
    public string qbo_company_id { get; set; }

    [JsonPropertyName("dbc_id")]
    public string dbc_id { get; set; }

    [JsonPropertyName("dbc_company_id")]
    public string dbc_company_id { get; set; }

    [JsonPropertyName("reviewrequired")]
    public bool? reviewrequired { get; set; }

    [JsonPropertyName("creditlinkedtoinvoiceid")]
    public int? creditlinkedtoinvoiceid { get; set; }

    [JsonPropertyName("invoice_auto_increase_period")]
    public int? invoice_auto_increase_period { get; set; }

    /// <summary>
    /// double?, next to the int? invoice_auto_increase_period, so a fractional percentage such as
    /// 3.5 binds without error.
    /// </summary>
    [JsonPropertyName("invoice_percent_increase")]
    public double? invoice_percent_increase { get; set; }

    [JsonPropertyName("take_payment_on_duedate")]
    public int? take_payment_on_duedate { get; set; }

    [JsonPropertyName("invoice_display")]
    public string invoice_display { get; set; }
}
