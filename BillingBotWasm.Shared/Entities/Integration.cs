/*
 * Holds one configured integration per tenant and integration code. It stores credentials, OAuth
 * tokens, default account, tax and item codes, and flags that switch processing options. It
 * belongs to a Tenant through TenantId and owns a collection of CompaniesIntegration rows. Image
 * and ConfiguredIntegration live only on the in-memory object.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Unique across the pair: saving a second integration with the same CodeIntegration for one
    /// tenant fails at SaveChanges, while different tenants may reuse a code.
    /// </summary>
    [Index(nameof(TenantId), nameof(CodeIntegration), IsUnique = true, Name = "Index_Integration1")]
    [Table("Integrations")]
    public class Integration
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }
        public string CodeIntegration { get; set; } //Integration Name.

        public string AuthorizationCode { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        public string NameIntegration { get; set; }

        public string DefaultAccountsCode { get; set; }
        public string DefaultIncomeAccountsName { get; set; }
        public string DefaultExpenseAccountsName { get; set; }
        public string DefaultTaxAccountsName { get; set; }
        public string DefaultExpenseCode { get; set; }
        public string DefaultTaxCode { get; set; }
        public string DefaultItemCode { get; set; }

        public bool ManageProduct { get; set; }
        public bool ManuallyAssignProduct { get; set; }
        public bool AssignDefaultProduct { get; set; }
        public bool CreateProductAutomatically { get; set; }

        public string AccountingIntegration { get; set; }
        public bool AssignNewInvoice { get; set; }
        public bool AssignLastInvoice { get; set; }
        public bool AssignRecurringInvoice { get; set; }
        public bool UpdateDescriptionHalo { get; set; }
        public bool DropAzureLines { get; set; }
        public bool CollapseAzureLines { get; set; }
        public bool DropFavorableProRata { get; set; }
        public bool DropZeroDollarLines { get; set; }
        public bool InactivateGroup { get; set; }

        public string NameGroup { get; set; }

        /// <summary>
        /// Tokens are kept as plain text columns. Their expiry is tracked separately in
        /// TimeExpirationTokenPax8OAuth2.
        /// </summary>
        public string AccessTokenOAuth2 { get; set; }

        public string RefreshTokenOAuth2 { get; set; }

        /// <summary>
        /// Non-nullable: an unset value is DateTime.MinValue, which is earlier than any real time,
        /// so a comparison with the current time treats it as already past.
        /// </summary>
        public DateTime TimeExpirationTokenPax8OAuth2 { get; set; }

        public string agentURL { get; set; }

        public string CustomerNumberIngram { get; set; }

        public bool integrationAvailable { get; set; }  //For new features in development mode, UI support


        public Guid TenantId { get; set; }

        /// <summary>
        /// Names TenantId as the foreign key for this navigation. Because TenantId is a
        /// non-nullable Guid, the relationship is required.
        /// </summary>
        [ForeignKey("TenantId")]
        public Tenant Tenant { get; set; }

        /// <summary>
        /// Initialised to an empty list so code can add companies to a newly built integration
        /// without a null check.
        /// </summary>
        public ICollection<CompaniesIntegration> Companies { get; set; } = new List<CompaniesIntegration>();

        /// <summary>
        /// NotMapped: never stored, so its value is lost when the entity is reloaded.
        /// </summary>
        [NotMapped]
        public string Image { get; set; }

        [NotMapped]
        public bool ConfiguredIntegration { get; set; }
        /// <summary>
        /// Shallow copy: Tenant and the Companies collection are shared with the original, so
        /// changes made to them through the copy appear in both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
