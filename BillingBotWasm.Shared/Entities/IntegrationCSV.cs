/*
 * Stores one named file integration per row for a tenant: a file name, a field delimiter, and
 * string settings for the company, product, quantity, cost, total and invoice-date fields. Every
 * setting is text, including Quantity, UnitCost and Total, so nothing here parses numbers or
 * dates.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    public class IntegrationCSV
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }
        public string NameIntegration { get; set; }
        public string FileNameIntegration { get; set; }
        public string DelimiterField { get; set; }

        public string SourceCompanyId { get; set; }

        public string SourceCompanyName { get; set; }

        public string SourceProductId { get; set; }

        public string SourceProductName { get; set; }

        public string Quantity { get; set; }

        public string UnitCost { get; set; }

        public string Total { get; set; }

        public string InvoiceDate { get; set; }

        /// <summary>
        /// With no Table attribute, EF Core names the table by convention. TenantId is the foreign
        /// key for this navigation.
        /// </summary>
        [ForeignKey("TenantId")]
        public Tenant Tenant { get; set; }
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
