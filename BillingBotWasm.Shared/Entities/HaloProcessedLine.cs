/*
 * Records one processed line per row. It ties the source line in SourceLineId to the company,
 * product and invoice ids held in the Halo-named columns, along with quantity, prices, tax codes
 * and a StateLine status. Rows are grouped by tenant, MonthProcess and Package, which is what the
 * index covers.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Non-unique, because many lines share one tenant, month and package. LinePackage, which
    /// sequences lines inside a package, is neither indexed nor unique.
    /// </summary>
    [Index(nameof(TenantId), nameof(MonthProcess), nameof(Package), Name = "Index1_HaloProcessedLines")]
    [Table("HaloProcessedLines")]
    public class HaloProcessedLine
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }
        public Guid IntegrationId { get; set; }
        public Guid CompanyId { get; set; }
        public string MonthProcess { get; set; }
        public string Package { get; set; }
        public int LinePackage { get; set; }
        public Guid SourceLineId { get; set; }
        public int HaloCompanyId { get; set; }
        public string HaloCompanyName { get; set; }

        public string SourceInvoiceIdNumber { get; set; }

        /// <summary>
        /// Non-nullable: an unset value stays DateTime.MinValue.
        /// </summary>
        public DateTime InvoiceDate { get; set; }

        public int ProductIdHalo { get; set; }

        public string NameHalo { get; set; }
        public string SkuHalo { get; set; }


        public int HaloInvoiceId { get; set; }

        public double QtyOrder { get; set; }

        public double UnitPrice { get; set; }

        public double NetAmount { get; set; }

        public double UnitCost { get; set; }

        public string TaxCode { get; set; }

        public string ItemTaxCode { get; set; }

        /// <summary>
        /// Stored as given. Nothing here computes it from QtyOrder and UnitPrice.
        /// </summary>
        public double TotalPrice { get; set; }

        public string StateLine { get; set; }

        public string SourceProductId { get; set; }

        public string SourceProductName { get; set; }

        /// <summary>
        /// Every member is a value type or a string, so the copy is fully independent of the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
