/*
 * Shows a list of Halo invoice backups in a summary grid and the lines of the selected backup in a
 * second grid, and lets the user restore a backup. Selecting or deselecting a summary row reloads
 * the lines grid from the summary grid's current selection. The "Restore Backup" command asks for
 * confirmation, sends the backup and the cascaded user data to the Halo reversal call, and then
 * deletes processed lines on the BillingBot side. After a successful restore, the dialog closes
 * through the parent's callback. Toolbar exports always act on the lines grid.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;

namespace BillingBotWasm.Client.Pages.HaloProcessedLines
{
    public partial class ShowHaloInvoiceBackups
    {
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private IMapper mapper { get; set; } = null!;
        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; } = null!;

        /// <summary>
        /// Component references that start as null! and must be bound before RefreshGridLines or
        /// the export handlers run, since both grids are used directly.
        /// </summary>
        SfGrid<HaloInvoiceBackupLines> GridLines = null!;
        SfGrid<HaloInvoiceBackups> GridSumary = null!;

        [CascadingParameter]
        protected UserData? userData { get; set; }

        [Parameter]
        public List<HaloInvoiceBackups> invoiceBackups { get; set; } = null!;

        [Parameter]
        public EventCallback CloseShowHaloInvoiceBackups { get; set; }
        [Parameter]
        public bool ShowHaloInvoiceBackupVisible
        {
            get; set;
        }
        private List<HaloInvoiceBackupLines> allGridData { get; set; } = new List<HaloInvoiceBackupLines>();
        private IEnumerable<HaloInvoiceBackupLines> GridData { get; set; } = null!;
        private List<HaloInvoiceBackups> GridLineSumary { get; set; } = null!;
        private HaloInvoiceBackups LineSumary { get; set; } = null!;
        private List<HaloInvoiceItems> haloInvoiceItemsResponse { get; set; } = new List<HaloInvoiceItems>();
        private bool loading { get; set; }
        //toast
        public ToastModel toastModel = new ToastModel();
        public Syncfusion.Blazor.Grids.IEditorSettings SeleccionEditParams = new BooleanEditCellParams
        {
            Params = new CheckBoxModel<bool>() { EnablePersistence = true, Checked = true }
        };
        private bool GridLinesVisible { get; set; } = true;
        private bool GridSummaryVisible { get; set; } = true;
        private bool enableVirtualization { get; set; } = true;
        private string ToastPosition = "Right";
        private string[] MenuItems = new[] { "ColumnChooser", "Filter" };
        private List<string> ToolbarGridSummary = new List<string>() { "Search" }; //here add items
        private Syncfusion.Blazor.Grids.SelectionMode selectionRow = Syncfusion.Blazor.Grids.SelectionMode.Row;
        private Syncfusion.Blazor.Grids.TextAlign center = Syncfusion.Blazor.Grids.TextAlign.Center;
        private Syncfusion.Blazor.Grids.TextAlign right = Syncfusion.Blazor.Grids.TextAlign.Right;
        private ToolBar Toolbaritems = null!;
        private Syncfusion.Blazor.Grids.SelectionType Single = Syncfusion.Blazor.Grids.SelectionType.Single;
        private Syncfusion.Blazor.Grids.TextAlign left = Syncfusion.Blazor.Grids.TextAlign.Left;
        private string invoiceid { get; set; } = null!;
        private string namehalo { get; set; } = null!;
        //Notification
        SfToast ToastObj = null!;

        /// <summary>
        /// Reads only the first backup, so invoiceBackups must hold at least one entry every time
        /// parameters are set, or indexing throws.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            invoiceid = invoiceBackups[0].id.ToString()!;
            namehalo = invoiceBackups[0].name!;
        }

        /// <summary>
        /// Clearing the local flag alone does not reach the parent, so the callback is invoked to
        /// let the parent update its own visibility state.
        /// </summary>
        private async Task DialogClose(object args)
        {
            ShowHaloInvoiceBackupVisible = false;
            await CloseShowHaloInvoiceBackups.InvokeAsync();
        }
        /// <summary>
        /// Dispatches on the clicked command column's title; LineSumary is updated for any command,
        /// but only "Restore Backup" triggers work.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloInvoiceBackups> args)
        {
            string Status = args.CommandColumn.Title;
            LineSumary = args.RowData;

            if (Status == "Restore Backup")
            {
                await ReverseBackupHalo(LineSumary);
            }
        }

        private async Task ReverseBackupHalo(HaloInvoiceBackups haloInvoiceBackups)
        {
            // Any answer other than true ends the method without sending a request.
            var OkCancel = await JSRuntime.Confirm("Confirm", "Are you sure you want to restore this invoice backup? The invoice in Halo will be overwritten.", TypeMessageSweetAlert.question);
            if (OkCancel == true)
            {
                HaloPostInvoiceRequest haloPostInvoiceRequest = new HaloPostInvoiceRequest();
                haloPostInvoiceRequest.userData = userData!;
                haloPostInvoiceRequest.haloInvoiceBackups = haloInvoiceBackups!;

                var responseHaloInvoice = await dataProcessingHalo.ReverseHaloInvoiceAsync(haloPostInvoiceRequest);
                if (responseHaloInvoice.IsError)
                {
                    await showMessage.ShowMessageError(responseHaloInvoice.Message!);
                    return;
                }
                else
                {
                    // Sets linescount on each returned invoice item from the size of its lines
                    // collection.
                    haloInvoiceItemsResponse = responseHaloInvoice.Entry;
                    foreach (var item in haloInvoiceItemsResponse)
                    {
                        item.linescount = item.lines!.Count();
                    }

                    // Writes onto the cascaded userData object, which other components may share,
                    // so DeleteHaloProcessedLines receives this backup's package and id; a null id
                    // becomes the text "null".
                    userData!.Package = haloInvoiceBackups.Package;
                    userData.HelpId = haloInvoiceBackups.id?.ToString() ?? "null";

                    // Runs only after the Halo reversal succeeded, so if this delete fails the
                    // Halo invoice is already restored while the dialog stays open showing the
                    // error.
                    var responseDeleteHaloPostedLines = await dataProcessingBillingBot.DeleteHaloProcessedLines(userData);
                    if (responseDeleteHaloPostedLines.IsError)
                    {
                        await showMessage.ShowMessageError(responseDeleteHaloPostedLines.Message!);
                        return;
                    }

                    await showMessage.ShowMessageExitoso("Backup restored successfully");

                    // Same closing sequence as DialogClose, so the parent sees the dialog closed
                    // after a successful restore.
                    ShowHaloInvoiceBackupVisible = false;
                    await CloseShowHaloInvoiceBackups.InvokeAsync();
                }
            }
        }
        public async void RowSelectHandler(Syncfusion.Blazor.Grids.RowSelectEventArgs<HaloInvoiceBackups> args)
        {

            // Keeps a clone of the selected row in LineSumary; the lines grid itself is filled
            // from the grid's selection, not from this copy.
            LineSumary = (HaloInvoiceBackups)args.Data.Clone();
            await RefreshGridLines(true);
        }

        public async void RowDeselectHandler(Syncfusion.Blazor.Grids.RowDeselectEventArgs<HaloInvoiceBackups> args)
        {
            await RefreshGridLines(true);
        }
        /// <summary>
        /// Hides the lines grid, yields with a 1 ms delay so a render can happen while it is
        /// hidden, swaps in the new data, then shows it again with virtualization off and forces a
        /// refresh.
        /// </summary>
        private async Task RefreshGridLines(bool allSelected = true)
        {

            GridLinesVisible = false;
            // Virtualization is switched on only while the grid is hidden and turned off again
            // before it is shown.
            enableVirtualization = true;
            await Task.Delay(1);
            // Uses the grid's current selection rather than the event's row; with no row
            // selected (a deselect) the lines grid shows nothing.
            var haloInvoiceBackups = (await GridSumary.GetSelectedRecordsAsync()).FirstOrDefault();
            GridData = haloInvoiceBackups?.Lines ?? new List<HaloInvoiceBackupLines>();

            GridLinesVisible = true;
            enableVirtualization = false;
            StateHasChanged();

            // Refresh runs after StateHasChanged so the grid rebinds to the new GridData once it
            // is visible again.
            await GridLines.Refresh();
        }
        /// <summary>
        /// Matches on the toolbar item's text; any other text does nothing.
        /// </summary>
        public async void ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            switch (args.Item.Text)
            {
                case "PDF Export":
                    await this.GridLines.ExportToPdfAsync();
                    break;
                case "Excel Export":
                    await this.GridLines.ExportToExcelAsync();
                    break;
                case "CSV Export":
                    await this.GridLines.ExportToCsvAsync();
                    break;

            }
        }

        /// <summary>
        /// Shows a toast through ToastObj, which starts as null! and must be assigned before this
        /// is called.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj.ShowAsync(_toastModel);
        }
    }
}
