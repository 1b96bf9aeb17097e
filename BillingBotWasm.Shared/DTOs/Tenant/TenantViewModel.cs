/*
 * Tenant settings form model. The Halo client id, secret, base URL and terms of use are required.
 * The default account, tax and item codes, the product-handling switches, the line filters and the
 * invoice-assignment choices are all optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BillingBotWasm.Shared.DTOs.Tenant
{
    public class TenantViewModel
    {
        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings and reports the given message,
        /// but only when a DataAnnotations validator runs on the model.
        /// </summary>
        [Required(ErrorMessage = "Enter Customer ID Halo")]
        public string ClientId_Halo { get; set; }
        [Required(ErrorMessage = "Enter Customer Secret Halo")]
        public string ClientSecret_Halo { get; set; }
        [Required(ErrorMessage = "Enter Base Url Halo")]
        public string BaseUrl_Halo { get; set; }
        [Required(ErrorMessage = "Enter Terms of Use")]
        public string TermsOfUse { get; set; }
        /// <summary>
        /// These strings have no attributes, so they may stay null without failing validation.
        /// </summary>
        public string DefaultAccountsCode { get; set; }
        public string DefaultIncomeAccountsName { get; set; }
        public string DefaultExpenseAccountsName { get; set; }
        public string DefaultTaxAccountsName { get; set; }
        public string DefaultExpenseCode { get; set; }
        public string DefaultTaxCode { get; set; }
        public string DefaultItemCode { get; set; }
        /// <summary>
        /// Each of these switches, like the Assign*Invoice ones below, is a separate bool; nothing
        /// here stops several from being true at once.
        /// </summary>
        public bool ManageProduct { get; set; }
        public bool ManuallyAssignProduct { get; set; }
        public bool AssignDefaultProduct { get; set; }
        public bool CreateProductAutomatically { get; set; }
        public string PrimaryUserEmail { get; set; }
        public string AccountingIntegration { get; set; }
        public bool DropAzureLines { get; set; }
        public bool CollapseAzureLines { get; set; }
        public bool DropFavorableProRata { get; set; }
        public bool DropZeroDollarLines { get; set; }
        public bool AssignNewInvoice { get; set; }
        public bool AssignLastInvoice { get; set; }
        public bool AssignRecurringInvoice { get; set; }
        public string Ip { get; set; }
    }
}
