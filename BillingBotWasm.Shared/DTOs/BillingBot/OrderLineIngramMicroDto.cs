using System;

namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    /// <summary>
    /// One order line; the Halo fields stay at default until the product is matched.
    /// </summary>
    public class OrderLineIngramMicroDto
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Links the line to its parent order by id.
        /// </summary>
        public Guid OrderIngramMicroId { get; set; }
        public string OrderNumber { get; set; }
        /// <summary>
        /// Uso Interno
        /// </summary>
        public string CustomerLineNumber { get; set; }
        /// <summary>
        ///Propiedad escrita por la tabla en ProcessLinesTable()
        /// </summary>
        public string IngramOrderLineLineNumber { get; set; }
        /// <summary>
        /// Numero de Producto de la Compania
        /// </summary>
        public string IngramPartNumber { get; set; }
        /// <summary>
        /// Descripcion del Producto de la compania en IM
        /// </summary>
        public string PartDescription { get; set; }
        /// <summary>
        /// Notas de la linea
        /// </summary>
        public string LineNotes { get; set; }
        /// <summary>
        /// Estado de la Linea
        /// </summary>
        public string LineStatus { get; set; }
        /// <summary>
        /// Propiedad Escrita luego de Descubrir el producto en Halo
        /// </summary>
        public int ProductIdHalo { get; set; }
        /// <summary>
        /// Propiedad Escrita luego de Descubrir el producto en Halo
        /// </summary>
        public string NameHalo { get; set; }
        /// <summary>
        /// Propiedad Escrita luego de Descubrir el producto en Halo
        /// </summary>
        public string DescriptionHalo { get; set; }
        /// <summary>
        /// Propiedad Escrita luego de Descubrir el producto en Halo
        /// </summary>
        public string SkuHalo { get; set; }
        /// <summary>
        ///  SubOrder que almacena numero de una orden dentro de otra orden
        /// </summary>
        public string SubOrderNumber { get; set; }
        /// <summary>
        /// Precio Unitario
        /// </summary>
        public double UnitPrice { get; set; }
        /// <summary>
        /// Tasa
        /// </summary>
        public double TaxAmount { get; set; }
        /// <summary>
        ///Nombre de Provedor de Productos
        /// </summary>
        public string VendorName { get; set; }
        /// <summary>
        /// Cant en Orden
        /// </summary>
        public int QuantityOrdered { get; set; }
        /// <summary>
        /// Cant confirmada
        /// </summary>
        public int QuantityConfirmed { get; set; }
        /// <summary>
        /// Cant en Pendientes
        /// </summary>
        public int QuantityBackOrdered { get; set; }
        /// <summary>
        /// Excluye la Linea
        /// </summary>
        public bool ExcludeLine { get; set; }

        /// <summary>
        /// Null when no assignment charge is linked.
        /// </summary>
        public Guid? AssignmentChargesId { get; set; }

        /// <summary>
        /// Propiedad Calculada
        /// </summary>
        public double TotalPrice { get; set; }
        /// <summary>
        /// Tenant id repeats the order's tenant so lines can be filtered on their own.
        /// </summary>
        public Guid TenantId { get; set; }

    }
}
