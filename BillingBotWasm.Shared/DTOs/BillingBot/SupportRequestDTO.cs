namespace BillingBotWasm.Shared.DTOs.BillingBot
{
    /// <summary>
    /// A support request sent from the layout's help dialog.
    /// </summary>
    public class SupportRequestDTO
    {
        public string? TenantId { get; set; }
        public string? Subject { get; set; }
        public string? Details { get; set; }
        public string? ContactEmail { get; set; }
        public string? ContactPhone { get; set; }
    }
}
