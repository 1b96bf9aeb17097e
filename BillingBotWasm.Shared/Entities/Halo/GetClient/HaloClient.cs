/*
 * Maps one client record from the Halo API into plain objects for System.Text.Json, along with the
 * nested ticket types and custom field definitions it carries. None of the properties has a
 * JsonPropertyName attribute, so each binds to the JSON key spelled exactly like the property,
 * unless the serializer options add a naming policy or case-insensitive matching. The types only
 * hold data: HaloClient owns lists of Customfield and AllowedTickettype, and nothing here
 * validates or converts a value after it is read.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetClient
{
    /// <summary>
    /// One entry of a client's allowed_tickettypes list. Every member is a plain int, string or
    /// bool, so a JSON null for any int or bool member makes deserialization throw, while an absent
    /// key leaves 0 or false.
    /// </summary>
    public class AllowedTickettype
    {
        public int id { get; set; }
        public string name { get; set; }
        public string use { get; set; }
        public int sequence { get; set; }
        public int default_sla { get; set; }
        public int group_id { get; set; }
        public string group_name { get; set; }
        public string jira_issue_type { get; set; }
        public int ticket_count { get; set; }
        /// <summary>
        /// Both flags default to false when their keys are missing, which looks the same as an
        /// explicit false in the payload.
        /// </summary>
        public bool cancreate { get; set; }
        public bool agentscanselect { get; set; }
        public int itilrequesttype { get; set; }
    }

    /// <summary>
    /// A custom field definition attached to a client. JSON keys with no matching property here are
    /// skipped by default, so only the members listed here survive deserialization.
    /// </summary>
    public class Customfield
    {
        public int id { get; set; }
        public string name { get; set; }
        public string label { get; set; }
        public string summary { get; set; }
        public int type { get; set; }
        public string display { get; set; }
        public int characterlimit { get; set; }
        public int characterlimittype { get; set; }
        public int inputtype { get; set; }
        public bool copytochild { get; set; }
        public bool searchable { get; set; }
        public bool ordervalues { get; set; }
        public int database_lookup_id { get; set; }
        public string third_party_name { get; set; }
        public int extratype { get; set; }
    }

    /// <summary>
    /// A flat record of client settings as the API returns them. Non-nullable int, bool, double and
    /// DateTime members turn an absent key into 0, false or DateTime.MinValue, so code that reads
    /// them cannot tell a missing value from zero. A JSON null in any of them throws a
    /// JsonException instead.
    /// </summary>
    public class HaloClient
    {
        public int id { get; set; }
        public string name { get; set; }
        public int toplevel_id { get; set; }
        public string toplevel_name { get; set; }
        public bool inactive { get; set; }
        public string colour { get; set; }
        public int confirmemail { get; set; }
        public int actionemail { get; set; }
        public int clearemail { get; set; }
        public int messagegroup_id { get; set; }
        public string logo { get; set; }
        public bool override_org_logo { get; set; }
        public string override_org_name { get; set; }
        public string override_org_phone { get; set; }
        public string override_org_email { get; set; }
        public string override_org_website { get; set; }
        public string override_org_portalurl { get; set; }
        public int mailbox_override { get; set; }
        public int default_mailbox_id { get; set; }
        public int item_tax_code { get; set; }
        public int service_tax_code { get; set; }
        public int prepay_tax_code { get; set; }
        public int contract_tax_code { get; set; }
        /// <summary>
        /// Stays null when the key is absent, so callers must check for null before iterating; an
        /// empty JSON array gives an empty list instead.
        /// </summary>
        public List<Customfield> customfields { get; set; }
        /// <summary>
        /// System.Text.Json returns elements typed as object as JsonElement values, so reading them
        /// needs ValueKind checks rather than casts to a concrete type.
        /// </summary>
        public List<object> custombuttons { get; set; }
        public string notes { get; set; }
        public string thirdpartynhdapiurl { get; set; }
        public string xeroid { get; set; }
        /// <summary>
        /// A timestamp without an offset deserializes with DateTimeKind.Unspecified, and one ending
        /// in Z deserializes as Utc. An absent key yields DateTime.MinValue.
        /// </summary>
        public DateTime datecreated { get; set; }
        public int createdfrom_id { get; set; }
        public bool prinotify { get; set; }
        public bool secnotify { get; set; }
        public bool priassign { get; set; }
        public bool secassign { get; set; }
        public int percentage_to_survey { get; set; }
        public bool invoiceyes { get; set; }
        public bool floverride { get; set; }
        public bool fluserdef1hide { get; set; }
        public bool fluserdef2hide { get; set; }
        public bool fluserdef3hide { get; set; }
        public bool fluserdef4hide { get; set; }
        public bool fluserdef5hide { get; set; }
        public bool fluserdef1mand { get; set; }
        public bool fluserdef2mand { get; set; }
        public bool fluserdef3mand { get; set; }
        public bool fluserdef4mand { get; set; }
        public bool fluserdef5mand { get; set; }
        public bool includeactions { get; set; }
        public bool needsinvoice { get; set; }
        public bool dontinvoice { get; set; }
        public bool showslaonweb { get; set; }
        public int imageindex { get; set; }
        public int fcemail { get; set; }
        public bool emailinvoice { get; set; }
        public bool dont_auto_send_invoices { get; set; }
        public string defcat1 { get; set; }
        public string defcat2 { get; set; }
        public string defcat3 { get; set; }
        public string defcat4 { get; set; }
        public bool monthlyreportinclude { get; set; }
        public bool monthlyreportemaildirect { get; set; }
        public bool monthlyreportemailmanager { get; set; }
        public bool monthlyreportshowonweb { get; set; }
        public int unmatchedcombinations { get; set; }
        public bool billforrecurringprepayamount { get; set; }
        /// <summary>
        /// Amount fields use double, so values such as 0.1 are stored as binary approximations, and
        /// sums across them can drift in the last digits.
        /// </summary>
        public double prepayrecurringcharge { get; set; }
        public double prepayrecurringhours { get; set; }
        public int prepayrecurringchargebp { get; set; }
        public int billinggroup { get; set; }
        public double autotopupthreshhold { get; set; }
        public double autotopuptoamount { get; set; }
        public double autotopupcostperhour { get; set; }
        public double autotopupbyamount { get; set; }
        public int surchargeid { get; set; }
        public int billingtemplate_id { get; set; }
        public int main_site_id { get; set; }
        public string main_site_name { get; set; }
        public int linked_organisation_id { get; set; }
        public bool all_organisations_allowed { get; set; }
        public string contractaccountsdesc { get; set; }
        public string prepayaccountsdesc { get; set; }
        /// <summary>
        /// Like custombuttons, this object list reads its items as JsonElement values and stays
        /// null when the key is absent.
        /// </summary>
        public List<object> popup_notes { get; set; }
        public bool allowall_tickettypes { get; set; }
        /// <summary>
        /// Nothing in this type ties this list to the allowall_tickettypes flag above; a null or
        /// empty list carries no meaning here on its own.
        /// </summary>
        public List<AllowedTickettype> allowed_tickettypes { get; set; }
        public bool allowall_category1 { get; set; }
        public bool allowall_category2 { get; set; }
        public bool allowall_category3 { get; set; }
        public bool allowall_category4 { get; set; }
        public bool alocked { get; set; }
        public bool allowallchargerates { get; set; }
        public bool excludefrominvoicesync { get; set; }
        public string thirdpartynhdauthurl { get; set; }
        public string thirdpartynhdtenant { get; set; }
        public string thirdpartynhdapiclientid { get; set; }
        public bool override_portalcolour { get; set; }
        public string portalcolour { get; set; }
        public string portalbackgroundimageurl { get; set; }
        public int ninjarmmid { get; set; }
        public bool isarchived_xero { get; set; }
        public string accountsfirstname { get; set; }
        public string accountslastname { get; set; }
        public int purchase_tax_code { get; set; }
        public double prepayrecurringminimumdeduction { get; set; }
        public bool prepayrecurringminimumdeductiononlyactive { get; set; }
        public double prepayrecurringautomaticdeduction { get; set; }
        public bool taxable { get; set; }
        public int preferreddeliverymethod { get; set; }
        public int qbodefaulttax { get; set; }
        public int default_contract { get; set; }
        public int device42id { get; set; }
        public string servicenowid { get; set; }
        public bool isnhserveremaildefault { get; set; }
        /// <summary>
        /// datto_id is a string while datto_alternate_id is an int. System.Text.Json does not
        /// coerce between the two by default, so a JSON number sent for a string property, or a
        /// quoted number sent for an int one, fails deserialization.
        /// </summary>
        public string datto_id { get; set; }
        public int datto_alternate_id { get; set; }
        public string datto_url { get; set; }
        public int qbodefaulttaxcode { get; set; }
        public string qbodefaulttaxcodename { get; set; }
        public int connectwiseid { get; set; }
        public int autotaskid { get; set; }
        public int ateraid { get; set; }
        public int kashflowid { get; set; }
        public string website { get; set; }
        /// <summary>
        /// Follows the same DateTime rules as datecreated: no offset gives Unspecified kind, and an
        /// absent key gives DateTime.MinValue.
        /// </summary>
        public DateTime alastupdate { get; set; }
        public string snelstart_id { get; set; }
        public int datto_commerce_id { get; set; }
        public string datto_commerce_url { get; set; }
        public int syncroid { get; set; }
        public bool hubspot_dont_sync { get; set; }
        public bool hubspot_archived { get; set; }
        public string accountsbccemailaddress { get; set; }
        public int defaultcontractoverride { get; set; }
        public List<object> external_links { get; set; }
        public string portalchatprofile { get; set; }
        public string kaseyaid { get; set; }
        public string trading_name { get; set; }
        public string servicenow_url { get; set; }
        public string servicenow_locale { get; set; }
        public string servicenow_username { get; set; }
        public string jira_url { get; set; }
        public string jira_username { get; set; }
        public string use { get; set; }
        public string xero_tenant_id { get; set; }
        public int overridepdftemplateinvoice { get; set; }
        public int kashflow_tenant_id { get; set; }
        public int client_to_invoice { get; set; }
        public string client_to_invoice_name { get; set; }
        public int invoiceduedaysextraclient { get; set; }
        public string itglue_id { get; set; }
        public string clientcurrency { get; set; }
        public string sentinel_subscription_id { get; set; }
        public string sentinel_workspace_name { get; set; }
        public string sentinel_resource_group_name { get; set; }
        public int sentinel_tenant_id { get; set; }
        public int default_currency_code { get; set; }
        public int client_to_invoice_recurring { get; set; }
        public string client_to_invoice_recurring_name { get; set; }
        public int cautomateid { get; set; }
        public string dbc_company_id { get; set; }
        public int customertype { get; set; }
        public int sentinel_default_user_override { get; set; }
        public bool ticket_invoices_for_each_site { get; set; }
        public bool is_vip { get; set; }
    }

}
