/*
 * Edits the settings of one tenant integration in a dialog. When parameters first arrive, the
 * Integration's product and invoice booleans are folded into two radio-group strings, and the
 * credential controls are switched on or off depending on whether the integration is new and which
 * code it carries. TestCredentials checks the entered keys with the server and records that the
 * credentials changed. UpdateIntegrationSettings turns the radio strings back into booleans and
 * saves them: through the integration create/update calls, or for halo through a Halo key update
 * plus a tenant update. The parent learns the outcome through CloseSettingsIntegration: true after
 * a save, false when the dialog is dismissed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Blazored.LocalStorage;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Integrations;

using System.Net; 
using Syncfusion.Blazor.DropDowns; 
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Extensions.Configuration;


using Syncfusion.Blazor.Notifications;
using BillingBotWasm.Shared.Services;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities;
using Syncfusion.Blazor.Popups;
using BillingBotWasm.Shared.Models.Integrations;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;

namespace BillingBotWasm.Client.Pages.Integrations
{
    /// <summary>
    /// Settings Integration
    /// </summary>
    [Authorize(Roles = "Tenant")]
    public partial class SettingsIntegration
    {
        /// <summary>
        /// toast message
        /// </summary>
        public ToastModel toastModel = new ToastModel();
        /// <summary>
        /// SfToast
        /// </summary>
        private SfToast ToastObj;
        /// <summary>
        /// SfTextBox
        /// </summary>
        private SfTextBox TxtCustomerNumber;
        /// <summary>
        /// Toast Position
        /// </summary>
        private string ToastPosition = "Right";
        /// <summary>
        /// Selected value of the product-assignment radio group. It holds one of
        /// "ManuallyAssignProducts", "AssignDefaultProduct" or "CreateProductAutomatically", or is
        /// empty when product management is off.
        /// </summary>
        string checkedValueAssign = string.Empty;
        /// <summary>
        /// Selected value of the invoice-assignment radio group: "AssignNewInvoice",
        /// "AssignLastInvoice", "AssignRecurringInvoice" or empty. UpdateIntegrationSettings turns
        /// it back into at most one true invoice flag.
        /// </summary>
        string checkedValueAssignInvoice = string.Empty;
        /// <summary>
        /// Starts true and is set false whenever ManageProduct is on, so it tracks the inverse of
        /// that option.
        /// </summary>
        private bool showassign = true;

        /// <summary>
        /// Authorization
        /// </summary>
        [CascadingParameter]
        public Task<AuthenticationState> AuthenticationState { get; set; }

        /// <summary>
        /// Cascaded session data for the signed-in tenant. This component writes to it: the Ingram
        /// customer number, LiveTokenId after a successful test, and IntegrationId before an
        /// update.
        /// </summary>
        [CascadingParameter]
        protected UserData userData { get; set; } = null!;

        /// <summary>
        /// Integration
        /// </summary>
        [Parameter]
        public Integration Integration { get; set; }

        /// <summary>
        /// DTO Tenant
        /// </summary>
        [Parameter]
        public TenantDTO DataTenant { get; set; }

        /// <summary>
        /// Account options for the accounts-code selector. AccountsCodeChanged looks the chosen Id
        /// up here to copy its Name onto the Integration.
        /// </summary>
        [Parameter]
        public List<DataDefaultAccountsCode> ListDefaultAccountsCode { get; set; }

        /// <summary>
        /// Expense options; ExpenseCodeChanged resolves the selected Id against this list.
        /// </summary>
        [Parameter]
        public List<DataDefaultExpenseCode> ListDefaultExpenseCode { get; set; }

        /// <summary>
        /// Tax options; TaxCodeChanged resolves the selected Id against this list.
        /// </summary>
        [Parameter]
        public List<DataDefaultTaxCode> ListDefaultTaxCode { get; set; }

        /// <summary>
        /// Item code options offered for DefaultItemCode.
        /// </summary>
        [Parameter]
        public List<DataDefaultItemCode> ListDefaultItemCode { get; set; }

        /// <summary>
        /// to indicate if the select of DefaultAccountsCode is enabled.
        /// </summary>
        [Parameter]
        public bool enabledDefaultAccountsCode { get; set; }

        /// <summary>
        /// to indicate if the select of DefaultExpenseCode is enabled.
        /// </summary>
        [Parameter]
        public bool enabledDefaultExpenseCode { get; set; }

        /// <summary>
        /// to indicate if the select of DefaultTaxCode is enabled.
        /// </summary>
        [Parameter]
        public bool enabledDefaultTaxCode { get; set; }

        /// <summary>
        /// to indicate if the select of DefaultItemCode is enabled.
        /// </summary>
        [Parameter]
        public bool enabledDefaultItemCode { get; set; }

        /// <summary>
        /// New Integration
        /// </summary>
        [Parameter]
        public bool newIntegration { get; set; }

        /// <summary>
        /// Close Integrations
        /// </summary>
        [Parameter]
        public Func<bool, Task<bool>> CloseSettingsIntegration { get; set; }

        ///<inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            // FirstRendering makes the setup below run once per component instance. Later
            // parameter updates from the parent do not overwrite the radio selections or
            // credential states the user has already changed.
            if (!FirstRendering)
            {
                // The three product checks are independent, so if several flags are true the last
                // one wins. For example, with ManuallyAssignProduct and CreateProductAutomatically
                // both true, checkedValueAssign ends as "CreateProductAutomatically".
                if (Integration.ManageProduct)
                {
                    if (Integration.ManuallyAssignProduct)
                    {
                        checkedValueAssign = "ManuallyAssignProducts";
                    }

                    if (Integration.AssignDefaultProduct)
                    {
                        checkedValueAssign = "AssignDefaultProduct";
                    }

                    if (Integration.CreateProductAutomatically)
                    {
                        checkedValueAssign = "CreateProductAutomatically";
                    }
                    showassign = false;
                }

                // Same last-wins order for invoices: AssignRecurringInvoice overrides
                // AssignLastInvoice, which overrides AssignNewInvoice.
                if (Integration.AssignNewInvoice)
                {
                    checkedValueAssignInvoice = "AssignNewInvoice";
                }
                if (Integration.AssignLastInvoice)
                {
                    checkedValueAssignInvoice = "AssignLastInvoice";
                }
                if (Integration.AssignRecurringInvoice)
                {
                    checkedValueAssignInvoice = "AssignRecurringInvoice";
                }

                // New Integration
                if (newIntegration && Integration.CodeIntegration != "csv")
                {
                    // A new non-csv integration starts with editable credentials. The URL field is
                    // opened only for halo and the customer number only for ingram.
                    // buttonTestCredentials is cleared so testing is available straight away.
                    EnabledCredentials = true;
                    EnabledCredentialsURL = (Integration.CodeIntegration == "halo");
                    EnabledIngramCustomerNumber = (Integration.CodeIntegration == "ingram");
                    buttonTestCredentials = false;
                }

                // Edit Integration
                if (!newIntegration)
                {
                    // When editing, buttonEnabledCredentials is cleared here; it is set back to
                    // true when ModifyCredentials reopens the credential fields.
                    buttonEnabledCredentials = false;
                }

                // Sent Data Integration
                valueAccountsCode = Integration.DefaultAccountsCode;
                // Seeds the dropdown-bound values from the saved codes so the selectors open on
                // the current choices.
                valueDefaultExpenseCode = Integration.DefaultExpenseCode;
                valueDefaultTaxCode = Integration.DefaultTaxCode;

                // Marks the one-time setup as done; it must come last so a throw above lets the
                // setup run again on the next parameter set.
                FirstRendering = true;
            }

        }

        /// <summary>
        /// Whether the credential inputs are editable. It is turned off after a successful test, so
        /// the tested values stay unchanged until ModifyCredentials reopens them.
        /// </summary>
        private bool EnabledCredentials { get; set; }

        private bool EnabledCredentialsURL { get; set; }

        private bool EnabledIngramCustomerNumber { get; set; }

        /// <summary>
        /// Starts true and is cleared for new integrations and by ModifyCredentials.
        /// TestCredentials sets it back to true after a successful check.
        /// </summary>
        private bool buttonTestCredentials { get; set; } = true;

        private bool buttonEnabledCredentials { get; set; } = true;

        /// <summary>
        /// Drives the busy indicator while UpdateIntegrationSettings runs. Every exit path of that
        /// method resets it to false.
        /// </summary>
        private bool UpdateIntegrationVisible { get; set; } = false;


        /// <summary>
        /// Settings Integration Visible
        /// </summary>
        [Parameter]
        public bool SettingsIntegrationVisible { get; set; } = false;

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
        }

        /// <summary>
        /// Guard for the one-time setup in OnParametersSetAsync.
        /// </summary>
        private bool FirstRendering { get; set; }

        /// <summary>
        /// Runs after the ManageProduct switch changes. Turning it on rebuilds the radio value from
        /// the stored flags, using the same last-wins order as the initial setup. Turning it off
        /// clears the selection, so a later save leaves all three product flags false.
        /// </summary>
        private void ManageProductsChange()
        {
            if (Integration.ManageProduct)
            {
                if (Integration.ManuallyAssignProduct)
                {
                    checkedValueAssign = "ManuallyAssignProducts";
                }
                if (Integration.AssignDefaultProduct)
                {
                    checkedValueAssign = "AssignDefaultProduct";
                }
                if (Integration.CreateProductAutomatically)
                {
                    checkedValueAssign = "CreateProductAutomatically";
                }
                showassign = false;
            }
            else
            {
                Integration.ManageProduct= false;
                checkedValueAssign = string.Empty;
                showassign = true;
            }
        }

        /// <summary>
        /// Update Integration
        /// </summary>
        private async Task UpdateIntegrationSettings()
        {
            try
            {
                // Set false only when ingram lacks a customer number. The save is skipped, the
                // error is shown, focus moves to the customer number box, and the dialog stays
                // open.
                var control = true;
                if(Integration.CodeIntegration == "ingram")
                {
                    if(String.IsNullOrEmpty(Integration.CustomerNumberIngram))
                    {
                        await showMessage.ShowMessageError("Customer number is necessary!!");
                        await TxtCustomerNumber.FocusAsync();
                        control = false;
                    }

                }
                if(control)
                {
                    // StateHasChanged is called explicitly so the busy indicator renders before
                    // the awaited save calls begin.
                    UpdateIntegrationVisible = true;
                    StateHasChanged();

                    // All six flags are cleared first and then rebuilt from the radio strings, so
                    // at most one product flag and at most one invoice flag end up true. These
                    // writes change the Integration in place before any save, so the object keeps
                    // the new flags even if the save then fails.
                    Integration.ManuallyAssignProduct = false;
                    Integration.AssignDefaultProduct = false;
                    Integration.CreateProductAutomatically = false;

                    Integration.AssignNewInvoice = false;
                    Integration.AssignLastInvoice = false;
                    Integration.AssignRecurringInvoice = false;

                    // Product flags are restored only while ManageProduct is on; otherwise all
                    // three stay false whatever checkedValueAssign holds.
                    if (Integration.ManageProduct)
                    {
                        if (checkedValueAssign == "ManuallyAssignProducts")
                        {
                            Integration.ManuallyAssignProduct = true;
                        }
                        if (checkedValueAssign == "AssignDefaultProduct")
                        {
                            Integration.AssignDefaultProduct = true;
                        }
                        if (checkedValueAssign == "CreateProductAutomatically")
                        {
                            Integration.CreateProductAutomatically = true;
                        }
                    }

                    if (checkedValueAssignInvoice == "AssignNewInvoice")
                    {
                        Integration.AssignNewInvoice = true;
                    }

                    if (checkedValueAssignInvoice == "AssignLastInvoice")
                    {
                        Integration.AssignLastInvoice = true;
                    }

                    if (checkedValueAssignInvoice == "AssignRecurringInvoice")
                    {
                        Integration.AssignRecurringInvoice = true;
                    }

                    // Only in case Ingram
                    if(Integration.CodeIntegration == "ingram")
                    {
                        // The customer number travels inside userData as well as the Integration,
                        // and both go into the DTO below.
                        userData.CustomerNumberIngramMicro = Integration.CustomerNumberIngram;
                    }

                    // Update Integration and Tenant in Database
                    if (Integration.CodeIntegration != "halo")
                    {
                        // Every code except halo is saved through the integration endpoints,
                        // creating or updating depending on newIntegration.
                        var dataIntegration = new BillingBotWasm.Shared.DTOs.Integrations.SaveIntegrationDto
                        {
                            integration = Integration,
                            userData = userData
                        };

                        if (newIntegration)
                        {
                            var responseIntegration = await dataProcessingBillingBot.CreateIntegration(dataIntegration);
                            if (responseIntegration.IsError)
                            {
                                await showMessage.ShowMessageError(responseIntegration.Message);
                                UpdateIntegrationVisible = false;
                                return;
                            }
                        }
                        else
                        {
                            // Tells the server whether the credentials were retested in this
                            // dialog. The flag is set only by a successful TestCredentials. The
                            // record's Id is copied into userData so the update targets this
                            // integration.
                            dataIntegration.ModifyCredentialsIntegration = ModifyCredentialsIntegration;
                            dataIntegration.userData.IntegrationId = dataIntegration.integration.Id.ToString();
                            
                            var responseTenant = await dataProcessingBillingBot.UpdateIntegration(dataIntegration);
                            if (responseTenant.IsError)
                            {
                                await showMessage.ShowMessageError(responseTenant.Message);
                                UpdateIntegrationVisible = false;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Halo keys are pushed only after a successful TestCredentials in this
                        // dialog. Otherwise only the tenant settings below are updated.
                        if (ModifyHalo)
                        {
                            HaloPSACredentialDTO haloPSACredentialDTO = new HaloPSACredentialDTO
                            {
                                UserID = DataTenant.UserId.ToString(),
                                TenantID = Integration.TenantId.ToString(),
                                ClientID = Integration.ClientId,
                                ClientSecret = Integration.ClientSecret,
                                AgentURL = Integration.agentURL,
                                Service = "",
                            };


                            var validate2 =
                                await dataProcessingBillingBot.UpdateHaloPSAKeys(haloPSACredentialDTO);
                            if (validate2.IsError)
                            {
                                await showMessage.ShowMessageError(validate2.Message);
                                UpdateIntegrationVisible = false;
                                return;
                            }
                        }

                        // For halo the settings live on the tenant record. Each option edited here
                        // is copied from the Integration onto DataTenant before UpdateTenant,
                        // including the names filled in by the code-changed handlers.
                        DataTenant.DefaultAccountsCode = Integration.DefaultAccountsCode;

                        DataTenant.DefaultIncomeAccountsName = Integration.DefaultIncomeAccountsName;
                        DataTenant.DefaultExpenseAccountsName = Integration.DefaultExpenseAccountsName;
                        DataTenant.DefaultTaxAccountsName = Integration.DefaultTaxAccountsName;
                        DataTenant.DefaultExpenseCode = Integration.DefaultExpenseCode;
                        DataTenant.DefaultTaxCode = Integration.DefaultTaxCode;
                        DataTenant.DefaultItemCode = Integration.DefaultItemCode;


                        DataTenant.ManageProduct = Integration.ManageProduct;
                        DataTenant.ManuallyAssignProduct = Integration.ManuallyAssignProduct;
                        DataTenant.AssignDefaultProduct = Integration.AssignDefaultProduct;
                        DataTenant.CreateProductAutomatically = Integration.CreateProductAutomatically;

                        DataTenant.AccountingIntegration = Integration.AccountingIntegration;

                        DataTenant.DropAzureLines = Integration.DropAzureLines;
                        DataTenant.CollapseAzureLines = Integration.CollapseAzureLines;
                        DataTenant.DropFavorableProRata = Integration.DropFavorableProRata;
                        DataTenant.DropZeroDollarLines = Integration.DropZeroDollarLines;

                        DataTenant.AssignNewInvoice = Integration.AssignNewInvoice;
                        DataTenant.AssignLastInvoice = Integration.AssignLastInvoice;
                        DataTenant.AssignRecurringInvoice = Integration.AssignRecurringInvoice;

                        var validate3 = await dataProcessingBillingBot.UpdateTenant(DataTenant);
                        if (validate3.IsError)
                        {
                            await showMessage.ShowMessageError(validate3.Message);
                            UpdateIntegrationVisible = false;
                            return;
                        }
                    }

                    // Success path: hide the busy indicator, confirm, hide the dialog, and report
                    // true so the parent can react to the saved settings.
                    UpdateIntegrationVisible = false;
                    await showMessage.ShowMessageExitoso("Settings have been updated.");
                    SettingsIntegrationVisible = false;
                    await CloseSettingsIntegration(true);
                }
            }
            catch (Exception e)
            {
                // Any exception hides the busy indicator, is stored as a client log tied to the
                // tenant, and is shown to the user. The dialog is left open.
                UpdateIntegrationVisible = false;
                var logIntegracion = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + e.Message + " - " + e.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "Settings.UpdateTenantSettings",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logIntegracion);  //Save Log Exception in database

                var ee = await showMessage.MessageLogError(); //Show Maessage Exception to User
                await showMessage.ShowMessageError(ee + " " + e.Message);
            }
        }


        /// <summary>
        /// Used only by ModifyCredentials to hand the tenant id to the Pax8 OAuth2 page opened in a
        /// new tab.
        /// </summary>
        [Inject] private ILocalStorageService localStorage { get; set; } = null!;

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = null!;

        /// <summary>
        /// show alert as need
        /// </summary>
        [Inject]
        private IShowMessages showMessage { get; set; } = null!;


        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        /// <summary>
        /// process pax8
        /// </summary>
        [Inject]
        private DataProcessingPax8 dataProcessingPax8 { get; set; } = null!;

        /// <summary>
        /// process halo
        /// </summary>
        [Inject]
        private DataProcessingHalo dataProcessingHalo { get; set; } = null!;

        /// <summary>
        /// process billingbot
        /// </summary>
        [Inject]
        private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;


        /// <summary>
        /// Set by TestCredentials for halo; it makes UpdateIntegrationSettings send the new Halo
        /// keys.
        /// </summary>
        private bool ModifyHalo { get; set; } = false;

        /// <summary>
        /// Set by TestCredentials after a successful check and passed along when an existing
        /// non-halo integration is updated.
        /// </summary>
        private bool ModifyCredentialsIntegration { get; set; } = false;

        /// <summary>
        /// Values bound to the account, expense and tax selectors. They are seeded once from the
        /// Integration and then kept in step by the changed handlers.
        /// </summary>
        string? valueAccountsCode = "";
        string? valueDefaultExpenseCode = "";
        string? valueDefaultTaxCode = "";

        private async Task TestCredentials()
        {
            try
            {
                // Builds the validation request from the credentials currently entered. An
                // integration already configured also sends its Id and Created = true, so the
                // server can tell a re-check of an existing record from a first-time check.
                var credential = new ValidateCredentialRequest();
                credential.ClientId = Integration.ClientId;
                credential.ClientSecret = Integration.ClientSecret;
                credential.TenantId = userData.TenantId;
                credential.IntegrationCode = Integration.CodeIntegration;
                credential.BaseUrl = Integration.agentURL;
                credential.EnabledPax8OAuth2 = userData.EnabledPax8OAuth2;

                credential.Validated = true;
                if (Integration.ConfiguredIntegration)
                {
                    credential.IntegrationId = Integration.Id.ToString();
                    credential.Created = true;
                }

                var checkedCredential = await dataProcessingBillingBot.ValidateIntegration(credential);
                // Two failure levels are checked. IsError covers a failed call and shows the
                // server message; Entry.Error covers a call that succeeded but rejected the
                // credentials.
                if (checkedCredential.IsError)
                {
                    await showMessage.ShowMessageError(checkedCredential.Message);
                    return;
                }

                if (checkedCredential.Entry.Error)
                {
                    await showMessage.ShowMessageError("!Error. Invalid Data");
                    return;
                }

                // On success the credentials are marked as changed for the next save, the inputs
                // are locked, and the returned live token id is stored on userData as a string, or
                // null when none came back.
                ModifyCredentialsIntegration = true;

                if (Integration.CodeIntegration == "halo")
                {
                    ModifyHalo = true;
                }

                buttonTestCredentials = true;
                EnabledCredentials = false;
                userData.LiveTokenId = checkedCredential.Entry.LiveTokenId != null
                    ? checkedCredential.Entry.LiveTokenId.ToString()
                    : null;

                await showMessage.ShowMessageExitoso("Credential " + Integration.NameIntegration + " test successful!");
            }
            catch (Exception e)
            {
                var id = Guid.NewGuid();
                var logIntegracion = new LogError
                {
                    Id = id,
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + e.Message + " - " + e.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "SettingsIntegration.TestCredentials",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logIntegracion); //Save Log Exception in database

                var ee = await showMessage.MessageLogError(); //Show Maessage Exception to User
                await showMessage.ShowMessageError(ee + " " + e.Message);
            }
        }


        private async Task ModifyCredentials()
        {
            // Reopens the credential inputs and the customer number box for editing and clears
            // buttonTestCredentials so a new test can be run. None of the earlier validation flags
            // are reset here.
            EnabledCredentials = true;
            EnabledIngramCustomerNumber = true;
            buttonEnabledCredentials = true;
            buttonTestCredentials = false;

            // For Pax8 with OAuth2 enabled, the tenant id is stored in local storage under a fixed
            // key. The JavaScript function openNewTab is then called with "/pax8oauth2".
            if(userData.CodeIntegration == "pax8" && userData.EnabledPax8OAuth2)
            {
                await localStorage.SetItemAsync("temporary123", userData.TenantId);
                await JsRuntime.InvokeVoidAsync("openNewTab", "/pax8oauth2");
            }

            StateHasChanged();
        }

        private void AccountsCodeChanged(string value)
        {
            // Resolves the chosen Id against the option list. An Id not in the list, such as a
            // cleared selection, changes nothing, so the Integration keeps its previous code and
            // name.
            var x = ListDefaultAccountsCode.FirstOrDefault(item => item.Id == value);
            if (x != null)
            {
                valueAccountsCode = x.Id;
                this.Integration.DefaultAccountsCode = x.Id;
                this.Integration.DefaultIncomeAccountsName = x.Name;
            }
        }

        private void ExpenseCodeChanged(string value)
        {
            // Same lookup as for accounts. A match writes both the code and its display name,
            // which the halo save later copies onto the tenant.
            var x = ListDefaultExpenseCode.FirstOrDefault(item => item.Id == value);
            if (x != null)
            {
                valueDefaultExpenseCode = x.Id;
                this.Integration.DefaultExpenseCode = x.Id;
                this.Integration.DefaultExpenseAccountsName = x.Name;
            }
        }

        private void TaxCodeChanged(string value)
        {
            // Same lookup for tax codes; without a match, DefaultTaxCode and
            // DefaultTaxAccountsName stay as they were.
            var x = ListDefaultTaxCode.FirstOrDefault(item => item.Id == value);
            if (x != null)
            {
                valueDefaultTaxCode = x.Id;
                this.Integration.DefaultTaxCode = x.Id;
                this.Integration.DefaultTaxAccountsName = x.Name;
            }
        }

        /// <summary>
        /// Whatever the caller put in the title, style and icon, this always shows the toast as an
        /// error.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            _toastModel.Title = "Error!";
            _toastModel.CssClass = "e-toast-danger";
            _toastModel.Icon = "e-error toast-icons";
            await this.ToastObj.ShowAsync(_toastModel);
        }

        /// <summary>
        /// Closing the dialog without saving reports false to the parent. Edits already made to the
        /// shared Integration object are not rolled back here.
        /// </summary>
        private async Task DialogClose(object args)
        {
            SettingsIntegrationVisible = false;
            await CloseSettingsIntegration(false);
        }
    }
}
