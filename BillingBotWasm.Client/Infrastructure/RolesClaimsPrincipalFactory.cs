using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;

namespace BillingBotWasm.Client.Infrastructure
{
    /// <summary>
    /// The signed-in user as the sign-in provider describes it, with one role claim per role: a
    /// user who holds several roles (NewTenant and Tenant, right after creating the tenant) gets
    /// them as a list, which the default factory keeps as one claim of JSON text.
    /// </summary>
    public class RolesClaimsPrincipalFactory : AccountClaimsPrincipalFactory<RemoteUserAccount>
    {
        public RolesClaimsPrincipalFactory(IAccessTokenProviderAccessor accessor) : base(accessor) { }

        public override async ValueTask<ClaimsPrincipal> CreateUserAsync(RemoteUserAccount account, RemoteAuthenticationUserOptions options)
        {
            var user = await base.CreateUserAsync(account, options);
            if (user.Identity is ClaimsIdentity identity && identity.FindFirst(options.RoleClaim!) is { Value: ['[', ..] } roles)
            {
                identity.RemoveClaim(roles);
                foreach (var role in JsonSerializer.Deserialize<string[]>(roles.Value)!) identity.AddClaim(new Claim(options.RoleClaim!, role));
            }
            return user;
        }
    }
}
