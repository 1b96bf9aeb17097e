using System;
using System.Linq;

namespace BillingBotWasm.Shared.DTOs.Twilio
{
    /// <summary>
    /// Esta clase permite procesar la record de un invoice para luego registrarla en la Tabla Twilio DataInvoice para luego llevarlo a Halo.
    /// </summary>
    public class TwilioUsageRecordDTO
    {
        /// <summary>
        /// Este es el Identificador Unico de Cada Cuenta
        /// </summary>
        public string account_sid { get; set; }
        
        /// <summary>
        /// This is the date the usage activities was accurate from, talking in the time zone of the account.
        /// </summary>
        public string as_of { get; set; }

        
        /// <summary>
        /// El tipo o categoria de producto de Twilio
        /// </summary>
        public string category { get; set; }
       
        /// <summary>
        /// Cantidad de producto adquiridos en UsageUnit
        /// </summary>
        public string count { get; set; }
       
        /// <summary>
        /// Name del producto adquirio
        /// </summary>
        public string count_unit { get; set; }
        
        /// <summary>
        /// El tipo o categoria de producto de Twilio
        /// </summary>
       public string description { get; set; }
        /// <summary>
        /// Fecha de finalizacion del envio de la factura
        /// </summary>
         public DateTime? end_date { get; set; }
       
        /// <summary>
        /// Precio fabrica del producto en moneda local
        /// </summary>
        public decimal? price { get; set; }

      
        /// <summary>
        /// la moneda usada para cobrar a los clientes
        /// </summary>
         public string price_unit { get; set; }

       
        /// <summary>
        /// Fecha de inicio de envio de la factura
        /// </summary>
        public DateTime? start_date { get; set; }

        /// <summary>
        /// La Uri de la compañia en Twilio
        /// </summary>
        public string uri { get; set; }

       
        /// <summary>
        /// Usuario que compro el Producto
        /// </summary>
         public string usage { get; set; }

        /// <summary>
        /// Tipo de medida en que se adquirio el producto
        /// </summary>
        public string usage_unit { get; set; }
    }

   
}
