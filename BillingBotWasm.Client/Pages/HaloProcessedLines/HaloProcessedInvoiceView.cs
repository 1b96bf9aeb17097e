/*
 * Renders an invoice-history page for a tenant, with a summary grid of invoices on the left and a
 * grid of their processed lines on the right; both grids are filled from one
 * GetListHaloProcessedLines response. OnInitializedAsync checks the tenant's Paddle subscription,
 * builds the year-month list, loads the tenant's integrations and, when an integration code or
 * packages are already on userData, loads the lines. Choosing an integration or a month writes the
 * choice into the cascading userData object, which every data-service call receives, and then
 * reloads both grids. Selecting summary rows narrows the lines grid to those invoices, and the
 * command buttons open dialogs for a single invoice or its backups.
 */
using System.Linq.Expressions;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo;
using BillingBotWasm.Shared.Services;
using BillingBotWasm.Shared.Entities.Pax8;
using Microsoft.AspNetCore.SignalR.Client;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Pages.Integrations;
using GetInvoiceWithItems = BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;

namespace BillingBotWasm.Client.Pages.HaloProcessedLines
{
    /// <summary>
    /// Only users in the listed roles reach this page at the route below; the markup comes from the
    /// BuildRenderTree override, not from a template.
    /// </summary>
    [Authorize(Roles = "Employee, Tenant")]
    [Route("/haloprocessedinvoices")]
    public class HaloProcessedInvoiceView : ComponentBase
    {
        #region Injections
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private IMapper mapper { get; set; }
        [Inject] private IShowMessages showMessage { get; set; }
        /// <summary>
        /// This service carries most calls made here: tenant subscription, integrations, processed
        /// lines, backups and error logging. Single invoices come from dataProcessingHalo instead.
        /// </summary>
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        [Inject] private DataProcessingTwilio dataProcessingTwilio { get; set; }
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; }
        [Inject] private DataProcessingPax8 dataProcessingPax8 { get; set; }
        #endregion

        #region Propiedades
        /// <summary>
        /// Shared request context supplied by an ancestor component. Many methods write fields on
        /// it (CodeIntegration, ProcessPeriod, IntegrationId, HelpId, StateProcessed) and then pass
        /// it to a data service, so the order of those writes matters.
        /// </summary>
        [CascadingParameter] protected UserData? userData { get; set; }
        /// <summary>
        /// Lines currently bound to the lines grid. RefreshGridLines replaces them with a filtered
        /// subset of allGridData, so this can be shorter than the full list.
        /// </summary>
        private IEnumerable<HaloProcessedLine> GridData { get; set; }
        /// <summary>
        /// Full set of lines from the last load. Filtering only reads from it, which is why
        /// clearing a summary selection can bring every line back.
        /// </summary>
        private List<HaloProcessedLine> allGridData { get; set; } = new List<HaloProcessedLine>();
        /// <summary>
        /// Summary rows bound to the left grid, held as a copy of allGridLineSumary.
        /// RefreshGridLines reads this list when called with allSelected set to false.
        /// </summary>
        private List<HaloSumary> GridLineSumary { get; set; }
        private List<HaloSumary> allGridLineSumary { get; set; }
        /// <summary>
        /// Summary row most recently selected or clicked. Command handling reads its InvoiceId.
        /// </summary>
        private HaloSumary LineSumary { get; set; }
        private List<IntegrationDto> IntegrationsTenant { get; set; } = new List<IntegrationDto>();
        /// <summary>
        /// Starts as an empty object so the invoice dialog has a non-null value before the first
        /// fetch; LoadInvoiceHaloById replaces it.
        /// </summary>
        private GetInvoiceWithItems.HaloInvoiceItems haloInvoiceItems { get; set; } = new GetInvoiceWithItems.HaloInvoiceItems();
        /// <summary>
        /// Filled by LoadIntegration. Each call first resets it to a new empty DTO, so after a
        /// failed lookup it holds only default values.
        /// </summary>
        private IntegrationDto integration { get; set; }
        private HaloProcessedLineResponse haloProcessedLineResponse { get; set; }
        private PaddleSubscriptionDTO tenantsPaddle { get; set; }
        /// <summary>
        /// Backups for the invoice chosen with the Show Backups command; they are passed to the
        /// backups dialog.
        /// </summary>
        private List<HaloInvoiceBackups> invoiceBackups { get; set; }
        private string selectedSourceCompanyId { get; set; }
        #region C_Montly
        private List<string> Integrations { get; set; } = new List<string>();
        /// <summary>
        /// Year-month labels in yyyy-MM form, newest first, filled by LoadPeriodProcess during
        /// initialization.
        /// </summary>
        private List<string> MonthsProcess { get; set; } = new List<string>();
        
        /// <summary>
        /// Integration code chosen for processing. OnInitializedAsync sets it to the placeholder
        /// text "Select Integration" unless an integration is already on userData.
        /// </summary>
        private string IntegrationsProcess { get; set; }
        /// <summary>
        /// Selected year-month. It is bound two-way to the month dropdown and copied into
        /// userData.ProcessPeriod.
        /// </summary>
        private string MonthProcess { get; set; }
        private bool enabledYearMonthProcess { get; set; } = true;

        private List<string> FilterStates { get; set; } = new List<string>();
        private string FilterStateProcessPax8 { get; set; }

        
        private string CountGrid { get; set; } = string.Empty;

        #endregion

        /// <summary>
        /// The summary grid's toolbar holds only Search, so the export cases in ToolbarClick are
        /// reached only from the lines grid.
        /// </summary>
        private List<string> ToolbarGridSummary = new List<string>() { "Search" };
        private string[] MenuItems = new string[] { "ColumnChooser", "Filter" };

        /// <summary>
        /// While this is true, BuildRenderTree shows only a spinner in place of the dropdowns and
        /// grids.
        /// </summary>
        private bool loading { get; set; }
        private bool loadInvoiceLines { get; set; }
        private bool filterGrid { get; set; } = false;


        private bool HaloInvoiceVisible { get; set; } = true;
        private bool GridLinesVisible { get; set; } = true;
        private bool GridSummaryVisible { get; set; } = true;
        private bool ShowInvoiceHaloVisible { get; set; } = false;
        private bool ShowHaloInvoiceBackupVisible { get; set; } = false;

        /// <summary>
        /// Bound to the lines grid's EnableVirtualization. It starts true, and each
        /// RefreshGridLines sets it true while the grid is hidden and false once the grid is shown
        /// again.
        /// </summary>
        private bool enableVirtualization { get; set; } = true;

        //Sync Toast
        public ToastModel toastModel = new ToastModel();
        /// <summary>
        /// Captured from the rendered SfToast, so it stays null until the first render has
        /// completed.
        /// </summary>
        SfToast ToastObj;
        private string ToastPosition = "Right";

        /// <summary>
        /// Grid references set by the capture callbacks during rendering. They are null until the
        /// grids render, and each grid rebuilt after being hidden assigns its new instance here.
        /// </summary>
        private SfGrid<HaloProcessedLine> GridLines;
        private SfGrid<HaloSumary> GridSumary;
        private ToolBar Toolbaritems;
        private TextAlign left = TextAlign.Left;
        private TextAlign center = TextAlign.Center;
        private TextAlign right = TextAlign.Right;
        /// <summary>
        /// Id of the selected integration as text. This matches the dropdown's Value field, which
        /// is mapped to IntegrationDto.Id.
        /// </summary>
        public string valueIntegration { get; set; } = string.Empty;
        private SelectionType Multiple = SelectionType.Multiple;
        private SelectionMode selectionRow = SelectionMode.Row;


        /// <summary>
        /// Editor for the summary grid's Sel column: a checkbox that starts checked and persists
        /// its state.
        /// </summary>
        public IEditorSettings? SeleccionEditParams = new BooleanEditCellParams()
        {
            Params = new Syncfusion.Blazor.Buttons.CheckBoxModel<bool>()
            {
                EnablePersistence = true,
                Checked = true,
            },
        };

        #endregion


        #region Vista
        /// <summary>
        /// Sequence numbers passed to the builder are fixed per source position, and Blazor's diff
        /// uses them to match nodes between renders. Each new node therefore needs an unused
        /// number, and existing numbers should stay with their nodes. While loading is true, only
        /// the title, any open dialog, the toast and the stylesheet link are emitted; otherwise the
        /// page also holds the two dropdowns and the two grids side by side.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "BillingBot :: Invoice History")));
            builder.CloseComponent();

            if (loading)
            {
                builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>");
            }
            else if (HaloInvoiceVisible)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "container-fluid");

                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "row mb-2");
                builder.AddMarkupContent(8, "<div class=\"col-4\"><h5>Invoice History</h5></div>");

                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "col-2");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "d-grid gap-2 d-md-flex justify-content-md-left");
                // Integration picker. The Id is the value and NameIntegration is the text, so
                // IntegrationChanged receives the Id as a string and looks the DTO up by it.
                builder.OpenComponent<SfDropDownList<string, IntegrationDto>>(13);
                builder.AddAttribute(14, "AllowFiltering", true);
                builder.AddAttribute(15, "DataSource", IntegrationsTenant);
                builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, IntegrationChanged));
                builder.AddAttribute(17, "Value", valueIntegration);
                builder.AddAttribute(18, "Placeholder", "Select Integration");
                builder.AddAttribute(19, "Width", "30");
                builder.AddAttribute(20, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<DropDownListFieldSettings>(21);
                    fields.AddAttribute(22, "Value", "Id");
                    fields.AddAttribute(23, "Text", "NameIntegration");
                    fields.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "col-1");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "d-grid gap-2 d-md-flex justify-content-md-end");
                // Month picker, bound two-way through Value, ValueChanged and ValueExpression. Its
                // ValueChange event also runs OnMonthProcess, which reloads the data.
                builder.OpenComponent<SfDropDownList<string, string>>(28);
                builder.AddAttribute(29, "DataSource", MonthsProcess);
                builder.AddAttribute(30, "Placeholder", "Select Year-Month");
                builder.AddAttribute(31, "Enabled", enabledYearMonthProcess);
                builder.AddAttribute(32, "Value", MonthProcess);
                builder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MonthProcess = value));
                builder.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => MonthProcess));
                builder.AddAttribute(35, "ChildContent", (RenderFragment)(events =>
                {
                    events.OpenComponent<DropDownListEvents<string, string>>(36);
                    events.AddAttribute(37, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, string>>(this, OnMonthProcess));
                    events.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(38, "<div class=\"col-5\"></div>");
                builder.CloseElement();

                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "row");

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "col-2");
                // Summary grid with one row per invoice. Its multiple selection decides which
                // lines the right-hand grid shows.
                if (GridSummaryVisible)
                {
                    builder.OpenComponent<SfGrid<HaloSumary>>(43);
                    builder.AddAttribute(44, "ID", "GridSummary");
                    builder.AddAttribute(45, "DataSource", GridLineSumary);
                    builder.AddAttribute(46, "Height", "480");
                    builder.AddAttribute(47, "Width", "100%");
                    builder.AddAttribute(48, "RowHeight", 25d);
                    builder.AddAttribute(49, "AllowTextWrap", false);
                    builder.AddAttribute(50, "AllowMultiSorting", true);
                    builder.AddAttribute(51, "AllowSorting", false);
                    builder.AddAttribute(52, "AllowReordering", false);
                    builder.AddAttribute(53, "AllowResizing", true);
                    builder.AddAttribute(54, "ShowColumnMenu", true);
                    builder.AddAttribute(55, "AllowGrouping", false);
                    builder.AddAttribute(56, "AllowFiltering", true);
                    builder.AddAttribute(57, "ColumnMenuItems", MenuItems);
                    builder.AddAttribute(58, "AllowExcelExport", true);
                    builder.AddAttribute(59, "AllowPdfExport", true);
                    builder.AddAttribute(60, "Toolbar", ToolbarGridSummary);
                    builder.AddAttribute(61, "AllowSelection", true);
                    builder.AddAttribute(62, "EnableHover", true);
                    builder.AddAttribute(63, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Selecting or deselecting a row refilters the lines grid, and the command
                        // buttons open the invoice or backups dialog. The toolbar handler is
                        // shared with the lines grid.
                        grid.OpenComponent<GridEvents<HaloSumary>>(64);
                        grid.AddAttribute(65, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<HaloSumary>>(this, OnCommandClicked));
                        grid.AddAttribute(66, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<HaloSumary>>(this, RowSelectHandler));
                        grid.AddAttribute(67, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<HaloSumary>>(this, RowDeselectHandler));
                        grid.AddAttribute(68, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                        grid.CloseComponent();

                        grid.OpenComponent<GridFilterSettings>(69);
                        grid.AddAttribute(70, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                        grid.AddAttribute(71, "Mode", FilterBarMode.Immediate);
                        grid.AddAttribute(72, "ImmediateModeDelay", 300);
                        grid.CloseComponent();

                        grid.OpenComponent<GridEditSettings>(73);
                        grid.AddAttribute(74, "AllowAdding", true);
                        grid.AddAttribute(75, "AllowEditing", true);
                        grid.AddAttribute(76, "AllowDeleting", true);
                        grid.AddAttribute(77, "Mode", EditMode.Normal);
                        grid.CloseComponent();

                        grid.OpenComponent<GridSelectionSettings>(78);
                        grid.AddAttribute(79, "Type", Multiple);
                        grid.CloseComponent();

                        grid.OpenComponent<GridColumns>(80);
                        grid.AddAttribute(81, "ChildContent", (RenderFragment)(columns =>
                        {
                            columns.OpenComponent<GridColumn>(82);
                            columns.AddAttribute(83, "Field", "SelectedRecord");
                            columns.AddAttribute(84, "HeaderText", "Sel");
                            columns.AddAttribute(85, "Type", ColumnType.Boolean);
                            columns.AddAttribute(86, "Width", "8");
                            columns.AddAttribute(87, "AllowEditing", false);
                            columns.AddAttribute(88, "TextAlign", TextAlign.Center);
                            columns.AddAttribute(89, "EditorSettings", SeleccionEditParams);
                            columns.CloseComponent();

                            // InvoiceId is the key; RefreshGridLines matches it against
                            // HaloProcessedLine.HaloInvoiceId.
                            columns.OpenComponent<GridColumn>(90);
                            columns.AddAttribute(91, "Field", "InvoiceId");
                            columns.AddAttribute(92, "HeaderText", "# Inv");
                            columns.AddAttribute(93, "IsPrimaryKey", true);
                            columns.AddAttribute(94, "Width", "15");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(95);
                            columns.AddAttribute(96, "Field", "HaloCompanyName");
                            columns.AddAttribute(97, "HeaderText", "Halo Company");
                            columns.AddAttribute(98, "Width", "30");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(99);
                            columns.AddAttribute(100, "HeaderText", "Actions");
                            columns.AddAttribute(101, "TextAlign", center);
                            columns.AddAttribute(102, "Width", "20");
                            columns.AddAttribute(103, "ChildContent", (RenderFragment)(actions =>
                            {
                                // OnCommandClicked tells these buttons apart by Title, so these
                                // titles and the strings compared there must stay identical.
                                actions.OpenComponent<GridCommandColumns>(104);
                                actions.AddAttribute(105, "ChildContent", (RenderFragment)(commands =>
                                {
                                    commands.OpenComponent<GridCommandColumn>(106);
                                    commands.AddAttribute(107, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-export", CssClass = "e-flat" });
                                    commands.AddAttribute(108, "Title", "Show Invoice");
                                    commands.CloseComponent();

                                    commands.OpenComponent<GridCommandColumn>(109);
                                    commands.AddAttribute(110, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-undo", CssClass = "e-flat" });
                                    commands.AddAttribute(111, "Title", "Show Backups");
                                    commands.CloseComponent();
                                }));
                                actions.CloseComponent();
                            }));
                            columns.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    builder.AddComponentReferenceCapture(112, reference => GridSumary = (SfGrid<HaloSumary>)reference);
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.OpenElement(113, "div");
                builder.AddAttribute(114, "class", "col-10");
                // Lines grid. The Id column has zero width but is the primary key, and
                // PersistSelection relies on that key to keep checkbox selections when the data
                // changes.
                if (GridLinesVisible)
                {
                    builder.OpenComponent<SfGrid<HaloProcessedLine>>(115);
                    builder.AddAttribute(116, "ID", "GridHaloProcessedLines");
                    builder.AddAttribute(117, "DataSource", GridData);
                    builder.AddAttribute(118, "Height", "480");
                    builder.AddAttribute(119, "Width", "100%");
                    builder.AddAttribute(120, "RowHeight", 25d);
                    builder.AddAttribute(121, "AllowTextWrap", true);
                    builder.AddAttribute(122, "AllowMultiSorting", true);
                    builder.AddAttribute(123, "AllowSorting", true);
                    builder.AddAttribute(124, "AllowReordering", true);
                    builder.AddAttribute(125, "AllowResizing", true);
                    builder.AddAttribute(126, "AllowFiltering", true);
                    builder.AddAttribute(127, "AllowGrouping", false);
                    builder.AddAttribute(128, "AllowSelection", true);
                    // RefreshGridLines toggles virtualization while the grid is hidden and
                    // rebuilt.
                    builder.AddAttribute(129, "EnableVirtualization", enableVirtualization);
                    builder.AddAttribute(130, "ShowColumnChooser", true);
                    builder.AddAttribute(131, "AllowPaging", false);
                    // The export buttons raise ToolbarClick, which matches them by their displayed
                    // text.
                    builder.AddAttribute(132, "Toolbar", new List<string>() { "ExcelExport", "PdfExport", "CsvExport", "ColumnChooser", "Search" });
                    builder.AddAttribute(133, "AllowExcelExport", true);
                    builder.AddAttribute(134, "AllowPdfExport", true);
                    builder.AddAttribute(135, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<GridEvents<HaloProcessedLine>>(136);
                        grid.AddAttribute(137, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                        grid.CloseComponent();

                        grid.OpenComponent<GridFilterSettings>(138);
                        grid.AddAttribute(139, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                        grid.AddAttribute(140, "Mode", FilterBarMode.Immediate);
                        grid.AddAttribute(141, "ImmediateModeDelay", 300);
                        grid.CloseComponent();

                        grid.OpenComponent<GridEditSettings>(142);
                        grid.AddAttribute(143, "AllowAdding", true);
                        grid.AddAttribute(144, "AllowEditing", true);
                        grid.AddAttribute(145, "AllowDeleting", true);
                        // Line edits open in a dialog, while the summary grid uses inline Normal
                        // mode.
                        grid.AddAttribute(146, "Mode", EditMode.Dialog);
                        grid.CloseComponent();

                        grid.OpenComponent<GridSelectionSettings>(147);
                        // Rows are selected only through the checkbox, and several can be selected
                        // at a time.
                        grid.AddAttribute(148, "CheckboxOnly", true);
                        grid.AddAttribute(149, "Mode", selectionRow);
                        grid.AddAttribute(150, "Type", Multiple);
                        grid.AddAttribute(151, "PersistSelection", true);
                        grid.CloseComponent();

                        grid.OpenComponent<GridColumns>(152);
                        grid.AddAttribute(153, "ChildContent", (RenderFragment)(columns =>
                        {
                            columns.OpenComponent<GridColumn>(154);
                            columns.AddAttribute(155, "Field", "Id");
                            columns.AddAttribute(156, "HeaderText", "Id");
                            columns.AddAttribute(157, "IsPrimaryKey", true);
                            columns.AddAttribute(158, "Width", "0");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(159);
                            columns.AddAttribute(160, "Field", "HaloInvoiceId");
                            columns.AddAttribute(161, "HeaderText", "#Inv");
                            columns.AddAttribute(162, "Width", "10");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(163);
                            columns.AddAttribute(164, "Field", "HaloCompanyName");
                            columns.AddAttribute(165, "HeaderText", "Halo Company");
                            columns.AddAttribute(166, "Width", "30");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(167);
                            columns.AddAttribute(168, "Field", "Package");
                            columns.AddAttribute(169, "HeaderText", "Pack");
                            columns.AddAttribute(170, "Width", "12");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(171);
                            columns.AddAttribute(172, "Field", "LinePackage");
                            columns.AddAttribute(173, "HeaderText", "Line");
                            columns.AddAttribute(174, "Width", "8");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(175);
                            columns.AddAttribute(176, "Field", "ProductIdHalo");
                            columns.AddAttribute(177, "HeaderText", "Product");
                            columns.AddAttribute(178, "Width", "10");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(179);
                            columns.AddAttribute(180, "Field", "NameHalo");
                            columns.AddAttribute(181, "HeaderText", "Halo Item");
                            columns.AddAttribute(182, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                            columns.AddAttribute(183, "Width", "35");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(184);
                            columns.AddAttribute(185, "Field", "SourceProductName");
                            columns.AddAttribute(186, "HeaderText", "Halo Description");
                            columns.AddAttribute(187, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                            columns.AddAttribute(188, "Width", "35");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(189);
                            columns.AddAttribute(190, "Field", "SkuHalo");
                            columns.AddAttribute(191, "HeaderText", "Halo SKU");
                            columns.AddAttribute(192, "FilterSettings", new FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                            columns.AddAttribute(193, "Width", "15");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(194);
                            // Quantity uses N2, showing two decimals. Cost, price and total use
                            // N3, so a value of 12.5 renders as 12.500.
                            columns.AddAttribute(195, "Field", "QtyOrder");
                            columns.AddAttribute(196, "HeaderText", "Qty");
                            columns.AddAttribute(197, "Width", "12");
                            columns.AddAttribute(198, "HeaderTextAlign", left);
                            columns.AddAttribute(199, "TextAlign", right);
                            columns.AddAttribute(200, "Format", "N2");
                            columns.AddAttribute(201, "AllowFiltering", false);
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(202);
                            columns.AddAttribute(203, "Field", "UnitCost");
                            columns.AddAttribute(204, "HeaderText", "Cost");
                            columns.AddAttribute(205, "Width", "12");
                            columns.AddAttribute(206, "HeaderTextAlign", left);
                            columns.AddAttribute(207, "TextAlign", right);
                            columns.AddAttribute(208, "Format", "N3");
                            columns.AddAttribute(209, "AllowFiltering", false);
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(210);
                            columns.AddAttribute(211, "Field", "UnitPrice");
                            columns.AddAttribute(212, "HeaderText", "Price");
                            columns.AddAttribute(213, "Width", "12");
                            columns.AddAttribute(214, "HeaderTextAlign", left);
                            columns.AddAttribute(215, "TextAlign", right);
                            columns.AddAttribute(216, "Format", "N3");
                            columns.AddAttribute(217, "AllowFiltering", false);
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(218);
                            columns.AddAttribute(219, "Field", "TotalPrice");
                            columns.AddAttribute(220, "HeaderText", "Total");
                            columns.AddAttribute(221, "Width", "15");
                            columns.AddAttribute(222, "HeaderTextAlign", left);
                            columns.AddAttribute(223, "TextAlign", right);
                            columns.AddAttribute(224, "Format", "N3");
                            columns.AddAttribute(225, "AllowFiltering", false);
                            columns.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    builder.AddComponentReferenceCapture(226, reference => GridLines = (SfGrid<HaloProcessedLine>)reference);
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            // The invoice dialog is emitted only while its flag is set. It also receives the flag
            // and closes through CloseShowInvoiceHalo, which clears it.
            if (ShowInvoiceHaloVisible)
            {
                builder.OpenComponent<ShowInvoiceHalo>(227);
                builder.AddAttribute(228, "HaloInvoiceItems", haloInvoiceItems);
                builder.AddAttribute(229, "ShowInvoiceHaloVisible", ShowInvoiceHaloVisible);
                builder.AddAttribute(230, "CloseShowInvoiceHalo", EventCallback.Factory.Create(this, CloseShowInvoiceHalo));
                builder.CloseComponent();
            }

            // Backups dialog. Closing it runs CloseShowHaloInvoiceBackups, which reloads the grids
            // before hiding the dialog.
            if (ShowHaloInvoiceBackupVisible)
            {
                builder.OpenComponent<ShowHaloInvoiceBackups>(231);
                builder.AddAttribute(232, "invoiceBackups", invoiceBackups);
                builder.AddAttribute(233, "ShowHaloInvoiceBackupVisible", ShowHaloInvoiceBackupVisible);
                builder.AddAttribute(234, "CloseShowHaloInvoiceBackups", EventCallback.Factory.Create(this, CloseShowHaloInvoiceBackups));
                builder.CloseComponent();
            }

            // Toast host that stays on the page for ShowMessage. Timeout is in milliseconds, so
            // 15000 keeps a toast visible for 15 seconds.
            builder.OpenComponent<SfToast>(235);
            builder.AddAttribute(236, "ID", "toast_type");
            builder.AddAttribute(237, "Timeout", 15000);
            builder.AddAttribute(238, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(239);
                toast.AddAttribute(240, "X", ToastPosition);
                toast.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(241, reference => ToastObj = (SfToast)reference);
            builder.CloseComponent();

            // Stylesheet for the grids, emitted after the content on every render.
            builder.AddMarkupContent(242, "<link rel=\"stylesheet\" href=\"css/DesignGrid.css\">");
        }
        #endregion


        #region Cargar informacion
        /// <summary>
        /// The steps run in order: the subscription check first, then the period list (which also
        /// sets userData.ProcessPeriod), then the integrations, and only then the lines, because
        /// LoadHaloProcessedLines needs a period on userData.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                loading = true;
                await LoadTenantPaddle();

                // A missing subscription or PaddleId sends the user to the subscription page.
                // NavigateTo does not end this method, so the remaining loads still run.
                if (tenantsPaddle == null || tenantsPaddle.PaddleId == null)
                {
                    navigationManager.NavigateTo("/Subscription", forceLoad: false);
                }
                await LoadPeriodProcess();


                await LoadIntegrations();

                // Fixed option list with a placeholder first; "twilio" is added only for users
                // whose data allows managing it.
                Integrations = new List<string> { "Select Integration", "pax8", };

                if (userData.ManageTwilio)
                {
                    Integrations.Add("twilio");
                }


                IntegrationsProcess = "Select Integration";

                // When an integration Id is already on userData, its code replaces the
                // placeholder.
                if (!string.IsNullOrEmpty(userData.IntegrationId))
                {
                    IntegrationsProcess = userData.CodeIntegration;
                }

                // Lines load when a code or preselected packages exist. With packages but no code,
                // LoadHaloProcessedLines shows the Select Integration message and loads nothing.
                if (!string.IsNullOrEmpty(userData.CodeIntegration) || (userData.Packages != null && userData.Packages.Count > 0))
                {
                    await LoadHaloProcessedLines();
                }


                // Packages is replaced with an empty list after the load step, whether or not that
                // step ran.
                userData.Packages = new List<string>();

                loading = false;
            }
            catch (Exception ex)
            {
                // Each failure is logged through the billing service with this method as its
                // source and then shown to the user. TenantId must parse as a Guid for the log
                // entry to be built.
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "HaloProcessedInvoiceView.OnInitializedAsync",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }

        }

        /// <summary>
        /// Fills the integration dropdown's data source. On an error response the message is shown
        /// and IntegrationsTenant keeps its previous value, which is an empty list on the first
        /// load.
        /// </summary>
        private async Task LoadIntegrations()
        {
            try
            {
                BaseResponse<List<IntegrationDto>> response = await dataProcessingBillingBot.GetListIntegrationsTenant(userData);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }

                IntegrationsTenant = response.Entry;

            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "HaloProcessedInvoiceView.LoadIntegrations",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }


        }

        /// <summary>
        /// Looks up the full integration from the fields already on userData and writes its Id back
        /// to userData.IntegrationId. IntegrationChanged sets the code and Id fields before calling
        /// here.
        /// </summary>
        private async Task LoadIntegration()
        {
            try
            {

                integration = new IntegrationDto();
                BaseResponse<IntegrationDto> response = await dataProcessingBillingBot.GetIntegrationByCode(userData);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }
                integration = response.Entry;
                userData.IntegrationId = integration.Id.ToString();

            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadIntegration",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }


        }

        /// <summary>
        /// Needs both userData.CodeIntegration and userData.ProcessPeriod. If either is empty, a
        /// message is shown and the grids keep their current data.
        /// </summary>
        private async Task LoadHaloProcessedLines()
        {
            try
            {


                if (string.IsNullOrEmpty(userData.CodeIntegration))
                {
                    await showMessage.ShowMessageError("Select Integration");
                    return;
                }

                if (string.IsNullOrEmpty(userData.ProcessPeriod))
                {
                    await showMessage.ShowMessageError("No Period selected");
                    return;
                }

                // StateProcessed is set on the shared userData before the request and stays set
                // afterwards, so later calls that pass userData carry it too.
                userData.StateProcessed = "Send_Halo";
                BaseResponse<HaloProcessedLineResponse> response = await dataProcessingBillingBot.GetListHaloProcessedLines(userData);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }

                // The full lists are kept for later filtering, and the bound lists are fresh
                // copies. A reload therefore always shows every line and summary, whatever summary
                // rows were selected before.
                allGridData = response.Entry.HaloLines;
                allGridLineSumary = response.Entry.HaloSumary;
                GridLineSumary = allGridLineSumary.ToList();
                GridData = allGridData.ToList();
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadProcessedLines",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }



        /// <summary>
        /// Stores the subscription in tenantsPaddle. On an error response it stays null, and
        /// OnInitializedAsync treats that as no subscription.
        /// </summary>
        private async Task LoadTenantPaddle()
        {
            try
            {

                BaseResponse<PaddleSubscriptionDTO> response = await dataProcessingBillingBot.GetTenantPaddle(userData);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }

                tenantsPaddle = response.Entry;

            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadTenantPaddle",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        /// <summary>
        /// Builds 24 yyyy-MM labels from the current month backwards and picks the default period.
        /// Only the first label that passes the test is taken, because MonthProcess is assigned
        /// only while it is still empty.
        /// </summary>
        private async Task LoadPeriodProcess()
        {
            try
            {


                var currentDate = DateTime.Now;

                for (int i = 0; i < 24; i++)
                {
                    var text = $"{currentDate.Year}-{currentDate.ToString("MM")}";
                    MonthsProcess.Add(text);

                    if (string.IsNullOrEmpty(MonthProcess))
                    {
                        // The current month is the default only after the 6th day of the month. On
                        // days 1 to 6 the test fails at i = 0, so the previous month (i = 1)
                        // becomes the default. On the 10th the default is this month's label; on
                        // the 3rd it is last month's.
                        if (i > 0 || (i == 0 && currentDate.Day > 6))
                        {
                            MonthProcess = text;
                        }
                    }

                    // Stepping back with AddMonths rolls the year correctly past January. Clamping
                    // the day, for example from 31 to 30, does not change the year-month label.
                    currentDate = currentDate.AddMonths(-1);
                }
                // The chosen month becomes the period that LoadHaloProcessedLines sends.
                userData.ProcessPeriod = MonthProcess;
            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "ReadToInvoice.LoadPeriodProcess",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        #endregion


        #region Metodos

        /// <summary>
        /// Copies the chosen code into userData and reloads, showing the spinner meanwhile.
        /// </summary>
        private async Task OnIntegrationsProcess()
        {
            userData.CodeIntegration = IntegrationsProcess;
            loading = true;
            await LoadHaloProcessedLines();
            loading = false;
        }


        /// <summary>
        /// Dispatches on the Title of the clicked button. The clicked row is stored in LineSumary,
        /// and its InvoiceId selects what to fetch before the dialog flag is raised and a render is
        /// requested.
        /// </summary>
        public async void OnCommandClicked(CommandClickEventArgs<HaloSumary> args)
        {

            string command = args.CommandColumn.Title;
            LineSumary = args.RowData;

            if (command == "Show Invoice")
            {
                await LoadInvoiceHaloById(LineSumary.InvoiceId);
                ShowInvoiceHaloVisible = true;
                StateHasChanged();
            }

            if (command == "Show Backups")
            {
                await LoadBackupsByInvoiceId(LineSumary.InvoiceId);
                ShowHaloInvoiceBackupVisible = true;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Keeps a Clone of the selected row in LineSumary, then refilters the lines grid from the
        /// grid's current selection.
        /// </summary>
        public async void RowSelectHandler(RowSelectEventArgs<HaloSumary> args)
        {
            LineSumary = (HaloSumary)args.Data.Clone();
            await RefreshGridLines();
        }

        /// <summary>
        /// Deselecting also refilters. When nothing remains selected, the filter matches nothing
        /// and every line is shown again.
        /// </summary>
        public async void RowDeselectHandler(RowDeselectEventArgs<HaloSumary> args)
        {
            await RefreshGridLines();
        }

        /// <summary>
        /// Hides the lines grid, yields briefly, and rebuilds GridData from the summary selection,
        /// or from the whole summary list when allSelected is false. It then shows the grid again
        /// and refreshes it. For example, with invoices 101 and 105 selected, only lines whose
        /// HaloInvoiceId is 101 or 105 remain.
        /// </summary>
        private async Task RefreshGridLines(bool allSelected = true)
        {
            // The grid is taken out of the render tree, and the one-millisecond delay yields,
            // giving the renderer a chance to drop the old grid before it is recreated with the
            // new data.
            GridLinesVisible = false;
            enableVirtualization = true;
            await Task.Delay(1);


            List<HaloSumary> summaryGrid = new List<HaloSumary>();

            if (allSelected)
            {
                // This reads the selection from the grid captured as GridSumary, so the summary
                // grid must already be rendered.
                var records = await GridSumary.GetSelectedRecordsAsync();

                summaryGrid = records;
            }
            else
            {
                summaryGrid = GridLineSumary;
            }

            GridData = allGridData.Where(a => summaryGrid.Any(b => b.InvoiceId == a.HaloInvoiceId)).ToList();


            // An empty result falls back to every line, so a selection with no matching lines, or
            // no selection at all, shows the whole list.
            if (GridData.Count() == 0)
            {
                GridData = allGridData;
            }
            GridLinesVisible = true;
            enableVirtualization = false;
            StateHasChanged();

            await GridLines.Refresh();
        }


        /// <summary>
        /// Positive ids load a regular invoice and negative ids load a recurring one. Zero or null
        /// fetch nothing, and haloInvoiceItems keeps its previous contents.
        /// </summary>
        private async Task LoadInvoiceHaloById(int? InvoiceId)
        {
            try
            {
                if (InvoiceId > 0 && InvoiceId != null)
                {
                    var response = await dataProcessingHalo.GetInvoiceByIdAsync(userData, InvoiceId.ToString());

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);
                        return;
                    }

                    haloInvoiceItems = response.Entry;
                }

                if (InvoiceId < 0 && InvoiceId != null)
                {
                    var response = await dataProcessingHalo.GetRecurringInvoiceByIdAsync(userData, InvoiceId.ToString());

                    if (response.IsError)
                    {
                        await showMessage.ShowMessageError(response.Message);
                        return;
                    }

                    haloInvoiceItems = response.Entry;
                }


            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "HaloProcessedInvoiceView.LoadInvoiceHaloById",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }
        }

        /// <summary>
        /// Passes the invoice id through userData.HelpId, which stays set after the call; a null id
        /// becomes an empty string. On an error response, invoiceBackups keeps its previous value.
        /// </summary>
        private async Task LoadBackupsByInvoiceId(int? InvoiceId)
        {

            try
            {
                userData.HelpId = InvoiceId.ToString();
                BaseResponse<List<HaloInvoiceBackups>> response = await dataProcessingBillingBot.GetListHaloInvoiceBackups(userData);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }

                invoiceBackups = response.Entry;

            }
            catch (Exception ex)
            {
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = $"Error. {ex.Message} - {ex.StackTrace}",
                    DateTimeError = DateTime.Now,
                    SourceError = "HaloProcessedInvoiceView.LoadBackupsByInvoiceId",
                    TypeError = "Log_client"

                };
                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError($"{await showMessage.MessageLogError()} {ex.Message}");
            }

        }







        /// <summary>
        /// Runs after the month dropdown changes. The period always moves to userData, but a reload
        /// happens only when an integration code is already set, so choosing a month first does not
        /// raise the Select Integration message.
        /// </summary>
        private async Task OnMonthProcess()
        {
            userData.ProcessPeriod = MonthProcess;
            if (!string.IsNullOrEmpty(userData.CodeIntegration))
            {
                loading = true;
                await LoadHaloProcessedLines();
                loading = false;
            }

        }

        /// <summary>
        /// The dropdown value is an integration Id as text, and nothing changes when no DTO matches
        /// it, for example after the value is cleared. Otherwise the code and Id fields on userData
        /// are set first, because LoadIntegration and LoadHaloProcessedLines both read userData.
        /// </summary>
        private async Task IntegrationChanged(string value)
        {
            var item = IntegrationsTenant.FirstOrDefault(item => item.Id.ToString() == value);

            if (item != null)
            {
                valueIntegration = item.Id.ToString();
                IntegrationsProcess = item.CodeIntegration;
                userData.CodeIntegration = item.CodeIntegration;
                userData.IntegrationId = item.Id.ToString();
                userData.IntegrationIdReadToInvoice = item.Id.ToString();
                await LoadIntegration();
                loading = true;
                await LoadHaloProcessedLines();
                loading = false;
            }
        }


        /// <summary>
        /// Shared by both grids, but every export goes to the lines grid. The cases match the
        /// displayed texts of the toolbar items, and other items such as Search fall through with
        /// no action.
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
        /// Clearing the flag removes the invoice dialog from the next render.
        /// </summary>
        public void CloseShowInvoiceHalo()
        {
            ShowInvoiceHaloVisible = false;
        }

        /// <summary>
        /// Reloads lines and summaries before hiding the backups dialog, so GridData returns to the
        /// full list and any filter from the summary selection is dropped.
        /// </summary>
        public async Task CloseShowHaloInvoiceBackups()
        {
            await LoadHaloProcessedLines();
            ShowHaloInvoiceBackupVisible = false;
        }



        #endregion


        #region Syncfusion_Toast
        /// <summary>
        /// Shows a toast through the captured SfToast, so a render must have set ToastObj before
        /// this is called.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj.ShowAsync(_toastModel);
        }
        #endregion
    }


}
