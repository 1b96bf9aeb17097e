/*
 * One subscription linking a company to a product. Quantity and Price are non-nullable, so a
 * missing key gives 0 rather than null, and all dates stay strings.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8Subscription
{
    public string? Id { get; set; }

    public string? CompanyId { get; set; }

    public string? ProductId { get; set; }

    public int Quantity { get; set; }

    public string? StartDate { get; set; }

    public string? CreatedDate { get; set; }

    public string? BillingStart { get; set; }

    public string? Status { get; set; }

    public double Price { get; set; }

    public string? BillingTerm { get; set; }

    public string? EndDate { get; set; }
}
