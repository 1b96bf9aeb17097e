/*
 * Gives a trimmed tenant view: its Id, Halo token and base URL, primary email and accounting
 * integration, each an optional string.
 */
namespace BillingBotWasm.Shared.DTOs.Tenant
{
    public class TenantResponseDto
    {
        public Guid Id { get; set; }
        public string? TokenHalo { get; set; }
        public string? BaseUrlHalo { get; set; }
        public string? PrimaryUserEmail { get; set; }
        public string? AccountingIntegration { get; set; }
    }
}
