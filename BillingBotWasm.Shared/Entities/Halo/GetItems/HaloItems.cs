/*
 * Describes an item record with pricing, stock, tax and accounting fields as a flat set of
 * lowercase, underscored properties, plus two wrappers that each carry a list of such items, one
 * of them with a record count. No logic runs here: a deserializer fills the objects and callers
 * read the lists.
 */
using System;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.Entities.Halo.GetItems
{
    /// <summary>
    /// No member carries a JSON name attribute, so binding goes by the property names themselves;
    /// they keep the JSON spelling, and renaming one would stop it binding to its key.
    /// </summary>
    public class HaloItem
    {
        public int id { get; set; }
        public string use { get; set; }
        public string name { get; set; }
        public int status { get; set; }
        public int assetgroup_id { get; set; }
        public string assetgroup_name { get; set; }
        public string purchase_description { get; set; }
        public double quantity_in_stock { get; set; }
        public double quantity_on_order { get; set; }
        public string goodsinunit { get; set; }
        public string goodsoutunit { get; set; }
        /// <summary>
        /// An int while the quantities around it are double, so it cannot hold a fractional value
        /// such as 1.5 from the source.
        /// </summary>
        public int inoutconversion { get; set; }
        public double qtyissuedthisyear { get; set; }
        public double baseprice { get; set; }
        public int created_by { get; set; }
        public string supplier_name { get; set; }
        public string assettype_name { get; set; }
        public double minstockqty { get; set; }
        public double secondprice { get; set; }
        public bool promptforprice { get; set; }
        public double sleeveprice { get; set; }
        public int taxcode { get; set; }
        public int taxcodeother { get; set; }
        public double costprice { get; set; }
        /// <summary>
        /// Stored as received; nothing here recomputes it from baseprice and costprice or keeps the
        /// three in step.
        /// </summary>
        public double margin { get; set; }
        public double reorderqty { get; set; }
        public string nominalcode { get; set; }
        public int costingmethod { get; set; }
        public double servicefee { get; set; }
        public double recovery { get; set; }
        public double avco { get; set; }
        public double qtyonallsalesorders { get; set; }
        public bool doesnotneedconsigning { get; set; }
        public bool applydiscount { get; set; }
        public double secondhandprice { get; set; }
        public double hours { get; set; }
        public double markupperc { get; set; }
        public int metertype { get; set; }
        public int meterlife { get; set; }
        public bool isrecurringitem { get; set; }
        public int template_id { get; set; }
        public double recurringprice { get; set; }
        public bool showmobilescanner { get; set; }
        public string third_party_id { get; set; }
        public string purchasenominalcode { get; set; }
        public bool salestaxincluded { get; set; }
        public bool purchasetaxincluded { get; set; }
        public bool taxable { get; set; }
        public int assetaccountcode { get; set; }
        public int qbo_quantity { get; set; }
        /// <summary>
        /// This date, lastmodified, supplier_id, assettype_id and dattocommerce_tenant are the only
        /// nullable value-type members, so only they can hold a JSON null; the plain int, double
        /// and bool members cannot.
        /// </summary>
        public DateTime? qboinitial_quantity_date { get; set; }
        public string xero_tenant_id { get; set; }
        public string income_account_name { get; set; }
        public string expense_account_name { get; set; }
        public string asset_account_name { get; set; }
        public string qbosku { get; set; }
        public string qbocategoryid { get; set; }
        public string qbocategoryname { get; set; }
        public int autotaskserviceid { get; set; }
        public int autotaskproductid { get; set; }
        public bool iscontractitem { get; set; }
        public bool isconsignable { get; set; }
        public bool dontinvoice { get; set; }
        public int kashflowid { get; set; }
        public int kashflow_tenant_id { get; set; }
        public int linked_item_id { get; set; }
        public bool update_recurring_invoice_price { get; set; }
        public string snelstart_id { get; set; }
        public string snelstart_department_id { get; set; }
        public string snelstart_department_name { get; set; }
        public double maxitemdiscount { get; set; }
        public int item_default_billing_period { get; set; }
        public int primaryimageid { get; set; }
        public string item_group_nominalcode { get; set; }
        public string item_group_nominalcode_purchase { get; set; }
        public double recurringcost { get; set; }
        public string dbc_company_id { get; set; }
        public int type { get; set; }
        public int sage50uk_department_id { get; set; }
        public int? supplier_id { get; set; }
        public int? assettype_id { get; set; }
        public string supplier_part_code { get; set; }
        public string shaccountsid { get; set; }
        public string icon { get; set; }
        public string description { get; set; }
        public string accountsid { get; set; }
        public DateTime? lastmodified { get; set; }
        public string internalreference { get; set; }
        public string note { get; set; }
        public int? dattocommerce_tenant { get; set; }
    }

    public class HaloItems
    {
        /// <summary>
        /// Has no initializer, so it stays null when the items key is missing; callers must check
        /// for null before iterating.
        /// </summary>
        public List<HaloItem> items { get; set; }
    }

    public class HaloItemTable
    {
        /// <summary>
        /// Set from its own key, not from items.Count, so the two can differ and nothing here
        /// reconciles them.
        /// </summary>
        public int record_count { get; set; }
        /// <summary>
        /// Same null rule as HaloItems.items: without the key the list is null rather than empty.
        /// </summary>
        public List<HaloItem> items { get; set; }
    }
}
