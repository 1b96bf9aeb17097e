/*
 * Response carrying processed lines plus an optional summary row per source company, with its Halo
 * match, invoice assignment and exclusion flag.
 */
using BillingBotWasm.Shared.Entities;
using System;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class ProcessedLineResponse
    {
        public List<ProcessedLine> LinesProcessed { get; set; }
        /// <summary>
        /// Nullable, so a response may omit the summary.
        /// </summary>
        public List<LineSumary>? LinesSumary { get; set; }
    }

    public class LineSumary
    {
        public string SourceCompanyId { get; set; }
        public string SourceCompanyName { get; set; }
        public int HaloCompanyId { get; set; }
        public string HaloCompanyName { get; set; }
        public Guid? CompanyId { get; set; }
        public string InvoiceIdAssing { get; set; }
        public int CountCompany { get; set; }
        public string WithoutHalo { get; set; }
        public bool ExcludeFromInvoice { get; set; }

        /// <summary>
        /// Shallow copy; all properties are immutable strings or value types, so the copy is
        /// independent. The result is object and must be cast.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
