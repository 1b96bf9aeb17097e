/*
 * Drives a page that lists a tenant's source products in a Syncfusion grid and links each one to a
 * recurring item from a second catalogue, or excludes it from billing. On first load it fetches
 * the tenant's subscription record, the tenant's integrations and the recurring catalogue items,
 * and it sends the user to the subscription page when no subscription id comes back. Picking an
 * integration writes its id and code into the shared userData, which every later service call is
 * given, so the product grid can only load after that choice. Each failure is shown to the user
 * and, for exceptions, also sent to the server as a log entry.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.DTOs.BillingBot;
using Microsoft.JSInterop;
using BillingBotWasm.Shared.Services;
using BillingBotWasm.Client.Helpers;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Buttons;
using System.Linq.Expressions;
using Syncfusion.Blazor.Filter.Internal;
using Syncfusion.Blazor.DropDowns;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.DTOs.Paddle;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Components;

namespace BillingBotWasm.Client.Pages.MapProducts
{
    [Authorize(Roles = "Employee, Tenant")]
    [Route("/mapproducts")]
    public partial class MapProducts
    {
        /// <summary>
        /// Grid component reference; it stays null until the markup's component reference is
        /// assigned, so the export and row-update calls below rely on the page having rendered.
        /// </summary>
        private SfGrid<ProductsIntegration>? Grid;

        [CascadingParameter]
        public Task<AuthenticationState>? AuthenticationState { get; set; }
        /// <summary>
        /// Cascading user and tenant context; it is handed to every service call and changed in
        /// place by IntegrationChanged and LoadPeriodProcess.
        /// </summary>
        [CascadingParameter]
        protected UserData? userData { get; set; }

        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; } = null!;

        private List<ProductsIntegration>? GridData { get; set; }
        private List<HaloItem> HaloItems { get; set; } = null!;
        private List<IntegrationDto> IntegrationsTenant { get; set; } = new List<IntegrationDto>();
        /// <summary>
        /// The row being acted on: a clone of the selected row, the row data of a clicked command,
        /// or a fresh copy reloaded from the server.
        /// </summary>
        private ProductsIntegration mapProduct { get; set; } = null!;
        private PaddleSubscriptionDTO tenantsPaddle { get; set; } = null!;
        private IntegrationDto Integration { get; set; } = new IntegrationDto();

        /// <summary>
        /// Invoice lines for the current period; filled by LoadProcessedLines and used only to pick
        /// out the lines of one product.
        /// </summary>
        private List<ProcessedLine> ListProcessedLines { get; set; } = new List<ProcessedLine>();
        /// <summary>
        /// Up to 24 "yyyy-MM" labels built by LoadPeriodProcess, newest first.
        /// </summary>
        private List<string> MonthsProcess { get; set; } = new List<string>();

        private string[] MenuItems = new string[] { "ColumnChooser", "Filter" };
        private ToolBar? Toolbaritems;

        /// <summary>
        /// Integration code copied from the chosen integration; LoadProcessedLines refuses to run
        /// while it is empty.
        /// </summary>
        string? CodeIntegrationProducts { get; set; }
        string? MonthProcess { get; set; }
        private bool loadMapProducts { get; set; } = false;
        public bool AsignProductHaloVisible { get; set; } = false;
        private bool loading { get; set; } = true;
        private SfToast? ToastObj;
        public ToastModel toastModel = new ToastModel();
        private string ToastPosition = "Right";
        private bool enabledIntegration { get; set; } = true;
        private bool loadingProducts { get; set; } = false;
        private bool loadingProcessedLines { get; set; } = false;
        
        private TextAlign left = TextAlign.Left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;

        /// <summary>
        /// Navigating away does not stop this method: the integrations and catalogue items are
        /// still loaded and the loading flag is cleared afterwards.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadTenantPaddle();
            // A null record covers both a failed fetch and an exception, since in both cases
            // tenantsPaddle is never assigned.
            if (tenantsPaddle == null || tenantsPaddle.PaddleId == null)
            {
                navigationManager.NavigateTo("/Subscription", false);
            }
            await LoadIntegrations();
            await LoadMapProductsHalo();
            // The six arguments are passed through to the toolbar type unchanged.
            Toolbaritems = new ToolBar(0, 0, 0, 1, 1, 1);
            loading = false;
        }

        private async Task LoadIntegrations()
        {
            try
            {
                var response = await dataProcessingBillingBot.GetListIntegrationsTenant(userData!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                    return;
                }
                IntegrationsTenant = response.Entry!;
            }
            catch (Exception Ex)
            {
                // The log entry gets a new id, the tenant id parsed from userData, the exception
                // text with its stack trace, local time and a source label, and is sent before the
                // user sees the generic logging message followed by the exception message.
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadIntegrations",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }

        private async Task IntegrationChanged(string value)
        {
            // The drop-down value is an integration id in text form, so it is matched against each
            // Id.ToString(); when nothing matches, Integration becomes null and no state changes.
            Integration = IntegrationsTenant.FirstOrDefault(item => item.Id.ToString() == value)!;
            if (Integration != null)
            {
                // These writes go into the shared userData, so the product list, the refresh and
                // the processed-line calls afterwards all target this integration.
                userData!.IntegrationId = Integration.Id!.ToString();
                userData.CodeIntegration = Integration.CodeIntegration;
                CodeIntegrationProducts = Integration.CodeIntegration;
                await LoadMapProducts();
            }
        }

        private async Task LoadMapProducts()
        {
            try
            {
                loadingProducts = true;
                var response = await dataProcessingBillingBot.GetListMapProducts(userData!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                }
                else
                {
                    // Rows are sorted by source product name, ascending, before they reach the
                    // grid; on an error response GridData keeps its previous value, which is null
                    // before the first successful load.
                    response.Entry = response.Entry!.OrderBy(item => item.SourceProductName).ToList();
                    GridData = response.Entry;
                }
                // The flag is cleared on both response branches, but the catch path returns
                // without clearing it.
                loadingProducts = false;
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.LoadMapProducts",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }

        private async Task LoadMapProductsHalo()
        {
            try
            {
                // This shares the loadingProducts flag with LoadMapProducts, so either method can
                // clear the indicator the other one set.
                loadingProducts = true;
                var response = await dataProcessingHalo.GetHaloItemTable(userData!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                }
                else
                {
                    var itemsHalo = response.Entry!.items.ToList();
                    // Only recurring catalogue items are kept, then they are sorted by name; an
                    // error response leaves HaloItems at its initial null.
                    HaloItems = itemsHalo.Where(h => h.isrecurringitem == true).ToList();
                    HaloItems = HaloItems.OrderBy(i => i.name!).ToList();
                }
                loadingProducts = false;
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.LoadMapProductsHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }
        private async Task LoadTenantPaddle()
        {
            try
            {
                var response = await dataProcessingBillingBot.GetTenantPaddle(userData!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                    return;
                }
                tenantsPaddle = response.Entry!;

            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.LoadTenantPaddle",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }


        /// <summary>
        /// Asks the server to refresh the product list for the integration stored in userData and
        /// puts the returned list straight into the grid, without the name sort LoadMapProducts
        /// applies.
        /// </summary>
        public async Task UpdateFromPax8()
        {
            try
            {
                loading = true;
                loadMapProducts = true;
                var response = await dataProcessingBillingBot.UpdateProductsByIntegration(userData!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                }
                else
                {
                    GridData = response.Entry;
                }
                loading = false;
                loadMapProducts = false;
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.UpdateFromPax8",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }

        /// <summary>
        /// Declared async void because it is a grid event handler, so exceptions here are not
        /// returned to the caller. The action is picked by the command column's title text, so a
        /// title that does not match one of the three strings exactly does nothing but re-render.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<ProductsIntegration> args)
        {
            var command = args.CommandColumn.Title;
            mapProduct = args.RowData;
            if (command == "Map to Halo Product")
            {
                // Only opens the mapping dialog; the grid row is refreshed later in
                // CloseAsignProductHalo.
                AsignProductHaloVisible = true;
            }
            if (command == "Delete Mapping")
            {
                await DeleteAsignHalo();
            }
            if (command == "Exclude/Include Product")
            {
                await ExcludeIncludeProduct();
            }
            StateHasChanged();
        }

        public async void ToolbarClick(ClickEventArgs args)
        {
            // Toolbar items are matched by their visible text; any other item, such as the
            // built-in ones, falls through without action here.
            switch (args.Item.Text)
            {
                case "PDF Export":
                    await Grid!.ExportToPdfAsync();
                    break;
                case "Excel Export":
                    await Grid!.ExportToExcelAsync();
                    break;
                case "CSV Export":
                    await Grid!.ExportToCsvAsync();
                    break;
            }
        }

        /// <summary>
        /// Unmaps a product by resetting the mapped id to 0 and the name, SKU and description to
        /// empty strings, then saving the row.
        /// </summary>
        private async Task DeleteAsignHalo()
        {
            try
            {
                // These fields are changed before the save, so on an error response the local
                // object keeps the cleared values while the grid row is not updated.
                mapProduct.IdHalo = 0;
                mapProduct.NameHalo = "";
                mapProduct.SkuHalo = "";
                mapProduct.DescriptionHalo = "";
                var response = await dataProcessingBillingBot.UpdateMapProduct(mapProduct);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                    return;
                }
                // The grid row is replaced by its primary key, mapProduct.Id, and the selection is
                // cleared so the next click selects the row again.
                await Grid!.SetRowDataAsync(mapProduct.Id, mapProduct);
                await Grid!.ClearSelectionAsync();
                StateHasChanged();
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.DeleteAsignHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }

        private async Task ExcludeIncludeProduct()
        {
            // The action is the opposite of the current flag: an excluded product is offered for
            // inclusion, an included one for exclusion.
            var action = mapProduct.ExcludedProduct ? "include" : "exclude" ;
            try
            {
                // Nothing is saved unless the user confirms the first prompt.
                if (await JSRuntime.Confirm("Confirm", $"Are you sure to {action} the product?", TypeMessageSweetAlert.question))
                {
                    if (action == "include" ) { mapProduct.ExcludedProduct = false; }
                    else {  mapProduct.ExcludedProduct = true; }
                    var response = await dataProcessingBillingBot.UpdateMapProduct(mapProduct);
                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message!);
                    }
                    else
                    {
                        // On success the server's copy replaces the local one, so later steps read
                        // the saved state.
                        mapProduct = response.Entry!;
                    }
                    // The second prompt is shown after the save whatever its outcome, and decides
                    // whether the current period's invoice lines are changed too.
                    if (await JSRuntime.Confirm("Confirm", $"Update charges for the current month?", TypeMessageSweetAlert.question))
                    {
                        // The period is computed only when userData has none, so an already chosen
                        // period is kept.
                        if (string.IsNullOrEmpty(userData!.ProcessPeriod)) { await LoadPeriodProcess(); }
                        await LoadProcessedLines();
                        // Lines are matched on SourceProductId. When no integration has been
                        // chosen, LoadProcessedLines shows a message and leaves ListProcessedLines
                        // as it was, so the match runs on the earlier contents or on the empty
                        // list it starts with.
                        var productsIncluyed = ListProcessedLines.Where(p => p.SourceProductId == mapProduct.SourceProductId).ToList();
                        // Each matching line gets the same exclude flag as the product; if none
                        // match, an empty list is still sent.
                        foreach (var item in productsIncluyed)
                        {
                            if (action == "include" ) { item.ExcludeLine = false; }
                            else { item.ExcludeLine = true; }
                        }
                        var request = new ProcessedLineRequest()
                        {
                            LinesProcessed = productsIncluyed,
                            userData = userData
                        };
                        var responseIncluded = await dataProcessingBillingBot.UpdatePartialProcessedLines(request);
                        if (responseIncluded.IsError)
                        {
                            await showMessage.ShowMessageError(responseIncluded.Message!);
                            return;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.ExcludeIncludeProduct",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }

        /// <summary>
        /// Fetches the processed invoice lines for the integration and period held in userData.
        /// </summary>
        private async Task LoadProcessedLines()
        {
            try
            {
                if(String.IsNullOrEmpty(CodeIntegrationProducts))
                {
                    await showMessage.ShowMessageError("Select Integration");
                    return;
                }
                loadingProcessedLines = true;
                // StateHasChanged is called before the await so the loading indicator shows while
                // the request is pending.
                StateHasChanged();
                var response = await dataProcessingBillingBot.GetListProcessedInvoiceLines(userData!);
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                }
                else
                {
                    ListProcessedLines = response.Entry!.LinesProcessed!;
                }

            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.LoadProcessedLines",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
            // Reached after a normal response or an error response, but not after the early return
            // or the catch, which both return first.
            loadingProcessedLines = false;
        }

        /// <summary>
        /// Builds 24 monthly "yyyy-MM" labels going back from the current month and chooses the
        /// period to process. The current month counts only after the 6th: on the 3rd the loop
        /// skips i = 0 and picks the previous month at i = 1, while on the 10th it picks the
        /// current month at i = 0. Once MonthProcess is set it is kept, and the choice is written
        /// into userData.
        /// </summary>
        private async Task LoadPeriodProcess()
        {
            try
            {
                DateTime today = DateTime.Now;
                for (int i = 0; i < 24; i++)
                {
                    // The year is read from the same shifted date as the month, so stepping back
                    // from January gives December of the previous year.
                    var month = today.Year.ToString() + "-" + today.ToString("MM");
                    MonthsProcess.Add(month);
                    if (String.IsNullOrEmpty(MonthProcess))
                    {
                        if (i > 0 || (i == 0 && today.Day > 6)) { MonthProcess = month; }
                    }
                    today = today.AddMonths(-1);
                }
                userData!.ProcessPeriod = MonthProcess;
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.LoadPeriodProcess",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
            }
        }

        public void RowSelectHandler(RowSelectEventArgs<ProductsIntegration> args)
        {
            // A clone is stored so that edits made in the dialog do not touch the grid's row
            // object until SetRowDataAsync is called.
            mapProduct = (ProductsIntegration)args.Data.Clone();
        }
        /// <summary>
        /// Reloads the mapped row from the server by id and pushes it into the grid by key, so the
        /// grid shows what was saved rather than local edits. It returns false every time.
        /// </summary>
        public async Task<bool> CloseAsignProductHalo(ProductsIntegration mapProductResponse)
        {
            AsignProductHaloVisible = false;
            // If the reload fails, mapProduct keeps its current value and that value is written
            // back to the grid row.
            await LoadMapProduct(mapProduct.Id);
            await Grid!.SetRowDataAsync(mapProduct.Id, mapProduct);
            await Grid!.ClearSelectionAsync();
            StateHasChanged();
            return false;
        }

        private async Task LoadMapProduct(Guid Id)
        {
            try
            {
                // The id is sent as text together with userData.
                var response = await dataProcessingBillingBot.GetMapProduct(userData!, Id.ToString());
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message!);
                    return;
                }
                mapProduct = response.Entry!;
            }
            catch (Exception Ex)
            {
                var logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + Ex.Message + " - " + Ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "MapProducts.LoadMapProduct",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                var mesageError = await showMessage.MessageLogError();
                await showMessage.ShowMessageError(mesageError + " " + Ex.Message);
                return;
            }
        }

        /// <summary>
        /// Shows a toast through the Syncfusion toast component; ToastObj must have been set by the
        /// component reference before this is called.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj!.ShowAsync(_toastModel);
        }
    }
}
