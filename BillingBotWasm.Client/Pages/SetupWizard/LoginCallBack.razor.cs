/*
 * Handles the return from a Pax8 authorization redirect. It reads the code query parameter and
 * pairs it with a tenant id stashed in local storage under a fixed key, then sends both on the
 * cascaded UserData through UpdateAuthorizationCodePax8. The stored tenant id is removed right
 * after it is read, so the key serves one callback. Whatever the outcome, the page then asks
 * JavaScript to close its own tab.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Logging;
using Syncfusion.Blazor.Navigations;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Blazored.LocalStorage;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.SetupWizard
{
    [Authorize]
    [Route("/logincallback")]
    public partial class LoginCallBack
    {
        [CascadingParameter]
        protected UserData userData { get; set; }
        [Inject]
        private ILocalStorageService localStorage { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        [Inject]
        private IShowMessages showMessage { get; set; }
        public string MyProperty { get; set; }
        protected override async Task OnInitializedAsync()
        {
            string url = navigationManager.Uri;
            Uri myUri = new Uri(url);
            var queryParams = QueryHelpers.ParseQuery(myUri.Query);
            StringValues codeValues = queryParams["code"];
            // StringValues converts implicitly to string: null when the code parameter is absent,
            // the single value when it appears once, and a comma-joined string if it is repeated.
            MyProperty = codeValues;

            userData.AuthorizationCodePax8 = MyProperty;
            userData.TenantId = await localStorage.GetItemAsync<string>("temporary123");
            await localStorage.RemoveItemAsync("temporary123");

            var response = await dataProcessingBillingBot.UpdateAuthorizationCodePax8(userData);
            // Only an error response is reported, and the tab is closed afterwards either way.
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
            }
            
            // Close the current tab/window
            await JSRuntime.InvokeVoidAsync("closeCurrentTab");
        }
    }
}
