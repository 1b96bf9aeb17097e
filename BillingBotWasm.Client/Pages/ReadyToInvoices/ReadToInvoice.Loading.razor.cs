/*
 * Loads the data and state behind the ready-to-invoice page: the tenant's billing subscription, a
 * live progress connection, a list of billing periods, the tenant's integrations, processed charge
 * lines and HaloPSA reference data. OnInitializedAsync sets the order: subscription check, hub
 * connection, periods, integrations, the integration remembered in userData, its companies, its
 * processed lines, and last the Halo customer list. Each loader that calls a service shows the
 * service's message when the response reports an error and otherwise stores the response entry in
 * a field. Every loader catches exceptions, records them as a client log entry for the tenant and
 * shows the error text. ItemSelected routes action-menu choices to the matching import, queue and
 * mapping operations.
 */
using Blazored.LocalStorage;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Halo;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.SplitButtons;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{

    public partial class ReadToInvoice
    {
        /// <summary>
        /// SignalR connection to the server hub, created and started once during initialization;
        /// its handler triggers a re-render whenever a progress message arrives.
        /// </summary>
        private HubConnection? hubConnection;

        [CascadingParameter] public Task<AuthenticationState>? AuthenticationState { get; set; }
        /// <summary>
        /// Cascaded from an ancestor component, so values written here (IntegrationId,
        /// CodeIntegration, ProcessPeriod) change the object that the ancestor supplies, not a
        /// page-local copy.
        /// </summary>
        [CascadingParameter] protected UserData userData { get; set; } = null!;
        /// <summary>
        /// Filtered view of allGridData; LoadProcessedLines rebuilds it, and whether excluded
        /// companies appear depends on BExcluded.
        /// </summary>
        private IEnumerable<ProcessedLine> GridData { get; set; } = null!;
        private ProcessedLine processedInvoiceLine { get; set; } = null!;
        private ProcessedLineDto ProcessedLineDto { get; set; } = null!;
        /// <summary>
        /// Filtered view of allGridLineSumary; LoadProcessedLines applies both the BNotMatch and
        /// the BExcluded filters to it.
        /// </summary>
        private List<LineSumary> GridLineSumary { get; set; } = null!;
        private List<LineSumary> allGridLineSumary { get; set; } = null!;
        private LineSumary LineSumary { get; set; } = null!;
        private IntegrationDto integration { get; set; } = null!;
        public List<HaloItem>? HaloItems { get; set; } = null!;
        /// <summary>
        /// Subset of HaloCompaniesOriginal built by SelectRecordNotMatched: only Halo customers
        /// that no processed line references.
        /// </summary>
        private List<HaloCustomer>? HaloCompanies { get; set; } = null!;
        /// <summary>
        /// Full Halo customer list sorted by name, loaded once at the end of initialization and
        /// used as the source for HaloCompanies.
        /// </summary>
        private List<HaloCustomer>? HaloCompaniesOriginal { get; set; } = null!;
        private List<HaloInvoice>? HaloInvoices { get; set; } = null!;
        private HaloProcessedLineResponse haloProcessedLineResponse { get; set; } = null!;
        private CompaniesIntegration company { get; set; } = null!;
        private PaddleSubscriptionDTO? tenantsPaddle { get; set; } = null!;
        private ProductsIntegration mapProduct { get; set; } = null!;
        /// <summary>
        /// Text shown in the integration selector; initialization sets it to "Select Integration"
        /// and replaces it with the integration code when a saved integration is found.
        /// </summary>
        private string? selectedSourceCompanyId { get; set; } = null!;
        private string? IntegrationsProcess { get; set; }
        /// <summary>
        /// Selected billing period in "yyyy-MM" form; LoadPeriodProcess fills it only while it is
        /// still empty.
        /// </summary>
        private string? MonthProcess { get; set; }
        /// <summary>
        /// Status filter for the lines; initialization sets it to "Pending", one of the four
        /// entries in FilterStates.
        /// </summary>
        private string? FilterStateProcessPax8 { get; set; }

        private Guid CompanyId { get; set; }
        /// <summary>
        /// Set to true for the whole of initialization and while LoadProcessedLines runs.
        /// </summary>
        private bool loading { get; set; }
        private bool loadInvoiceLines { get; set; }
        private bool AsignCompanyHaloVisible { get; set; }
        private bool EditInvoiceLineVisible { get; set; }
        private bool EditCompanyVisible { get; set; }
        private bool AsignInvoiceHaloVisible { get; set; }
        private bool AssignRecurringInvoiceVisible { get; set; }
        private bool DisplayGridHaloVisible { get; set; }
        private bool AsignProductHaloVisible { get; set; }
        private bool UpdateLinesInvoiceHalo { get; set; }
        private bool BuildingInvoicesVisible { get; set; }
        /// <summary>
        /// Raised while the Halo item table is being fetched and lowered when the fetch or the
        /// tax-code fetch finishes.
        /// </summary>
        private bool LoadTablesHaloVisible { get; set; }
        private bool AssignmentChargesVisible { get; set; }
        private List<CompaniesIntegration>? Companies { get; set; }
        private bool ProcessAssignmentChargesCompany { get; set; }
        private bool ProcessAssignmentChargesProduct { get; set; }
        /// <summary>
        /// When false, LoadProcessedLines drops summary rows marked ExcludeFromInvoice and grid
        /// lines whose company is excluded; when true, both are kept.
        /// </summary>
        private bool BExcluded { get; set; }
        private bool BNotMatchProduct { get; set; }
        private bool filterGrid { get; set; }
        public string SourceCompanyNameToBeAssigned { get; set; } = "";
        public string TypeSourceCompanyName { get; set; } = "";
        public string? valueIntegration { get; set; }
        private bool ShowIntegrations { get; set; } = false;
        private List<IntegrationCSVDto>? IntegrationsCSVProcess { get; set; }
        private string IntegrationsCSV { get; set; } = null!;
        public string? valueIntegrationCSV { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Raised before any awaited call so that the page can show its loading state for
                // the whole sequence below.
                loading = true;
                // The subscription must be known before anything else, because a missing
                // subscription or Paddle id sends the user away from this page.
                await LoadTenantPaddle();
                if (tenantsPaddle == null || tenantsPaddle.PaddleId == null)
                {
                    // NavigateTo only requests the navigation; the rest of this method still runs.
                    navigationManager.NavigateTo("/Subscription", false);
                }

                // The hub path is resolved against the app's base address, so the hub must be
                // served from the same origin as the client.
                hubConnection = new HubConnectionBuilder()
                      .WithUrl(navigationManager.ToAbsoluteUri("/billingbothub"))
                      .Build();
                // Each "ReceiveMessage" push is written to the browser console and followed by
                // StateHasChanged, so any progress the server reports shows up on the page.
                hubConnection.On<string>("ReceiveMessage", message =>
                {
                    Console.WriteLine("Progress: " + message);
                    StateHasChanged();
                });
                // The connection is started before the long loads below, so progress messages sent
                // while they run are received.
                await hubConnection.StartAsync();

                FilterStates = new List<string> { "Pending", "In Queue", "Invoiced", "All Records" };
                FilterStateProcessPax8 = "Pending";
                // Fills the period list and selects the default period before integrations load,
                // because userData.ProcessPeriod is set here and later requests carry userData.
                await LoadPeriodProcess();

                await LoadIntegrations();

                // Restores the "show not matched" choice saved in userData, so the filter in
                // LoadProcessedLines uses it on the first load.
                BNotMatch = userData.BNotMatchReadToinvoice;

                IntegrationsProcess = "Select Integration";

                // Restores the integration picked the last time the user was on this page; without
                // a saved id the selector stays on "Select Integration" and no lines load.
                if (!string.IsNullOrEmpty(userData.IntegrationIdReadToInvoice))
                {
                    // The saved id is copied into IntegrationId before the lookup, so the check
                    // below passes and lines load even when the id is no longer in
                    // IntegrationsTenant.
                    userData.IntegrationId = userData.IntegrationIdReadToInvoice;
                    // The match compares the integration's Guid as a string with the stored text,
                    // so the stored value must use the same format as Guid.ToString().
                    IntegrationDto? iIntegration = IntegrationsTenant?.FirstOrDefault(item => item.Id.ToString() == userData.IntegrationId);
                    if (iIntegration != null)
                    {
                        IntegrationsProcess = iIntegration.CodeIntegration;
                        // LoadIntegration fetches the integration by code from userData, so
                        // CodeIntegration has to be set before that call.
                        userData.CodeIntegration = iIntegration.CodeIntegration;
                        await LoadIntegration();
                        await LoadCompanies();
                    }
                }
                if (!string.IsNullOrEmpty(userData.IntegrationId))
                {
                    // Runs only when an integration id is known; LoadProcessedLines itself also
                    // refuses to load when IntegrationIdReadToInvoice is empty.
                    await LoadProcessedLines();
                }
                // Halo customers are loaded last and do not depend on the selected integration.
                await LoadHaloCompanies();
                loading = false;
            }
            catch (Exception ex)
            {
                // Shared error pattern: the exception message and stack trace are stored against
                // the tenant, parsed from userData.TenantId, with the method name as the source,
                // and are then shown to the user with the standard log-error prefix.
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.OnInitializedAsync",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadIntegrations()
        {
            try
            {
                // Requests every integration of the tenant; on an error response
                // IntegrationsTenant keeps its previous value.
                var responseHTTP = await dataProcessingBillingBot.GetListIntegrationsTenant(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }
                // Only the pax8, twilio and csv integrations are offered here; the comparison is
                // exact and case-sensitive, so any other code is left out.
                IntegrationsTenant = responseHTTP.Entry.Where(i => i.CodeIntegration == "pax8" || i.CodeIntegration == "twilio" || i.CodeIntegration == "csv").ToList();
                

            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadIntegrations",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadIntegration()
        {
            try
            {
                // Reset to an empty DTO before the request, so after an error response the field
                // holds an empty integration rather than the previously selected one.
                integration = new IntegrationDto();
                var responseHTTP = await dataProcessingBillingBot.GetIntegrationByCode(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }
                integration = responseHTTP.Entry;
                // Stores the id returned by the server, replacing whatever id userData held, so
                // later requests target the integration that was actually fetched.
                userData.IntegrationId = integration.Id.ToString();
                
                await LoadCompanies();
                // The OAuth2 flow starts only for pax8 when the tenant has OAuth2 enabled and the
                // integration has a client id configured.
                if (integration.CodeIntegration == "pax8" && userData.EnabledPax8OAuth2 && !String.IsNullOrEmpty(integration.ClientId))
                {
                    // Puts the tenant id in browser local storage under a fixed key, so the page
                    // opened in the new tab can read it.
                    await localStorage.SetItemAsync("temporary123", userData.TenantId);
                    // Calls the JavaScript function "openNewTab" to open the OAuth2 page in a
                    // separate tab, while the current tab moves to the update page below.
                    await JsRuntime.InvokeVoidAsync("openNewTab", "/pax8oauth2");
                    navigationManager.NavigateTo("/UpdatePax8Oauth2", false);
                }
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadIntegration",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadProcessedLines()
        {
            try
            {
                loading = true;
                // Without a remembered integration, only a message is shown and the grids keep
                // their previous contents.
                if (string.IsNullOrEmpty(userData.IntegrationIdReadToInvoice))
                {
                    await showMessage.ShowMessageError("Select Integration");
                    return;
                }
                // The response carries two lists: the processed lines themselves and a summary row
                // per line group, and both are kept unfiltered in the all* fields.
                var responseHTTP = await dataProcessingBillingBot.GetListProcessedInvoiceLines(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                }
                else
                {
                    allGridData = responseHTTP.Entry.LinesProcessed;
                    allGridLineSumary = responseHTTP.Entry.LinesSumary;

                    GridLineSumary = new List<LineSumary>();

                    // BNotMatch on shows every summary; off keeps only rows whose WithoutHalo is
                    // null or empty. Example: rows A (WithoutHalo empty), B (WithoutHalo set), C
                    // (empty, ExcludeFromInvoice true); with BNotMatch off and BExcluded off only
                    // A remains.
                    if (BNotMatch)
                    {
                        GridLineSumary = allGridLineSumary;
                    }
                    else
                    {
                        GridLineSumary = allGridLineSumary.Where(g => string.IsNullOrEmpty(g.WithoutHalo)).ToList();
                    }

                    // The grid lines are filtered only by BExcluded; BNotMatch has no effect on
                    // GridData.
                    if (!BExcluded)
                    {
                        GridLineSumary = GridLineSumary.Where(g => g.ExcludeFromInvoice == false).ToList();
                        GridData = allGridData.Where(g => g.ExcludeCompany == false).ToList();
                    }
                    else
                    {
                        GridData = allGridData.ToList();
                    }
                    if (!loading)
                        await RefreshGridLines(true);
                }
                loading = false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadProcessedLines",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        /// <summary>
        /// Loads the CSV integrations found in the tenant's processed lines into
        /// IntegrationsCSVProcess; on an error response the previous list is kept.
        /// </summary>
        private async Task LoadIntegrationsCsvUnique()
        {
            try
            {
                var responseHTTP = await dataProcessingBillingBot.GetListIntegrationsCsvInProcessedLines(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }
                IntegrationsCSVProcess = responseHTTP.Entry;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadIntegrationsCsvUnique",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadHaloCompanies()
        {
            try
            {
                var responseHTTP = await dataProcessingHalo.GetHaloCustomersAsync(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }
                // Sorted by name with the default string comparer so that the customer pickers
                // list companies alphabetically.
                HaloCompaniesOriginal = responseHTTP.Entry.OrderBy(c => c.name).ToList();
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadHaloCompanies",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadHaloProducts()
        {
            try
            {
                // Raised before the request and lowered after it, whether the response is an error
                // or not; it stays raised only if an exception is thrown.
                LoadTablesHaloVisible = true;
                var responseHTTP = await dataProcessingHalo.GetHaloItemTable(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                }
                else
                {
                    // The response's items collection is copied into a list before it is filtered
                    // and sorted.
                    List<HaloItem> itemsAll = responseHTTP.Entry.items.ToList();
                    HaloItems = itemsAll.Where(h => h.isrecurringitem == true).ToList();
                    HaloItems = itemsAll.OrderBy(i => i.name).ToList();
                }
                LoadTablesHaloVisible = false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadHaloProducts",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadHaloTaxCodes()
        {
            try
            {
                // Stores the Halo tax codes in HaloTaxCodes; an error response leaves the earlier
                // value in place.
                var responseHTTP = await dataProcessingHalo.GetHaloTaxCodes(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                }
                else
                {
                    HaloTaxCodes = responseHTTP.Entry;
                }
                LoadTablesHaloVisible = false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadHaloTaxCodes",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadCompanies()
        {
            try
            {
                // Loads the tenant's companies for the current userData; an error response leaves
                // Companies unchanged.
                var responseHTTP = await dataProcessingBillingBot.GetListCompanies(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }

                Companies = responseHTTP.Entry;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadCompanies",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task LoadTenantPaddle()
        {
            try
            {
                // On an error response or exception tenantsPaddle stays null, which makes
                // OnInitializedAsync redirect to the subscription page.
                var responseHTTP = await dataProcessingBillingBot.GetTenantPaddle(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }
                tenantsPaddle = responseHTTP.Entry;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadTenantPaddle",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        /// <summary>
        /// Builds the last 24 billing periods, newest first, and chooses the default period.
        /// </summary>
        private async Task LoadPeriodProcess()
        {
            try
            {
                DateTime date = DateTime.Now;
                for (int i = 0; i < 24; i++)
                {
                    // Periods use a four-digit year and two-digit month, for example "2024-03", so
                    // they sort as text in time order.
                    string _periodProcess = date.Year.ToString() + "-" + date.ToString("MM");
                    MonthsProcess.Add(_periodProcess);

                    // Only the first qualifying period is taken, and only when no period was
                    // chosen before this call.
                    if (string.IsNullOrEmpty(MonthProcess))
                    {
                        // In the first six days of a month the current month is skipped. On the
                        // 3rd of a month the current month fails the test (i is 0 and the day is
                        // not above 6), and the previous month is chosen at i equal to 1. On the
                        // 10th the current month is chosen at once.
                        if (i > 0 || (i == 0 && date.Day > 6))
                        {
                            MonthProcess = _periodProcess;
                        }

                    }
                    // AddMonths keeps the day where it can and clamps it to the end of shorter
                    // months; only the month and year matter after the first pass.
                    date = date.AddMonths(-1);
                }
                // Copies the default period into userData so that the requests that follow carry
                // it.
                userData.ProcessPeriod = MonthProcess;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadPeriodProcess",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        /// <summary>
        /// Public loader for the tenant's Twilio accounts, stored in GridLineTwilio; an error
        /// response keeps the earlier list.
        /// </summary>
        public async Task LoadAccountsTwilio()
        {
            try
            {
                var responseHTTP = await dataProcessingTwilio.GetTwilioAccountsListAsync(userData);
                if (responseHTTP.IsError)
                {
                    await showMessage.ShowMessageError(responseHTTP.Message);
                    return;
                }

                GridLineTwilio = responseHTTP.Entry;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadAccountsTwilio",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task SelectRecordNotMatched()
        {
            try
            {
                // Rebuilt from scratch on every call, so a customer disappears from the list as
                // soon as some processed line references it.
                HaloCompanies = new List<HaloCustomer>();
                // HaloCompaniesOriginal and GridData must both be loaded before this runs;
                // otherwise the loop throws and the error is logged and shown.
                foreach (var companyoriginal in HaloCompaniesOriginal)
                {
                    // A customer is kept only when no grid line has its id as HaloCompanyId.
                    // Example: customers 1, 2 and 3 with grid lines pointing at 2 leave customers
                    // 1 and 3.
                    var gridData = GridData.FirstOrDefault(g => g.HaloCompanyId == companyoriginal.id);

                    if (gridData == null)
                    {
                        HaloCompanies.Add(companyoriginal);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.SelectRecordNotMatched",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        private async Task ItemSelected(MenuEventArgs args)
        {
            // The menu item's display text selects the action, so these strings must match the
            // menu labels exactly; any other text does nothing.
            switch (args.Item.Text)
            {
                // The two import entries pull charges from Pax8 or Twilio into processed lines.
                case "Import Pax8 Charges":
                    await UpdateFromPax8();
                    break;
                case "Import Twilio Charges":
                    await UpdateFromTwilio();
                    break;
                // These entries queue charges for HaloPSA or display the charges already queued.
                case "Queue Charges for HaloPSA":
                    await ProcessLinesToHalo();
                    break;
                case "Show Queued Charges":
                    await ShowLinesToHalo();
                    break;
                // The last three entries map invoices automatically or cross-map charges to a
                // company or a product.
                case "Automap Invoices":
                    await AssignLastInvoice();
                    break;
                case "Cross-Map Company":
                    await AssignmentChargesCompany();
                    break;
                case "Cross-Map Product":
                    await AssignmentChargesProduct();
                    break;
            }
        }

    }
}
