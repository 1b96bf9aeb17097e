/*
 * Runs the tenant's integrations page in Blazor WebAssembly: it lists every known integration
 * type, lets the user add or edit its settings, and lets them remove it. On start it checks the
 * tenant's Paddle subscription, loads the tenant record, and builds one grid row per integration
 * type from the tenant's defaults, overlaid with any saved integration record. Grid command clicks
 * lead to Add, Edit or Remove. Add and Edit first load the Halo-side lookup tables once, and those
 * fill the default-code dropdown lists. The page also writes CodeIntegration,
 * AccountingIntegrationId and AccountingMode onto the cascaded userData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.DTOs.Pax8;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Models.Integrations;
using BillingBotWasm.Shared.Services;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.Integrations;


[Authorize(Roles = "Employee, Tenant")]
public partial class Integrations
{
    #region injects

    /// <summary>
    /// Used only to pass the tenant id to the Pax8 OAuth2 tab before that tab opens.
    /// </summary>
    [Inject] private ILocalStorageService localStorage { get; set; }
    /// <summary>
    /// Calls the page's JavaScript function "openNewTab" to open the OAuth2 route outside the
    /// current tab.
    /// </summary>
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private DataProcessingIngramMicro dataProcessingIngramMicro { get; set; }
    [Inject] private DataProcessingPax8 dataProcessingPax8 { get; set; }
    /// <summary>
    /// Supplies every lookup table read in LoadTablesCodes, including the QuickBooks and Xero
    /// details as well as the Halo codes and items.
    /// </summary>
    [Inject] private DataProcessingHalo dataProcessingHalo { get; set; }
    /// <summary>
    /// Handles the tenant, the Paddle subscription, the integration list, deletion and the client
    /// error logs.
    /// </summary>
    [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
    [Inject] private DataProcessingTwilio dataProcessingTwilio { get; set; }
    /// <summary>
    /// Shows error and success messages; MessageLogError supplies the text placed before exception
    /// messages.
    /// </summary>
    [Inject] private IShowMessages showMessage { get; set; }

    [Inject] private NavigationManager navigationManager { get; set; }

    #endregion

    [CascadingParameter] public Task<AuthenticationState> AuthenticationState { get; set; }
    /// <summary>
    /// Every service call in this page receives this object, and the page also writes several
    /// fields onto it during Add, Edit and code loading.
    /// </summary>
    [CascadingParameter] protected UserData userData { get; set; } // Usuario de la sesión

    #region attributes

    public TwilioCredentialDto TwilioCredential { get; set; } = new TwilioCredentialDto();

    public Pax8CredentialDTO Pax8Credential { get; set; } = new Pax8CredentialDTO();

    public HaloPSACredentialDTO HaloPSACredential { get; set; } = new HaloPSACredentialDTO();

    public IngramMicroCredentialDTO IngramMicroCredential { get; set; } = new IngramMicroCredentialDTO();
    // Creating Notification Model
    public ToastModel toastModel = new ToastModel();
    string ToastPosition = "Right";

    /// <summary>
    /// Hidden while CloseSettingsIntegration rebuilds the rows, then shown again.
    /// </summary>
    private bool IntegrationsVisible { get; set; } = true;
    /// <summary>
    /// Starts true and becomes false only when OnInitializedAsync finishes without throwing; the
    /// catch block leaves it true.
    /// </summary>
    private bool loading { get; set; } = true;
    /// <summary>
    /// Starts as an empty DTO. LoadTenant replaces it with the service entry, or sets it to null
    /// when the service message is "NO TENANT".
    /// </summary>
    public TenantDTO DataTenant { get; set; } = new TenantDTO();

    /// <summary>
    /// Raw lookup lists filled by LoadTablesCodes and turned into the dropdown lists below.
    /// </summary>
    List<XeroDetails> xeroDetails = new List<XeroDetails>();
    List<QuickBooksDetails> quickBooksDetails = new List<QuickBooksDetails>();
    List<HaloTaxCode> haloTaxCodes = new List<HaloTaxCode>();
    List<HaloAccountsCode> haloAccountsCodes = new List<HaloAccountsCode>();
    List<QBOAccountsCode> qboIncomeAccountsCodes = new List<QBOAccountsCode>();
    List<QBOAccountsCode> qboExpenseAccountsCodes = new List<QBOAccountsCode>();
    /// <summary>
    /// Its emptiness is the test Add and Edit use to decide whether LoadTablesCodes still has to
    /// run.
    /// </summary>
    List<HaloItem> haloItems = new List<HaloItem>();

    /// <summary>
    /// Dropdown sources with string ids: numeric QBO values, Halo tax ids and Halo item ids are
    /// converted with ToString.
    /// </summary>
    public List<DataDefaultAccountsCode> ListDefaultAccountsCode { get; set; } = new List<DataDefaultAccountsCode>();
    public List<DataDefaultExpenseCode> ListDefaultExpenseCode { get; set; } = new List<DataDefaultExpenseCode>();
    public List<DataDefaultTaxCode> ListDefaultTaxCode { get; set; } = new List<DataDefaultTaxCode>();

    public List<DataDefaultItemCode> ListDefaultItemCode { get; set; } = new List<DataDefaultItemCode>();
    /// <summary>
    /// These flags start true, and LoadTablesCodes only ever sets them to true.
    /// </summary>
    public bool enabledDefaultAccountsCode { get; set; } = true;
    public bool enabledDefaultExpenseCode { get; set; } = true;
    public bool enabledDefaultTaxCode { get; set; } = true;
    public bool enabledDefaultItemCode { get; set; } = true;

    #endregion

    #region DataGrid

    SfGrid<Integration> GridIntegration;

    /// <summary>
    /// Stays null until the first successful LoadIntegrations, and is replaced by a new list on
    /// each reload.
    /// </summary>
    List<Integration> GridIntegrations { get; set; }

    private TextAlign center = TextAlign.Center;
    private TextAlign right = TextAlign.Right;
    private SelectionMode selectionRow = SelectionMode.Row;

    #endregion

    #region Toast

    /// <summary>
    /// The toast component that ShowMessage renders into.
    /// </summary>
    SfToast ToastObj;
    TextAlign left = TextAlign.Left;
    SelectionType single = SelectionType.Single;

    #endregion    

    #region View Settings

    /// <summary>
    /// Holds the row whose command was clicked last; it is set before the command title is checked.
    /// </summary>
    Integration integration { get; set; }
    /// <summary>
    /// Set true at the start of initialization and false only when initialization throws.
    /// </summary>
    private bool BuildingInvoicesVisible { get; set; }
    private bool SettingsIntegrationVisible { get; set; }
    /// <summary>
    /// True while LoadTablesCodes is fetching and building the code lists.
    /// </summary>
    private bool BuildingConfigurationVisible { get; set; }
    /// <summary>
    /// True for Add and false for Edit, so the settings panel can tell the two apart.
    /// </summary>
    private bool newIntegration { get; set; }
    /// <summary>
    /// Remains null if the subscription lookup fails, and initialization treats that as having no
    /// subscription.
    /// </summary>
    PaddleSubscriptionDTO tenantsPaddle { get; set; }

    #endregion    

    #region Initialize

    /// <summary>
    /// The order matters: LoadTenant must run before LoadIntegrations, because each row copies its
    /// default codes and product flags from DataTenant.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            BuildingInvoicesVisible = true;

            // If the tenant has no Paddle id, the user is sent to /Subscription. NavigateTo does
            // not stop this method, so the tenant and integrations are still loaded afterwards.
            await LoadTenantPaddle();
            if (tenantsPaddle is null || tenantsPaddle.PaddleId is null)
            {
                navigationManager.NavigateTo("/Subscription");
            }

            await LoadTenant();
            await LoadIntegrations();


            loading = false;

        }
        catch (Exception ex)
        {
            // The tenant id is parsed from userData.TenantId, so a value that is not a Guid makes
            // this catch block throw as well.
            var logError = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "Integrations.OnInitializedAsync",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logError);
            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            // Only the invoice-building flag is cleared here; loading keeps its initial true
            // value.
            BuildingInvoicesVisible = false;
        }
    }

    /// <summary>
    /// Builds the rows from TypeIntegration.LoadTypeIntegration, not from the saved records, so
    /// every known type appears once whether it is configured or not. Each saved IntegrationDto
    /// whose CodeIntegration matches a type overwrites that row's defaults. For example, with types
    /// halo, pax8 and xero and one saved pax8 record, three rows are built and the pax8 row takes
    /// its id and settings from the record.
    /// </summary>
    async Task LoadIntegrations()
    {
        List<TypeIntegration> integrationsDefault = TypeIntegration.LoadTypeIntegration();
        var listIntegrations = await dataProcessingBillingBot.GetListIntegrationsTenant(userData);
        // When the service reports an error, GridIntegrations keeps its previous contents.
        if (listIntegrations.IsError)
        {
            await showMessage.ShowMessageError(listIntegrations.Message);
        }
        else
        {
            List<IntegrationDto> dataIntegrationDto = listIntegrations.Entry;
            GridIntegrations = new List<Integration>();
            foreach (TypeIntegration integrationDefault in integrationsDefault)
            {
                // Every row starts from the tenant-level defaults with a freshly generated Id and
                // is marked unconfigured; a matching saved record replaces these values below.
                Integration integrationAux = new Integration()
                {
                    NameIntegration = integrationDefault.NameIntegration,
                    Image = integrationDefault.IconIntegration,
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    AccountingIntegration = userData.AccountingMode,
                    CodeIntegration = integrationDefault.IdIntegration,
                    DefaultAccountsCode = DataTenant.DefaultAccountsCode,
                    DefaultIncomeAccountsName = DataTenant.DefaultIncomeAccountsName,
                    DefaultExpenseAccountsName = DataTenant.DefaultExpenseAccountsName,
                    DefaultTaxAccountsName = DataTenant.DefaultTaxAccountsName,
                    DefaultExpenseCode = DataTenant.DefaultExpenseCode,
                    DefaultTaxCode = DataTenant.DefaultTaxCode,
                    DefaultItemCode = DataTenant.DefaultItemCode,
                    ManageProduct = DataTenant.ManageProduct,
                    ManuallyAssignProduct = DataTenant.ManuallyAssignProduct,
                    AssignDefaultProduct = DataTenant.AssignDefaultProduct,
                    CreateProductAutomatically = DataTenant.CreateProductAutomatically,
                    AssignNewInvoice = DataTenant.AssignNewInvoice,
                    AssignLastInvoice = DataTenant.AssignLastInvoice,
                    AssignRecurringInvoice = DataTenant.AssignRecurringInvoice,
                    integrationAvailable = integrationDefault.IntegrationAvailable,
                    ConfiguredIntegration = false

                };
                // A halo row always counts as configured and takes its agent URL from the tenant,
                // even when no saved record exists.
                if (integrationDefault.IdIntegration == "halo")
                {
                    integrationAux.agentURL = DataTenant.BaseUrl_Halo;
                    integrationAux.ConfiguredIntegration = true;
                }
                // Pax8 line-handling flags default to the tenant's values before any saved record
                // is applied.
                if (integrationDefault.IdIntegration == "pax8")
                {
                    integrationAux.DropAzureLines = DataTenant.DropAzureLines;
                    integrationAux.CollapseAzureLines = DataTenant.CollapseAzureLines;
                    integrationAux.DropZeroDollarLines = DataTenant.DropZeroDollarLines;
                    integrationAux.DropFavorableProRata = DataTenant.DropFavorableProRata;
                }

                // Records are matched by code. If several records share a code, the last one in
                // the list decides the row's values.
                foreach (IntegrationDto integDTO in dataIntegrationDto)
                {
                    if (integDTO.CodeIntegration == integrationDefault.IdIntegration)
                    {
                        // The saved record's Id replaces the generated one; Remove Integration
                        // passes this Id to the delete call.
                        integrationAux.Id = integDTO.Id;
                        integrationAux.AccountingIntegration = integDTO.AccountingIntegration;
                        integrationAux.DefaultAccountsCode = integDTO.DefaultAccountsCode;
                        integrationAux.DefaultIncomeAccountsName = integDTO.DefaultIncomeAccountsName;
                        integrationAux.DefaultExpenseAccountsName = integDTO.DefaultExpenseAccountsName;
                        integrationAux.DefaultTaxAccountsName = integDTO.DefaultTaxAccountsName;
                        integrationAux.DefaultExpenseCode = integDTO.DefaultExpenseCode;
                        integrationAux.DefaultTaxCode = integDTO.DefaultTaxCode;
                        integrationAux.DefaultItemCode = integDTO.DefaultItemCode;
                        integrationAux.ManageProduct = integDTO.ManageProduct;
                        integrationAux.ManuallyAssignProduct = integDTO.ManuallyAssignProduct;
                        integrationAux.AssignDefaultProduct = integDTO.AssignDefaultProduct;
                        integrationAux.CreateProductAutomatically = integDTO.CreateProductAutomatically;
                        integrationAux.AssignNewInvoice = integDTO.AssignNewInvoice;
                        integrationAux.AssignLastInvoice = integDTO.AssignLastInvoice;
                        integrationAux.AssignRecurringInvoice = integDTO.AssignRecurringInvoice;
                        // The Ingram customer number comes only from a saved record; there is no
                        // tenant-level fallback for it.
                        integrationAux.CustomerNumberIngram = integDTO.CustomerNumberIngram;


                        integrationAux.ConfiguredIntegration = true;
                        if (integrationDefault.IdIntegration == "halo")
                        {
                            integrationAux.agentURL = DataTenant.BaseUrl_Halo;
                            integrationAux.ConfiguredIntegration = true;
                        }
                        if (integrationDefault.IdIntegration == "pax8")
                        {
                            integrationAux.DropAzureLines = integDTO.DropAzureLines;
                            integrationAux.CollapseAzureLines = integDTO.CollapseAzureLines;
                            integrationAux.DropZeroDollarLines = integDTO.DropZeroDollarLines;
                            integrationAux.DropFavorableProRata = integDTO.DropFavorableProRata;
                        }
                    }
                }
                GridIntegrations.Add(integrationAux);
            }
        }
    }
    /// <summary>
    /// A 404 error is tolerated and processing continues, while any other error shows its message
    /// and returns with DataTenant left unchanged. After that, the message "NO TENANT" sets
    /// DataTenant to null; any other message takes Entry.
    /// </summary>
    async Task LoadTenant()
    {
        var tenant_res = await dataProcessingBillingBot.GetTenant(userData);
        if (tenant_res.IsError)
        {
            if (tenant_res.CodigoError != "404")
            {
                await showMessage.ShowMessageError(tenant_res.Message);
                return;
            }
        }
        if (tenant_res.Message == "NO TENANT")
        {
            DataTenant = null;
        }
        else
        {
            DataTenant = tenant_res.Entry;
        }
    }
    /// <summary>
    /// On an error response or an exception, tenantsPaddle is left unassigned, so
    /// OnInitializedAsync sends the user to the subscription page.
    /// </summary>
    async Task LoadTenantPaddle()
    {
        try
        {
            var tenant_res_Paddle = await dataProcessingBillingBot.GetTenantPaddle(userData);
            if (tenant_res_Paddle.IsError)
            {
                await showMessage.ShowMessageError(tenant_res_Paddle.Message);
                return;
            }
            tenantsPaddle = tenant_res_Paddle.Entry;
        }
        catch (Exception ex)
        {
            var logError = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "Integrations.LoadTenantPaddle",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logError);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            return;
        }
    }
    #endregion Initialize
    #region Functions

    /// <summary>
    /// The action is chosen by the clicked column's Title, so these literal strings must match the
    /// command column titles exactly. The three checks are independent ifs, and each click ends
    /// with StateHasChanged.
    /// </summary>
    public async Task OnCommandClicked(CommandClickEventArgs<Integration> args)
    {
        string command = args.CommandColumn.Title;
        this.integration = args.RowData;
        if (command == "Add")
        {

            // A row that is already configured cannot be added again; this includes every halo
            // row.
            if (integration.ConfiguredIntegration)
            {
                await showMessage.ShowMessageError("Integration has already been configured!");
                return;
            }

            // With Pax8 OAuth2 enabled, the tenant id is stored under this local-storage key and
            // the OAuth2 route opens in a new tab. The settings panel still opens afterwards.
            if (args.RowData.CodeIntegration == "pax8" && userData.EnabledPax8OAuth2)
            {
                await localStorage.SetItemAsync("temporary123", userData.TenantId);
                await JsRuntime.InvokeVoidAsync("openNewTab", "/pax8oauth2");
            }

            // The lookup tables are loaded only while haloItems is empty. If a load left it empty,
            // the next Add or Edit tries again.
            if (haloItems is null || haloItems.Count == 0)
            {
                await LoadTablesCodes();
            }

            newIntegration = true;
            SettingsIntegrationVisible = true;
        }
        if (command == "Edit Integration")
        {
            if (!integration.ConfiguredIntegration)
            {
                await showMessage.ShowMessageError("Integration not configured!");
                return;
            }

            if (haloItems is null || haloItems.Count == 0)
            {
                await LoadTablesCodes();
            }

            newIntegration = false;

            // Only Edit records the chosen integration's code on userData; Add leaves
            // CodeIntegration unchanged.
            userData.CodeIntegration = integration.CodeIntegration;
            SettingsIntegrationVisible = true;

        }
        if (command == "Remove Integration")
        {
            if (!integration.ConfiguredIntegration)
            {
                await showMessage.ShowMessageError("Integration not configured!");
                return;
            }

            // Only configured rows reach this point. The delete result is not checked, and success
            // is announced before the grid is reloaded.
            await dataProcessingBillingBot.DeleteIntegration(integration.Id.ToString());

            await showMessage.ShowMessageExitoso("Integration removed!");

            await LoadIntegrations();
        }
        StateHasChanged();

    }

    /// <summary>
    /// Acts on an IntegrationFront, not on a grid Integration row; it only hides that object's
    /// settings.
    /// </summary>
    public void CancelChanges(IntegrationFront integration)
    {
        integration.ShowSettings = false;
    }

    /// <summary>
    /// Fetches QuickBooks details, QBO income and expense accounts, Xero details, Halo account
    /// codes, Halo tax codes and Halo items, in that order. A failed call shows its message and the
    /// next step still runs. The fetched data is then appended to the four dropdown lists, which
    /// are sorted by name at the end. Halo account codes are added to both the income and the
    /// expense lists, after any QBO accounts.
    /// </summary>
    async Task LoadTablesCodes()
    {
        BuildingConfigurationVisible = true;
        try
        {
            var listQuickBooksDetails = await dataProcessingHalo.GetQuickBooksDetails(userData);
            if (listQuickBooksDetails.IsError)
            {
                await showMessage.ShowMessageError(listQuickBooksDetails.Message);
            }
            // The first QuickBooks company's id is written to userData before the two QBO account
            // requests, which receive that same userData.
            if (listQuickBooksDetails.Entry.Count > 0)
            {
                quickBooksDetails = listQuickBooksDetails.Entry;
                userData.AccountingIntegrationId = quickBooksDetails[0].company_id;
                var listQBOIncomeCodes = await dataProcessingHalo.GetQBOIncomeAccountsCodes(userData);
                var listQBOExpenseCodes = await dataProcessingHalo.GetQBOExpenseAccountsCodes(userData);
                qboIncomeAccountsCodes = listQBOIncomeCodes.Entry;
                qboExpenseAccountsCodes = listQBOExpenseCodes.Entry;
            }
            var listXeroDetails = await dataProcessingHalo.GetXeroDetails(userData);
            if (listXeroDetails.IsError)
            {
                await showMessage.ShowMessageError(listXeroDetails.Message);
            }
            else
            {
                xeroDetails = listXeroDetails.Entry;
            }
            var listHaloAccountsCodes = await dataProcessingHalo.GetHaloAccountsCodes(userData);
            if (listHaloAccountsCodes.IsError)
            {
                await showMessage.ShowMessageError(listHaloAccountsCodes.Message);
            }
            else
            {
                haloAccountsCodes = listHaloAccountsCodes.Entry;
            }
            var listHaloTaxCodes = await dataProcessingHalo.GetHaloTaxCodes(userData);
            if (listHaloTaxCodes.IsError)
            {
                await showMessage.ShowMessageError(listHaloTaxCodes.Message);
            }
            else
            {
                haloTaxCodes = listHaloTaxCodes.Entry;
            }

            var listHaloItems = await dataProcessingHalo.GetHaloItemTable(userData);
            if (listHaloItems.IsError)
            {
                await showMessage.ShowMessageError(listHaloItems.Message);
            }
            else
            {
                haloItems = listHaloItems.Entry.items;
            }

            // If both QuickBooks and Xero details exist, AccountingMode ends as "Xero" because
            // that assignment comes later.
            if (quickBooksDetails.Count > 0)
            {
                userData.AccountingMode = "QBO";
                foreach (QBOAccountsCode account in qboIncomeAccountsCodes)
                {
                    DataDefaultAccountsCode dataAccount = new DataDefaultAccountsCode
                    {
                        Id = account.value.ToString(),
                        Name = account.label
                    };
                    ListDefaultAccountsCode.Add(dataAccount);
                }
                foreach (QBOAccountsCode account in qboExpenseAccountsCodes)
                {
                    DataDefaultExpenseCode dataAccount = new DataDefaultExpenseCode
                    {
                        Id = account.value.ToString(),
                        Name = account.label
                    };
                    ListDefaultExpenseCode.Add(dataAccount);
                }
                if (ListDefaultAccountsCode.Count > 0) enabledDefaultAccountsCode = true;
                if (ListDefaultExpenseCode.Count > 0) enabledDefaultExpenseCode = true;
            }
            if (xeroDetails.Count > 0)
            {
                userData.AccountingMode = "Xero";
                foreach (XeroDetails detail in xeroDetails)
                {
                    // Each Xero detail with a default item code adds one item entry labelled as
                    // the Xero default from HaloPSA.
                    if (!string.IsNullOrEmpty(detail.default_item_code))
                    {
                        DataDefaultItemCode dataAccount = new DataDefaultItemCode
                        {
                            Id = detail.default_item_code,
                            Name = "***Use Xero Default from HaloPSA***"
                        };
                        ListDefaultItemCode.Add(dataAccount);
                    }
                }
            }
            if (haloAccountsCodes.Count > 0)
            {
                // A Halo account uses value2 as its id and is added twice, once as an income
                // account and once as an expense account.
                foreach (HaloAccountsCode codes in haloAccountsCodes)
                {
                    DataDefaultAccountsCode dataAccount = new DataDefaultAccountsCode
                    {
                        Id = codes.value2,
                        Name = codes.name
                    };
                    ListDefaultAccountsCode.Add(dataAccount);
                    DataDefaultExpenseCode dataAccount_2 = new DataDefaultExpenseCode
                    {
                        Id = codes.value2,
                        Name = codes.name
                    };
                    ListDefaultExpenseCode.Add(dataAccount_2);
                }
            }
            if (ListDefaultAccountsCode.Count > 0) enabledDefaultAccountsCode = true;
            if (ListDefaultExpenseCode.Count > 0) enabledDefaultExpenseCode = true;

            if (haloTaxCodes.Count > 0)
            {
                foreach (HaloTaxCode codes in haloTaxCodes)
                {
                    DataDefaultTaxCode dataAccount = new DataDefaultTaxCode
                    {
                        Id = codes.id.ToString(),
                        Name = codes.name
                    };
                    ListDefaultTaxCode.Add(dataAccount);
                }
                if (ListDefaultTaxCode.Count > 0) enabledDefaultTaxCode = true;
            }
            if (haloItems.Count > 0)
            {
                foreach (HaloItem item in haloItems)
                {
                    DataDefaultItemCode dataAccount = new DataDefaultItemCode
                    {
                        Id = item.id.ToString(),
                        Name = item.name
                    };
                    ListDefaultItemCode.Add(dataAccount);
                }
                if (ListDefaultItemCode.Count > 0) enabledDefaultItemCode = true;
            }
            // Each collection expression creates a new sorted list. For example, entries named
            // "Sales", "Consulting" and "Hardware" end up in the order Consulting, Hardware,
            // Sales.
            ListDefaultAccountsCode = [.. ListDefaultAccountsCode.OrderBy(item => item.Name)];
            ListDefaultExpenseCode = [.. ListDefaultExpenseCode.OrderBy(item => item.Name)];
            ListDefaultTaxCode = [.. ListDefaultTaxCode.OrderBy(item => item.Name)];
            ListDefaultItemCode = [.. ListDefaultItemCode.OrderBy(item => item.Name)];
        }
        catch (Exception ex)
        {
            // The error source is logged as Settings.LoadTablesCodes, not under this page's name.
            var logError = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "Settings.LoadTablesCodes",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logError);
            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
        }
        // Runs after both success and a caught failure, so the configuration indicator always
        // closes.
        BuildingConfigurationVisible = false;
    }

    /// <summary>
    /// With update true, the grid and panel are hidden and rendered before the rows are rebuilt
    /// from the server, then the grid is shown again. Without update, only the panel closes. The
    /// method always returns false.
    /// </summary>
    public async Task<bool> CloseSettingsIntegration(bool update)
    {
        if (update)
        {
            IntegrationsVisible = false;
            SettingsIntegrationVisible = false;
            StateHasChanged();
            await LoadIntegrations();
        }
        SettingsIntegrationVisible = false;
        IntegrationsVisible = true;
        StateHasChanged();
        return false;
    }

    #endregion
    #region DataGrid
    /// <summary>
    /// An unconfigured row gets the classes that remove its edit and delete commands, plus
    /// "buttonadd" and the coming-soon overlay if the type is not yet available. A configured row
    /// gets only "buttonadd".
    /// </summary>
    public void RowBound(RowDataBoundEventArgs<Integration> Args)
    {
        if (!Args.Data.ConfiguredIntegration)
        {
            Args.Row.AddClass(new string[] { "e-removeEditcommand" });
            Args.Row.AddClass(new string[] { "e-removeDeletecommand" });
            if (!Args.Data.integrationAvailable)
            {
                Args.Row.AddClass(new string[] { "buttonadd" });
                Args.Row.AddClass(new string[] { "tw-coming-soon-overlay" });
            }
        }
        else if (Args.Data.ConfiguredIntegration)
        {
            Args.Row.AddClass(new string[] { "buttonadd" });
        }
    }
    #endregion DataGrid

    #region ToastsManagment

    /// <summary>
    /// Replaces the title, CSS class and icon with the error style whatever the caller set, so this
    /// toast always shows as an error.
    /// </summary>
    private async Task ShowMessage(ToastModel _toastModel)
    {
        _toastModel.Title = "Error!";
        _toastModel.CssClass = "e-toast-danger";
        _toastModel.Icon = "e-error toast-icons";
        await ToastObj.ShowAsync(_toastModel);
    }



    #endregion ToastsManagment

}
