/*
 * Holds the invoice page wrapper and an address shape for Halo invoice data, with JsonPropertyName
 * mapping each property to its JSON key.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.Entities.Halo.GetInvoice
{
    /// <summary>
    /// Declared as a record, so two addresses with the same Id and lines compare equal by value,
    /// unlike the class types around it.
    /// </summary>
    public record HaloInvoiceAddress
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("line1")]
        public string Line1 { get; set; }

        [JsonPropertyName("line2")]
        public string Line2 { get; set; }

        [JsonPropertyName("line3")]
        public string Line3 { get; set; }

        [JsonPropertyName("line4")]
        public string Line4 { get; set; }
    }

    public class HaloInvoiceResponse
    {
        [JsonPropertyName("page_no")]
        public int page_no { get; set; }

        [JsonPropertyName("page_size")]
        public int page_size { get; set; }

        [JsonPropertyName("record_count")]
        public int record_count { get; set; }

        [JsonPropertyName("invoices")]
        public List<HaloInvoice> Invoices { get; set; }
    }
}
