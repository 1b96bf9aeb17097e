/*
 * Nullable client id and redirect URI, named in snake_case, for Pax8 OAuth2 authorization.
 */
using System.Text.Json.Serialization;

namespace BillingBotWasm.Shared.DTOs.Pax8
{
    public class AuthorizationPax8OAuth2
    {

        public string? client_id { get; set; }
       
        public string? redirect_uri { get; set; }
    }
  
}
