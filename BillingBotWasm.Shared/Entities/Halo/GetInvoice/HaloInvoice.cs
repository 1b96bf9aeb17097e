/*
 * Maps one invoice object from JSON onto a class through System.Text.Json, with each
 * JsonPropertyName attribute tying a lowercase or underscored key to a PascalCase property; no
 * logic runs here, since the serializer fills the properties and callers only read them.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetInvoice;

public class HaloInvoice
{
    /// <summary>
    /// Value-type members such as this int, the bools and the doubles take their default, 0 or
    /// false, when the key is absent, but a JSON null for any of them makes deserialization throw
    /// JsonException.
    /// </summary>
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("client_id")]
    public int ClientId { get; set; }

    [JsonPropertyName("sitenumber")]
    public int SiteNumber { get; set; }

    [JsonPropertyName("uid")]
    public int Uid { get; set; }

    [JsonPropertyName("invoicenumber")]
    public string InvoiceNumber { get; set; }

    [JsonPropertyName("posted")]
    public bool Posted { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("address1")]
    public string Address1 { get; set; }

    [JsonPropertyName("address2")]
    public string Address2 { get; set; }

    [JsonPropertyName("address3")]
    public string Address3 { get; set; }

    [JsonPropertyName("address4")]
    public string Address4 { get; set; }

    /// <summary>
    /// Held as the raw JSON string, so no date parsing or format check happens on read; the other
    /// string date fields behave the same way.
    /// </summary>
    [JsonPropertyName("invoice_date")]
    public string InvoiceDate { get; set; }

    /// <summary>
    /// The only DateTime member, so the default converter must parse it, and a string it cannot
    /// read as ISO 8601, or a null, fails the whole invoice.
    /// </summary>
    [JsonPropertyName("dateposted")]
    public DateTime DatePosted { get; set; }

    [JsonPropertyName("last_synced")]
    public string LastSynced { get; set; }

    [JsonPropertyName("last_modified")]
    public string LastModified { get; set; }

    [JsonPropertyName("ohid")]
    public int Ohid { get; set; }

    [JsonPropertyName("datetype")]
    public int DateType { get; set; }

    [JsonPropertyName("percent")]
    public double Percent { get; set; }

    [JsonPropertyName("type")]
    public int Type { get; set; }

    [JsonPropertyName("chid")]
    public int Chid { get; set; }

    [JsonPropertyName("datesent")]
    public string DateSent { get; set; }

    [JsonPropertyName("currency")]
    public string Currency { get; set; }

    [JsonPropertyName("paymentterms")]
    public int PaymentTerms { get; set; }

    [JsonPropertyName("hideinvoice")]
    public bool HideInvoice { get; set; }

    [JsonPropertyName("faultid")]
    public int FaultId { get; set; }

    [JsonPropertyName("invoicetype")]
    public int InvoiceType { get; set; }

    [JsonPropertyName("datepaid")]
    public string Datepaid { get; set; }

    [JsonPropertyName("paymentstatus")]
    public int PaymentStatus { get; set; }

    [JsonPropertyName("xeroid")]
    public string XeroId { get; set; }

    [JsonPropertyName("amountpaid")]
    public double AmountPaid { get; set; }

    [JsonPropertyName("amountdue")]
    public double AmountDue { get; set; }

    [JsonPropertyName("emailstatus")]
    public int EmailStatus { get; set; }

    [JsonPropertyName("address")]
    public HaloInvoiceAddress Address { get; set; }

    [JsonPropertyName("invoicevalue")]
    public double InvoiceValue { get; set; }
}
