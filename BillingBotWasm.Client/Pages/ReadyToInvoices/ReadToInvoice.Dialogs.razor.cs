/*
 * Holds the ReadToInvoice page's injected services and grid state, the template for the State
 * filter, and the handlers that close its dialogs. Each close handler clears its dialog's
 * visibility flag. When the dialog reports a change, the handler reloads data through
 * dataProcessingBillingBot and either patches one grid row or reloads every processed line, then
 * clears selection and refreshes the grid. Any exception is written as a LogError through
 * dataProcessingBillingBot and shown to the user through showMessage.
 */
using AutoMapper;
using Blazored.LocalStorage;
using BillingBotWasm.Client.Helpers;
using Microsoft.JSInterop;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs;
using BillingBotWasm.Shared.DTOs.BillingBot;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using BillingBotWasm.Shared.DTOs.Twilio;
using BillingBotWasm.Shared.Services;
using Syncfusion.Blazor.Notifications;
using BillingBotWasm.Shared.Helpers;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Calendars;
using static Syncfusion.Blazor.Grids.CommandButtonOptions;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Collections;
using System.Linq;
using BillingBotWasm.Shared;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public partial class ReadToInvoice
    {
        #region variables
        #region Injects
        [Inject]
        private ILocalStorageService localStorage { get; set; }

        /// <summary>
        /// JsRuntime and JSRuntime are two separate injected properties of the same service type,
        /// so either one can make JavaScript interop calls.
        /// </summary>
        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private IMapper mapper { get; set; }

        [Inject]
        private BillingBotWasm.Client.Helpers.IShowMessages showMessage { get; set; }

        /// <summary>
        /// Data services are injected per integration; in this part of the class only
        /// dataProcessingBillingBot is called, for error logs, map product lookups and partial line
        /// updates.
        /// </summary>
        [Inject]
        private DataProcessingIngramMicro dataProcessingIngramMicro { get; set; }

        [Inject]
        private DataProcessingBillingBot dataProcessingBillingBot { get; set; }

        [Inject]
        private DataProcessingTwilio dataProcessingTwilio { get; set; }

        [Inject]
        private DataProcessingHalo dataProcessingHalo { get; set; }

        [Inject]
        private DataProcessingPax8 dataProcessingPax8 { get; set; }

        [Inject]
        private Microsoft.AspNetCore.Components.WebAssembly.Authentication.IAccessTokenProvider AccessTokenProvider { get; set; }

        private List<ProcessedLine> allGridData { get; set; } = new();
        
        public List<TwilioAccountDTO> GridLineTwilio { get; set; } = new();
        private List<HaloTaxCode> HaloTaxCodes = new();
        private List<IntegrationDto> IntegrationsTenant { get; set; } = new();
        /// <summary>
        /// Set by the component reference; the close handlers replace its rows with SetRowDataAsync
        /// keyed by the processed line Id, then clear selection and refresh it.
        /// </summary>
        private SfGrid<ProcessedLine> GridLines;
        /// <summary>
        /// Summary grid reference; its rows are written back keyed by company Id when a recurring
        /// invoice assignment changes.
        /// </summary>
        private SfGrid<LineSumary> GridSumary;

        private List<string> Integrations { get; set; } = new();


        private List<string> MonthsProcess { get; set; } = new();
        private bool enabledYearMonthProcess { get; set; } = true;

        private List<string> FilterStates { get; set; } = new();

        private List<string> ToolbarGridSummary = new List<string>()
    {
        "Search"
    };

        string[] MenuItems = new string[] { "ColumnChooser", "Filter" };

        public ToastModel toastModel = new ToastModel();
        private SfToast ToastObj;
        private string ToastPosition = "Right";

        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;

        private Syncfusion.Blazor.Grids.SelectionType Multiple = Syncfusion.Blazor.Grids.SelectionType.Multiple;
        private Syncfusion.Blazor.Grids.SelectionMode selectionRow = Syncfusion.Blazor.Grids.SelectionMode.Row;

        /// <summary>
        /// Checkbox editor for a boolean grid column, created with the box already checked.
        /// </summary>
        public IEditorSettings SeleccionEditParams = new BooleanEditCellParams { Params = new CheckBoxModel<bool> { EnablePersistence = true, Checked = true } };
        /// <summary>
        /// Hidden while the Halo invoice display is open and set back to true when that dialog
        /// closes.
        /// </summary>
        private bool ReadToInvoiceVisible { get; set; } = true;
        private List<ProcessedLine> LinesAssignmentCharges { get; set; } = new();

        private bool BNotMatch { get; set; } = true;
        private bool BSummary { get; set; } = true;

        /// <summary>
        /// The summary and lines grids split a twelve-column row as 2 + 10.
        /// </summary>
        private String classGridSummary { get; set; } = "col-2";
        private String classGridLines { get; set; } = "col-10";

        private String CountGrid { get; set; } = string.Empty;
        private bool GridLinesVisible { get; set; } = true;

        private bool GridLinesSummaryVisible { get; set; } = true;
        private bool enableVirtualization { get; set; } = true;

        #endregion

        /// <summary>
        /// Choices for the State filter; "All Records" sits alongside the three line states.
        /// </summary>
        List<Data> DropDownStates = new List<Data> {
         new Data(){ StateLine="All Records"},
         new Data(){ StateLine="Pending"},
         new Data(){ StateLine="In Queue"},
         new Data(){ StateLine="Invoiced"}
        };

        /// <summary>
        /// The State column's filter: a drop-down of DropDownStates that filters the lines grid.
        /// </summary>
        private RenderFragment BuildStateFilterTemplate(object context) => builder =>
        {
            // Sequence numbers 0 to 7 are fixed for each position so the Blazor renderer can match
            // the frames between renders.
            builder.OpenComponent<SfDropDownList<string, Data>>(0);
            builder.AddAttribute(1, "DataSource", DropDownStates);
            builder.AddAttribute(2, "Placeholder", "Select...");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListFieldSettings>(4);
                // Binding the field Value to StateLine makes the selected value the Data.StateLine
                // string, such as "Pending".
                settings.AddAttribute(5, "Value", "StateLine");
                settings.CloseComponent();
                settings.OpenComponent<DropDownListEvents<string, Data>>(6);
                // Any selection in the filter is handled by ChangeStateLine.
                settings.AddAttribute(7, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Data>>(this, ChangeStateLine));
                settings.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The Mapped column: whether the line's source product is mapped to a Halo item.
        /// </summary>
        private RenderFragment BuildMappedTemplate(object context) => builder =>
            builder.AddContent(0, (context as ProcessedLine).ProductIdHalo != 0 ? "Yes" : "No");
    /// <summary>
    /// Row type for the State drop-down; StateLine serves as both the shown text and the value.
    /// </summary>
    public class Data
    {
        public string StateLine { get; set; }
    }


    #region Methods

    /// <summary>
    /// Cierra el contorl para poder quitar relacionar una factura recurrente a una compañía
    /// </summary>
    public async Task<bool> CloseAssignRecurringInvoice(bool update)
        {
            try
            {
                // The dialog is hidden first, so it stays closed even if the reload below throws.
                AssignRecurringInvoiceVisible = false;
                if (update)
                {
                    // Reloads the company so that company.RecurringInvoice holds the saved
                    // assignment.
                    await LoadCompany(LineSumary.CompanyId);
                    // The summary row is matched on the integration company id, but it is written
                    // back under company.Id, the grid's row key. If no row matches, the assignment
                    // below throws and the catch block logs it.
                    var GridLineSumary_ = GridLineSumary.FirstOrDefault(c => c.SourceCompanyId == company.IntegrationCompanyId);
                    GridLineSumary_.InvoiceIdAssing = company.RecurringInvoice;
                    await GridSumary.SetRowDataAsync(company.Id, GridLineSumary_);
                }

                // Selection is cleared whether or not anything was updated, so the next open
                // starts from a fresh selection.
                await GridSumary.ClearSelectionAsync();
                await GridSumary.Refresh();

                // The success path and the error path both return false.
                return false;

            }
            catch (Exception ex)
            {
                // Each error record gets a new Guid, the tenant parsed from userData.TenantId, the
                // message with its stack trace, and the local time. SourceError names this method
                // so the log entry can be traced back to it; the other handlers follow the same
                // pattern.
                var err = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseAssignRecurringInvoice",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(err);

                // The user sees the text from MessageLogError followed by the exception message.
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");

                return false;
            }
        }

        /// <summary>
        /// Only hides the edit-company dialog; the update flag is not read and nothing is reloaded.
        /// </summary>
        public async Task<bool> CloseEditCompany(bool update)
        {
            EditCompanyVisible = false;
            return false;
        }

        public async Task<bool> CloseDisplayInvoiceHalo(bool updateLinesInvoiceHalo)
        {
            try
            {
                DisplayGridHaloVisible = false;
                // A change in the Halo invoice display can affect many lines, so every processed
                // line is reloaded rather than single rows being patched.
                if (updateLinesInvoiceHalo)
                {
                    await GridSumary.ClearRowSelectionAsync();
                    await LoadProcessedLines();
                }
                ReadToInvoiceVisible = true;
                // Reset so that the next time the Halo invoice display opens, it starts without a
                // pending update.
                UpdateLinesInvoiceHalo = false;

                StateHasChanged();

                return false;
            }
            catch (Exception ex)
            {
                var err = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseDisplayInvoiceHalo",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(err);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");

                return false;
            }
        }

        public async Task<bool> CloseEditInvoiceLine(bool update)
        {
            try
            {
                EditInvoiceLineVisible = false;
                if (update)
                {
                    // Fetches the saved line into processedInvoiceLine, then replaces the grid row
                    // that has the same Id with it.
                    await LoadProcessedInvoiceLine(processedInvoiceLine.Id);
                    await GridLines.SetRowDataAsync(processedInvoiceLine.Id, processedInvoiceLine);
                }

                await GridLines.ClearSelectionAsync();
                await GridLines.Refresh();

                return false;
            }
            catch (Exception ex)
            {
                var err = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseEditInvoiceLine",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(err);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");

                return false;
            }
        }

        public async Task<bool> CloseAsignProductHalo(ProductsIntegration mapProductResponse)
        {
            try
            {
                AsignProductHaloVisible = false;
                // A non-empty Update string tells the handler that a product mapping was saved; if
                // it is null or empty, only the grid is cleared and refreshed.
                if (!string.IsNullOrEmpty(mapProductResponse.Update))
                {
                    // The response Id is turned into a string and parsed back into a Guid before
                    // LoadMapProduct fills mapProduct.
                    await LoadMapProduct(Guid.Parse(mapProductResponse.Id.ToString()));

                    #region Actualizamos las lineas según el replacement Halo                
                    // Gathers every grid line from the same source product, comparing the ids as
                    // strings. For example, if three lines share a source product, all three get
                    // the new Halo item.
                    List<ProcessedLine> ProcessedLines = GridData.Where(p => p.SourceProductId == mapProductResponse.SourceProductId.ToString()).ToList();

                    foreach (ProcessedLine line in ProcessedLines)
                    {
                        line.ProductIdHalo = mapProduct.IdHalo;
                        line.NameHalo = mapProduct.NameHalo;
                        line.DescriptionHalo = mapProduct.DescriptionHalo;
                        line.SkuHalo = mapProduct.SkuHalo;

                        // The matching GridData entry is found by Id, given the same Halo fields,
                        // and pushed into the grid row with that Id, so the grid shows the mapping
                        // before the server call.
                        var dataLine = GridData.FirstOrDefault(c => c.Id == line.Id);

                        dataLine.ProductIdHalo = mapProduct.IdHalo;
                        dataLine.NameHalo = mapProduct.NameHalo;
                        dataLine.DescriptionHalo = mapProduct.DescriptionHalo;
                        dataLine.SkuHalo = mapProduct.SkuHalo;

                        await GridLines.SetRowDataAsync(line.Id, dataLine);
                    }

                    // The changed lines are sent in one request together with userData. If the
                    // response is an error, only a message is shown and the grid keeps the local
                    // values.
                    ProcessedLineRequest request = new ProcessedLineRequest() { LinesProcessed = ProcessedLines, userData = userData };

                    var response = await dataProcessingBillingBot.UpdatePartialProcessedLines(request);

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);

                    }
                    #endregion



                }
                await GridLines.ClearSelectionAsync();
                await GridLines.Refresh();

                StateHasChanged();

                return false;

            }
            catch (Exception ex)
            {
                var err = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseAsignProductHalo",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(err);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");

                return false;
            }
        }

        public async Task<bool> CloseAssignmentCharges(bool update)
        {
            try
            {
                AssignmentChargesVisible = false;

                if (update)
                {
                    // The loading flag is set only while the processed lines are being reloaded.
                    loading = true;
                    // The summary selection is cleared before the full reload, in the same order
                    // CloseDisplayInvoiceHalo uses.
                    await GridSumary.ClearRowSelectionAsync();
                    await LoadProcessedLines();
                    loading = false;

                }

                // The lines grid is cleared and refreshed even when no charges were changed.
                await GridLines.ClearSelectionAsync();
                await GridLines.Refresh();

                StateHasChanged();

                return false;

            }
            catch (Exception ex)
            {
                var err = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.CloseAssignmentCharges",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(err);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");

                return false;
            }
        }


        /// <summary>
        /// Fills mapProduct for the given id. If the response is an error, the message is shown and
        /// mapProduct keeps its previous value, while callers such as CloseAsignProductHalo go on
        /// using it.
        /// </summary>
        private async Task LoadMapProduct(Guid Id)
        {
            try
            {
                var response = await dataProcessingBillingBot.GetMapProduct(userData, Id.ToString());
                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }
                mapProduct = response.Entry;
            }
            catch (Exception ex)
            {
                var err = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadMapProduct",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(err);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");

                return;
            }
        }

        /// <summary>
        /// Shows a toast through the SfToast reference, which exists only after the toast component
        /// has rendered.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj.ShowAsync(_toastModel);

        }

        #endregion

        #endregion
    }

}
