/*
 * Runs the first-time data import for a tenant after login. OnInitializedAsync resolves the
 * signed-in user and their tenant through LoadUserRol and LoadUserData, which fill the cascaded
 * UserData with user id, role, tenant id, Halo base URL, Halo token and processing period. Users
 * without a tenant are sent to /CreateTenant instead. When a tenant is present, RunSetupSequence
 * drives three integration updates in a fixed order, moving statusMessage and progressValue
 * forward between them. An exception in any of these methods is sent to CreateLogError and shown
 * to the user.
 */
using System.Security.Claims;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.SetupWizard;

[Authorize(Roles = "NewTenant")]
[Route("/Setup")]
public partial class Setup
{
    [CascadingParameter]
    public Task<AuthenticationState> AuthenticationState { get; set; }
    [CascadingParameter]
    protected UserData UserData { get; set; }

    [Inject]
    private IShowMessages showMessage { get; set; }
    [Inject]
    private IJSRuntime JSRuntime { get; set; }
    [Inject]
    private NavigationManager navigationManager { get; set; }

    [Inject]
    private DataProcessingPax8 dataProcessingPax8 { get; set; }
    [Inject]
    private DataProcessingHalo dataProcessingHalo { get; set; }
    [Inject]
    private DataProcessingBillingBot dataProcessingBillingBot { get; set; }


    private TenantDTO DataTenant { get; set; } = new TenantDTO();
    /// <summary>
    /// The yyyy-MM period chosen by LoadPeriodProcess and copied into UserData.ProcessPeriod.
    /// </summary>
    private string MonthProcess { get; set; }
    public ToastModel toastModel = new ToastModel();
    string ToastPosition = "Right";

    private bool setupComplete = false;
    private bool isSetupVisible = false;
    private string statusMessage = "Initializing setup...";
    private double progressValue = 0;
    private SfToast ToastObj; // Reference of SfToast

    protected override async Task OnInitializedAsync()
    {
        // LoadUserRol must finish first, because it sets UserId and calls LoadUserData, which sets
        // DataTenant to null when no tenant exists.
        await LoadUserRol();
        // DataTenant starts as an empty TenantDTO and is only reset inside LoadUserData. If the
        // user isn't authenticated, it stays non-null and the sequence still starts.
        if (DataTenant != null)
        {
            await RunSetupSequence();
        }

    }
    /// <summary>
    /// Companies are synced before products, and products before invoice lines. The results of the
    /// three calls are not inspected, so only an exception stops the sequence and lands in the
    /// catch.
    /// </summary>
    private async Task RunSetupSequence()
    {
        try
        {
            StateHasChanged();

            statusMessage = "Syncing and matching clients from HaloPSA and Pax8...";
            progressValue = 33;

            //Update companies by integration
            await dataProcessingBillingBot.UpdateCompaniesByIntegration(UserData);

            StateHasChanged();

            //Update Products by integration
            statusMessage = "Importing and mapping products from Pax8 to HaloPSA...";
            // progressValue is a percentage: 33 after the company step starts, 66 before products,
            // 85 before charges and 100 when done.
            progressValue = 66;
            StateHasChanged();

            await dataProcessingBillingBot.UpdateProductsByIntegration(UserData);

            // Import charges
            statusMessage = "Importing charges from Pax8...";

            
            progressValue = 85;
            StateHasChanged();

            await dataProcessingBillingBot.UpdateProcessedInvoiceLines(UserData);

            // Setup Complete
            setupComplete = true;
            progressValue = 100;
            statusMessage = "Setup Complete";
           
            StateHasChanged();
           
        }
        catch (Exception ex)
        {
            LogError logError = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(UserData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "Setup.RunSetupSequence",
                TypeError = "Log_client",
            };
            await dataProcessingBillingBot.CreateLogError(logError);
            // The user sees the generic text from MessageLogError followed by the exception
            // message.
            await showMessage.ShowMessageError(await showMessage.MessageLogError() +" "+ ex.Message);
        }
    }
    /// <summary>
    /// Reads the sub claim into UserId before loading tenant data, because GetTenant receives the
    /// whole UserData. The role claim is added to the current ClaimsIdentity in place, alongside
    /// any roles it already has.
    /// </summary>
    private async Task LoadUserRol()
    {
        try
        {
            var authState = await AuthenticationState;
            var user = authState.User;
            // Verify if the user is authenticated
            if (user.Identity.IsAuthenticated)
            {

                // Obtener el ClaimsIdentity del ClaimsPrincipal
                var identity = user.Identity as ClaimsIdentity;
                // Retrieve the user ID from the ClaimsIdentity
                string userId = identity.FindFirst("sub")?.Value;
                UserData.UserId = userId;
                // Load the tenant data
                await LoadUserData();

                if (DataTenant != null)
                {
                    string rol = "Tenant";
                    // Add the role without removing the existing roles
                    identity.AddClaim(new Claim(ClaimTypes.Role, rol));
                    UserData.Role = rol;

                    // Obtain the main infor of the HALOPSA and PAX8 subscription
                    UserData.TenantId = DataTenant.Id.ToString();
                    UserData.BaseUrlHalo = DataTenant.BaseUrl_Halo;

                    StateHasChanged();
                    
                }
                else
                {
                    // With no tenant record, the user gets a NewTenant role and is routed to
                    // /CreateTenant without reloading the app.
                    string rol = "NewTenant";
                    // Add the role without removing the existing roles
                    identity.AddClaim(new Claim(ClaimTypes.Role, rol));
                    UserData.Role = rol;
                    // Redirect to integration wizard
                    navigationManager.NavigateTo($"/CreateTenant", forceLoad: false);
                   
                    

                }

            }

        }
        catch (Exception ex)
        {
            // TryParse with a Guid.Empty fallback keeps logging possible while TenantId is still
            // unset or isn't a GUID.
            LogError logError = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.TryParse(UserData.TenantId, out var tenantGuid) ? tenantGuid : Guid.Empty,
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "Setup.LoadUserRol",
                TypeError = "Log_client",
            };
            await dataProcessingBillingBot.CreateLogError(logError);
            await showMessage.ShowMessageError(await showMessage.MessageLogError() +" "+ ex.Message);
        }
    }
    private async Task LoadUserData()
    {
        try
        {
            // Reset first, so a failed or empty lookup leaves DataTenant null, which the callers
            // read as no tenant.
            DataTenant = null;

            
            LoginPax8ResponseDto DataLoginPax8 = new LoginPax8ResponseDto();
            LoginHaloResponseDto DataLoginHalo = new LoginHaloResponseDto();
            // Get the tenant data from the database
            var tenant = await dataProcessingBillingBot.GetTenant(UserData);
            // A 404 means no tenant and isn't shown as an error. Other errors raise a toast, but
            // execution continues.
            if (tenant.IsError && tenant.CodigoError != "404")
            {
                await ShowMessage(new ToastModel { Content = tenant.Message });
            }
            // Only the exact message NO TENANT clears DataTenant. Any other response, including an
            // error, takes Entry as it is.
            if (tenant.Message == "NO TENANT")
            {
                DataTenant = null;
            }
            else
            {
                DataTenant = tenant.Entry;
            }
            if (DataTenant != null)
            {
                 // Login to HaloPSA
                var loginHaloResponseDto = await dataProcessingHalo.LoginHalo(DataTenant);
                if (loginHaloResponseDto.IsError)
                {
                    await ShowMessage(new ToastModel { Content = loginHaloResponseDto.Message });
                }
                else
                {
                    DataLoginHalo = loginHaloResponseDto.Entry;
                }

                // If the Halo login failed, DataLoginHalo is still the fresh empty DTO, so
                // TokenHalo gets that DTO's default access_token.
                UserData.TokenHalo = DataLoginHalo.access_token;
                 // Load period process
                LoadPeriodProcess();
               
            }

        }
        catch (Exception ex)
        {
            LogError logError = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.TryParse(UserData.TenantId, out var tenantGuid) ? tenantGuid : Guid.Empty,
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "Setup.LoadUserData",
                TypeError = "Log_client",
            };
            await dataProcessingBillingBot.CreateLogError(logError);
            await showMessage.ShowMessageError(await showMessage.MessageLogError() +" "+ ex.Message);
        }

    }
    /// <summary>
    /// This method does is load the period process
    /// </summary>
    private void LoadPeriodProcess()
    {
        // Picks the processing month as yyyy-MM: the current month from day 7 onward, otherwise
        // the previous month. On day 3, i=1 fails the day check and date moves back one month, so
        // i=2 assigns that earlier month. Once MonthProcess is set, later passes change nothing,
        // and a value already set on this instance is kept.
        DateTime date = DateTime.Now;

        //First I need to validate the month to process
        for (var i = 1; i < 13; i++)
        {
            var actualDate = date.Year.ToString() + "-" + date.ToString("MM");
            if (string.IsNullOrEmpty(MonthProcess))
            {
                if (i > 1 || (i == 1 && date.Day > 6)) //this is to validate the days of the month
                {
                    MonthProcess = actualDate;
                }

            }
            date = date.AddMonths(-i);

        }
        //each time we load the page, we need to update the userData
        UserData.ProcessPeriod = MonthProcess;

    }

    private async Task ShowMessage(ToastModel _toastModel)
    {
        // Overwrites the passed model's title and styling with the error look before showing it
        // through the SfToast held in ToastObj.
        _toastModel.Title = "Error!";
        _toastModel.CssClass = "e-toast-danger";
        _toastModel.Icon = "e-error toast-icons";
        await this.ToastObj.ShowAsync(_toastModel);
    }
}
