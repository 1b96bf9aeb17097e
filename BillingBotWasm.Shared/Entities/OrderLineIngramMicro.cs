/*
 * Stores one line of an order: the part, the matched product in the Halo-named fields, quantities,
 * unit price, tax and processing status. It also carries ids that link it to its order and,
 * optionally, to a processed line or a charge assignment.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace BillingBotWasm.Shared.Entities
{
    /// <summary>
    /// Non-unique index for finding a line by order number and line number. OrderNumber is held on
    /// the line itself, so this lookup needs no join to the order table.
    /// </summary>
    [Index(nameof(OrderNumber), nameof(IngramOrderLineNumber), Name = "Index1_OrderLinesIngramMicro")]
    [Table("OrderLinesIngramMicro")]
    public class OrderLineIngramMicro
    {
        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; set; }

        public Guid OrderIngramMicroId { get; set; }  //IDGUID Orders csv table

        public string OrderNumber { get; set; }

        public string CustomerLineNumber { get; set; }

        public string IngramOrderLineNumber { get; set; }

        public string IngramPartNumber { get; set; }

        public string PartDescription { get; set; }

        public int ProductIdHalo { get; set; }

        public string NameHalo { get; set; }

        public string DescriptionHalo { get; set; }

        public string SkuHalo { get; set; }

        public string LineNotes { get; set; }

        public string LineStatus { get; set; }

        public string SubOrderNumber { get; set; }

        public double UnitPrice { get; set; }

        public double TaxAmount { get; set; }

        public string VendorName { get; set; }

        /// <summary>
        /// Three separate integer counts. Only QuantityOrdered feeds TotalPrice.
        /// </summary>
        public int QuantityOrdered { get; set; }

        public int QuantityConfirmed { get; set; }

        public int QuantityBackOrdered { get; set; }

        public string Package { get; set; }

        public int LinePackage { get; set; } //Line sequence in the Package.

        public string StateLine { get; set; }

        public string ResultLine { get; set; }

        public int HaloInvoiceId { get; set; }

        public bool ExcludeLine { get; set; } //The Product SKU is not mapped.

        /// <summary>
        /// Nullable links that are null when no processed line or charge assignment is tied to this
        /// line.
        /// </summary>
        public Guid? HaloProcessedLineId { get; set; }

        public Guid? AssignmentChargesId { get; set; }

        public Guid TenantId { get; set; }

        public Guid IntegrationId { get; set; }

        /// <summary>
        /// Computed on every read and never stored: QuantityOrdered times UnitPrice when both are
        /// positive, otherwise 0. For 3 units at 12.50 it returns 37.5, while a zero quantity or a
        /// zero or negative price gives 0.00. TaxAmount is not included.
        /// </summary>
        [NotMapped]
        public double TotalPrice { get { if (QuantityOrdered > 0 && UnitPrice > 0) { return QuantityOrdered * UnitPrice; } return 0.00; } }
        /// <summary>
        /// Every member is a value type or a string, so the shallow copy is independent of the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
