/*
 * Shows a modal dialog telling the user that the trial invoice limit has been exceeded, with an
 * Activate Now button. The button calls ActivatePaddle, which asks DataProcessingPaddle to
 * activate the subscription for the cascaded userData and reports the outcome through
 * IShowMessages. Any exception is recorded with DataProcessingBillingBot.CreateLogError and then
 * shown to the user. Closing the dialog runs DialogClose, which hides it and calls the parent's
 * CloseShowSubscriptionPaddle delegate with false. The styles that the content relies on are
 * emitted as a style block after the dialog.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Paddle;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public class ShowSubscriptionPaddle : ComponentBase
    {
        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private DataProcessingPaddle dataProcessingPaddle { get; set; } = null!;

        /// <summary>
        /// Cascaded from an ancestor component. ActivatePaddle passes it to the activation call and
        /// parses its TenantId when logging a failure.
        /// </summary>
        [CascadingParameter] protected UserData userData { get; set; } = null!;
        /// <summary>
        /// The parent must supply this delegate. DialogClose invokes it with the null-forgiving
        /// operator, so a null value throws there.
        /// </summary>
        [Parameter] public Func<bool, Task<bool>>? CloseShowSubscriptionPaddle { get; set; }
        [Parameter] public bool ShowSubscriptionPaddleVisible { get; set; }
        /// <summary>
        /// Starts as an empty instance and is replaced with the response's Entry after a successful
        /// activation.
        /// </summary>
        private PaddleSubscriptionDataResponse paddleSubscriptionDataResponse = new PaddleSubscriptionDataResponse();

        /// <summary>
        /// Emitted as raw markup after the dialog on every render. The class names used in the
        /// dialog content, such as content-container and robot-image, rely on these rules.
        /// </summary>
        private const string PageStyles = @"<style>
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
        margin-top: 20px;
        text-align: center;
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

    .content-container {
        text-align: center;
    }

        .content-container h1 {
            font-size: 2.5em;
            margin: 10px 0;
            color: #ffffff;
        }

        .content-container h2 {
            font-size: 2em;
            margin: 10px 0;
            color: #ffffff;
        }

        .content-container h3 {
            font-size: 1.5em;
            margin: 10px 0;
            color: #ffffff;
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

        .sign-up-button:hover {
            background-color: #0056b3;
        }
</style>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "600px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "ShowCloseIcon", true);
            builder.AddComponentParameter(4, "CssClass", "Dialogclass");
            builder.AddComponentParameter(5, "Visible", ShowSubscriptionPaddleVisible);
            // Keeps the parameter in step with the dialog's own visibility changes, so a later
            // render does not show the dialog again after the user closes it.
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowSubscriptionPaddleVisible = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(8);
                // The header is an empty fragment, so no title text is rendered.
                dialog.AddAttribute(9, "Header", (RenderFragment)(header => { }));
                dialog.AddAttribute(10, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(11, "div");
                    content.AddAttribute(12, "class", "content-container");
                    content.AddMarkupContent(13, "<div class=\"logo-container\" style=\"margin-botton: 20px;\"><img src=\"robot-logo.png\" alt=\"Logo\" class=\"robot-image\"><br></div>");
                    content.OpenElement(14, "div");
                    content.AddAttribute(15, "style", "text-align: center; font-family: Arial, sans-serif; margin-bottom: 20px;");
                    content.AddMarkupContent(16, "<h2 style=\"color: #D32F2F;\"><strong>Invoice Trial Limit Exceeded</strong></h2>");
                    content.AddMarkupContent(17, "<div style=\"margin-bottom: 20px; color: #ffffff;\">The BillingBot Trial allows you to send a total of 5 invoices to HaloPSA. Please reduce the number of queued invoices to 5 or less or activate your subscription to BillingBot to continue sending invoices.</div>");
                    content.AddMarkupContent(18, "<div style=\"margin-bottom: 20px; color: #ffffff;\">Clicking the 'Activate Now' button will activate your subscription to BillingBot. You will be billed immediately and all functionality will be unlocked.</div>");
                    content.OpenElement(19, "div");
                    content.AddAttribute(20, "class", "button-container");
                    content.AddAttribute(21, "style", "margin-bottom: 20px");
                    content.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(22);
                    content.AddAttribute(23, "class", "e-btn-pelrora-light-padded-hw");
                    // The callback is bound with this component as receiver, so the component
                    // re-renders after ActivatePaddle completes.
                    content.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ActivatePaddle));
                    content.AddAttribute(25, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(26, "Activate Now");
                    }));
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(27);
                dialog.AddComponentParameter(28, "Closed", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.CloseEventArgs>(this, DialogClose));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            // Added at the top level, after the dialog closes, rather than inside the dialog
            // content.
            builder.AddMarkupContent(29, PageStyles);
        }

        private async Task ActivatePaddle()
        {
            try
            {
                // An error response is a normal result and is reported without logging. Exceptions
                // thrown here, including those from the message calls below, go to the catch block
                // instead.
                var subscriptionResponse = await dataProcessingPaddle.PostActivePaddleSubscriptionAsync(userData);
                if (subscriptionResponse.IsError)
                {
                    await showMessage.ShowMessageError(subscriptionResponse.Message);
                    return;
                }
                // The success message is shown before the entry is stored.
                await showMessage.ShowMessageExitoso($"Subscription has been activated. All functions are now unlocked.");
                paddleSubscriptionDataResponse = subscriptionResponse.Entry;
            }
            catch (Exception ex)
            {
                // Guid.Parse needs TenantId in GUID form; otherwise it throws here and that
                // exception leaves the method. The logged message joins the exception message and
                // stack trace, and DateTime.Now records local time.
                var log = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ShowSubscriptionPaddle.ActivatePaddle",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(log);
                // The user sees the text returned by MessageLogError, followed by the exception
                // message.
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }
        private async Task DialogClose(object args)
        {
            // The dialog is hidden locally first. The parent then receives false through its
            // delegate, and the returned bool is awaited but not used.
            ShowSubscriptionPaddleVisible = false;
            await CloseShowSubscriptionPaddle!.Invoke(false);
        }
    }
}
