/*
 * EF Core entity for the Tenants table holding one tenant's consent record, client credentials and
 * base URL for two external systems, default account and tax codes, and processing flags. The
 * unique index on UserId allows at most one tenant row per user, so inserting a second row for the
 * same user fails on save.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;


namespace BillingBotWasm.Shared.Entities
{
    [Index(nameof(UserId), IsUnique = true, Name = "Index_Tenant_UserId")]
    [Table("Tenants")]
    public class Tenant
    {
        [Key]
        public Guid Id { get; set; }

        public Guid UserId { get; set; }
        public string? PrimaryUserEmail { get; set; }
        public bool AgreedToTOS { get; set; }
        public bool AgreedToPrivacy { get; set; }
        public bool AgreedToBeta {get; set;}
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime AgreeDate { get; set; }
        public string? Ip { get; set; }
        public string? Client_Id_Pax8 { get; set; }
        public string? Client_Secret_Pax8 { get; set; }
        public string? Authorization_Code_Pax8 { get; set; }
        public string? ClientId_Halo { get; set; }
        public string? ClientSecret_Halo { get; set; }
        public string? BaseUrl_Halo { get; set; }
        public string? DefaultAccountsCode { get; set; }
        public string? DefaultIncomeAccountsName { get; set; }
        public string? DefaultExpenseAccountsName { get; set; }
        public string? DefaultTaxAccountsName { get; set; }
        public string? DefaultExpenseCode { get; set; }
        public string? DefaultTaxCode { get; set; }
        public string? DefaultItemCode { get; set; }
        /// <summary>
        /// Each flag is its own column and defaults to false for a new Tenant; the class sets no
        /// relation among the flags.
        /// </summary>
        public bool ManageProduct { get; set; }
        public bool ManuallyAssignProduct { get; set; }
        public bool AssignDefaultProduct { get; set; }
        public bool CreateProductAutomatically { get; set; }
        public bool ManageTwilio { get; set; }
        public string? AccountingIntegration { get; set; }
        public bool DropAzureLines { get; set; }
        public bool CollapseAzureLines { get; set; }
        public bool DropFavorableProRata { get; set; }
        public bool DropZeroDollarLines { get; set; }
        public bool AssignNewInvoice { get; set; }
        public bool AssignLastInvoice { get; set; }
        public bool AssignRecurringInvoice { get; set; }

        public object Clone()
        {
            // Shallow copy, but every property is a value type or an immutable string, so the copy
            // can be changed without affecting the original.
            return MemberwiseClone();
        }
    }
}
