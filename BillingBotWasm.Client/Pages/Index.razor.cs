/*
 * Sets up the signed-in user's session on the root page and then sends them to the right page. On
 * startup it first asks the backend which sign-in method is configured, and every later branch
 * depends on that value. It then reads the user's claims, and for auth0 it also reads an access
 * token. It fills the cascaded userData, looks up the tenant and its Paddle subscription, runs the
 * data version update and starts the Pax8 token timer. Finally it navigates to subscription,
 * ready-to-invoice or tenant creation. The fields DataTenant and tenantsPaddle carry the results
 * of LoadUserData into LoadUserRol, so those two calls must run in that order.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Services;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Spinner;
using System.IdentityModel.Tokens.Jwt;
using System.Text.Json;
using ToastPosition = Syncfusion.Blazor.Notifications.ToastPosition;
using BillingBotWasm.Shared.DTOs.Paddle;

namespace BillingBotWasm.Client.Pages
{
    [Authorize]
    [Route("/")]
    public partial class Index
    {
        /// <summary>
        /// Awaited in LoadUserRol to get the current ClaimsPrincipal.
        /// </summary>
        [CascadingParameter]
        public Task<AuthenticationState> AuthenticationState { get; set; }
        [Inject]
        private ServiceMainLayout serviceMainLayout { get; set; }
        [Inject]
        private ILocalStorageService localStorage { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private IAccessTokenProvider AccessTokenProvider { get; set; }
        [Inject]
        private IShowMessages showMessage { get; set; }
        [Inject]
        private DataProcessingIngramMicro dataProcessingIngramMicro { get; set; }
        [Inject]
        private DataProcessingPaddle dataProcessingPaddle { get; set; }
        [Inject]
        private DataProcessingPax8 dataProcessingPax8 { get; set; }
        [Inject]
        private DataProcessingHalo dataProcessingHalo { get; set; }
        [Inject]
        private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Cascaded from a parent and changed in place here; it is saved to local storage before
        /// some of the navigations.
        /// </summary>
        [CascadingParameter]
        protected UserData userData { get; set; }
        /// <summary>
        /// Only "auth0" and "B2C" are checked; any other value skips the email and token branches.
        /// </summary>
        private string authenticationMethod = string.Empty;
        private string paddleToken = string.Empty;
        private System.Threading.Timer timer;
        /// <summary>
        /// LoadUserData sets this to null before the lookup, and null means the user has no tenant
        /// yet.
        /// </summary>
        private TenantDTO DataTenant { get; set; } = new TenantDTO();
        /// <summary>
        /// Stays null when there is no tenant or the Paddle lookup fails; a tenant user then gets
        /// no navigation.
        /// </summary>
        private PaddleSubscriptionDTO tenantsPaddle { get; set; }
        public ToastModel toastModel = new ToastModel();
        private SfToast ToastObj;
        private string ToastPosition = "Right";
        private SfSpinner? SpinnerObj;
        /// <summary>
        /// Cleared only after LoadUserRol finishes, so the spinner stays on if the sign-in method
        /// can't be loaded.
        /// </summary>
        private bool IsLoading = true;

        protected override async Task OnInitializedAsync()
        {
            authenticationMethod = await LoadAuthenticationMethod();

            // An empty value means the backend call failed and its own error was already shown;
            // this adds a second, generic error.
            if (string.IsNullOrEmpty(authenticationMethod))
            {
                await showMessage.ShowMessageError("ERROR! authenticationMethod");
                return;
            }

            await LoadUserRol();

            IsLoading = false;
            StateHasChanged();
        }

        private async Task LoadUserRol()
        {
            var authState = await AuthenticationState;
            var userPrincipal = authState.User;

            // Users who are not authenticated get no role, no stored data and no navigation.
            if (userPrincipal.Identity.IsAuthenticated == true)
            {
                // Initialize an empty string to hold the token
                var authToken = string.Empty;
                var userScopes = new List<string>();

                // Check if Auth0 is used to fetch the token
                if (authenticationMethod == "auth0")
                {
                    // If no token is returned, authToken and userScopes stay empty, and so does
                    // the auth0 email.
                    var tokenResult = await AccessTokenProvider.RequestAccessToken();

                    if (tokenResult.TryGetToken(out var token))
                    {
                        // Decode the token (without validating the signature, as you're just using it as a Bearer token)
                        var jwtHandler = new JwtSecurityTokenHandler();
                        // Parses the JWT payload without checking its signature.
                        var jwtToken = jwtHandler.ReadJwtToken(token.Value);

                        // Retrieve user data from token claims
                        var userList = jwtToken?.Payload.Values.ToList();
                        // Reads payload values by position, so the username and scopes depend on
                        // the order of claims in the token.
                        authToken = userList[0].ToString();  // Assuming index 0 contains usernme
                        var scopes = userList[8].ToString();

                        // The ninth payload value is expected to be JSON array text of scope
                        // names.
                        userScopes = JsonSerializer.Deserialize<List<string>>(scopes);
                    }
                }

                // Get user identity from claims principal
                var identity = userPrincipal?.Identity as ClaimsIdentity;

                // Get userId (subject) from the claims
                var userId = identity.FindFirst("sub")?.Value;

                // Get email from the relevant claim
                var email = string.Empty;
                // The B2C "emails" claim is JSON array text, which is parsed into the first
                // address below.
                if (authenticationMethod == "B2C") email = identity.FindFirst("emails")?.Value;
                if (authenticationMethod == "auth0") email = authToken;

                // Store userId in user data model
                userData.UserId = userId;

                // Handle deserialization of emails for B2C
                if (authenticationMethod == "B2C" && !string.IsNullOrEmpty(email))
                {
                    // If parsing fails, PrimaryUserEmail keeps its earlier value and the page
                    // carries on.
                    try
                    {
                        var emailArray = JsonSerializer.Deserialize<string[]>(email);
                        if (emailArray != null && emailArray.Length > 0)
                        {
                            userData.PrimaryUserEmail = emailArray[0];
                        }
                    }
                    catch (JsonException ex)
                    {
                        Console.WriteLine("Failed to deserialize email claim.");
                    }
                }

                if (authenticationMethod == "auth0")
                {
                    userData.PrimaryUserEmail = email;
                    userData.TokenScopes = userScopes;
                }

                // Passes the primary email to a JavaScript function before the tenant lookup; for
                // auth0 without a token this is empty.
                await JSRuntime.InvokeVoidAsync("startProfitWell", userData.PrimaryUserEmail);

                // Load user role data
                string resultado = await LoadUserData();

                // LoadUserData returns a non-empty string only when the tenant request fails with
                // a code other than 404.
                if (string.IsNullOrEmpty(resultado)) // Check if there are no errors
                {
                    if (DataTenant != null) // If the user has a tenant
                    {
                        var role = "Tenant";
                        // The role claim is added only to the in-memory identity for this session.
                        identity.AddClaim(new Claim(ClaimTypes.Role, role));
                        userData.Role = role;

                        if (tenantsPaddle != null)
                        {
                            if (tenantsPaddle.PaddleId == null)
                            {
                                // Navigates without saving userData to local storage, unlike the
                                // other two routes.
                                navigationManager.NavigateTo("/Subscription", false, false);
                            }
                            else
                            {
                                await localStorage.SetItemAsync("UserData", userData);
                                // Tenants with a Paddle id go straight to the ready-to-invoice
                                // page.
                                navigationManager.NavigateTo("/readytoinvoice", false, false);
                            }
                        }
                    }
                    else
                    {
                        var role = "NewTenant";
                        identity.AddClaim(new Claim(ClaimTypes.Role, role));
                        userData.Role = role;

                        await localStorage.SetItemAsync("UserData", userData);
                        // Users without a tenant are stored as NewTenant and sent to the page that
                        // creates one.
                        navigationManager.NavigateTo("/CreateTenant", false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an error message, or an empty string when the tenant lookup succeeded. It also
        /// fills userData and the tenant fields for LoadUserRol.
        /// </summary>
        private async Task<string> LoadUserData()
        {
            DataTenant = null;
            var message = string.Empty;
            LoginHaloResponseDto userHalo = new LoginHaloResponseDto();

            // Marked as a first connection only while GetTenant runs, then reset to false.
            userData.FirstConnection = true;

            // Check if the user has a tenant to load information
            BaseResponse<TenantDTO> responseDataTenant = await dataProcessingBillingBot.GetTenant(userData);

            // A 404 is treated as a user with no tenant, not as a failure.
            if (responseDataTenant.IsError && responseDataTenant.CodigoError != "404")
            {
                await showMessage.ShowMessageError(responseDataTenant.Message);
                return responseDataTenant.Message;
            }

            if (responseDataTenant.Message == "NO TENANT")
            {
                DataTenant = null;
            }
            else
            {
                DataTenant = responseDataTenant.Entry;
            }

            userData.FirstConnection = false;
            userData.EnabledPax8OAuth2 = true;

            // ***** Update version of the data of the database *****
            if (DataTenant != null)
            {
                // Set before LoadTenantPaddle, UpdateVersion20 and the token load, since all of
                // them receive userData.
                userData.TenantId = DataTenant.Id.ToString();
                userData.BaseUrlHalo = DataTenant.BaseUrl_Halo;
                await LoadTenantPaddle();

                BaseResponse<UserDataDto> version = await dataProcessingBillingBot.UpdateVersion20(userData);

                if (version.IsError)
                {
                    await showMessage.ShowMessageError(version.Message);
                }
                else
                {
                    // A non-empty Service in the reply means a migration ran, so the upgrade
                    // notice is shown.
                    if (!string.IsNullOrEmpty(version.Entry.Service))
                    {
                        await showMessage.ShowMessageExitoso("Your BillingBot console has been successfully upgraded to the latest version. Migration of your records was successful. If you experience any issues please log out and back in.");
                    }
                }

                // The layout's timer refreshes the Pax8 token when it falls due; a tenant without a
                // Pax8 token gets no timer.
                BaseResponse<UserDataDto> tokens = await dataProcessingBillingBot.LoadTokensIntegrationsTenant(userData);
                // If the token load fails, nothing is shown to the user and no timer is started.
                if (!tokens.IsError && tokens.Entry.TimeExpirationTokenPax8 > 0)
                {
                    serviceMainLayout.Layout.LoadTimerRefreshTokenPax8OAuth2(tokens.Entry.TimeExpirationTokenPax8);
                }

                // Null-conditional because LoadTenantPaddle leaves tenantsPaddle null on error.
                userData.PaddleSubscriptionId = tenantsPaddle?.PaddleSubscriptionId;

                userData.BNotMatchReadToinvoice = true;
                StateHasChanged();
            }
            // message is never changed after being set to empty, so reaching here always returns
            // empty, even if later steps showed errors.
            return message;
        }

        private async Task LoadTenantPaddle()
        {
            // Looks up the Paddle subscription for the tenant id stored in userData.
            BaseResponse<PaddleSubscriptionDTO> response = await dataProcessingBillingBot.GetTenantPaddle(userData);
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
                // On error, tenantsPaddle keeps whatever value it had before.
                return;
            }

            tenantsPaddle = response.Entry;
        }

        private async Task<string> LoadAuthenticationMethod()
        {
            var response = await dataProcessingBillingBot.AuthenticationMethod();
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
                return string.Empty;
            }
            // Returns the configured method name, which LoadUserRol compares with "auth0" and
            // "B2C".
            return response.Entry;
        }

        private async Task ShowMessage(ToastModel _toastModel)
        {
            // ToastObj is set through the markup's component reference, so this only works after
            // the page has rendered.
            await ToastObj.ShowAsync(_toastModel);
        }
    }
}
