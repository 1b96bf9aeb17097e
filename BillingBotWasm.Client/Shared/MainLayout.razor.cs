/*
 * Builds the app's main layout in code: a toolbar, the page body wrapped in cascading user and
 * dashboard values, a help dialog, a support-request dialog and a docked sidebar holding the nav
 * menu. On initialization it registers itself on the injected layout service, creates fresh
 * UserData and Dashboard objects and fills the user id from the "sub" claim. Toolbar clicks flip
 * the sidebar, open settings, open the help dialog or log out. The help dialog leads to the
 * support dialog, whose form sends SupportRequest and closes both dialogs on success. A public
 * method starts a repeating timer whose callback reloads the "pax8" integration record, requests a
 * refreshed token, stores it on UserData and saves the updated integration.
 */
using AutoMapper;
using Blazored.LocalStorage;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Models;
using BillingBotWasm.Shared.Models.Dashboard;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Text.Json;

namespace BillingBotWasm.Client.Shared
{
    /// <summary>
    /// Layout component whose markup is produced by hand in BuildRenderTree rather than from a
    /// Razor template, so every attribute and callback is wired explicitly below.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Supplied by an ancestor cascading authentication state; OnInitializedAsync and IrLogout
        /// await it, so it must be present for those to work.
        /// </summary>
        [CascadingParameter]  public Task<AuthenticationState>? AuthenticationState { get; set; }
        /// <summary>
        /// Receives a reference to this instance in OnInitializedAsync, which lets holders of the
        /// same service reach this layout's public members.
        /// </summary>
        [Inject] private ServiceMainLayout serviceMainLayout { get; set; } = null!;
        [Inject] private IMapper mapper { get; set; } = null!;
        [Inject] private DataProcessingPax8 dataProcessingPax8 { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;

        private SfSidebar? sidebar;

        private List<Menu> menus = new List<Menu>();
        public bool SidebarToggle;
        public bool SidebarToggleFixed;
        /// <summary>
        /// Shared object cascaded to every page and passed to NavMenu; the token refresh writes
        /// CodeIntegration, IntegrationId and TokenPax8 into this same instance.
        /// </summary>
        public UserData UserData { get; set; } = null!;
        /// <summary>
        /// Cascaded to pages under UserData; it starts with Load set to false in
        /// OnInitializedAsync.
        /// </summary>
        public Dashboard dashboard { get; set; } = null!;

        private List<CustomMenuItem>? MenuItems;

        /// <summary>
        /// Passed to the sidebar as HtmlAttributes, which puts the "sidebar-menu" class on its root
        /// element.
        /// </summary>
        private Dictionary<string, object> HtmlAttribute = new Dictionary<string, object>()
    {
        {"class", "sidebar-menu"}
    };

        /// <summary>
        /// Controls the help dialog, even though ShowSupportDialog is the public method that sets
        /// it.
        /// </summary>
        private bool Visibility { get; set; }
        /// <summary>
        /// Controls the support-request dialog, which is opened from the help dialog's Contact
        /// Support button.
        /// </summary>
        private bool SupportDialogVisibility { get; set; }

        /// <summary>
        /// Bound field by field to the support form; it is never replaced, so after sending, the
        /// typed values remain and reappear if the dialog is reopened.
        /// </summary>
        private SupportRequestDTO SupportRequest { get; set; } = new SupportRequestDTO();

        /// <summary>
        /// Integration record most recently loaded by LoadIntegrationPax8; an Id of default means
        /// nothing usable was loaded.
        /// </summary>
        private IntegrationDto integration { get; set; } = null!;
        /// <summary>
        /// Holds the periodic refresh timer created by LoadTimerRefreshTokenPax8OAuth2.
        /// </summary>
        private System.Threading.Timer timerPax8 = null!;

        /// <summary>
        /// Sequence numbers are literal constants so the renderer's diff can match frames between
        /// renders; nested fragments keep counting inside this method, while the separate render
        /// methods below start again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "BillingBot :: PelroRa Cloud Concepts")));
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "id", "wrapper");
            builder.AddAttribute(5, "style", "height: 100vh;");

            builder.OpenElement(6, "div");
            builder.OpenComponent<SfToolbar>(7);
            builder.AddAttribute(8, "CssClass", "dockToolbar");
            builder.AddAttribute(9, "style", "background-color: #212121; border: 0px solid #121212");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderToolbarContent);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "main-content");
            builder.AddAttribute(13, "id", "maintext");
            builder.AddAttribute(14, "style", "background-color: #212121; color: #ffffff");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "content");
            builder.OpenComponent<AccessControl>(17);
            builder.CloseComponent();
            // Two nested cascading values wrap Body, so any page can take UserData and Dashboard
            // as cascading parameters without them being passed by hand.
            builder.OpenComponent<CascadingValue<UserData>>(18);
            builder.AddAttribute(19, "Value", UserData);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(userScope =>
            {
                userScope.OpenComponent<CascadingValue<Dashboard>>(21);
                userScope.AddAttribute(22, "Value", dashboard);
                userScope.AddAttribute(23, "ChildContent", (RenderFragment)(page => page.AddContent(24, Body)));
                userScope.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "id", "target");
            builder.AddAttribute(27, "class", "col-lg-12 control-section");
            builder.AddAttribute(28, "style", "height: 100%; text-align:center");

            // Help dialog: modal, drawn inside the "#target" div, showing RenderHelpContent and
            // clearing Visibility when closed.
            builder.OpenComponent<SfDialog>(29);
            builder.AddAttribute(30, "Height", "20%");
            builder.AddAttribute(31, "Width", "435px");
            builder.AddAttribute(32, "Target", "#target");
            builder.AddAttribute(33, "ShowCloseIcon", true);
            builder.AddAttribute(34, "IsModal", true);
            builder.AddAttribute(35, "Visible", Visibility);
            // Writes the dialog's own visibility changes back to the field, so closing via the
            // close icon keeps Visibility in step with what is shown.
            builder.AddAttribute(36, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visibility = value));
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(38);
                dialog.AddAttribute(39, "Content", (RenderFragment)RenderHelpContent);
                dialog.CloseComponent();
                dialog.OpenComponent<DialogEvents>(40);
                dialog.AddAttribute(41, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, DialogClosed));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            // Support dialog with the same layout as the help dialog but taller and wider for the
            // form; its Closed event resets SupportDialogVisibility.
            builder.OpenComponent<SfDialog>(42);
            builder.AddAttribute(43, "Height", "35%");
            builder.AddAttribute(44, "Width", "500px");
            builder.AddAttribute(45, "Target", "#target");
            builder.AddAttribute(46, "ShowCloseIcon", true);
            builder.AddAttribute(47, "IsModal", true);
            builder.AddAttribute(48, "Visible", SupportDialogVisibility);
            builder.AddAttribute(49, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => SupportDialogVisibility = value));
            builder.AddAttribute(50, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(51);
                dialog.AddAttribute(52, "Content", (RenderFragment)RenderSupportContent);
                dialog.CloseComponent();
                dialog.OpenComponent<DialogEvents>(53);
                dialog.AddAttribute(54, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, SupportDialogClosed));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            // Sidebar attached to ".main-content"; with EnableDock it collapses to a 72px strip
            // instead of disappearing, and opens to 300px.
            builder.OpenComponent<SfSidebar>(55);
            builder.AddAttribute(56, "HtmlAttributes", HtmlAttribute);
            builder.AddAttribute(57, "Target", ".main-content");
            builder.AddAttribute(58, "Width", "300px");
            builder.AddAttribute(59, "DockSize", "72px");
            builder.AddAttribute(60, "EnableDock", true);
            builder.AddAttribute(61, "Type", SidebarType.Auto);
            builder.AddAttribute(62, "IsOpen", SidebarToggle);
            // Keeps SidebarToggle in step when the sidebar opens or closes by itself, so the next
            // toolbar toggle flips from the real state.
            builder.AddAttribute(63, "IsOpenChanged", EventCallback.Factory.Create<bool>(this, value => SidebarToggle = value));
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenElement(65, "div");
                menu.AddAttribute(66, "class", "main-menu");
                menu.OpenElement(67, "div");
                // NavMenu receives the current UserData and SidebarToggle on each render, so it
                // can lay out its items for the open or docked state.
                menu.OpenComponent<NavMenu>(68);
                menu.AddAttribute(69, "UserData", UserData);
                menu.AddAttribute(70, "SidebarToggle", SidebarToggle);
                menu.CloseComponent();
                menu.CloseElement();
                menu.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Toolbar body: one Clicked handler for the whole toolbar plus the item list.
        /// </summary>
        private void RenderToolbarContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarEvents>(0);
            // Fires for every toolbar item; Toggle filters by tooltip so only the Menu item flips
            // the sidebar.
            builder.AddAttribute(1, "Clicked", EventCallback.Factory.Create<ClickEventArgs>(this, Toggle));
            builder.CloseComponent();
            builder.OpenComponent<ToolbarItems>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderToolbarItems);
            builder.CloseComponent();
        }

        /// <summary>
        /// Items from left to right: the Menu toggle, then, right-aligned, the user's email and
        /// Logout, the settings button and the info button.
        /// </summary>
        private void RenderToolbarItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddAttribute(1, "PrefixIcon", "e-icons e-print-layout");
            builder.AddAttribute(2, "TooltipText", "Menu");
            builder.AddAttribute(3, "Align", ItemAlign.Left);
            builder.CloseComponent();

            // AuthorizeView renders its child content only for an authenticated user, so the email
            // and Logout items are absent when signed out.
            builder.OpenComponent<AuthorizeView>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment<AuthenticationState>)(context => userItems =>
            {
                userItems.OpenComponent<ToolbarItem>(6);
                userItems.AddAttribute(7, "Text", UserData.PrimaryUserEmail);
                userItems.CloseComponent();
                userItems.OpenComponent<ToolbarItem>(8);
                userItems.AddAttribute(9, "Text", "Logout");
                userItems.AddAttribute(10, "Type", ItemType.Button);
                userItems.AddAttribute(11, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, IrLogout));
                userItems.AddAttribute(12, "PrefixIcon", "e-icons e-arrow-right");
                userItems.AddAttribute(13, "Align", ItemAlign.Right);
                userItems.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<ToolbarItem>(14);
            builder.AddAttribute(15, "PrefixIcon", "e-icons e-settings");
            builder.AddAttribute(16, "Type", ItemType.Button);
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, ShowSettings));
            builder.AddAttribute(18, "Align", ItemAlign.Right);
            builder.CloseComponent();

            // Info button calls ShowSupportDialog, which opens the help dialog, not the support
            // form directly.
            builder.OpenComponent<ToolbarItem>(19);
            builder.AddAttribute(20, "PrefixIcon", "e-icons e-circle-info");
            builder.AddAttribute(21, "Type", ItemType.Button);
            builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, ShowSupportDialog));
            builder.AddAttribute(23, "Align", ItemAlign.Right);
            builder.CloseComponent();
        }

        /// <summary>
        /// Help dialog body: a heading and two buttons, one opening the documentation in a new tab
        /// and one opening the support dialog.
        /// </summary>
        private void RenderHelpContent(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div style=\"text-align: center; font-size: larger\"><h2>Get Help</h2></div>\r\n<br>\r\n<br>\r\n");
            builder.OpenComponent<SfButton>(1);
            builder.AddAttribute(2, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(3, "Content", "BillingBot Documentation");
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DocsButtonClicked));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n<br>\r\n<br>\r\n");
            builder.OpenComponent<SfButton>(6);
            builder.AddAttribute(7, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(8, "Content", "Contact Support");
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SupportButtonClicked));
            builder.CloseComponent();
        }

        /// <summary>
        /// Support form: four text boxes bound to SupportRequest and a Send Request button.
        /// </summary>
        private void RenderSupportContent(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div style=\"text-align: center; font-size: large\"><h2>Contact Support</h2></div>\r\n<br>\r\n");
            builder.OpenElement(1, "div");
            // Each call gets its own outer sequence number and a setter and expression for one
            // property, giving Value/ValueChanged/ValueExpression two-way binding.
            RenderSupportField(builder, 2, "Subject", false, SupportRequest.Subject, value => SupportRequest.Subject = value, () => SupportRequest.Subject);
            builder.AddMarkupContent(3, "<br><br>\r\n");
            RenderSupportField(builder, 4, "Details", true, SupportRequest.Details, value => SupportRequest.Details = value, () => SupportRequest.Details);
            builder.AddMarkupContent(5, "<br><br>\r\n");
            RenderSupportField(builder, 6, "Best Contact Email", false, SupportRequest.ContactEmail, value => SupportRequest.ContactEmail = value, () => SupportRequest.ContactEmail);
            builder.AddMarkupContent(7, "<br><br>\r\n");
            RenderSupportField(builder, 8, "Best Contact Phone", false, SupportRequest.ContactPhone, value => SupportRequest.ContactPhone = value, () => SupportRequest.ContactPhone);
            builder.AddMarkupContent(9, "<br><br>\r\n");
            builder.OpenComponent<SfButton>(10);
            builder.AddAttribute(11, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(12, "Content", "Send Request");
            builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SendSupportRequest));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shared builder for one text box; value is the current text, setValue stores edits, and
        /// valueExpression names the bound property as the text box's binding requires.
        /// </summary>
        private void RenderSupportField(RenderTreeBuilder builder, int sequence, string placeholder, bool multiline, string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // OpenRegion gives the inner sequence numbers 0 to 5 their own scope, so the four
            // calls can reuse them without clashing in the diff.
            builder.OpenRegion(sequence);
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(0);
            builder.AddAttribute(1, "Placeholder", placeholder);
            // When multiline is false, sequence 2 is simply skipped; the diff accepts the missing
            // attribute.
            if (multiline)
            {
                builder.AddAttribute(2, "Multiline", true);
            }
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs before the first render; the render that happens while AuthenticationState is
        /// awaited already sees the non-null UserData and dashboard set beforehand.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            serviceMainLayout.Layout = this;
            dashboard = new Dashboard() { Load = false };
            UserData = new UserData();
            var context = await AuthenticationState!;
            if (context.User.Identity.IsAuthenticated)
            {
                var claimIdentity = context?.User.Identity as ClaimsIdentity;
                // Takes the first "sub" claim; if it is missing, UserId is set to null.
                var userIdClaim = claimIdentity?.FindFirst("sub")?.Value;
                UserData.UserId = userIdClaim;
            }
        }

        /// <summary>
        /// Opens the help dialog by setting Visibility and asking for a re-render.
        /// </summary>
        public void ShowSupportDialog()
        {
            Visibility = true;
            StateHasChanged();
        }

        private void DialogClosed(CloseEventArgs args)
        {
            Visibility = false;
            StateHasChanged();
        }

        /// <summary>
        /// Runs when the support dialog closes by any means, so the flag matches what is shown.
        /// </summary>
        private void SupportDialogClosed(CloseEventArgs args)
        {
            SupportDialogVisibility = false;
            StateHasChanged();
        }

        /// <summary>
        /// Calls the browser's window.open through JS interop with "_blank", opening the
        /// documentation in a new tab.
        /// </summary>
        private async void DocsButtonClicked()
        {
            await JSRuntime.InvokeVoidAsync("open", "https://docs.product-help.example", "_blank");
        }

        /// <summary>
        /// Sets only the support flag; the help dialog stays open beneath it until a send succeeds
        /// or the user closes it.
        /// </summary>
        private void SupportButtonClicked()
        {
            SupportDialogVisibility = true;
        }

        /// <summary>
        /// Stamps the tenant id on the request and sends it. On an error response the message is
        /// shown and both dialogs stay open with the text kept, so the user can retry; on success
        /// both dialogs close.
        /// </summary>
        private async void SendSupportRequest()
        {
            SupportRequest.TenantId = UserData.TenantId;
            var response = await dataProcessingBillingBot.SendSupportRequest(SupportRequest);
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
                return;
            }
            await showMessage.ShowMessageExitoso("Support request received. We'll be in touch soon.");
            SupportDialogVisibility = false;
            Visibility = false;
            StateHasChanged();
        }

        /// <summary>
        /// Handles clicks from any toolbar item; only the item whose TooltipText is "Menu" changes
        /// state.
        /// </summary>
        public void Toggle(ClickEventArgs args)
        {
            if (args.Item.TooltipText == "Menu")
            {
                SidebarToggle = !SidebarToggle;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Only navigates to the settings page; nothing is awaited.
        /// </summary>
        public async void ShowSettings(ClickEventArgs args)
        {
            NavigationManager.NavigateTo("/Settings");
        }

        /// <summary>
        /// Clears MenuItems, then starts the WebAssembly authentication logout flow at
        /// "authentication/logout" and re-renders.
        /// </summary>
        public async void IrLogout()
        {
            MenuItems = new List<CustomMenuItem>();
            var user = (await AuthenticationState).User;
            NavigationManager.NavigateToLogout("authentication/logout");

            StateHasChanged();
        }

        /// <summary>
        /// Starts a timer whose first tick and every later tick come after the given number of
        /// seconds; 1800 gives a refresh every 30 minutes. A value of 0 fires the callback once at
        /// once with no repeats. Each call stores a new timer in timerPax8.
        /// </summary>
        public void LoadTimerRefreshTokenPax8OAuth2(double TimeExpirationTokenPax8)
        {
            timerPax8 = new System.Threading.Timer(OnRefreshTokenPax8OAuth2, null, TimeSpan.FromSeconds(TimeExpirationTokenPax8), TimeSpan.FromSeconds(TimeExpirationTokenPax8));
        }
        /// <summary>
        /// Timer callback, run on a thread-pool thread with a null state. Order matters: the
        /// integration must be reloaded first, because the refresh call reads the ids it places on
        /// UserData, and the save needs the loaded record to copy from.
        /// </summary>
        public async void OnRefreshTokenPax8OAuth2(object state)
        {
            try
            {
                // This sets UserData.CodeIntegration to "pax8" and UserData.IntegrationId, which
                // the refresh call and the success message read. It catches its own errors and
                // returns normally, so the refresh below stops when no integration was loaded.
                await LoadIntegrationPax8();
                if (integration == null || integration.Id == default)
                {
                    return;
                }
                // Passes the shared UserData, which now carries the integration code and id set by
                // LoadIntegrationPax8.
                var responsePax8 = await dataProcessingPax8.GetTokenPax8RefreshAsync(UserData);

                if (responsePax8.IsError)
                {
                    await showMessage.ShowMessageError(responsePax8.Message);
                    return;
                }

                // An error-free response with an empty AccessToken is still treated as a failure,
                // and nothing is stored or saved.
                if (string.IsNullOrEmpty(responsePax8.Entry.AccessToken))
                {
                    await showMessage.ShowMessageError("!Error. Invalid Data");
                    return;
                }

                var token = responsePax8.Entry.AccessToken;

                // Stores the token on the shared UserData object, where it is visible to pages
                // that hold the cascaded instance.
                UserData.TokenPax8 = token;

                // userData points at the same UserData instance, so the IntegrationId assignment
                // below also changes this layout's UserData.
                SaveIntegrationDto saveIntegration = new()
                {
                    integration = new(),
                    userData = UserData,
                };

                //Actualizo los datos del integration para guardar en la DB
                mapper.Map(integration, saveIntegration.integration);
                // AutoMapper's Map(source, destination) fills the new object, so these token
                // fields change only the copy being saved, not the integration field.
                saveIntegration.integration.AccessTokenOAuth2 = responsePax8.Entry.AccessTokenOAuth2;
                saveIntegration.integration.RefreshTokenOAuth2 = responsePax8.Entry.RefreshToken;
                // Expiry is stored as an absolute UTC time; Expires_In of 3600 means one hour
                // after this line runs.
                saveIntegration.integration.TimeExpirationTokenPax8OAuth2 = DateTime.UtcNow.AddSeconds(responsePax8.Entry.Expires_In);
                saveIntegration.userData.IntegrationId = saveIntegration.integration.Id.ToString();
                // The payload sent for the update carries null for ClientId and ClientSecret; the
                // loaded integration field still holds its values.
                saveIntegration.integration.ClientId = null;
                saveIntegration.integration.ClientSecret = null;

                // Sends the copy plus UserData; only an error response stops the success message.
                BaseResponse<IntegrationResponseDto> responseIntegration = await dataProcessingBillingBot.UpdateIntegration(saveIntegration);

                if (responseIntegration.IsError)
                {
                    await showMessage.ShowMessageError(responseIntegration.Message);
                    return;
                }
                await showMessage.ShowMessageExitoso("Update Credential " + UserData.CodeIntegration + " Refresh successful!");

            }
            catch (Exception ex)
            {
                // Any exception in the refresh is written as a client log entry tagged with this
                // method's source name, then shown to the user with the standard log message
                // prefix.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MainLayout.OnRefreshToken",
                    TypeError = "Log_client",
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Fetches the integration with code "pax8" for the current UserData and keeps it in the
        /// integration field for the refresh to use.
        /// </summary>
        private async Task LoadIntegrationPax8()
        {
            try
            {
                // Resetting first means a failed lookup leaves an object whose Id is default,
                // which the caller uses as its signal to stop.
                integration = new IntegrationDto();
                UserData.CodeIntegration = "pax8";
                // The lookup reads UserData, so CodeIntegration must be set on the line above
                // before this call.
                BaseResponse<IntegrationDto> responseIntegration = await dataProcessingBillingBot.GetIntegrationByCode(UserData);
                if (responseIntegration.IsError)
                {
                    await showMessage.ShowMessageError(responseIntegration.Message);
                    return;
                }
                // After an error response, integration stays as an empty new object. The refresh
                // then stops without saving.
                integration = responseIntegration.Entry;
                UserData.IntegrationId = integration.Id.ToString();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown here rather than rethrown, so the caller carries
                // on and relies on the integration Id check to stop.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MainLayout.LoadIntegrationPax8",
                    TypeError = "Log_client",
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
    }
}
