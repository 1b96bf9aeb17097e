/*
 * Per-company billing settings that link a Halo company, with an int id and a name, to a Pax8
 * company, with a string id and a name. It also carries the flags for how that company's lines are
 * treated and which invoices it uses.
 */
using System;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class CompanyDto
    {
        public Guid Id { get; set; } 
        public string? HaloCompanyName { get; set; }
        public string Pax8CompanyName { get; set; }
        public string? Pax8CompanyId { get; set; }
        /// <summary>
        /// The Halo id is an int while the Pax8 id is a nullable string, so the two sides are never
        /// matched by a single key type.
        /// </summary>
        public int HaloCompanyId { get; set; }
        /// <summary>
        /// Each bool flag defaults to false when it is not set.
        /// </summary>
        public bool DropAzureLines { get; set; }
        public bool CollapseAzureLines { get; set; }
        
        public bool IncludeBSN { get; set; }
        public bool IncludeIronScales { get; set; }
        public bool DropFavorableProRata { get; set; }
        public bool DropZeroDollarLines { get; set; }       
        public bool HasExcludedLines { get; set; }
        public string? WorkingInvoice { get; set; }
        public string? RecurringInvoice { get; set; }
        public bool ExcludeFromInvoice { get; set; }
        public bool GlobalSetting { get; set; }
        public Guid TenantId { get; set; }
    }
}
