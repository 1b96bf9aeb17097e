/*
 * Flat shape for one processed billing line: the source company and product as received, the Halo
 * company and product they match, pricing and tax data, the target invoice, and state, result and
 * exclusion flags.
 */
using System;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class ProcessedLineDto
    {
        public Guid Id { get; set; }
        public Guid? CompanyId { get; set; }
        public Guid TenantId { get; set; }
        /// <summary>
        /// Halo ids are ints and source ids are strings, so the two kinds of identifier are never
        /// interchangeable.
        /// </summary>
        public int HaloCompanyId { get; set; }
        public string HaloCompanyName { get; set; }
        public string SourceCompanyId { get; set; }
        public string SourceCompanyName { get; set; }
        public string SourceProductId { get; set; }
        public string SourceProductName { get; set; }
        public string SourceSku { get; set; }
        public int ProductIdHalo { get; set; }
        public string NameHalo { get; set; }
        public string DescriptionHalo { get; set; }
        public string SkuHalo { get; set; }
        public int HaloInvoiceId { get; set; }
        public int QtyOrder { get; set; }
        public double UnitPrice { get; set; }
        public double NetAmount { get; set; }
        public double UnitCost { get; set; }
        public string TaxCode { get; set; }
        public string ItemTaxCode { get; set; }
        public int ItemTaxCodeNum { get; set; }
        public double TotalPrice { get; set; }
        // Datetime en javascript es solo fecha, por eso se guarda date en vez de datetime
        public DateTime InvoiceDate { get; set; }
        /// <summary>
        /// null! only silences the nullable warning; the property still starts as null until it is
        /// assigned.
        /// </summary>
        public string StateLine { get; set; } = null!;
        public string ResultLine { get; set; }
        public bool ExcludeLine { get; set; }
        public bool ExcludeCompany { get; set; }
        /// <summary>
        /// Nullable, so a line need not be tied to an assignment charge.
        /// </summary>
        public Guid? AssignmentChargesId { get; set; }
    }
}
