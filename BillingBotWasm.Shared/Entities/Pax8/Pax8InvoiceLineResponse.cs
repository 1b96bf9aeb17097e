/*
 * Pairs one page of invoice lines with its paging counts; both may be null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8InvoiceLineResponse
{
    public List<Pax8InvoiceLine>? Content { get; set; }

    public Pax8InvoiceLinePage? Page { get; set; }
}
