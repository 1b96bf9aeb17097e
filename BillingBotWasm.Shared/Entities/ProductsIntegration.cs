/*
 * EF Core entity for the ProductsIntegration table that pairs a source product id and SKU with a
 * second set of item fields (id, name, description and SKU) for one tenant and integration. The
 * unique index allows one row per tenant, integration and source product id, so saving a duplicate
 * of that triple fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace BillingBotWasm.Shared.Entities
{
    [Index(nameof(TenantId), nameof(IntegrationId), nameof(SourceProductId), IsUnique = true, Name = "Index_ProductsIntegration1")]
    [Table("ProductsIntegration")]
    public class ProductsIntegration
    {
        [Key]
        public Guid Id { get; set; }

        public Guid TenantId { get; set; }
        public Guid IntegrationId { get; set; }
        public string SourceProductId { get; set; }
        public string? SourceProductName { get; set; } //Pax8 product name
        public string SourceSku { get; set; } //Pax8 Sku
        public int IdHalo { get; set; } //Halo Item Id
        public string? NameHalo { get; set; } //Halo Item Name
        public string? DescriptionHalo { get; set; } //Halo Item Description
        public string? SkuHalo { get; set; } //Halo SKU
        public string? StatusPax8 { get; set; } //Pax8 status
        public DateTime BillingStartPax8 { get; set; }
        public Guid? IntegrationCSVId { get; set; } //CSV Integration ID
        public bool ExcludedProduct { get; set; } = false;

        [ForeignKey(nameof(IntegrationId))]
        public Integration Integration { get; set; }

        [NotMapped]
        public string BillingDateStartPax8 => BillingStartPax8.ToString("yyyy-MM-dd");

        [NotMapped]
        public string? Update { get; set; }

        public object Clone()
        {
            // Shallow copy: value fields are duplicated, but the Integration navigation reference
            // is shared with the original.
            return MemberwiseClone();
        }
    }
}
