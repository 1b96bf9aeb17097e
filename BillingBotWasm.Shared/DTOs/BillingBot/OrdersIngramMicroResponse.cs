/*
 * Response for Ingram Micro orders: the processed orders plus an optional summary row per company,
 * with invoice assignment, exclusion and selection flags.
 */
using BillingBotWasm.Shared.Entities;
using System;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class OrdersIngramMicroResponse
    {
        public List<OrderIngramMicro> LinesProcessed { get; set; }
        /// <summary>
        /// Nullable, so a response may carry orders with no summary at all.
        /// </summary>
        public List<OrderSumary>? LinesSumary { get; set; }
    }

    public class OrderSumary
    {
        public string SourceCompanyName { get; set; }
        public int HaloCompanyId { get; set; }
        public string HaloCompanyName { get; set; }
        public Guid? CompanyId { get; set; }
        public string InvoiceIdAssing { get; set; }
        public int CountCompany { get; set; }
        public string WithoutHalo { get; set; }
        
        public bool ExcludeFromInvoice { get; set; }
        public bool SelectedRecord { get; set; }

        /// <summary>
        /// Shallow copy via MemberwiseClone; each property is a string, int, bool or Guid?, so
        /// edits to the copy never reach the original. Callers must cast the object result.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
