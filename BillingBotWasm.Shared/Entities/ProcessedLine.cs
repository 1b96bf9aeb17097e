/*
 * Records one invoice line per row as processed for a tenant, integration and month. It holds the
 * source company and product, the matched company and product in the Halo-named fields, amounts,
 * tax codes, exclusion flags, a package with line sequence, and a state and result. Nullable Guids
 * link it to a company, a processed line, a charge assignment and a file integration, and any of
 * these may be absent.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Two non-unique indexes: the first groups lines by tenant, month and package, and the second
    /// finds lines by tenant and Pax8InvoiceId, which is held as a string.
    /// </summary>
    [Index(nameof(TenantId), nameof(MonthProcess), nameof(Package), Name = "Index1_ProcessedLines")]
    [Index(nameof(TenantId), nameof(Pax8InvoiceId), Name = "Index2_ProcessedLines")]
    [Table("ProcessedLines")]
    public class ProcessedLine
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }
        public Guid IntegrationId { get; set; }
        /// <summary>
        /// Nullable, unlike HaloCompanyId, so a line can be saved without a linked company row.
        /// </summary>
        public Guid? CompanyId { get; set; }
        public string IntegrationName { get; set; }  //vendor name in InvoiceIngramMicro.Filename
        public string MonthProcess { get; set; }

        /// <summary>
        /// Non-nullable: an unset value stays DateTime.MinValue.
        /// </summary>
        public DateTime InvoiceDate { get; set; }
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

        public double QtyOrder { get; set; }

        public double UnitPrice { get; set; }

        public double NetAmount { get; set; }

        public double UnitCost { get; set; }

        public string TaxCode { get; set; }

        public string ItemTaxCode { get; set; }

        /// <summary>
        /// Stored as given. Nothing here keeps it equal to QtyOrder times UnitPrice.
        /// </summary>
        public double TotalPrice { get; set; }

        public bool ExcludeLine { get; set; } //The Product SKU is not mapped.

        public bool ExcludeCompany { get; set; } //The Company SKU is not mapped. Pax8, Xero for Company Name is mandatory to different from null

        public string Package { get; set; }

        public int LinePackage { get; set; } //Line sequence in the Package.

        public string StateLine { get; set; }  // Line status:NeedsReview, Processed, Failed, Excluded, ExcludedBySKU, NonRelatedProduct. 

        public string ResultLine { get; set; }

        public string DescriptionPax8 { get; set; }

        public string Pax8InvoiceId { get; set; }

        public Guid? HaloProcessedLineId { get; set; }
        public Guid? AssignmentChargesId { get; set; }
        /// <summary>
        /// Set only for lines tied to a file integration row. It is null otherwise.
        /// </summary>
        public Guid? IntegrationCSVId { get; set; }

        /// <summary>
        /// Every member is a value type or a string, so changing the copy leaves the original
        /// unchanged.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
