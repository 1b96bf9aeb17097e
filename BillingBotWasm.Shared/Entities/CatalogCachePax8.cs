/*
 * Caches one catalog product row. The key catalogId gets a fresh Guid for each new instance and is
 * separate from the source's string id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities;

public class CatalogCachePax8
{
    [Key]
    public Guid catalogId { get; set; } = Guid.NewGuid();
    public string? id { get; set; }
    public string? name { get; set; }
    public string? vendorName { get; set; }
    public string? shortDescription { get; set; }
    public string? sku { get; set; }
    public string? vendorSku { get; set; }
    public string? altVendorSku { get; set; }
}
