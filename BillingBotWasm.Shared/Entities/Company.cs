/*
 * Holds one tenant company's name and id under each source system in separate columns. It also
 * carries the same invoice-assignment and line-filtering flags as CompaniesIntegration.
 * HaloCompanyId is an int, while the other source ids are strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities;

public class Company
{
    [Key]
    public Guid Id { get; set; }
    public string? HaloCompanyName { get; set; }
    public string? Pax8CompanyName { get; set; }
    public string? TwilioCompanyName { get; set; }
    public int HaloCompanyId { get; set; }
    public string? Pax8CompanyId { get; set; }
    public string? TwilioCompanyId { get; set; }
    public bool DropAzureLines { get; set; }
    public bool CollapseAzureLines { get; set; }
    public bool DropFavorableProRata { get; set; }
    public bool DropZeroDollarLines { get; set; }
    public string? WorkingInvoice { get; set; }
    public string? RecurringInvoice { get; set; }
    public bool ExcludeFromInvoice { get; set; }
    public bool GlobalSetting { get; set; }
    public bool CancelGlobalInvoiceAssignment { get; set; }
    public bool AssignNewInvoice { get; set; }
    public bool AssignLastInvoice { get; set; }
    public bool AssignRecurringInvoice { get; set; }
    public Guid TenantId { get; set; }
    [ForeignKey(nameof(TenantId))]
    public Tenant? Tenant { get; set; }
    /// <summary>
    /// Makes a shallow copy, so the clone shares the original's Tenant object; callers must cast
    /// the returned object.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
