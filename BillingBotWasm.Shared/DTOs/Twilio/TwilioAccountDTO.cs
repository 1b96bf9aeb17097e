namespace BillingBotWasm.Shared.DTOs.Twilio
{
    /// <summary>
    /// Esta clase permite procesar la record de un invoice para luego registrarla en la Tabla Twilio DataInvoice para luego llevarlo a Halo.
    /// </summary>
    public class TwilioAccountDTO
    {
        /// <summary>
        /// Este es el Identificador Unico de Cada Cuenta
        /// </summary>
        public string accountSid { get; set; }
        /// <summary>
        /// Este es el Identificador en Twilio de cada cuenta
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// Este es el nombre de la cuenta mostrado por Twilio
        /// </summary>
        public string accountFriendlyName { get; set; }
        /// <summary>
        /// Este dato es el Id generado por este BillingBot
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// Este dato es el Id generado por este BillingBot
        /// </summary>

        public string tenantId { get; set; }
        /// <summary>
        /// Nombre del servicio de Integracion
        /// </summary>

        public string Service { get; set; }
       
    }
}
