namespace BillingBotWasm.Shared.DTOs.Twilio
{
    /// <summary>
    /// Ingram Micro keys sent to update the tenant's integration.
    /// </summary>
    public class IngramMicroCredentialDTO
    {
        public string? Service { get; set; }
    }
}
