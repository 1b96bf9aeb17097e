/*
 * Stores one order header per row for a tenant's integration and month. It holds the totals,
 * vendor, shipping target and matched company, and keeps the order's lines in
 * OrderLinesIngramMicro.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    [Table("OrdersIngramMicro")]
    public class OrderIngramMicro
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }

        public Guid TenantId { get; set; }

        public Guid IntegrationId { get; set; }

        public string MonthProcess { get; set; }

        public string OrderNumber { get; set; }

        public string PONumber { get; set; }

        public string SourceCompanyName { get; set; }
        /// <summary>
        /// Nullable, so an order can be saved with no linked company, whereas HaloCompanyId is a
        /// plain int that defaults to 0.
        /// </summary>
        public Guid? CompanyId { get; set; }
        public int HaloCompanyId { get; set; }

        public string HaloCompanyName { get; set; }
        public string OrderDate { get; set; }

        /// <summary>
        /// Takes the first ten characters of OrderDate, for example the yyyy-MM-dd part of an ISO
        /// 8601 timestamp. A null OrderDate, or one shorter than ten characters, makes the getter
        /// throw.
        /// </summary>
        [NotMapped]
        public string OrderDateShort { get { return OrderDate.Substring(0, 10); } }
        public string OrderStatus { get; set; }

        public string VendorName { get; set; }

        public double OrderSubTotal { get; set; }

        public double OrderTotal { get; set; }

        public double OrderTotalFees { get; set; }

        public double OrderTotalTax { get; set; }

        public string ShipTo { get; set; }

        public int SubOrders { get; set; }

        public bool ExcludeCompany { get; set; }  //=true if the "Customer Company Name" is not mapped

        public Guid? AssignmentChargesId { get; set; }

        /// <summary>
        /// Not initialised: null until assigned or loaded through EF Core. Its lines point back
        /// through OrderIngramMicroId, which matches EF Core's type-name-plus-Id foreign-key
        /// convention.
        /// </summary>
        public List<OrderLineIngramMicro> OrderLinesIngramMicro { get; set; }
        /// <summary>
        /// Shallow copy: the OrderLinesIngramMicro list is shared between the copy and the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
