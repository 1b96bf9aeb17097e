/*
 * Renders a tenant-only page asking the user to move their Pax8 connection to OAuth2, and its
 * single button runs UpdateTokensPax8Oauth2. That handler calls LoadIntegration to fetch the
 * tenant's integration into the integration field and copy its id into the cascaded userData. It
 * then asks DataProcessingPax8 for tokens, maps the integration onto a new Integration entity
 * carrying the OAuth2 access token, refresh token and expiry with ClientId and ClientSecret set to
 * null, and saves it through DataProcessingBillingBot before moving to /readytoinvoice. Service
 * errors are shown as messages and stop the step, while exceptions become LogError records shown
 * with an id from MessageLogError.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;

namespace BillingBotWasm.Client.Pages.Pax8
{
    /// <summary>
    /// Roles = "Tenant" limits this routed page to users in the Tenant role, and the error paths
    /// also expect userData to carry that tenant's id.
    /// </summary>
    [Authorize(Roles = "Tenant")]
    [Route("/UpdatePax8Oauth2")]
    public class UpdatePax8Oauth2 : ComponentBase
    {
        [Inject] private IMapper mapper { get; set; } = null!;
        [Inject] private DataProcessingPax8 dataProcessingPax8 { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private IJSRuntime js { get; set; } = null!;
        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        [CascadingParameter]
        public Task<AuthenticationState> AuthenticationState { get; set; }

        /// <summary>
        /// Cascaded from an ancestor and shared with it: this component writes IntegrationId and
        /// TokenPax8 into the same object and passes it to the lookup, token and save calls, so
        /// those values are visible to other holders after a run.
        /// </summary>
        [CascadingParameter]
        protected UserData? userData { get; set; }

        /// <summary>
        /// Reset to an empty IntegrationDto at the start of each LoadIntegration and replaced by
        /// the fetched entry only when the lookup succeeds; UpdateTokensPax8Oauth2 reads it right
        /// after.
        /// </summary>
        IntegrationDto integration { get; set; }

        /// <summary>
        /// Hand-built render tree: sequence numbers 0 to 22 are fixed constants so the diffing step
        /// can match frames between renders, and every OpenElement or OpenComponent must be closed
        /// in reverse order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "BillingBot :: Update Pax8");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "subscription-container");
            builder.AddMarkupContent(6,
                "<div class=\"logo-container\"><img src=\"billingbotlogoblue2_crop.png\" alt=\"Logo\" class=\"logo-image\"><br>\r\n" +
                "        <img src=\"images/red-hand-stop.png\" alt=\"Logo\" class=\"status-image\"></div>\r\n    ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "content-container");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", "text-align: center; font-family: Arial, sans-serif;");
            builder.AddMarkupContent(11,
                "<h2 style=\"color: #D32F2F;\"><strong>Action Required</strong> - Pax8 Authentication Update</h2>\r\n\r\n            ");
            builder.AddMarkupContent(12,
                "<div style=\"margin-bottom: 20px; color: #ffffff;\"><strong>Migrate to OAUTH2:</strong> We need to migrate your API connection to Pax8 to OAUTH2. " +
                "To do this, we will redirect you to Pax8 to authenticate and grant access to BillingBot. " +
                "After authorizing, your migration will be complete and you will be redirected back to BillingBot. \r\n" +
                "            </div>\r\n\r\n            ");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "button-container");
            builder.AddAttribute(15, "style", "margin-bottom: 20px");

            // The button's click is wired to UpdateTokensPax8Oauth2, and creating the callback
            // with this as receiver lets the component re-render after the handler's task
            // completes.
            builder.OpenComponent<SfButton>(16);
            builder.AddAttribute(17, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateTokensPax8Oauth2));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(20, "Complete OAUTH2 Migration");
            }));
            builder.CloseComponent();

            // These four closes end, innermost first, the button-container, the centered text div,
            // content-container and subscription-container.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(21, "\r\n\r\n");
            // A style element inserted into the page applies document-wide, so these class rules
            // are not scoped to this component.
            builder.AddMarkupContent(22,
                "<style>\r\n" +
                "    .subscription-container {\r\n" +
                "        display: flex;\r\n" +
                "        flex-direction: column;\r\n" +
                "        align-items: center;\r\n" +
                "        justify-content: center;\r\n" +
                "        height: 100%;\r\n" +
                "        color: #ffffff;\r\n" +
                "        background-color: #212121;\r\n" +
                "        padding: 20px;\r\n" +
                "        border-radius: 5px;\r\n" +
                "        box-shadow: 0 4px 8px 0 rgba(0, 0, 0, 0.2);\r\n" +
                "        width: 60%;\r\n" +
                "        margin: auto;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .logo-container {\r\n" +
                "        text-align: center;\r\n" +
                "        margin-bottom: 20px;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .button-container {\r\n" +
                "        margin-top: 20px; /* Add space above the button if needed */\r\n" +
                "        text-align: center; /* Center the button if it's not already centered by the button class */\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .logo-image {\r\n" +
                "        width: 40%;\r\n" +
                "        height: auto;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .robot-image {\r\n" +
                "        width: 20%;\r\n" +
                "        height: auto;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .status-image {\r\n" +
                "        width: 10%;\r\n" +
                "        height: auto;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .content-container {\r\n" +
                "        text-align: center;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        .content-container h1 {\r\n" +
                "            font-size: 2.5em; /* Adjust the size as needed */\r\n" +
                "            margin: 10px 0;\r\n" +
                "            color: #ffffff; /* Example color, change as needed */\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        .content-container h2 {\r\n" +
                "            font-size: 2em; /* Adjust the size as needed */\r\n" +
                "            margin: 10px 0;\r\n" +
                "            color: #ffffff; /* Example color, change as needed */\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        .content-container h3 {\r\n" +
                "            font-size: 1.5em; /* Adjust the size as needed */\r\n" +
                "            margin: 10px 0;\r\n" +
                "            color: #ffffff; /* Example color, change as needed */\r\n" +
                "        }\r\n" +
                "\r\n" +
                "    .sign-up-button {\r\n" +
                "        background-color: #007bff;\r\n" +
                "        color: white;\r\n" +
                "        padding: 10px 20px;\r\n" +
                "        border: none;\r\n" +
                "        border-radius: 5px;\r\n" +
                "        cursor: pointer;\r\n" +
                "        font-size: 1em;\r\n" +
                "        margin-top: 20px;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "        .sign-up-button:hover {\r\n" +
                "            background-color: #0056b3;\r\n" +
                "        }\r\n" +
                "</style>");
        }

        /// <summary>
        /// Nothing is fetched on initialization; the integration and tokens are loaded only when
        /// the button is clicked.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
        }

        private async Task UpdateTokensPax8Oauth2()
        {
            try
            {
                // Must run before the token request: it fills integration, which is mapped into
                // the entity saved below, and sets userData.IntegrationId.
                await LoadIntegration();

                var accessToken = string.Empty;
                // The response entry carries both AccessToken, which is stored in userData, and
                // the OAuth2 fields AccessTokenOAuth2, RefreshToken and Expires_In used for the
                // entity.
                var response = await dataProcessingPax8.GetTokenPax8Async(userData);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }
                // An empty AccessToken counts as invalid data and ends the step before anything is
                // saved.
                if (string.IsNullOrEmpty(response.Entry.AccessToken))
                {
                    await showMessage.ShowMessageError("!Error. Invalid Data");
                    return;
                }

                accessToken = response.Entry.AccessToken;
                userData.TokenPax8 = accessToken;
                var request = new SaveIntegrationDto();
                var integrationUpdate = new Integration();
                // This Map overload copies the DTO's mapped values onto the existing destination
                // object instead of creating a new one.
                mapper.Map(integration, integrationUpdate);
                integrationUpdate.AccessTokenOAuth2 = response.Entry.AccessTokenOAuth2;
                integrationUpdate.RefreshTokenOAuth2 = response.Entry.RefreshToken;
                // Expiry is an absolute UTC time: with Expires_In 3600 at 10:00 UTC the stored
                // value is 11:00 UTC.
                integrationUpdate.TimeExpirationTokenPax8OAuth2 = DateTime.UtcNow.AddSeconds(response.Entry.Expires_In);

                request.integration = integrationUpdate;
                // request.userData is the same cascaded object, so the IntegrationId assignment
                // below also updates the shared userData.
                request.userData = userData;

                request.userData.IntegrationId = request.integration.Id.ToString();
                // The saved entity carries no client id or secret, only the OAuth2 tokens and the
                // fields mapped from integration.
                request.integration.ClientId = null;
                request.integration.ClientSecret = null;
                // A returned error is shown and stops the step, leaving the user on this page to
                // retry.
                var result = await dataProcessingBillingBot.UpdateIntegration(request);

                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                    return;
                }

                // forceLoad false keeps navigation inside the app, and replace false adds a
                // history entry instead of replacing this page.
                navigationManager.NavigateTo("/readytoinvoice",false,false);
            }
            catch (Exception ex)
            {
                //generar codigo error
                var error = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "UpdatePax8Oauth2.UpdateTokensPax8Oauth2",
                    TypeError = "Log_client"
                };
                // The error is recorded with the tenant id parsed from userData.TenantId, which
                // Guid.Parse requires to be GUID text, before the user sees anything.
                await dataProcessingBillingBot.CreateLogError(error);
                // MessageLogError supplies an id that is shown in front of the exception message.
                var errorID = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{errorID} {ex.Message}");

            }
        }

        /// <summary>
        /// Looks up the integration by the caller's userData. On a returned error it shows the
        /// message and returns normally, and exceptions are logged and shown but not rethrown, so
        /// the caller continues either way; integration stays an empty DTO unless the fetched entry
        /// was assigned.
        /// </summary>
        private async Task LoadIntegration()
        {
            try
            {
                integration = new IntegrationDto();
                var response = await dataProcessingBillingBot.GetIntegrationByCode(userData);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }
                integration = response.Entry;
                // The id is stored as text, and the save path sets it again from the mapped
                // entity's Id.
                userData.IntegrationId = integration.Id.ToString();
            }
            catch (Exception ex)
            {
                //generar codigo error
                var error = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "UpdatePax8Oauth2.LoadIntegration",
                    TypeError = "Log_client"
                };
                // Same logging pattern as the token handler, with SourceError naming this method
                // so the two paths can be told apart.
                await dataProcessingBillingBot.CreateLogError(error);

                var errorID = await showMessage.MessageLogError();
                await showMessage.ShowMessageError($"{errorID} {ex.Message}");
            }
        }
    }
}
