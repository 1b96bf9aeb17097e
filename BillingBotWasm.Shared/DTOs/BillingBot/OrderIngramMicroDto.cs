using System;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    /// <summary>
    /// Esta clase servira para la Summary
    /// </summary>
    public class OrderIngramMicroDto
    {
        /// <summary>
        /// Money fields are doubles, so totals can carry binary rounding error.
        /// </summary>
        public Guid Id { get; set; }
        public Guid TenantId { get; set; }
        /// <summary>
        /// MonthProcess is a string; its format is set by whoever fills it.
        /// </summary>
        public string MonthProcess { get; set; }
        /// <summary>
        /// Numero de Orden de la Linea de la Factura
        /// </summary>
        public string OrderNumber { get; set; }
        /// <summary>
        /// PO de la linea de la Factura
        /// </summary>
        public string PONumber { get; set; }
        /// <summary>
        /// Nombre de Customer Name que proviene del invoice de Ingram Micro
        /// </summary>
        public string SourceCompanyName { get; set; }
        /// <summary>
        /// Id de la compania donde se ubicara la linea
        /// </summary>
        public Guid? CompanyId { get; set; }
        /// <summary>
        /// Id de la compania donde se ubicara la linea
        /// </summary>
        public int HaloCompanyId { get; set; }
        /// <summary>
        /// Nombre de la compania donde se ubicara la linea
        /// </summary>
        public string HaloCompanyName { get; set; }
        /// <summary>
        /// Fecha de la factura
        /// </summary>
        public string OrderDate { get; set; }
        /// <summary>
        /// Estado de facturacion
        /// </summary>
        public string OrderStatus { get; set; }

        /// <summary>
        /// Nombre de quien emitio esta Orden de Venta
        /// </summary>
        public string VendorName { get; set; }

        /// <summary>
        /// Sub Total de la Orden
        /// </summary>
        public double OrderSubTotal { get; set; }

        /// <summary>
        /// Total de la Orden
        /// </summary>
        public double OrderTotal { get; set; }

        /// <summary>
        /// Total de Fees
        /// </summary>
        public double OrderTotalFees { get; set; }

        /// <summary>
        /// Total de Taxes
        /// </summary>
        public double OrderTotalTax { get; set; }

        /// <summary>
        /// Ship-to is a single free-text field.
        /// </summary>
        public string ShipTo { get; set; }

        /// <summary>
        /// Numero de Sub Ordenes que posee esta Orden de Venta
        /// </summary>
        public int SubOrders { get; set; }

        /// <summary>
        /// ExcludeLine and ExcludeCompany are independent; either one can keep the order off the
        /// invoice.
        /// </summary>
        public bool ExcludeLine { get; set; }

        public bool ExcludeCompany { get; set; }
    }
}
