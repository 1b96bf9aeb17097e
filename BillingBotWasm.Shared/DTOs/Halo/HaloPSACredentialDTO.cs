namespace BillingBotWasm.Shared.DTOs.Halo
{
    /// <summary>
    /// Halo PSA keys sent to update the tenant's integration.
    /// </summary>
    public class HaloPSACredentialDTO
    {
        public string? UserID { get; set; }
        public string? TenantID { get; set; }
        public string? ClientID { get; set; }
        public string? ClientSecret { get; set; }
        public string? AgentURL { get; set; }
        public string? Service { get; set; }
    }
}
