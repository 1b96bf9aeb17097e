namespace BillingBotWasm.Shared.DTOs.Halo
{
    /// <summary>
    /// Halo's token reply; the snake_case name binds to access_token without a naming policy.
    /// </summary>
    public class LoginHaloResponseDto
    {
        public string? access_token { get; set; }
    }
}
