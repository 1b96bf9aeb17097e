/*
 * Describes one integration's configuration: client id, default account, tax, expense and item
 * codes, product-handling and invoice flags, and its company mappings, all scoped to a tenant. The
 * default! strings stay null until assigned, despite their non-nullable types.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities;

public class IntegrationDto
{
    /// <summary>
    /// Holds the CompaniesIntegration rows and starts as an empty list, so a new instance never has
    /// a null collection.
    /// </summary>
    public ICollection<CompaniesIntegration> Companies { get; set; } = new List<CompaniesIntegration>();
    public Guid Id { get; set; }
    public string ClientId { get; set; } = default!;
    public string CodeIntegration { get; set; } = default!;
    public string? NameIntegration { get; set; }
    public string? DefaultAccountsCode { get; set; }
    public string DefaultIncomeAccountsName { get; set; } = default!;
    public string? DefaultExpenseAccountsName { get; set; }
    public string? DefaultTaxAccountsName { get; set; }
    public string? DefaultExpenseCode { get; set; }
    public string? DefaultTaxCode { get; set; }
    public string? DefaultItemCode { get; set; }
    public bool ManageProduct { get; set; }
    public bool ManuallyAssignProduct { get; set; }
    public bool AssignDefaultProduct { get; set; }
    public bool CreateProductAutomatically { get; set; }
    public string? AccountingIntegration { get; set; }
    public bool AssignNewInvoice { get; set; }
    public bool AssignLastInvoice { get; set; }
    public bool AssignRecurringInvoice { get; set; }
    public bool DropAzureLines { get; set; }
    public bool CollapseAzureLines { get; set; }
    public bool DropFavorableProRata { get; set; }
    public bool DropZeroDollarLines { get; set; }
    public string? agentURL { get; set; }
    public string? CustomerNumberIngram { get; set; }
    public bool integrationAvailable { get; set; }
    public Guid TenantId { get; set; }
    [ForeignKey(nameof(TenantId))]
    public Tenant? Tenant { get; set; }
    /// <summary>
    /// propiedad para guardar la url de imagen dependiendo del tipo de integracion
    /// </summary>
    [NotMapped]
    public string? Image { get; set; }
    /// <summary>
    /// Makes a shallow copy, so the clone shares the same Companies collection and Tenant object;
    /// adding a mapping to one copy's list also shows up in the other.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
