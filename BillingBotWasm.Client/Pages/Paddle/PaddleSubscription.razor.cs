/*
 * Renders a tenant-only page that blocks access until a subscription is active. It offers two
 * routes: an "Activate Now" button that goes through a confirmation dialog, and a "Sign Up" button
 * that opens an external signup site in a new tab. On initialization the component checks the
 * cascaded user data for a subscription id; if there is none, it asks the billing service for the
 * tenant's record, and the outcome sets subscriptionExists, which drives the first button's
 * Disabled attribute. The first button only opens the modal, and the modal's own button calls the
 * Paddle service to activate. OnInitializedAsync, ActivatePaddle and LoadTenantPaddle handle
 * exceptions the same way: they store a LogError record through the billing service, then show an
 * error message.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Paddle;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Buttons;

namespace BillingBotWasm.Client.Pages.Paddle
{
    /// <summary>
    /// Only users in the "Tenant" role can reach this route; Blazor's authorization layer turns
    /// everyone else away before the component renders.
    /// </summary>
    [Authorize(Roles = "Tenant")]
    [Route("/Subscription")]
    public class PaddleSubscription : ComponentBase
    {

        [CascadingParameter] public Task<AuthenticationState>? AuthenticationState { get; set; }
        /// <summary>
        /// Cascaded from an ancestor component and used both as the source of PaddleSubscriptionId
        /// and TenantId and as the argument sent to both data services, so it must be populated
        /// before OnInitializedAsync runs.
        /// </summary>
        [CascadingParameter] protected UserData userData { get; set; } = null!;

        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private DataProcessingPaddle dataProcessingPaddle { get; set; } = null!;
        [Inject] private IJSRuntime js { get; set; } = null!;
        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        /// <summary>
        /// Stays null until LoadTenantPaddle gets a non-error response; it is read only on the path
        /// where the user data carries no subscription id.
        /// </summary>
        private BillingBotWasm.Shared.DTOs.Paddle.PaddleSubscriptionDTO tenantsPaddle { get; set; } = null!;
        private BillingBotWasm.Shared.Entities.Paddle.PaddleSubscriptionDataResponse paddleSubscriptionDataResponse = new();
        /// <summary>
        /// Starts true, so the Activate button renders disabled until OnInitializedAsync has
        /// decided its state.
        /// </summary>
        private bool subscriptionExists = true; // Disables the activate button if true

        /// <summary>
        /// Builds the page by hand with RenderTreeBuilder. Each sequence number must stay unique
        /// and tied to its position, because Blazor diffs renders by these numbers; reusing or
        /// reordering them makes the diff patch the wrong nodes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // The page title is passed as a RenderFragment to the PageTitle component, which
            // writes it into the document head.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "BillingBot :: Subscription");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "subscription-container");
            // Static markup is emitted with AddMarkupContent as a single block; Blazor inserts it
            // as raw HTML and does not diff inside it.
            builder.AddMarkupContent(6, "<div class=\"logo-container\"><img src=\"billingbotlogoblue2_crop.png\" alt=\"Logo\" class=\"logo-image\"><br>\n        <img src=\"images/red-hand-stop.png\" alt=\"Logo\" class=\"status-image\"></div>\n    ");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "content-container");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", "text-align: center; font-family: Arial, sans-serif;");
            builder.AddMarkupContent(11, "<h2 style=\"color: #D32F2F;\"><strong>Access Restricted</strong> - An active subscription to BillingBot is required to continue.</h2>\n  \n            ");
            builder.AddMarkupContent(12, "<div style=\"margin-bottom: 20px; color: #ffffff;\"><strong>Trial Users:</strong> If you're on a trial and seeing this message, you've reached the 5 invoice limit of the trial. Please activate your subscription to continue using BillingBot without interruption.\n            </div>\n\n            ");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "button-container");
            builder.AddAttribute(15, "style", "margin-bottom: 20px");
            builder.OpenComponent<SfButton>(16);
            builder.AddAttribute(17, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ActivateModal));
            // Binds Disabled two ways: the button reads subscriptionExists on each render, and the
            // DisabledChanged callback writes any change from the button back into the field.
            builder.AddAttribute(19, "Disabled", subscriptionExists);
            builder.AddAttribute(20, "DisabledChanged", EventCallback.Factory.Create<bool>(this, value => { subscriptionExists = value; }));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(22, "Activate Now");
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(23, "\n  \n            ");
            builder.AddMarkupContent(24, "<div style=\"margin-bottom: 20px; color: #ffffff;\"><strong>New Users:</strong> If you haven't started a trial or subscription yet, click the 'Sign Up' button below to visit signup.example and subscribe. Remember to use the same email address you registered with on this console to ensure correct activation of your subscription.\n            </div>\n\n            ");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "button-container");
            builder.OpenComponent<SfButton>(27);
            builder.AddAttribute(28, "class", "e-btn-pelrora-light-padded-hw");
            // The Sign Up button does not depend on subscriptionExists and is always enabled.
            builder.AddAttribute(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBillingBot));
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(31, "Sign Up");
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(32, "\n\n            ");
            builder.AddMarkupContent(33, "<div style=\"margin-top: 20px; color: #ffffff;\">\n                After signing up, please log out of this console and then log back in to confirm your subscription status and regain access.\n            </div>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(34, "\n\n");

            builder.OpenComponent<SfDialog>(35);
            builder.AddAttribute(36, "Width", "600px");
            // The dialog is modal, so the page behind it cannot be used while it is open.
            builder.AddAttribute(37, "IsModal", true);
            builder.AddAttribute(38, "ShowCloseIcon", true);
            builder.AddAttribute(39, "CssClass", "Dialogclass");
            // Visible and VisibleChanged form a two-way binding, so closing the dialog through its
            // own UI also clears ShowSubscriptionPaddleVisible and keeps the next render from
            // reopening it.
            builder.AddAttribute(40, "Visible", ShowSubscriptionPaddleVisible);
            builder.AddAttribute(41, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowSubscriptionPaddleVisible = value; }));
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(43);
                // The header fragment is empty, so the dialog shows only the content block and the
                // close icon.
                dialogBuilder.AddAttribute(44, "Header", (RenderFragment)(headerBuilder => { }));
                dialogBuilder.AddAttribute(45, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(46, "div");
                    contentBuilder.AddAttribute(47, "class", "content-container");
                    contentBuilder.AddMarkupContent(48, "<div class=\"logo-container\" style=\"margin-botton: 20px;\"><img src=\"robot-logo.png\" alt=\"Logo\" class=\"robot-image\"><br></div>\n                ");
                    contentBuilder.OpenElement(49, "div");
                    contentBuilder.AddAttribute(50, "style", "text-align: center; font-family: Arial, sans-serif; margin-bottom: 20px;");
                    contentBuilder.AddMarkupContent(51, "<h2 style=\"color: #D32F2F;\"><strong>Are you sure?</strong></h2>\n\n                    ");
                    contentBuilder.AddMarkupContent(52, "<div style=\"margin-bottom: 20px; color: #ffffff;\">\n                        Clicking the 'Activate Now' button will activate your subscription to BillingBot. You will be billed immediately.\n                    </div>\n\n                    ");
                    contentBuilder.OpenElement(53, "div");
                    contentBuilder.AddAttribute(54, "class", "button-container");
                    contentBuilder.AddAttribute(55, "style", "margin-bottom: 20px");
                    contentBuilder.OpenComponent<SfButton>(56);
                    contentBuilder.AddAttribute(57, "class", "e-btn-pelrora-light-padded-hw");
                    // Only this button, inside the confirmation dialog, triggers the activation
                    // call; the page-level Activate button just opens the dialog.
                    contentBuilder.AddAttribute(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ActivatePaddle));
                    contentBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(60, "Activate Now");
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(61, "\n    ");
                dialogBuilder.OpenComponent<DialogEvents>(62);
                // DialogEvents hooks the dialog's Closed event, so closing it by any route also
                // sets the visibility flag to false through DialogClose.
                dialogBuilder.AddAttribute(63, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, DialogClose));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(64, "\n\n");

            // The stylesheet is emitted inline with the component, so its rules apply to any
            // element on the page that uses these class names.
            builder.AddMarkupContent(65, @"<style>
    .subscription-container {
        display: flex;
        flex-direction: column;
        align-items: center;
        justify-content: center;
        height: 100%;
        color: #ffffff;
        background-color: #212121;
        padding: 20px;
        border-radius: 5px;
        box-shadow: 0 4px 8px 0 rgba(0, 0, 0, 0.2);
        width: 60%;
        margin: auto;
    }

    .logo-container {
        text-align: center;
        margin-bottom: 20px;
    }

    .button-container {
        margin-top: 20px; /* Add space above the button if needed */
        text-align: center; /* Center the button if it's not already centered by the button class */
    }

    .logo-image {
        width: 40%;
        height: auto;
    }

    .robot-image {
        width: 20%;
        height: auto;
    }

    .status-image {
        width: 10%;
        height: auto;
    }

    .content-container { text-align: center; }

    .content-container h1 {
        font-size: 2.5em; /* Adjust the size as needed */
        margin: 10px 0;
        color: #ffffff; /* Example color, change as needed */
    }

    .content-container h2 {
        font-size: 2em; /* Adjust the size as needed */
        margin: 10px 0;
        color: #ffffff; /* Example color, change as needed */
    }

    .content-container h3 {
        font-size: 1.5em; /* Adjust the size as needed */
        margin: 10px 0;
        color: #ffffff; /* Example color, change as needed */
    }

    .sign-up-button {
        background-color: #007bff;
        color: white;
        padding: 10px 20px;
        border: none;
        border-radius: 5px;
        cursor: pointer;
        font-size: 1em;
        margin-top: 20px;
    }

    .sign-up-button:hover { background-color: #0056b3; }
</style>");
        }


        /// <summary>
        /// Chooses the Activate button's state. If the user data already holds a subscription id,
        /// the button is enabled at once with no server call. Otherwise the tenant's record is
        /// fetched, and the button is enabled only when that record has an id. For example, a null
        /// user id plus a record id set to a value gives subscriptionExists = false, which means
        /// the button is enabled.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                if (userData.PaddleSubscriptionId == null)
                {
                    // Runs only when the user data lacks an id, so there is no network round trip
                    // when the id is already known.
                    await LoadTenantPaddle();
                    if (tenantsPaddle.PaddleSubscriptionId != null)
                    {
                        subscriptionExists = false;
                        // Requests a re-render after the await, so the button reflects the new
                        // flag.
                        StateHasChanged();
                    }
                    else
                    {
                        subscriptionExists = true;
                        StateHasChanged();
                    }
                }
                else
                {
                    subscriptionExists = false;
                    StateHasChanged();
                }
                
            }
            catch (Exception ex)
            {
                // The catch builds the log entry from userData.TenantId, so that value has to
                // parse as a Guid for the log to be written. The local clock supplies the
                // timestamp.
                var log = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "PaddleSubscription.OnInitializedAsync",
                    TypeError = "Log_client"
                };

                // The error is stored before the message is shown; the message text is the
                // service's log-error prefix followed by the exception message.
                await dataProcessingBillingBot.CreateLogError(log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Calls the browser's window.open through JS interop, with "_blank" to open the signup
        /// site in a new tab. Nothing on this page changes.
        /// </summary>
        private async void GoBillingBot() => await js.InvokeVoidAsync("open", "https://signup.example", "_blank");

        /// <summary>
        /// Only sets the visibility flag. Because the handler is invoked through an EventCallback,
        /// Blazor re-renders afterwards and the dialog appears.
        /// </summary>
        private async Task ActivateModal()
        {
            ShowSubscriptionPaddleVisible = true;
        }

        /// <summary>
        /// Sends the cascaded user data to the Paddle service to start the subscription. An error
        /// response shows its message and returns without changing state. Success shows a
        /// confirmation and stores the returned entry.
        /// </summary>
        private async Task ActivatePaddle()
        {
            try
            {
                BaseResponse<BillingBotWasm.Shared.Entities.Paddle.PaddleSubscriptionDataResponse> subscriptionResponse = await dataProcessingPaddle.PostActivePaddleSubscriptionAsync(userData);

                // On an error response, paddleSubscriptionDataResponse keeps its earlier value.
                if (subscriptionResponse.IsError)
                {
                    await showMessage.ShowMessageError(subscriptionResponse.Message);
                    return;
                }

                await showMessage.ShowMessageExitoso("Subscription has been activated. All functions are now unlocked.");
                // The entry is assigned after the success message is shown.
                paddleSubscriptionDataResponse = subscriptionResponse.Entry;
            }
            catch (Exception ex)
            {
                // Uses the same logging pattern as OnInitializedAsync, tagged with this method's
                // name so log entries can be told apart.
                var log = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "PaddleSubscription.ActivatePaddle",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Fetches the tenant's subscription record into tenantsPaddle. On an error response it
        /// shows the message and leaves the field as it was. Exceptions are logged and reported
        /// here and not rethrown, so the caller continues after this returns.
        /// </summary>
        private async Task LoadTenantPaddle()
        {
            try
            {
                BaseResponse<PaddleSubscriptionDTO> paddleResponse = await dataProcessingBillingBot.GetTenantPaddle(userData);

                if (paddleResponse.IsError)
                {
                    await showMessage.ShowMessageError(paddleResponse.Message);
                    return;
                }

                // Only a non-error response reaches this assignment.
                tenantsPaddle = paddleResponse.Entry;

            }
            catch (Exception ex)
            {

                var log = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "PaddleSubscription.LoadTenantPaddle",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Called from the DialogEvents Closed hook; clearing the flag keeps the bound Visible
        /// attribute in step with the dialog being closed.
        /// </summary>
        private async Task DialogClose(object args)
        {
            ShowSubscriptionPaddleVisible = false;
        }

        /// <summary>
        /// Drives the dialog's Visible attribute. ActivateModal sets it, and DialogClose and
        /// VisibleChanged clear it.
        /// </summary>
        private bool ShowSubscriptionPaddleVisible = false;
    }
}
