/*
 * One invoice line with its own Guid key, billing period, quantity, pricing, cost, fee and
 * currency fields. Every member but Id is nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8InvoiceLine
{
    /// <summary>
    /// [Key] marks Id as the primary key for frameworks that read DataAnnotations, such as Entity
    /// Framework Core.
    /// </summary>
    [Key]
    public Guid Id { get; set; }

    public string? Type { get; set; }

    public string? PurchaseOrderNumber { get; set; }

    public string? CompanyId { get; set; }

    public string? CompanyName { get; set; }

    /// <summary>
    /// The periods are kept as raw strings, so comparing or sorting them means parsing them first.
    /// </summary>
    public string? StartPeriod { get; set; }

    public string? EndPeriod { get; set; }

    public double? Quantity { get; set; }

    public string? UnitOfMeasure { get; set; }

    public string? Term { get; set; }

    public string? Sku { get; set; }

    public string? Description { get; set; }

    public string? RateType { get; set; }

    public string? ChargeType { get; set; }

    public double? Price { get; set; }

    public double? SubTotal { get; set; }

    public double? Cost { get; set; }

    public double? CostTotal { get; set; }

    public string? OfferedBy { get; set; }

    public bool? BilledByPax8 { get; set; }

    public double? Total { get; set; }

    public string? ProductId { get; set; }

    public string? ProductName { get; set; }

    public double? BillingFee { get; set; }

    public double? BillingFeeRate { get; set; }

    public double? AmountDue { get; set; }

    public string? CurrencyCode { get; set; }
}
