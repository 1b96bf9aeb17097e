/*
 * Paging counts for an invoice summary list; all are nullable, and absent values stay null.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8InvoicePage
{
    public int? Size { get; set; }

    public int? TotalElements { get; set; }

    public int? TotalPages { get; set; }

    public int? Number { get; set; }
}
