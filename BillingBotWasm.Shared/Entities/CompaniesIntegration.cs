/*
 * Stores how one company in an integration maps to a destination company by integer id and name,
 * and which invoice-assignment and line-filtering flags apply to it. Rows are scoped by TenantId,
 * IntegrationCSVId is optional, and the Integration navigation is tied to IntegrationId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities;

public class CompaniesIntegration
{
    [Key]
    public Guid Id { get; set; }
    public Guid IntegrationId { get; set; }
    public int HaloCompanyId { get; set; }
    public string? HaloCompanyName { get; set; }
    public string? IntegrationCompanyId { get; set; }
    public string? IntegrationCompanyName { get; set; }
    public string? WorkingInvoice { get; set; }
    public string? RecurringInvoice { get; set; }
    public bool ExcludeFromInvoice { get; set; }
    public bool GlobalSetting { get; set; }
    public bool CancelGlobalInvoiceAssignment { get; set; }
    public bool AssignNewInvoice { get; set; }
    public bool AssignLastInvoice { get; set; }
    public bool AssignRecurringInvoice { get; set; }
    public bool DropAzureLines { get; set; }
    public bool CollapseAzureLines { get; set; }
    public bool DropFavorableProRata { get; set; }
    public bool DropZeroDollarLines { get; set; }
    public Guid TenantId { get; set; }

    public Guid? IntegrationCSVId { get; set; }
    [ForeignKey(nameof(IntegrationId))]
    public Integration? Integration { get; set; }
    /// <summary>
    /// Makes a shallow copy, so the clone and the original share the same Integration object;
    /// callers must cast the result back.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
