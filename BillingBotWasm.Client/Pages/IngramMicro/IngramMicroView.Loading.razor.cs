/*
 * Loads and filters the data behind the Ingram Micro order page and runs its toolbar actions. On
 * initialization it checks the tenant's Paddle subscription, resolves the Ingram integration into
 * the cascaded userData, builds the selectable periods, then loads orders, Halo customers and
 * integration companies in that order. Each request passes userData, so values earlier steps write
 * onto it (integration id, customer number, process period) shape later requests. Server results
 * are kept as full collections and copied into filtered grid collections according to BNotMatch
 * and BExcluded. Each method catches its own exceptions, logs them through CreateLogError and
 * shows a message instead of rethrowing.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;

namespace BillingBotWasm.Client.Pages.IngramMicro
{
    public partial class IngramMicroView
    {
        #region parameters

        [CascadingParameter] public Task<AuthenticationState> AuthenticationState { get; set; }
        /// <summary>
        /// Shared request context passed to every service call here; methods in this class write
        /// onto it (CodeIntegration, IntegrationId, CustomerNumberIngramMicro, ProcessPeriod,
        /// StateProcessed), so its current values decide what later calls fetch.
        /// </summary>
        [CascadingParameter] protected UserData userData { get; set; }

        /// <summary>
        /// Filtered view of allGridLineSumary that the summary grid shows; it is rebuilt from the
        /// full list whenever orders are loaded or imported, so edits made only here are lost on
        /// the next load.
        /// </summary>
        List<OrderSumary> GridLineSumary { get; set; }
        List<OrderSumary> allGridLineSumary { get; set; }

        OrderSumary LineSumary { get; set; }

        /// <summary>
        /// Filtered view of allGridData; orders with ExcludeCompany set are dropped unless
        /// BExcluded is true, and SelectRecordNotMatched reads it to mark Halo companies as
        /// assigned.
        /// </summary>
        IEnumerable<OrderIngramMicro> GridData { get; set; }
        OrderIngramMicro orderIngramMicro { get; set; }
        OrderIngramMicro orderIngramMicroLine { get; set; }
        OrderIngramMicroDto OrderIngramMicroDto { get; set; }
        List<OrderLineIngramMicro> GridDataLines { get; set; }
        OrderLineIngramMicro orderLineIngramMicro { get; set; }
        OrderLineIngramMicroDto orderLineIngramMicroDto { get; set; }


        private IntegrationDto integration { get; set; }

        #region "variables Halo"
        List<HaloItem> HaloItems { get; set; } //Products or Items in Halo
        List<HaloCustomer> HaloCompanies { get; set; }
        /// <summary>
        /// Halo customers sorted by name as returned by LoadHaloCompanies; HaloCompanies is rebuilt
        /// from this list rather than fetched again.
        /// </summary>
        List<HaloCustomer> HaloCompaniesOriginal { get; set; }

        List<HaloInvoice> HaloInvoices { get; set; }

        public HaloProcessedLineResponse HaloProcessedLineResponse { get; set; }

        #endregion

        CompaniesIntegration company { get; set; }
        PaddleSubscriptionDTO tenantsPaddle { get; set; }
        ProductsIntegration mapProduct { get; set; }

        String selectedSourceCompanyId { get; set; }

        string IntegrationsProcess { get; set; }
        string MonthProcess { get; set; }

        string FilterStateProcessPax8 { get; set; }
        Guid CompanyId { get; set; }

        /// <summary>
        /// Set while the initial load or an import runs; LoadOrdenIngramLines skips
        /// RefreshGridLines while it is true.
        /// </summary>
        bool loading { get; set; }
        bool loadInvoiceLines { get; set; }
        bool AsignCompanyHaloVisible { get; set; }

        //Visible OR Invisible div
        bool EditOrderLineVisible { get; set; }
        bool EditCompanyVisible { get; set; }
        bool AsignInvoiceHaloVisible { get; set; }
        bool AssignRecurringInvoiceVisible { get; set; }
        bool DisplayGridHaloVisible { get; set; }
        bool AsignProductHaloVisible { get; set; }
        bool UpdateLinesInvoiceHalo { get; set; }
        bool BuildingInvoicesVisible { get; set; }
        bool LoadTablesHaloVisible { get; set; }
        bool AssignmentChargesVisible { get; set; }

        //Filter
        List<CompaniesIntegration> Companies { get; set; }

        bool ProcessAssignmentChargesCompany { get; set; }
        bool ProcessAssignmentChargesProduct { get; set; }

        /// <summary>
        /// When true, excluded companies and excluded summary lines stay in the grids; when false
        /// they are filtered out.
        /// </summary>
        bool BExcluded { get; set; }
        bool BNotMatchProduct { get; set; }

        bool filterGrid { get; set; }

        public String SourceCompanyNameToBeAssigned { get; set; }
        public String TypeSourceCompanyName { get; set; }

        #endregion

        // Called to initializes the state of the component
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The loading flag stays set for the whole sequence so LoadOrdenIngramLines does
                // not refresh the grid mid-initialization.
                loading = true;

                await LoadTenantPaddle();
                // A failed Paddle lookup leaves tenantsPaddle null, which also triggers this
                // redirect.
                if (tenantsPaddle == null || tenantsPaddle.PaddleId == null)
                {
                    // Navigation is only requested here; the method keeps running the remaining
                    // loads afterwards.
                    navigationManager.NavigateTo("/Subscription", false, false);
                }

                // Set before LoadIntegration because GetIntegrationByCode reads the integration
                // code from userData.
                userData.CodeIntegration = "ingram";
                await LoadIntegration();

                FilterStates = new List<string> { "Pending", "In Queue", "Invoiced", "All Records" };
                FilterStateProcessPax8 = "Pending";
                // Must run before any order load, since it writes the chosen period into
                // userData.ProcessPeriod for the requests that follow.
                await LoadPeriodProcess();
                BNotMatch = userData.BNotMatchReadToinvoice;

                IntegrationsProcess = userData.CodeIntegration;

                if (!String.IsNullOrEmpty(userData.CodeIntegration))
                {
                    // On the first load BNotMatch has already been copied from userData, so the
                    // initial filtering honours the stored preference.
                    await LoadOrdenIngramLines();
                }

                await LoadHaloCompanies();

                await LoadCompanies();

                loading = false;
            }
            catch (Exception ex)
            {
                // Every catch block in this class builds the same log entry; the tenant id on
                // userData must parse as a Guid for the log call to be reached.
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

        private async Task LoadIntegration()
        {
            try
            {
                // Replaced with an empty instance first, so a failed lookup leaves a non-null
                // integration with default values.
                integration = new IntegrationDto();
                BaseResponse<IntegrationDto> result = await dataProcessingBillingBot.GetIntegrationByCode(userData);
                if (result.IsError)
                {
                    // When the integration cannot be found the user is sent to the integrations
                    // page and userData keeps its previous integration values.
                    await showMessage.ShowMessageError("Integration is not configured");
                    navigationManager.NavigateTo("/Integrations", false, false);
                    return;
                }
                integration = result.Entry;
                // These two values are stored on userData so later service calls can identify the
                // Ingram integration and account without receiving it separately.
                userData.IntegrationId = integration.Id.ToString();
                userData.CustomerNumberIngramMicro = integration.CustomerNumberIngram;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.LoadOrdenIngramLines",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        #region Load Data

        private async Task LoadOrdenIngramLines()
        {
            try
            {
                // Reads the already-stored orders for the period in userData; importing fresh data
                // from Ingram Micro is done by UpdateFromIngramMicro instead.
                BaseResponse<OrdersIngramMicroResponse> result = await dataProcessingBillingBot.GetListOrdersIngramMicro(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                    return;
                }
                allGridData = result.Entry.LinesProcessed;
                allGridLineSumary = result.Entry.LinesSumary;

                GridLineSumary = new List<OrderSumary>();
                // Filters are applied in two passes. Example: with BNotMatch false and BExcluded
                // false, a summary line with a non-empty WithoutHalo is dropped in the first pass,
                // and one with ExcludeFromInvoice true in the second.
                if (BNotMatch)
                {
                    GridLineSumary = allGridLineSumary;
                }
                else
                {
                    GridLineSumary = allGridLineSumary.Where(g => String.IsNullOrEmpty(g.WithoutHalo)).ToList();
                }
                if (!BExcluded)
                {
                    GridLineSumary = GridLineSumary.Where(g => g.ExcludeFromInvoice == false).ToList();
                    GridData = allGridData.Where(g => g.ExcludeCompany == false).ToList();
                }
                else
                {
                    // With BExcluded true the summary list keeps whatever the BNotMatch pass left,
                    // and orders are copied unfiltered.
                    GridData = allGridData.ToList();
                }

                // During initialization loading is still true, so the grid is refreshed only when
                // this method is called again later.
                if (!loading)
                {
                    await RefreshGridLines();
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
                    SourceError = "IngramMicroView.LoadOrdenIngramLines",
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
                // Only the sorted original list is filled here; HaloCompanies is built from it on
                // demand by SelectRecordNotMatched.
                BaseResponse<List<HaloCustomer>> result = await dataProcessingHalo.GetHaloCustomersAsync(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                    return;
                }

                HaloCompaniesOriginal = result.Entry.OrderBy(c => c.name).ToList();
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
                // Shows the table-loading indicator for the duration of the request; it is hidden
                // again whether the call succeeded or returned an error.
                LoadTablesHaloVisible = true;
                BaseResponse<HaloItemTable> result = await dataProcessingHalo.GetHaloItemTable(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                }
                else
                {
                    // Items are sorted by name before being exposed, so any drop-down bound to
                    // HaloItems lists them alphabetically.
                    List<HaloItem> itemsWithRecurring = result.Entry.items.ToList();
                    HaloItems = itemsWithRecurring.Where(h => h.isrecurringitem == true).ToList();
                    HaloItems = itemsWithRecurring.OrderBy(i => i.name).ToList();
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
                // On an error result HaloTaxCodes keeps its previous value and only a message is
                // shown.
                BaseResponse<List<HaloTaxCode>> result = await dataProcessingHalo.GetHaloTaxCodes(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                }
                else
                {
                    HaloTaxCodes = result.Entry;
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
                // Fills the Companies list used by the page filter; on an error result the list is
                // left unchanged.
                BaseResponse<List<CompaniesIntegration>> result = await dataProcessingBillingBot.GetListCompanies(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                    return;
                }
                this.Companies = result.Entry;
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
                // Only sets tenantsPaddle on success; OnInitializedAsync relies on a null result
                // to redirect to the subscription page.
                BaseResponse<PaddleSubscriptionDTO> result = await dataProcessingBillingBot.GetTenantPaddle(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                    return;
                }
                tenantsPaddle = result.Entry;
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

        private async Task LoadPeriodProcess()
        {
            try
            {
                // Walks back 24 months from today, adding each period as year, hyphen and
                // two-digit month, newest first.
                System.DateTime DateToday = System.DateTime.Now;
                int i;
                for (i = 0; i < 24; i++)
                {
                    String PeriodMonth = DateToday.Year.ToString() + "-" + DateToday.ToString("MM");
                    MonthsProcess.Add(PeriodMonth);
                    // The first eligible period is chosen only when MonthProcess is still empty,
                    // so a period already chosen is kept.
                    if (String.IsNullOrEmpty(MonthProcess))
                    {
                        // The current month is eligible only after its sixth day. Example: on the
                        // 3rd of a January, the January entry is listed but skipped at i = 0, and
                        // at i = 1 AddMonths moves to December of the previous year, which becomes
                        // MonthProcess.
                        if (i > 0 || (i == 0 && DateToday.Day > 6))
                        {
                            MonthProcess = PeriodMonth;
                        }
                    }
                    DateToday = DateToday.AddMonths(-1);
                }
                // Copies the chosen period into userData, which every later order and Halo request
                // reads.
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
                return;
            }
        }

        private async Task SelectRecordNotMatched()
        {
            try
            {
                // Rebuilt on each call from the sorted originals, so the order matches
                // HaloCompaniesOriginal.
                HaloCompanies = new List<HaloCustomer>();
                foreach (HaloCustomer companyoriginal in HaloCompaniesOriginal)
                {
                    // A Halo company counts as assigned when any visible order in GridData carries
                    // its id; orders hidden by the exclusion filter are not considered.
                    if (GridData.FirstOrDefault(g => g.HaloCompanyId == companyoriginal.id) != null)
                    {
                        // The flag is only ever set to true here and never cleared, so a company
                        // stays marked after its order is removed from the grid.
                        companyoriginal.Assigned = true;
                    }
                    HaloCompanies.Add(companyoriginal);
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
        #endregion
        #region Action buttons

        private async Task ItemSelected(MenuEventArgs args)
        {
            // Dispatches by the menu item's display text, so each case must match the button text
            // exactly; text that matches no case does nothing.
            switch (args.Item.Text)
            {
                case "Import Orders":
                    await UpdateFromIngramMicro();
                    break;
                case "Queue Charges for HaloPSA":
                    await ProcessLinesToHalo();
                    break;
                case "Show Queued Charges":
                    await ShowLinesToHalo();
                    break;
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

        public async Task UpdateFromIngramMicro()
        {
            try
            {
                // The currently selected period is pushed into userData first, because both
                // service calls below read it from there.
                userData.ProcessPeriod = MonthProcess;
                if (String.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }
                loading = true;
                loadInvoiceLines = true;
                // Products are synchronised before orders; if that fails the order import is not
                // attempted.
                BaseResponse<List<ProductsIntegration>> resultProducts = await dataProcessingBillingBot.UpdateProductsByIntegration(userData);
                if (resultProducts.IsError)
                {
                    await showMessage.ShowMessageError(resultProducts.Message);
                    // Both loading flags are cleared before this return.
                    loading = false;
                    loadInvoiceLines = false;
                    return;
                }

                // Fetches fresh Ingram Micro data and returns it in the same shape as
                // LoadOrdenIngramLines, so the same full and filtered collections are refreshed.
                BaseResponse<OrdersIngramMicroResponse> result = await dataProcessingBillingBot.UpdateOrdersIngramMicroLines(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                }
                else
                {
                    allGridData = result.Entry.LinesProcessed;
                    allGridLineSumary = result.Entry.LinesSumary;
                    // The filters run in the opposite order to LoadOrdenIngramLines, but both are
                    // independent Where filters, so the resulting set is the same.
                    if (!BExcluded)
                    {
                        GridLineSumary = allGridLineSumary.Where(g => g.ExcludeFromInvoice == false).ToList();
                        GridData = allGridData.Where(g => g.ExcludeCompany == false).ToList();
                    }
                    else
                    {
                        GridLineSumary = allGridLineSumary.ToList();
                        GridData = allGridData.ToList();
                    }
                    if (!BNotMatch)
                    {
                        GridLineSumary = GridLineSumary.Where(g => String.IsNullOrEmpty(g.WithoutHalo)).ToList();
                    }
                    // This takes the lines of the first order, or an empty list when the import
                    // returns no orders.
                    GridDataLines = allGridData.Any() ? allGridData[0].OrderLinesIngramMicro.ToList() : new List<OrderLineIngramMicro>();
                }
                // Reached on both the success and the order-error paths, so the loading indicators
                // are cleared either way.
                loading = false;
                loadInvoiceLines = false;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.UpdateFromPax8",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        private async Task ShowLinesToHalo()
        {
            try
            {
                // Relies on the period already stored in userData rather than reading
                // MonthProcess.
                if (String.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }
                // Overwrites the state filter on shared userData, so later requests that read
                // StateProcessed also see In_Progress until it is changed.
                userData.StateProcessed = "In_Progress";
                BaseResponse<HaloProcessedLineResponse> result = await dataProcessingBillingBot.GetListHaloProcessedLines(userData);
                if (result.IsError)
                {
                    await showMessage.ShowMessageError(result.Message);
                    return;
                }
                HaloProcessedLineResponse = result.Entry;
                // Swaps the visible panel from the Ingram Micro grid to the queued Halo lines only
                // after a successful load; on error the current view stays.
                IngramMicroVisible = false;
                DisplayGridHaloVisible = true;
            }
            catch (Exception ex)
            {
                LogError logError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.ShowLinesToHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }


        #endregion
    }
}
