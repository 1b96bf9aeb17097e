/*
 * Holds the injected services and page state for an Ingram Micro orders page: lists backing the
 * order and order-line grids, dropdown options, grid layout flags and toast settings. The lines
 * grid is filtered by a state dropdown through GetFilterValue. When the Halo product assignment
 * dialog closes, CloseAsignProductHalo copies the chosen Halo product onto the current order line,
 * updates that grid row, maps the line to a DTO stamped with the user's tenant and sends it to the
 * BillingBot service. It then clears the grid selection and refreshes the grid. Any exception on
 * that path is written as a log entry through the same service and shown to the user.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Services;
using CsvHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.IngramMicro
{
    public partial class IngramMicroView
    {
        #region inject
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private IMapper mapper { get; set; }
        [Inject]
        private IShowMessages showMessage { get; set; }
        [Inject]
        private DataProcessingIngramMicro dataProcessingIngramMicro { get; set; }
        [Inject]
        private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        [Inject]
        private DataProcessingHalo dataProcessingHalo { get; set; }
        #endregion inject

        #region Declarations
        private List<OrderIngramMicro> allGridData { get; set; } = new List<OrderIngramMicro>();
        private List<OrderLineIngramMicro> allGridDataLines { get; set; } = new List<OrderLineIngramMicro>();
        private List<HaloTaxCode> HaloTaxCodes = new();
        private List<string> Integrations { get; set; } = new List<string>();
        private List<string> MonthsProcess { get; set; } = new List<string>();
        private List<string> FilterStates { get; set; } = new List<string>();
        private bool enabledYearMonthProcess { get; set; } = true;
        private List<string> ToolbarGridSummary = new List<string>()
        { "Search" };

        private string[] MenuItems = new string[] { "ColumnChooser", "Filter" };

        public ToastModel toastModel = new ToastModel();
        private string ToastPosition = "Right";
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;
        private SelectionType Multiple = SelectionType.Multiple;
        private SelectionMode selectionRow = SelectionMode.Row;
        /// <summary>
        /// Editor settings for a boolean grid column: the cell is edited with a checkbox that
        /// starts checked and has persistence turned on.
        /// </summary>
        public IEditorSettings SeleccionEditParams = new Syncfusion.Blazor.Grids.BooleanEditCellParams()
        {
            Params = new CheckBoxModel<bool>()
            {
                EnablePersistence = true,
                Checked = true
            }
        };
        private bool IngramMicroVisible { get; set; } = true;
        #endregion

        #region assignment of Ingram Micro charges  


        private List<OrderIngramMicro> OrdersAssignmentCharges { get; set; } = new List<OrderIngramMicro>();
        private List<OrderLineIngramMicro> LinesAssignmentCharges { get; set; } = new List<OrderLineIngramMicro>();
        private bool BNotMatch { get; set; } = true;
        private bool BSummary { get; set; } = true;
        private string classGridSummary { get; set; } = "col-2";
        private string classGridLines { get; set; } = "col-10";
        private string CountGrid { get; set; } = string.Empty;
        private bool GridLinesVisible { get; set; } = true;
        private bool GridLinesSummaryVisible { get; set; } = true;
        private bool enableVirtualization { get; set; } = true;
        /// <summary>
        /// The four options offered by the State filter dropdown; each option's StateLine text is
        /// the value passed to the grid filter.
        /// </summary>
        private List<Data> DropDownStates = new List<Data>()
        {
            new Data() { StateLine = "All Records" },
            new Data() { StateLine = "Pending" },
            new Data() { StateLine = "In Queue" },
            new Data() { StateLine = "Invoiced" }
        };

        /// <summary>
        /// The State column's filter template: filters the lines grid by the chosen state.
        /// </summary>
        private async Task GetFilterValue(ChangeEventArgs<string, OrderLineIngramMicro> args, string field)
        {
            // The "equal" operator keeps only rows whose field exactly matches the selected text.
            await GridLines.FilterByColumnAsync(field, "equal", args.Value);
        }
        /// <summary>
        /// Runs when the Halo product assignment dialog closes and returns false on both the
        /// success and the exception paths. The dialog is hidden first, so it closes even if a
        /// later step throws.
        /// </summary>
        public async Task<bool> CloseAsignProductHalo(ProductsIntegration mapProductResponse)
        {
            try
            {
                AsignProductHaloVisible = false;

                // A non-empty Update value means a product was chosen; when it is null or empty,
                // no line is changed or saved, and the method only clears the selection and
                // refreshes the grid.
                if (!string.IsNullOrEmpty(mapProductResponse.Update))
                {
                    orderLineIngramMicro.ProductIdHalo = mapProductResponse.IdHalo;
                    orderLineIngramMicro.NameHalo = mapProductResponse.NameHalo;
                    orderLineIngramMicro.DescriptionHalo = mapProductResponse.DescriptionHalo;
                    orderLineIngramMicro.SkuHalo = mapProductResponse.SkuHalo;

                    // The row is found by the line's Id, so the grid shows the new Halo values
                    // before the save call is made.
                    await GridLines.SetRowDataAsync(orderLineIngramMicro.Id, orderLineIngramMicro);
                    // A new DTO is created on each call so that no fields from an earlier mapping
                    // carry over; mapper.Map then fills it from the edited line.
                    orderLineIngramMicroDto = new OrderLineIngramMicroDto();
                    mapper.Map(orderLineIngramMicro, orderLineIngramMicroDto);
                    orderLineIngramMicroDto.TenantId = Guid.Parse(userData.TenantId);

                    // A failed save is reported to the user only; the grid row keeps the values
                    // set above.
                    BaseResponse<OrderLineIngramMicro> response = await dataProcessingBillingBot.UpdateEditLineOrder(orderLineIngramMicroDto);

                    if (response.IsError)
                        await showMessage.ShowMessageError(response.Message);
                }

                // This runs whether or not a product was assigned, so the grid selection is
                // cleared either way.
                await GridLines.ClearSelectionAsync();
                await GridLines.Refresh();

                return false;
            }
            catch(Exception ex)
            {
                // The log entry gets a new Id and the local time, with the exception message and
                // stack trace joined into MessageError. The SourceError value names this method.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "IngramMicroView.CloseAsignProductHalo",
                    TypeError = "Log_client"
                };
                await dataProcessingBillingBot.CreateLogError(logError);
                // The user sees the service's standard log-error text followed by the exception
                // message.
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return false;
            }
        }

        #endregion assignment of Ingram Micro charges

        #region functions        
        /// <summary>
        /// Forwards the toast settings to the page's toast component.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await ToastObj.ShowAsync(_toastModel);
        }
        #endregion functions

        /// <summary>
        /// Single-field item type for the state dropdown, so that each option exposes its text as
        /// StateLine.
        /// </summary>
        public class Data
        {
            public string StateLine { get; set; }
        }
    }


}
