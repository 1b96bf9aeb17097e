/*
 * Paging counts for a product list; each is nullable, so missing values stay null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8ProductsPage
{
    public int? Size { get; set; }

    public int? TotalElements { get; set; }

    public int? TotalPages { get; set; }

    public int? Number { get; set; }
}
