/*
 * Pairs one page of invoice summaries with its paging counts; both may be null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8InvoiceList
{
    public List<Pax8InvoiceSummaryItem>? Content { get; set; }

    public Pax8InvoicePage? Page { get; set; }
}
