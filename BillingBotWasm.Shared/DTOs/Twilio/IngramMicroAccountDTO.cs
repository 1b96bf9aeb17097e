namespace BillingBotWasm.Shared.DTOs.Twilio
{
    /// <summary>
    /// Esta clase permite conservar la data del cliente IngramMicro
    /// </summary>
    public class IngramMicroAccountDTO
    {
        /// <summary>
        /// Id unico del cliente, proporcionado por IngramMicro
        /// </summary>
        public string clientId { get; set; }
        /// <summary>
        /// Secreto del cliente, proporcionado por IngramMicro
        /// </summary>
        public string clientSecret { get; set; }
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
