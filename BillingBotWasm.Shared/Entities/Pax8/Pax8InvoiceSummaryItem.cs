/*
 * One invoice summary row keyed by a Guid that is marked [Key] for DataAnnotations-aware
 * frameworks. Amounts are nullable doubles, and the dates stay as unparsed strings.
 */
using System.ComponentModel.DataAnnotations;

namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8InvoiceSummaryItem
{
    [Key]
    public Guid Id { get; set; }
    public double? Total { get; set; }

    public double? Balance { get; set; }

    public double? CarriedBalance { get; set; }

    public string? Status { get; set; }

    public string? InvoiceDate { get; set; }

    public string? DueDate { get; set; }

    public string? PartnerName { get; set; }
}
