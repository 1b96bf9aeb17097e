/*
 * Token response records mapped from snake_case JSON names. The base record holds the access token
 * and its lifetime; the derived record adds the scope, token type and refresh token.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.DTOs.Halo
{
    public record HaloAccessToken : AuthenticationResponse
    {
        [JsonPropertyName("scope")]
        public string Scope { get; set; }

        [JsonPropertyName("token_type")]
        public string TokenType { get; set; }

        [JsonPropertyName("refresh_token")]
        public string RefreshToken { get; set; }
    }

    public record AuthenticationResponse
    {
        /// <summary>
        /// Nullable, so a response without expires_in deserializes to null.
        /// </summary>
        [JsonPropertyName("expires_in")]
        public double? ExpiresIn { get; set; }

        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }
    }

}
