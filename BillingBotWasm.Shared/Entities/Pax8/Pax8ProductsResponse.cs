/*
 * Pairs one page of products with its paging counts; either may be null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8ProductsResponse
{
    public List<Pax8Product>? Content { get; set; }

    public Pax8ProductsPage? Page { get; set; }
}
