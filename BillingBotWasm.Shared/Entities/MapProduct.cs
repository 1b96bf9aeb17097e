/*
 * Maps one source product, identified by SourceProductId, to a product in the Halo-named fields
 * for a tenant and integration name. The source status and billing start are kept alongside it.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Unique on tenant, integration and source product, so each source product maps to only one
    /// target per tenant and integration. A duplicate fails at SaveChanges.
    /// </summary>
    [Index(nameof(TenantId), nameof(Integration), nameof(SourceProductId), IsUnique = true, Name = "Index_MapProduct1")]
    [Table("MapProducts")]
    public class MapProduct
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }
        public string Integration { get; set; }

        public string SourceProductId { get; set; }

        public string  SourceProductName { get; set; }

        public string SourceSku { get; set; }

        public int IdHalo { get; set; }

        public string NameHalo { get; set; }

        public string DescriptionHalo { get; set; }

        public string SkuHalo { get; set; }

        public string StatusPax8 { get; set; }

        public DateTime BillingStartPax8 { get; set; }

        [ForeignKey("TenantId")]
        public Tenant Tenant { get; set; }

        /// <summary>
        /// Computed from BillingStartPax8 on every read as a four-digit year, two-digit month and
        /// two-digit day joined by hyphens. It is not stored.
        /// </summary>
        [NotMapped]
        public string BillingDateStartPax8 { get { return BillingStartPax8.ToString("yyyy-MM-dd"); } }


        /// <summary>
        /// NotMapped, so it is never saved and exists only on the in-memory object.
        /// </summary>
        [NotMapped]
        public string Update { get; set; }
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
