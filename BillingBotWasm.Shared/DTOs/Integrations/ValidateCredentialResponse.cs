/*
 * Result of a credential check: several optional tokens, their lifetime as an int, a live token id
 * and an error flag.
 */
namespace BillingBotWasm.Shared.DTOs.Integrations
{
    public class ValidateCredentialResponse
    {
        public string? AccessToken { get; set; }
        public string? AccessTokenOAuth2 { get; set; }
        public string? IdToken { get; set; }
        public string? RefreshToken { get; set; }
        public int Expires_In { get; set; }
        public string? LiveTokenId { get; set; }
        public bool Error { get; set; }
    }
}
