/*
 * Models a recurring invoice update: an id plus Line objects, with ProrataDatum and
 * QuantityLicence used by each line's prorata_data and quantity_licences lists. Outside code names
 * them as HaloPostRecurringInvoice.Line and so on. No property has a JsonPropertyName, so keys
 * come from the names as written, _itemid included, subject to any naming policy. Most fields are
 * non-nullable value types: unset ones serialize as 0, false or DateTime.MinValue, and reading a
 * JSON null into one throws.
 */
namespace BillingBotWasm.Shared.Entities.Halo.PostInvoice;
public class HaloPostRecurringInvoice
{
    public int id { get; set; }

    /// <summary>
    /// Null until assigned, so serializing without setting it writes null rather than an empty
    /// array.
    /// </summary>
    public List<Line> lines { get; set; }
    public class Line
    {
        public List<object> customfields { get; set; }
        public int id { get; set; }
        public int ihid { get; set; }
        public string item_code { get; set; }
        public string item_shortdescription { get; set; }
        public string item_longdescription { get; set; }
        public string nominal_code { get; set; }
        public string tax_code { get; set; }
        public double qty_order { get; set; }
        public double unit_price { get; set; }
        public double net_amount { get; set; }
        public double tax_amount { get; set; }
        public double tax_rate { get; set; }
        public string comment_1 { get; set; }
        public bool itemonorder { get; set; }
        public int dsite { get; set; }
        public int ddevnum { get; set; }
        public int _itemid { get; set; }
        public string productnumber { get; set; }
        public double unit_cost { get; set; }
        public int asset_id { get; set; }
        public string asset_inventory_number { get; set; }
        public int contract_id { get; set; }
        public int recurring_invoice_id { get; set; }
        public int recurring_invoice_line_id { get; set; }
        public int actioncode { get; set; }
        public int site { get; set; }
        public int meter_id { get; set; }
        public int ticket_id { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so a line built without setting it sends 0001-01-01T00:00:00. The
        /// last four fields of Line are nullable and send null instead.
        /// </summary>
        public DateTime lineactiondate { get; set; }
        public int labourdepartmentid { get; set; }
        public int salesorder_line { get; set; }
        public int salesorder_line_id { get; set; }
        public int item_tax_code { get; set; }
        public double total_price { get; set; }
        public double total_tax { get; set; }
        public double total_discount { get; set; }
        public double total_net_total { get; set; }
        public int prepay_id { get; set; }
        public bool calculate_price_from_assets { get; set; }
        public bool calculate_price_from_users { get; set; }
        public int recurring_invoice_price_type { get; set; }
        public string item_internal_reference { get; set; }
        public string item_external_reference { get; set; }
        public string item_tax_name { get; set; }
        public double override_ast_total { get; set; }
        public bool prorata_next_invoice { get; set; }
        /// <summary>
        /// double here, unlike the int prorata_quantity on HaloPostItem, so a fractional quantity
        /// such as 0.5 keeps its value.
        /// </summary>
        public double prorata_quantity { get; set; }
        public double prorata_unit_price { get; set; }
        public bool isinactive { get; set; }
        public int group_id { get; set; }
        public bool isgroupdesc { get; set; }
        public int kashflow_line_id { get; set; }
        public bool tax_code_overriden { get; set; }
        public bool is_meter { get; set; }
        /// <summary>
        /// Typed list, unlike the List&lt;object&gt; quantity fields beside it, so each entry is
        /// read and written with ProrataDatum's own fields.
        /// </summary>
        public List<ProrataDatum> prorata_data { get; set; }
        public List<object> quantity_users { get; set; }
        public List<object> quantity_assets { get; set; }
        /// <summary>
        /// Typed as QuantityLicence, so each licence entry binds field by field, while the user,
        /// asset and subscription lists stay untyped.
        /// </summary>
        public List<QuantityLicence> quantity_licences { get; set; }
        public List<object> quantity_subscriptions { get; set; }
        public int recurring_invoice_quantity_type { get; set; }
        public int min_meter_units { get; set; }
        public int sequenceid { get; set; }
        public bool autorenew { get; set; }
        public string intacct_location_id { get; set; }
        public bool synced_to_intacct { get; set; }
        public int auto_increase_period { get; set; }
        public int onetimechargeinvoiceid { get; set; }
        public int metertype { get; set; }
        public string dbc_id { get; set; }
        public double baseprice { get; set; }
        /// <summary>
        /// discount and discount_perc are separate doubles, and nothing here ties them to each
        /// other or to baseprice, so whoever fills a line must set them in step.
        /// </summary>
        public double discount { get; set; }
        public double discount_perc { get; set; }
        public bool exclude_auto_increase { get; set; }
        public string supplier_name { get; set; }
        public string invoice_class { get; set; }
        public double percent_invoiced { get; set; }
        public int dbc_sequence_id { get; set; }
        public DateTime? auto_increase_last_date { get; set; }
        public bool? onetimecharge { get; set; }
        public bool? needsreviewbeforecreation { get; set; }
        public bool? reviewed { get; set; }
    }

    /// <summary>
    /// One pro-rata entry of a line. Its date is a non-nullable DateTime, so an unset date
    /// serializes as DateTime.MinValue.
    /// </summary>
    public class ProrataDatum
    {
        public int id { get; set; }
        public int invoicedetailid { get; set; }
        public DateTime date { get; set; }
        public double quantity { get; set; }
        public double unitprice { get; set; }
        public double unitcost { get; set; }
        public string shortdescription { get; set; }
        public string longdescription { get; set; }
        public int quantity_id { get; set; }
        public int user_id { get; set; }
        public int device_id { get; set; }
        public bool prorata_next_invoice { get; set; }
        public bool dont_auto_calculate { get; set; }
        public bool isinvoiced { get; set; }
        public int change_id { get; set; }
    }

    /// <summary>
    /// One licence-based quantity rule of a line. criteria is untyped: its elements serialize by
    /// runtime type and read back as JsonElement under System.Text.Json.
    /// </summary>
    public class QuantityLicence
    {
        public int id { get; set; }
        public int invoice_line_id { get; set; }
        public int kind { get; set; }
        public int type_id { get; set; }
        public string type_name { get; set; }
        public int site_id { get; set; }
        public string site_name { get; set; }
        public int licence_id { get; set; }
        public string licence_name { get; set; }
        public bool assigned_licences { get; set; }
        public int qty_free { get; set; }
        public int minimum_qty { get; set; }
        public int pro_rata { get; set; }
        public List<object> criteria { get; set; }
    }
}
