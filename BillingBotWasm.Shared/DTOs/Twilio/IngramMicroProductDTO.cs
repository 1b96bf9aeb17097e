namespace BillingBotWasm.Shared.DTOs.Twilio
{
    /// <summary>
    /// Product details looked up for a part number; tax and notes are carried alongside.
    /// </summary>
    public class IngramMicroProductDTO
    {
        /// <summary>
        /// Numero Part Number del producto luego de descubrirlo en IngramMicro
        /// </summary>
        public string IngramPartNumber { get; set; }
        /// <summary>
        /// Descripcion del Producto luego de descubrirlo en IngramMicro
        /// </summary>
        public string PartDescription { get; set; }
        /// <summary>
        /// Fabricante del Producto luego de descubrirlo en IngramMicro
        /// </summary>
        public string VendorName { get; set; }
        /// <summary>
        /// Upc del Producto luego de descubrirlo en IngramMicro
        /// </summary>
        public string UpcCode { get; set; }
        
        /// <summary>
        /// Tax is a double, so sums across many lines can pick up binary rounding error.
        /// </summary>
        public double TaxAmount { get; set; }
        public string LineNotes { get; set; }
    }

}
