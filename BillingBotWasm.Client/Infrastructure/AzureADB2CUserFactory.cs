/*
 * Builds the signed-in user's ClaimsPrincipal for Blazor WebAssembly authentication. The base
 * factory first turns the remote account into a principal. When that principal is authenticated, a
 * Role claim with the value "User" is added to its identity, so role-based authorization sees
 * every authenticated user in the User role.
 */
using System.Security.Claims;
using BillingBotWasm.Shared.Entities;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;

namespace BillingBotWasm.Client.Infrastructure
{
    public class AzureADB2CUserFactory : AccountClaimsPrincipalFactory<RemoteUserAccount>
    {
        private readonly IHttpClientFactory httpClientFactory;

        public AzureADB2CUserFactory(IAccessTokenProviderAccessor tokenProviderAccessor, IHttpClientFactory _httpClientFactory)
       : base(tokenProviderAccessor)
        {
            this.httpClientFactory = _httpClientFactory;
        }

        public override async ValueTask<ClaimsPrincipal> CreateUserAsync(RemoteUserAccount account, RemoteAuthenticationUserOptions options)
        {
            var httpClient = httpClientFactory.CreateClient();

            // The base factory must run first, because it produces the principal and identity that
            // receive the extra claim.
            var userWithClaims = await base.CreateUserAsync(account, options);

            // Anonymous principals are returned unchanged; only an authenticated identity gets the
            // role claim.
            if (userWithClaims.Identity.IsAuthenticated == true)
            {
                var identity = (ClaimsIdentity)userWithClaims.Identity;

                // get the information for the user
                _ = identity.FindFirst("sub")?.Value;

                // Assigning a role
                string assignRole = "User";

                //Assigning role to the claims 
                identity.AddClaim(new Claim(ClaimTypes.Role, assignRole));
            }
            return userWithClaims;
        }
    }
}
