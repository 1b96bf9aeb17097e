/*
 * Bundles paging, sort and filter values for a vendor API request, all held as strings, together
 * with the caller's UserData session context.
 */
using BillingBotWasm.Shared.Services;

namespace BillingBotWasm.Shared.Models.Pax8;

public class FieldsApiPax8
{
    public string? PageSize { get; set; }
    public string? PageNumber { get; set; }
    public string? Sort { get; set; }
    public string? InvoiceId { get; set; }
    public string? CompanyId { get; set; }
    public string? ProductId { get; set; }
    public UserData? UserData { get; set; }
}
