/*
 * Carries one tenant's stored settings: identifiers, Halo base URL and primary email, default
 * account, tax and item codes, and boolean switches for product handling, line filtering and
 * invoice choice when tickets are cloned. Every member is a plain auto-property with no
 * validation, so any combination of values can pass through it.
 */
namespace BillingBotWasm.Shared.DTOs.Tenant
{
    public class TenantDTO
    {
        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public string? BaseUrl_Halo { get; set; }
        public string? PrimaryUserEmail { get; set; }

        //Settings
        public string? DefaultAccountsCode { get; set; }
        public string? DefaultIncomeAccountsName { get; set; }
        public string? DefaultExpenseAccountsName { get; set; }
        public string? DefaultTaxAccountsName { get; set; }
        public string? DefaultExpenseCode { get; set; }
        public string? DefaultTaxCode { get; set; }
        public string? DefaultItemCode { get; set; }

        //Product Mangement
        public bool ManageProduct { get; set; } = false;
        public bool ManuallyAssignProduct { get; set; } = false;
        public bool AssignDefaultProduct { get; set; } = false;
        public bool CreateProductAutomatically { get; set; } = false;
        public bool ManageTwilio { get; set; } = false;

        //Accounting System Integration

        public string AccountingIntegration { get; set; }

        //Azure Invoice Lines
        public bool DropAzureLines { get; set; } = false;
        public bool CollapseAzureLines { get; set; } = false;

        //Pro-Rata Charge Settings
        public bool DropFavorableProRata { get; set; } = false;
        public bool DropZeroDollarLines { get; set; } = false;

        //Processing Ticket Cloning
        public bool AssignNewInvoice { get; set; } = false;
        public bool AssignLastInvoice { get; set; } = false;
        public bool AssignRecurringInvoice { get; set; } = false;
    }
}
