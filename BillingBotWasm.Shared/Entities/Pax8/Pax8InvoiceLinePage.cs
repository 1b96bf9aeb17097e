/*
 * Paging counts for an invoice-line list; each is nullable, so a missing value stays null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8InvoiceLinePage
{
    public int? Size { get; set; }

    public int? TotalElements { get; set; }

    public int? TotalPages { get; set; }

    public int? Number { get; set; }
}
