/*
 * Shows queued charge lines, grouped into packages, and sends the chosen ones to the invoicing
 * back end. The page is a Blazor component whose markup is built by hand with a RenderTreeBuilder:
 * a package summary grid on the left and a lines grid on the right. Both grids are fed from the
 * haloProcessedLineResponse parameter. GridData holds the current filtered view and allGridData
 * keeps the full list, so every filter rebuilds GridData from allGridData and then refreshes the
 * grid. Sending, deleting and going back all end by calling the parent's CloseDisplayInvoiceHalo.
 * The shared userData object is written to (Packages, Package, HelpId) before the service calls
 * that read it.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using BillingBotWasm.Shared.Entities.Halo.PostInvoice;
using BillingBotWasm.Shared.Entities.Paddle;
using BillingBotWasm.Shared.Services;
using CsvHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using System.Text.Json;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    /// <summary>
    /// Only users in the Employee or Tenant role may reach this component; the comma-separated list
    /// admits either role.
    /// </summary>
    [Authorize(Roles = "Employee, Tenant")]
    public class DisplayInvoiceHalo : ComponentBase
    {

        /// <summary>
        /// Comes from an ancestor component. The service calls receive this object, and the error
        /// handlers parse its TenantId as a Guid when they build a log entry.
        /// </summary>
        [CascadingParameter] protected UserData? userData { get; set; }
        [Inject] private IShowMessages showMessage { get; set; } = null!;

        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
        [Inject] private DataProcessingPaddle dataProcessingPaddle { get; set; } = null!;
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; } = null!;
        [Inject] private DataProcessingPax8 dataProcessingPax8 { get; set; } = null!;

        /// <summary>
        /// Source of both grids: LoadHaloProcessedLines takes HaloLines and HaloLinesSumary from
        /// it.
        /// </summary>
        [Parameter] public HaloProcessedLineResponse? haloProcessedLineResponse { get; set; }
        /// <summary>
        /// Controls whether the main grids render at all. The component sets it to false itself
        /// before it hands control back to the parent.
        /// </summary>
        [Parameter] public bool DisplayGridHaloVisible { get; set; } = false;
        [Parameter] public PaddleSubscriptionDTO? TenantsPaddle { get; set; }
        /// <summary>
        /// Parent callback. It receives true after a delete or after the result dialog closes, and
        /// the current UpdateLinesInvoiceHalo value when Back is pressed.
        /// </summary>
        [Parameter] public Func<bool, Task<bool>> CloseDisplayInvoiceHalo { get; set; } = null!;
        [Parameter] public bool UpdateLinesInvoiceHalo { get; set; }


        /// <summary>
        /// The list bound to the lines grid. Filters replace it with a new list rather than editing
        /// it, so each change must be followed by GridLines.Refresh().
        /// </summary>
        private List<HaloProcessedLine> GridData { get; set; } = null!;
        /// <summary>
        /// Unfiltered lines. Every filter starts from this list, so it must not be reassigned to a
        /// filtered copy.
        /// </summary>
        private List<HaloProcessedLine> allGridData { get; set; } = new List<HaloProcessedLine>();
        private HaloProcessedLine? haloProcessedLine { get; set; }

        private List<HaloLineSumary> GridLineSumary { get; set; } = null!;
        private List<HaloLineSumary> allGridLineSumary { get; set; } = null!;
        private HaloLineSumary? haloLineSumary { get; set; }
        private List<ProcessedLine>? ListProcessedLinesHalo { get; set; }

        private PaddleSubscriptionResponse paddleSubscriptionResponse { get; set; } = null!;

        /// <summary>
        /// Options of the state drop-down, filled in OnParametersSetAsync.
        /// </summary>
        private List<string> FilterStates { get; set; } = new List<string>();
        /// <summary>
        /// Selected state. "All Records" turns off the state filter in RefreshGridLines; any other
        /// value keeps only lines whose StateLine is equal to it.
        /// </summary>
        private string FilterStateProcessHalo { get; set; } = null!;
        /// <summary>
        /// Line count returned by the server during the trial check in SendLinesToHalo.
        /// </summary>
        private int NumberRecordsHaloProcessedLines { get; set; } = 0;

        /// <summary>
        /// While true, a render produces only the spinner markup in place of the grids.
        /// </summary>
        private bool loading { get; set; } = false;

        private bool BNotMatch { get; set; } = false;
        private bool BSummary { get; set; } = false;
        /// <summary>
        /// Read by OnNotMatchProduct to choose between lines with an empty NameHalo and all lines.
        /// </summary>
        private bool BNotMatchProduct { get; set; } = false;

        public ToastModel toastModel = new ToastModel();
        private string ToastPosition = "Right";
        /// <summary>
        /// Passed as AllowFiltering to the lines grid only. The Filter Grid button flips it.
        /// </summary>
        private bool filterGrid { get; set; } = false;
        /// <summary>
        /// Invoices returned by a send. They are handed to the ResultSendToHalo dialog as its
        /// GridData.
        /// </summary>
        private List<HaloInvoiceItems> haloInvoiceItemsResponse { get; set; } = new List<HaloInvoiceItems>();
        /// <summary>
        /// Column menu entries shared by both grids through BuildGrid.
        /// </summary>
        private string[] MenuItems = new string[] { "ColumnChooser", "Filter" };

        private TextAlign left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;
        public bool ResultSendToHaloVisible { get; set; } = false;
        private SelectionType Multiple = SelectionType.Multiple;
        /// <summary>
        /// Checkbox editor settings used by the summary grid's "Sel" column.
        /// </summary>
        public IEditorSettings SeleccionEditParams = new BooleanEditCellParams { Params = new Syncfusion.Blazor.Buttons.CheckBoxModel<bool> { EnablePersistence = true, Checked = true } };
        /// <summary>
        /// Bootstrap column classes. The button row reuses the same pair, so the buttons line up
        /// above the lines grid, with an empty col-2 spacer over the summary grid.
        /// </summary>
        private string classGridSummary { get; set; } = "col-2";
        private string classGridLines { get; set; } = "col-10";

        public bool ShowPax8InvoiceHaloVisible { get; set; } = false;
        public bool ShowSubscriptionPaddleVisible { get; set; } = false;

        /// <summary>
        /// Drives the overlay spinner while SendLinesToHalo runs; its finally block resets it.
        /// </summary>
        private bool BuildingInvoicesVisible { get; set; } = false;

        /// <summary>
        /// Set by the reference captures in BuildGrid, so both fields stay null until the grids
        /// have rendered with DisplayGridHaloVisible true. RefreshGridLines, SendLinesToHalo and
        /// DeletePackage all call through them.
        /// </summary>
        private SfGrid<HaloProcessedLine> GridLines = null!;
        private SfGrid<HaloLineSumary> GridSumary = null!;
        private ToolBar Toolbaritems = null!;

        /// <summary>
        /// Top-level sequence numbers are fixed per call site, so the diff can match frames from
        /// one render to the next. The helpers open a region around their output, which lets them
        /// restart numbering at 0. Order: page title, then either the loading spinner or the grids,
        /// then the overlay spinner (always present), the optional dialogs, and the stylesheet.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "BillingBot :: Send Charges to HaloPSA")));
            builder.CloseComponent();

            // Loading wins over DisplayGridHaloVisible: while loading is true the grids are not
            // rendered at all.
            if (loading)
            {
                builder.AddMarkupContent(2, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>");
            }
            else if (DisplayGridHaloVisible)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "container-fluid");

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "row mb-2");
                builder.AddMarkupContent(7, "<div class=\"col-10\"><h5>Send Charges to HaloPSA</h5></div>");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "col-2");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "d-grid gap-2 d-md-flex justify-content-md-end");
                // The drop-down binds FilterStateProcessHalo two ways through Value, ValueChanged
                // and ValueExpression.
                builder.OpenComponent<SfDropDownList<string, string>>(12);
                builder.AddAttribute(13, "DataSource", FilterStates);
                builder.AddAttribute(14, "Placeholder", "Select State");
                builder.AddAttribute(15, "Value", FilterStateProcessHalo);
                builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FilterStateProcessHalo = value));
                builder.AddAttribute(17, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => FilterStateProcessHalo));
                builder.AddAttribute(18, "ChildContent", (RenderFragment)(dropDown =>
                {
                    dropDown.OpenComponent<DropDownListEvents<string, string>>(0);
                    // RefreshGridLines takes no arguments. It ignores the event data and reads the
                    // chosen state from FilterStateProcessHalo.
                    dropDown.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, RefreshGridLines));
                    dropDown.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "row mb-2");
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", classGridSummary);
                builder.AddMarkupContent(23, "<div class=\"row\"><div class=\"col-12\"></div></div>");
                builder.CloseElement();
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", classGridLines);
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "row");
                // Each button sits at its own sequence number (28–31) and inside its own region.
                // The four col-3 cells fill the 12-column row.
                BuildButton(builder, 28, "e-icons e-undo", "float: left", "Back",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelSend));
                BuildButton(builder, 29, "e-icons e-trash", "float: left", "Delete Queued Package",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DeletePackage));
                BuildButton(builder, 30, "e-icons e-send", "float: left", "Send Charges to HaloPSA",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SendLinesToHalo));
                BuildButton(builder, 31, "e-icons e-filter", "float: right", "Filter Grid",
                    EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ModifyFilter));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "row");

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", classGridSummary);
                // Grid events come first, then the shared settings, then the columns. Selecting or
                // deselecting a row here rebuilds the lines grid through RefreshGridLines.
                RenderFragment summaryContent = grid =>
                {
                    grid.OpenComponent<GridEvents<HaloLineSumary>>(0);
                    grid.AddAttribute(1, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<HaloLineSumary>>(this, new Action<CommandClickEventArgs<HaloLineSumary>>(OnCommandClicked)));
                    grid.AddAttribute(2, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<HaloLineSumary>>(this, new Action<RowSelectEventArgs<HaloLineSumary>>(RowSelectHandler)));
                    grid.AddAttribute(3, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<HaloLineSumary>>(this, new Action<RowDeselectEventArgs<HaloLineSumary>>(RowDeselectHandler)));
                    grid.AddAttribute(4, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, new Action<Syncfusion.Blazor.Navigations.ClickEventArgs>(ToolbarClick)));
                    grid.CloseComponent();
                    BuildGridSettings(grid, 5);
                    grid.OpenComponent<GridColumns>(6);
                    grid.AddAttribute(7, "ChildContent", (RenderFragment)(columns =>
                    {
                        BuildSelectionColumn(columns, 0);
                        // Package is the key of the summary grid, so a selected row stands for one
                        // package name.
                        BuildColumn(columns, 1, "Package", "Package", "20", isPrimaryKey: true);
                        BuildColumn(columns, 2, "CountPackage", "#", "8", alignNumber: true);
                    }));
                    grid.CloseComponent();
                };
                // The summary grid has no filter bar and only the Search tool. Its instance is
                // kept in GridSumary, whose GetSelectedRecordsAsync drives refresh, send and
                // delete.
                BuildGrid(builder, 36, GridLineSumary, false, new List<string>() { "Search" }, summaryContent, value => GridSumary = value);
                builder.CloseElement();

                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", classGridLines);
                RenderFragment linesContent = grid =>
                {
                    grid.OpenComponent<GridEvents<HaloProcessedLine>>(0);
                    grid.AddAttribute(1, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<HaloProcessedLine>>(this, new Action<CommandClickEventArgs<HaloProcessedLine>>(OnCommandClicked)));
                    grid.AddAttribute(2, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, new Action<Syncfusion.Blazor.Navigations.ClickEventArgs>(ToolbarClick)));
                    grid.CloseComponent();
                    BuildGridSettings(grid, 3);
                    grid.OpenComponent<GridColumns>(4);
                    grid.AddAttribute(5, "ChildContent", (RenderFragment)(columns =>
                    {
                        // The hidden-width key column. A row's Id is what the Show command passes
                        // to LoadProcessedLinesByHalo.
                        BuildColumn(columns, 0, "Id", "Id", "0", isPrimaryKey: true);
                        BuildColumn(columns, 1, "HaloInvoiceId", "#Inv", "10");
                        BuildColumn(columns, 2, "Package", "Pac", "15");
                        BuildColumn(columns, 3, "LinePackage", "#", "5");
                        BuildColumn(columns, 4, "StateLine", "State", "10");
                        BuildColumn(columns, 5, "HaloCompanyName", "Company Halo", "25");
                        BuildColumn(columns, 6, "NameHalo", "Product Halo", "25");
                        BuildColumn(columns, 7, "SkuHalo", "SkuHalo", "15");
                        // Numeric columns use "N3": for example, 2.5 shows as 2.500, right-aligned
                        // under a centred header.
                        BuildColumn(columns, 8, "QtyOrder", "Qty", "10", alignNumber: true, format: "N3");
                        BuildColumn(columns, 9, "UnitCost", "Cost", "10", alignNumber: true, format: "N3");
                        BuildColumn(columns, 10, "UnitPrice", "Price", "10", alignNumber: true, format: "N3");
                        BuildColumn(columns, 11, "TotalPrice", "Total", "15", alignNumber: true, format: "N3");
                        // The single "Show" command button in this column is routed to
                        // OnCommandClicked(CommandClickEventArgs<HaloProcessedLine>).
                        BuildActionsColumn(columns, 12);
                    }));
                    grid.CloseComponent();
                };
                // The filter bar is on only while filterGrid is true. The three export tools are
                // handled in ToolbarClick by their item text.
                BuildGrid(builder, 39, GridData, filterGrid, new List<string>() { "ExcelExport", "PdfExport", "CsvExport", "Search" }, linesContent, value => GridLines = value);
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            // Rendered outside the loading and grid branches, so the overlay can appear whatever
            // those flags are. Its Visible value follows BuildingInvoicesVisible.
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "id", "spinnercontainer");
            builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(42);
            builder.AddAttribute(43, "CssClass", "e-spin-overlay");
            builder.AddAttribute(44, "Label", "Sending invoices to HaloPSA...");
            builder.AddAttribute(45, "Size", "50");
            builder.AddAttribute(46, "Type", Syncfusion.Blazor.Spinner.SpinnerType.Bootstrap5);
            builder.AddAttribute(47, "Visible", BuildingInvoicesVisible);
            builder.AddAttribute(48, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => BuildingInvoicesVisible = value));
            builder.CloseComponent();
            builder.CloseElement();

            // A dialog exists in the tree only while its flag is true. Clearing the flag removes
            // the child component, and setting it again creates a new instance.
            if (ShowPax8InvoiceHaloVisible)
            {
                builder.OpenComponent<ShowPax8InvoiceHalo>(49);
                builder.AddAttribute(50, "ListProcessedLinesHalo", ListProcessedLinesHalo);
                builder.AddAttribute(51, "ShowPax8InvoiceHaloVisible", ShowPax8InvoiceHaloVisible);
                builder.AddAttribute(52, "CloseShowPax8InvoiceHalo", EventCallback.Factory.Create(this, CloseShowPax8InvoiceHalo));
                builder.CloseComponent();
            }

            if (ResultSendToHaloVisible)
            {
                builder.OpenComponent<ResultSendToHalo>(53);
                builder.AddAttribute(54, "GridData", haloInvoiceItemsResponse);
                builder.AddAttribute(55, "ResultSendToHaloVisible", ResultSendToHaloVisible);
                builder.AddAttribute(56, "CloseResultSendToHalo", EventCallback.Factory.Create(this, CloseResultSendToHalo));
                builder.CloseComponent();
            }

            if (ShowSubscriptionPaddleVisible)
            {
                builder.OpenComponent<ShowSubscriptionPaddle>(57);
                builder.AddAttribute(58, "ShowSubscriptionPaddleVisible", ShowSubscriptionPaddleVisible);
                // Passed as a plain delegate rather than an EventCallback, so calling it does not
                // by itself trigger a re-render of this component.
                builder.AddAttribute(59, "CloseShowSubscriptionPaddle", new Func<bool, Task<bool>>(CloseShowSubscriptionPaddle));
                builder.CloseComponent();
            }

            // Stylesheet and inline rules that give the spinner container a fixed height and a
            // dark overlay background.
            builder.AddMarkupContent(60, "<link rel=\"stylesheet\" href=\"css/DesignGrid.css\">\r\n\r\n");
            builder.AddMarkupContent(61, "<style>\r\n    #spinnercontainer {\r\n        position: relative;\r\n        height: 250px;\r\n\r\n    }\r\n\r\n    .e-spin-overlay {\r\n        background-color: rgba(0, 0, 0, 0.5);\r\n        }\r\n</style>");
        }

        /// <summary>
        /// Wraps one button in a region so its inner sequence numbers can start at 0 whatever
        /// sequence the caller passes.
        /// </summary>
        private static void BuildButton(RenderTreeBuilder builder, int sequence, string iconCss, string style, string text, EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-3");
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(2);
            builder.AddAttribute(3, "CssClass", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(4, "IconCss", iconCss);
            builder.AddAttribute(5, "OnClick", onClick);
            builder.AddAttribute(6, "style", style);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Applies the settings both grids share: no paging or grouping, a fixed 480px height,
        /// sorting, resizing, a column chooser and exports. The caller supplies the data, the
        /// filtering switch, the toolbar, the inner content and where to store the instance.
        /// </summary>
        private void BuildGrid<TItem>(RenderTreeBuilder builder, int sequence, List<TItem> dataSource, bool allowFiltering, List<string> toolbar, RenderFragment content, Action<SfGrid<TItem>> captureReference)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<TItem>>(0);
            builder.AddAttribute(1, "ID", "Grid");
            builder.AddAttribute(2, "DataSource", dataSource);
            builder.AddAttribute(3, "Height", "480");
            builder.AddAttribute(4, "Width", "100%");
            builder.AddAttribute(5, "RowHeight", 25d);
            builder.AddAttribute(6, "AllowPaging", false);
            builder.AddAttribute(7, "AllowSorting", true);
            builder.AddAttribute(8, "AllowResizing", true);
            builder.AddAttribute(9, "AllowFiltering", allowFiltering);
            builder.AddAttribute(10, "AllowGrouping", false);
            builder.AddAttribute(11, "ShowColumnChooser", true);
            builder.AddAttribute(12, "ColumnMenuItems", MenuItems);
            builder.AddAttribute(13, "ShowColumnMenu", true);
            builder.AddAttribute(14, "AllowExcelExport", true);
            builder.AddAttribute(15, "Toolbar", toolbar);
            builder.AddAttribute(16, "AllowPdfExport", true);
            builder.AddAttribute(17, "AllowSelection", true);
            builder.AddAttribute(18, "ChildContent", content);
            // Runs when the grid instance is attached, passing it to the caller's setter
            // (GridSumary or GridLines) after a cast to the concrete SfGrid<TItem>.
            builder.AddComponentReferenceCapture(19, component => captureReference((SfGrid<TItem>)component));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shared grid settings: a filter-bar style that applies only where AllowFiltering is true,
        /// dialog editing, and multiple selection. Multiple selection is what lets send and delete
        /// act on several summary rows at once.
        /// </summary>
        private void BuildGridSettings(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridFilterSettings>(0);
            builder.AddAttribute(1, "Type", FilterType.FilterBar);
            builder.CloseComponent();
            builder.OpenComponent<GridEditSettings>(2);
            builder.AddAttribute(3, "AllowAdding", true);
            builder.AddAttribute(4, "AllowEditing", true);
            builder.AddAttribute(5, "AllowDeleting", true);
            builder.AddAttribute(6, "Mode", EditMode.Dialog);
            builder.CloseComponent();
            builder.OpenComponent<GridSelectionSettings>(7);
            builder.AddAttribute(8, "Type", Multiple);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Checkbox column bound to SelectedRecord. It cannot be edited and is centred.
        /// </summary>
        private void BuildSelectionColumn(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "SelectedRecord");
            builder.AddAttribute(2, "HeaderText", "Sel");
            builder.AddAttribute(3, "Type", ColumnType.CheckBox);
            builder.AddAttribute(4, "Width", "8");
            builder.AddAttribute(5, "AllowEditing", false);
            builder.AddAttribute(6, "TextAlign", TextAlign.Center);
            builder.AddAttribute(7, "EditorSettings", SeleccionEditParams);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Attributes are added only when requested. Each keeps a fixed sequence number, so a
        /// skipped one just leaves a gap. Example: QtyOrder with alignNumber and "N3" gets a
        /// centred header, right-aligned values and three decimals.
        /// </summary>
        private void BuildColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width, bool isPrimaryKey = false, bool alignNumber = false, string? format = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            if (isPrimaryKey)
            {
                builder.AddAttribute(3, "IsPrimaryKey", true);
            }
            builder.AddAttribute(4, "Width", width);
            if (alignNumber)
            {
                builder.AddAttribute(5, "HeaderTextAlign", center);
                builder.AddAttribute(6, "TextAlign", right);
            }
            if (format != null)
            {
                builder.AddAttribute(7, "Format", format);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds an Actions column with one command button whose Title is "Show". That exact title
        /// is what OnCommandClicked compares against.
        /// </summary>
        private void BuildActionsColumn(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "HeaderText", "Actions");
            builder.AddAttribute(2, "TextAlign", center);
            builder.AddAttribute(3, "Width", "12");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<GridCommandColumns>(0);
                column.AddAttribute(1, "ChildContent", (RenderFragment)(commands =>
                {
                    commands.OpenComponent<GridCommandColumn>(0);
                    commands.AddAttribute(1, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-print-layout", CssClass = "e-flat" });
                    commands.AddAttribute(2, "Title", "Show");
                    commands.CloseComponent();
                }));
                column.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs on every parameter set from the parent, not only the first one. Each time it resets
        /// the state filter to "In_Progress" and reloads both grids from haloProcessedLineResponse.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            loading = true;
            FilterStates = new List<string>()
            {
                "In_Progress",
                "Send_Halo",
                "All Records"
            };
            // Matches the filter that LoadHaloProcessedLines applies right after.
            FilterStateProcessHalo = "In_Progress";
            await LoadHaloProcessedLines();
            loading = false;
        }

        /// <summary>
        /// Takes both lists from the parameter. GridData and allGridData first point to the same
        /// list; GridData is then swapped for a filtered copy, so allGridData keeps every line. A
        /// null response or list throws, and the catch logs it.
        /// </summary>
        private async Task LoadHaloProcessedLines()
        {
            try
            {
                GridData = haloProcessedLineResponse!.HaloLines!;
                allGridData = haloProcessedLineResponse!.HaloLines!;
                GridLineSumary = haloProcessedLineResponse!.HaloLinesSumary!;
                allGridLineSumary = haloProcessedLineResponse!.HaloLinesSumary!;

                // For example, with three lines in "In_Progress" and two in "Send_Halo", only the
                // three are shown at first.
                GridData = GridData.Where(p => p.StateLine == FilterStateProcessHalo).ToList();



            }
            catch (Exception ex)
            {
                // Error pattern used throughout: build a LogError (new id, tenant, message plus
                // stack trace, local time, source method), save it through CreateLogError, then
                // show the generic log text followed by the exception message.
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId!),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "DisplayInvoiceHalo.LoadHaloProcessedLines",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        /// <summary>
        /// The next render passes the new value to the lines grid as AllowFiltering.
        /// </summary>
        private void ModifyFilter()
        {
            filterGrid = !filterGrid;
        }

        /// <summary>
        /// Stores the summary row whose command was clicked and asks for a re-render.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloLineSumary> args)
		{
			string commandTitle = args.CommandColumn.Title!;
            haloLineSumary = args.RowData;

            StateHasChanged();
		}
        /// <summary>
        /// Keeps a clone of the clicked row. The lines grid is then rebuilt from every selected
        /// summary row, not just this one.
        /// </summary>
        public async void RowSelectHandler(RowSelectEventArgs<HaloLineSumary> args)
        {
            haloLineSumary = (HaloLineSumary)args.Data.Clone();

            await RefreshGridLines();
        }
        /// <summary>
        /// Rebuilding on deselect means that clearing the last selection brings all lines back.
        /// </summary>
        public async void RowDeselectHandler(RowDeselectEventArgs<HaloLineSumary> args)
        {
            await RefreshGridLines();
        }
        /// <summary>
        /// Selected packages A and B give A's lines followed by B's, taken from allGridData. With
        /// no selection, or no matching lines, all lines are used. The state filter is applied
        /// last. Example: A has two In_Progress lines and one Send_Halo line; selecting A with
        /// "In_Progress" shows 2 lines, and selecting nothing with "All Records" shows every line.
        /// </summary>
        private async Task RefreshGridLines()
        {
            try
            {
                var selected = await GridSumary.GetSelectedRecordsAsync();

                GridData = new List<HaloProcessedLine>();

                foreach (var summary in selected)
                {
                    var lines = allGridData.Where(s => s.Package == summary.Package).ToList();
                    GridData.AddRange(lines);
                }

                // Falls back to the full list, so a selection that matches nothing shows every
                // line rather than an empty grid.
                if(GridData.Count == 0)
                {
                    GridData = allGridData;
                }

                if(FilterStateProcessHalo != "All Records")
                {
                    GridData = GridData.Where(p => p.StateLine == FilterStateProcessHalo).ToList();
                }

                // Needed because GridData now points to a different list than the one the grid
                // last drew.
                await GridLines.Refresh();
            }
            catch (Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId!),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "DisplayInvoiceHalo.RefreshGridLines",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }
        /// <summary>
        /// Only the "Show" command acts. It loads the source lines behind the clicked row's Id and
        /// opens the ShowPax8InvoiceHalo dialog. The flag is set after the load returns whatever
        /// its outcome; on an error response ListProcessedLinesHalo keeps its previous value.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloProcessedLine> args)
        {
            string commandTitle = args.CommandColumn.Title!;
            haloProcessedLine = args.RowData;

            if(commandTitle == "Show")
            {
                await LoadProcessedLinesByHalo(haloProcessedLine.Id);
                ShowPax8InvoiceHaloVisible = true;
            }

            // The handler is async void wrapped by an EventCallback, which re-renders when the
            // handler first yields, before the load finishes. This call renders again once the
            // dialog flag is set.
            StateHasChanged();
        }

        /// <summary>
        /// Asks the server for the processed lines linked to one line Id. An error response is
        /// shown and leaves ListProcessedLinesHalo unchanged; success replaces it with Entry.
        /// </summary>
        private async Task LoadProcessedLinesByHalo(Guid? Id)
        {
            try
            {
                var ResultResponse = await dataProcessingBillingBot.LoadProcessedLinesByHalo(userData!, Id.ToString()!);

                if (ResultResponse.IsError)
                {
                    await showMessage.ShowMessageError(ResultResponse.Message!);
                    return;
                }

                ListProcessedLinesHalo = ResultResponse.Entry;
            }
            catch (Exception ex)
            {

                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId!),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "DisplayInvoiceHalo.LoadProcessedLinesByHalo",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }
       
        /// <summary>
        /// Matches on the toolbar item's text and always exports the lines grid. Texts with no
        /// case, such as Search, do nothing here.
        /// </summary>
        public async void ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            switch (args.Item.Text)
            {
                case "PDF Export":
                    await GridLines.ExportToPdfAsync();
                    break;
                case "Excel Export":
                    await GridLines.ExportToExcelAsync();
                    break;
                case "CSV Export":
                    await GridLines.ExportToCsvAsync();
                    break;
            }
        }

        /// <summary>
        /// When BNotMatchProduct is true it shows only lines whose NameHalo is null or empty;
        /// otherwise all lines. It works on allGridData, so the package selection and the state
        /// filter are not applied.
        /// </summary>
        private async Task OnNotMatchProduct()
        {
            if(BNotMatchProduct)
            {
                GridData = allGridData.Where(p => string.IsNullOrEmpty(p.NameHalo)).ToList();
            }
            else
            {
                GridData = allGridData!;
            }

            await GridLines.Refresh();
        }


        /// <summary>
        /// Steps: show the overlay, run the trial check, gather the lines of the selected packages,
        /// post them, then open the result dialog. Every early return still passes through finally,
        /// so the overlay is always hidden afterwards.
        /// </summary>
        private async Task SendLinesToHalo()
        {
            try
            {
                BuildingInvoicesVisible = true;

                // Only for trialing subscriptions. A server count above 5 blocks the send: a count
                // of 6 opens the subscription dialog, while 5 lets the send go ahead. Before
                // opening the dialog, the subscription id is stored on the shared userData.
                if (TenantsPaddle!.PaddleSubscriptionStatus == "trialing")
                {
                    var NumberResponse = await dataProcessingBillingBot.GetNumberOfHaloProcessedLinesTenant(userData!);
                    if (NumberResponse.IsError)
                    {
                        await showMessage.ShowMessageError(NumberResponse.Message!);
                        return;
                    }
                    NumberRecordsHaloProcessedLines = NumberResponse.Entry;

                    if (NumberRecordsHaloProcessedLines > 5)
                    {
                        userData!.HelpId = TenantsPaddle.PaddleSubscriptionId;
                        ShowSubscriptionPaddleVisible = true;
                        return;
                    }
                }

                // Lines come from GridData, the currently shown view, not from allGridData. So
                // lines hidden by the state filter are not sent, and only "In_Progress" lines are
                // kept. Example: package A selected with the "Send_Halo" filter leaves no line to
                // post.
                List<HaloProcessedLine> linesToSend = new List<HaloProcessedLine>();

                var selected = await GridSumary.GetSelectedRecordsAsync();
                if(selected.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected in Summary");
                    return;
                }
                // Packages is reset on every send and then filled with the selected package names.
                // It travels to the server inside userData in the request.
                userData!.Packages = new();
                foreach (var linesummary in selected)
                {
                    if (!userData!.Packages.Any(p => p.Contains(linesummary.Package!)))
                    {
                        userData!.Packages.Add(linesummary.Package!);
                    }

                    foreach (var HaloProcessedLine in GridData.Where(p => p.Package == linesummary.Package).ToList())
                    {
                        if (HaloProcessedLine.StateLine == "In_Progress")
                        {
                            linesToSend.Add(HaloProcessedLine);
                        }
                    }
                }

                // The request pairs the shared user data (now carrying Packages) with the lines
                // gathered above.
                var requestPost = new HaloPostInvoiceRequest
                {
                    userData = userData!,
                    haloProcessedLines = linesToSend
                };

                var HaloInvoicesResponse = await dataProcessingHalo.UpdateHaloInvoiceAsync(requestPost);

                if (HaloInvoicesResponse.IsError!)
                {
                    await showMessage.ShowMessageError(HaloInvoicesResponse.Message!);
                    return;

                }

                haloInvoiceItemsResponse = HaloInvoicesResponse.Entry!;

                // linescount is derived from each invoice's lines for the result dialog. An
                // invoice with 3 lines gets 3.
                foreach (var item in haloInvoiceItemsResponse)
                {
                    item.linescount = item.lines!.Count;
                }

                // Shows the invoices Halo answered with in the ResultSendToHalo dialog.
                ResultSendToHaloVisible = true;

            }
            catch (Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId!),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "DisplayInvoiceHalo.SendLinesToHalo",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
            finally
            {
                BuildingInvoicesVisible = false;
            }

        }

        /// <summary>
        /// For each selected summary row, stores the package on userData.Package and asks the
        /// server to delete its lines. It stops at the first error response, so earlier packages
        /// stay deleted. After full success it clears Package, hides the grids and asks the parent
        /// to reload with true.
        /// </summary>
        private async Task DeletePackage()
        {
            try
            {
                var selected = await GridSumary.GetSelectedRecordsAsync();
                if (selected.Count == 0)
                {
                    await showMessage.ShowMessageError("No records selected in Summary");
                    return;
                }

                foreach (var linesummary in selected)
                {
                    userData!.Package = linesummary.Package;

                    var response = await dataProcessingBillingBot.DeleteHaloProcessedLines(userData!);

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message!);
                        return;
                    }
                }

                userData!.Package = string.Empty;
                DisplayGridHaloVisible = false;
                UpdateLinesInvoiceHalo = true;
                await this.CloseDisplayInvoiceHalo(UpdateLinesInvoiceHalo);

            }
            catch (Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId!),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "DisplayInvoiceHalo.DeletePackage",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        /// <summary>
        /// Notifies the parent only while the grids are visible, passing UpdateLinesInvoiceHalo
        /// unchanged so the parent can tell whether anything changed.
        /// </summary>
        private async Task CancelSend()
        {
            if (DisplayGridHaloVisible)
            { 
                await this.CloseDisplayInvoiceHalo(UpdateLinesInvoiceHalo);
            }

            DisplayGridHaloVisible = false;
        }



        /// <summary>
        /// Clears the dialog flag. The EventCallback that calls this re-renders the component,
        /// which removes the dialog.
        /// </summary>
        public async Task CloseShowPax8InvoiceHalo()
        {
            ShowPax8InvoiceHaloVisible = false;
        }

        /// <summary>
        /// Clears the dialog flag and always reports false back to the caller.
        /// </summary>
        public async Task<bool> CloseShowSubscriptionPaddle(bool update)
        {
            ShowSubscriptionPaddleVisible = false;
            return false;
        }

        /// <summary>
        /// Runs once the send results have been seen. It hides this view and asks the parent to
        /// reload with true, since sent lines have changed state.
        /// </summary>
        public async Task CloseResultSendToHalo()
        {
            ResultSendToHaloVisible = false;
            DisplayGridHaloVisible = false;
            UpdateLinesInvoiceHalo = true;
            await this.CloseDisplayInvoiceHalo(UpdateLinesInvoiceHalo);
        }


        /// <summary>
        /// Passes the given toast settings to ToastObj's ShowAsync.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj.ShowAsync(_toastModel);
        }

        private SfToast ToastObj = null!;
    }
}
