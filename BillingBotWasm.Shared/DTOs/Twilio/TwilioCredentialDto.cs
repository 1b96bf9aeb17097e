using BillingBotWasm.Shared.Services;
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.DTOs.Twilio
{
    /// <summary>
    /// Esta clase permite almacenar la data de una compania en la tabla twilio de datacompany
    /// </summary>
    public class TwilioCredentialDto
    {
        /// <summary>
        /// Id unico del usuario proveniente de Auth0
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Id unico del tenant, proveniente de este Billingbot
        /// </summary>
        public string TenantId { get; set; }
        /// <summary>
        /// Nombre de la integracion
        /// </summary>
        public string Service { get; set; }
        /// <summary>
        /// Propiedad que contiene el SID del cliente de Twilio
        /// </summary>
        public string AccountSID { get; set; }
        /// <summary>
        /// Propiedad que contiene el Auth Key de Twilio
        /// </summary>
        public string AuthKey { get; set; }       
        /// <summary>
        /// Propiedad que contiene la data del usuario y tenant
        /// </summary>
        public UserData UserData { get; set; }
      
    }
}
