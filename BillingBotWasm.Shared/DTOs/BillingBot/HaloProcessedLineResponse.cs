/*
 * Response carrying processed Halo lines together with two summaries: a count per package, and a
 * count per Halo company and invoice.
 */
using BillingBotWasm.Shared.Entities;
using System.Collections.Generic;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    public class HaloProcessedLineResponse
    {
        public List<HaloProcessedLine> HaloLines { get; set; }
        public List<HaloLineSumary> HaloLinesSumary { get; set; }
        public List<HaloSumary> HaloSumary { get; set; }
    }

    public class HaloLineSumary
    {
        public string Package { get; set; }
        public int CountPackage { get; set; }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, but both properties are a string and an int, so
        /// the copy can be changed without affecting the original. The result is object and must be
        /// cast.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class HaloSumary
    {
        public int InvoiceId { get; set; }
        public int HaloCompanyId { get; set; }
        public string HaloCompanyName { get; set; }
        public int CountSumary { get; set; }
        /// <summary>
        /// Shallow copy; every property is an int or a string, so the copy is independent. Callers
        /// cast the object result.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

}
