/*
 * Input for checking an integration's credentials. It carries a client id and secret and a base
 * URL, and for Pax8 an authorization code or refresh token plus an OAuth2 switch.
 */
using System;

namespace BillingBotWasm.Shared.DTOs.Integrations
{
    public class ValidateCredentialRequest
    {
        public string IntegrationCode { get; set; }
        public string? ClientId { get; set; }
        public string? ClientSecret { get; set; }
        public string BaseUrl { get; set; }
        public string? Authorization_Code_Pax8 { get; set; }
        public string? RefreshToken_Pax8 { get; set; }
        public string? TenantId { get; set; }
        public string? IntegrationId { get; set; }
        public bool Created { get; set; }
        public bool Validated { get; set; }
        public bool EnabledPax8OAuth2 { get; set; }
        /// <summary>
        /// This id is a non-nullable Guid, while the response returns its LiveTokenId as a nullable
        /// string.
        /// </summary>
        public Guid LiveTokenId { get; set; }
    }
}
