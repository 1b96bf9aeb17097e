/*
 * One client company in attribute-free form that matches Pax8ClientRecordDto field for field. Each
 * value is optional, and Address may be null as a whole.
 */
namespace BillingBotWasm.Shared.Entities.Pax8;

public class Pax8ClientRecord
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public Pax8CompanyAddress? Address { get; set; }

    public string? Website { get; set; }

    public string? Status { get; set; }

    public string? ExternalId { get; set; }

    public bool? SelfServiceAllowed { get; set; }

    public bool? BillOnBehalfOfEnabled { get; set; }
}
