/*
 * Fetches the OAuth2 client settings from the backend once on initialization. It then builds an
 * authorization-code request URL on the authority read from the Pax8:Authority configuration key
 * and sends the browser there with a full page load. The only rendered output is a waiting
 * heading, shown until the browser leaves.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BillingBotWasm.Client.Pages.Pax8
{
    [Route("/pax8oauth2")]
    public class Pax8Oauth2 : ComponentBase
    {
        [Inject] private IShowMessages showMessage { get; set; } = null!;

        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;

        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private Microsoft.Extensions.Configuration.IConfiguration configuration { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Redirecting to Pax8 to authorize the integration...</h3>");
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {

                var authorizationPax8OAuth2 = await dataProcessingBillingBot.AuthorizationPax8OAuth2();
                if (authorizationPax8OAuth2.IsError)
                {
                    await showMessage.ShowMessageError(authorizationPax8OAuth2.Message);
                   
                }

                // Start the Pax8 OAuth2 login flow
                var response_type = "code";
                var client_id = authorizationPax8OAuth2.Entry.client_id;
                // offline_access is the standard OAuth2 scope for requesting a refresh token
                // alongside the access token.
                var scope = "offline_access";
                // The authority returns state unchanged on the redirect back to redirect_uri.
                var state = "billingbot";
                var redirect_uri = authorizationPax8OAuth2.Entry.redirect_uri;
                var nonce = "";
                var audience = "https://api.pax8.com";
                var pax8loginUrl = $"{configuration["Pax8:Authority"]}/authorize?response_type={response_type}&client_id={client_id}&scope={scope}&state={state}&redirect_uri={redirect_uri}&nonce={nonce}&audience={audience}";
                // forceLoad true makes the browser leave the Blazor app and load the external URL
                // rather than route internally.
                navigationManager.NavigateTo(pax8loginUrl, true);

            }
            catch (Exception) { }
        }
    }
}
