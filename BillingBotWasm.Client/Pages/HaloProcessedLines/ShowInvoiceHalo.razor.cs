/*
 * Shows one Halo invoice in a modal dialog: two read-only text boxes for the invoice id and
 * company name, and a grid of its lines that can be sorted, filtered, paged and exported. The
 * markup is built by hand in BuildRenderTree, with nested RenderFragments for the dialog, the grid
 * and its columns. OnParametersSetAsync copies the invoice id into a string field that the first
 * text box binds to. Reference captures fill Grid and ToastObj while rendering, and the toolbar
 * handler and ShowMessage depend on them. When the dialog closes, DialogClose clears the
 * visibility flag and raises CloseShowInvoiceHalo so the parent is notified.
 */
using System.Linq.Expressions;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;

namespace BillingBotWasm.Client.Pages.HaloProcessedLines;

public class ShowInvoiceHalo : ComponentBase
{
    /// <summary>
    /// The invoice being shown; its id, name and lines are read during rendering, so it must be
    /// non-null whenever the component renders or gets parameters.
    /// </summary>
    [Parameter] public HaloInvoiceItems HaloInvoiceItems { get; set; }
    /// <summary>
    /// Raised from DialogClose after the dialog has closed.
    /// </summary>
    [Parameter] public EventCallback CloseShowInvoiceHalo { get; set; }
    /// <summary>
    /// Bound two-way to the dialog's Visible state. Setting it locally only lasts until the parent
    /// next passes a value for this parameter.
    /// </summary>
    [Parameter] public bool ShowInvoiceHaloVisible { get; set; }
    private bool loading { get; set; } = false;
    /// <summary>
    /// A string copy of HaloInvoiceItems.id, because the SfTextBox binding below takes a string
    /// value.
    /// </summary>
    private string invoiceid { get; set; }

    [Inject] private IShowMessages showMessage { get; set; }
    [Inject] private DataProcessingHalo dataProcessingHalo { get; set; }
    [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }

    /// <summary>
    /// Runs each time the parent passes parameters, so the displayed id follows a newly supplied
    /// invoice; id 1042, for example, is shown as "1042".
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        invoiceid = HaloInvoiceItems.id.ToString();
    }
    public async Task LoadRecords()
    {
        
    }

    public async Task RowSelectHandler(RowSelectEventArgs<HaloInvoice> args)
    {
    }

    /// <summary>
    /// Matches the clicked toolbar item by its display Text, not by the item names given in the
    /// grid's Toolbar list. Any text that is not handled, such as the Search box, falls through and
    /// does nothing.
    /// </summary>
    private async Task ToolbarClickHandler(Syncfusion.Blazor.Navigations.ClickEventArgs args)
    {
        switch (args.Item.Text)
        {
            case "PDF Export":
                // Grid is only set by the reference capture during rendering, so this handler
                // depends on the grid having rendered once, which is already true whenever its
                // toolbar can be clicked.
                await Grid.ExportToPdfAsync();
                break;
            case "Excel Export":
                await Grid.ExportToExcelAsync();
                break;
            case "CSV Export":
                await Grid.ExportToCsvAsync();
                break;
        }
    }

    /// <summary>
    /// Filled by AddComponentReferenceCapture when the grid renders, and used for the three
    /// exports.
    /// </summary>
    SfGrid<BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems.HaloLineInvoice> Grid;
    /// <summary>
    /// Passed to columns as header and cell alignment, so numeric cells sit on the right under
    /// left-aligned headers.
    /// </summary>
    private TextAlign left = TextAlign.Left;
    private TextAlign center = TextAlign.Center;
    private TextAlign right = TextAlign.Right;

    /// <summary>
    /// Filled by the reference capture on the SfToast at the end of the render tree; ShowMessage
    /// calls it, so it is only usable after the first render.
    /// </summary>
    private SfToast ToastObj;
    public ToastModel toastModel = new ToastModel();
    /// <summary>
    /// Used as the toast's horizontal position, the X value of its ToastPosition child.
    /// </summary>
    private string ToastPosition = "Right";
    
    /// <summary>
    /// Clears the local flag first, so a re-render before the parent updates the parameter keeps
    /// the dialog hidden, and then notifies the parent.
    /// </summary>
    private async Task DialogClose(Object args)
    {
        ShowInvoiceHaloVisible = false;
        await CloseShowInvoiceHalo.InvokeAsync();
    }

    /// <summary>
    /// Hands the model to the captured toast, which shows it for the 15000 ms timeout set in the
    /// render tree.
    /// </summary>
    private async Task ShowMessage(ToastModel _toastModel)
    {
        await ToastObj.ShowAsync(_toastModel);
    }

    /// <summary>
    /// Sequence numbers are fixed literals, one for each position in the source. Gaps between them
    /// are allowed, but each must stay the same from one render to the next so diffing can match
    /// components, including those inside nested fragments.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        builder.AddComponentParameter(1, "Width", "1200px");
        builder.AddComponentParameter(2, "IsModal", true);
        builder.AddComponentParameter(3, "ShowCloseIcon", true);
        builder.AddComponentParameter(4, "CssClass", "Dialogclass");
        // Visible and VisibleChanged together give two-way binding: closing from the dialog's
        // close icon writes false back into ShowInvoiceHaloVisible.
        builder.AddComponentParameter(5, "Visible", ShowInvoiceHaloVisible);
        builder.AddComponentParameter(6, "VisibleChanged",
            EventCallback.Factory.Create<bool>(this, value => ShowInvoiceHaloVisible = value));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(8);
            dialog.AddComponentParameter(9, "Header", (RenderFragment)(header =>
            {
                // A static header, added as raw markup because it contains no bound values.
                header.AddMarkupContent(10, "<h6>Halo Invoice View</h6>");
            }));
            dialog.AddComponentParameter(11, "Content", (RenderFragment)(content =>
            {
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "card");
                // The inline dark background overrides whatever the card class sets.
                content.AddAttribute(14, "style", "background-color: #212121");

                content.OpenElement(15, "div");
                content.AddAttribute(16, "class", "card-header");
                content.OpenElement(17, "div");
                content.AddAttribute(18, "class", "row");
                content.AddAttribute(19, "style", "margin-bottom: 3px");

                content.OpenElement(20, "div");
                content.AddAttribute(21, "class", "col-4");
                content.AddMarkupContent(22, "<label class=\"form-text\">#Invoice</label>");
                // Value, ValueChanged and ValueExpression together are the bind-Value triple.
                // Readonly stops the user from typing, so the change callback only runs if the
                // text box raises it on its own.
                content.OpenComponent<SfTextBox>(23);
                content.AddComponentParameter(24, "Readonly", true);
                content.AddComponentParameter(25, "Value", invoiceid);
                content.AddComponentParameter(26, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => invoiceid = value));
                content.AddComponentParameter(27, "ValueExpression", (Expression<Func<string>>)(() => invoiceid));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(29, "div");
                content.AddAttribute(30, "class", "col-8");
                content.AddMarkupContent(31, "<label class=\"form-text\">Halo Company</label>");
                content.OpenComponent<SfTextBox>(32);
                content.AddComponentParameter(33, "Readonly", true);
                content.AddComponentParameter(34, "Value", HaloInvoiceItems.name);
                // This callback writes into HaloInvoiceItems, the object received from the parent,
                // so any raised change would change the name the parent sees as well.
                content.AddComponentParameter(35, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => HaloInvoiceItems.name = value));
                content.AddComponentParameter(36, "ValueExpression", (Expression<Func<string>>)(() => HaloInvoiceItems.name));
                content.CloseComponent();
                content.CloseElement();

                content.CloseElement();
                content.CloseElement();

                content.OpenElement(38, "div");
                content.AddAttribute(39, "class", "row mb-2");
                content.OpenElement(40, "div");
                content.AddAttribute(41, "class", "col align-self-center d-flex");

                // The grid lists HaloInvoiceItems.lines as supplied. Sorting, filtering, paging
                // and search all run in the grid over that in-memory list, with no request to the
                // server.
                content.OpenComponent<SfGrid<BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems.HaloLineInvoice>>(42);
                content.AddComponentParameter(43, "ID", "Grid");
                content.AddComponentParameter(44, "DataSource", HaloInvoiceItems.lines);
                content.AddComponentParameter(45, "Height", "480");
                content.AddComponentParameter(46, "Width", "100%");
                // Passed as a double literal because the grid's RowHeight parameter is numeric; at
                // 25 px per row, about 19 rows fit in the 480 px height before scrolling.
                content.AddComponentParameter(47, "RowHeight", 25d);
                content.AddComponentParameter(48, "AllowGrouping", false);
                content.AddComponentParameter(49, "AllowSorting", true);
                content.AddComponentParameter(50, "AllowFiltering", true);
                content.AddComponentParameter(51, "AllowPaging", true);
                content.AddComponentParameter(52, "AllowMultiSorting", false);
                content.AddComponentParameter(53, "AllowExcelExport", true);
                content.AddComponentParameter(54, "AllowPdfExport", true);
                content.AddComponentParameter(55, "AllowResizing", true);
                // Names the built-in toolbar items; the grid shows them with the spaced captions
                // that ToolbarClickHandler switches on.
                content.AddComponentParameter(56, "Toolbar", new List<string> { "ExcelExport", "PdfExport", "CsvExport", "Search" });
                content.AddComponentParameter(57, "AllowTextWrap", true);
                content.AddComponentParameter(58, "AllowReordering", true);
                content.AddComponentParameter(59, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<GridEvents<BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems.HaloLineInvoice>>(60);
                    // Links the grid's load event to LoadRecords. The method takes no arguments,
                    // so the factory overload that ignores the event argument is used.
                    grid.AddComponentParameter(61, "OnLoad", EventCallback.Factory.Create<object>(this, LoadRecords));
                    grid.AddComponentParameter(62, "OnToolbarClick",
                        EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClickHandler));
                    grid.CloseComponent();

                    grid.OpenComponent<GridFilterSettings>(63);
                    // The filter bar puts one input row under the headers, one input per column.
                    grid.AddComponentParameter(64, "Type", FilterType.FilterBar);
                    grid.CloseComponent();

                    grid.OpenComponent<GridEditSettings>(66);
                    grid.AddComponentParameter(67, "AllowAdding", true);
                    grid.AddComponentParameter(68, "AllowEditing", true);
                    grid.AddComponentParameter(69, "AllowDeleting", true);
                    // Dialog edit mode opens add and edit forms in a popup. These operations need
                    // the primary key column defined below to find the row.
                    grid.AddComponentParameter(70, "Mode", EditMode.Dialog);
                    grid.CloseComponent();

                    grid.OpenComponent<GridPageSettings>(72);
                    // Shows 50 rows per page with at most 10 page-number buttons in the pager;
                    // PageSizes true adds a drop-down for choosing another page size.
                    grid.AddComponentParameter(73, "PageSize", 50);
                    grid.AddComponentParameter(74, "PageCount", 10);
                    grid.AddComponentParameter(75, "PageSizes", true);
                    grid.CloseComponent();

                    grid.OpenComponent<GridColumns>(77);
                    grid.AddComponentParameter(78, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(79);
                        columns.AddComponentParameter(80, "Field", "id");
                        columns.AddComponentParameter(81, "HeaderText", "Id");
                        // The line id is the primary key the grid uses to tell rows apart for
                        // editing and selection; with width "0" it takes no visible space.
                        columns.AddComponentParameter(82, "IsPrimaryKey", true);
                        columns.AddComponentParameter(83, "Width", "0");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(85);
                        columns.AddComponentParameter(86, "Field", "item_code");
                        columns.AddComponentParameter(87, "HeaderText", "Code");
                        columns.AddComponentParameter(88, "Width", "12");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(90);
                        columns.AddComponentParameter(91, "Field", "item_shortdescription");
                        columns.AddComponentParameter(92, "HeaderText", "Description");
                        columns.AddComponentParameter(93, "Width", "30");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(95);
                        columns.AddComponentParameter(96, "Field", "nominal_code");
                        columns.AddComponentParameter(97, "HeaderText", "Nominal");
                        columns.AddComponentParameter(98, "Width", "15");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(100);
                        columns.AddComponentParameter(101, "Field", "tax_code");
                        columns.AddComponentParameter(102, "HeaderText", "Tax");
                        columns.AddComponentParameter(103, "Width", "15");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(105);
                        columns.AddComponentParameter(106, "Field", "qty_order");
                        columns.AddComponentParameter(107, "HeaderText", "Qty");
                        columns.AddComponentParameter(108, "Width", "12");
                        columns.AddComponentParameter(109, "HeaderTextAlign", left);
                        columns.AddComponentParameter(110, "TextAlign", right);
                        // "N3" formats numbers with three decimals and group separators, so 2.5
                        // shows as "2.500" and 1234 as "1,234.000". Every numeric column below
                        // uses the same format.
                        columns.AddComponentParameter(111, "Format", "N3");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(113);
                        columns.AddComponentParameter(114, "Field", "unit_cost");
                        columns.AddComponentParameter(115, "HeaderText", "Cost");
                        columns.AddComponentParameter(116, "Width", "12");
                        columns.AddComponentParameter(117, "HeaderTextAlign", left);
                        columns.AddComponentParameter(118, "TextAlign", right);
                        columns.AddComponentParameter(119, "Format", "N3");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(121);
                        columns.AddComponentParameter(122, "Field", "unit_price");
                        columns.AddComponentParameter(123, "HeaderText", "Price");
                        columns.AddComponentParameter(124, "Width", "12");
                        columns.AddComponentParameter(125, "HeaderTextAlign", left);
                        columns.AddComponentParameter(126, "TextAlign", right);
                        columns.AddComponentParameter(127, "Format", "N3");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(129);
                        columns.AddComponentParameter(130, "Field", "total_price");
                        columns.AddComponentParameter(131, "HeaderText", "Total");
                        columns.AddComponentParameter(132, "Width", "15");
                        columns.AddComponentParameter(133, "HeaderTextAlign", left);
                        columns.AddComponentParameter(134, "TextAlign", right);
                        columns.AddComponentParameter(135, "Format", "N3");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(137);
                        columns.AddComponentParameter(138, "Field", "total_discount");
                        columns.AddComponentParameter(139, "HeaderText", "Discount");
                        columns.AddComponentParameter(140, "Width", "15");
                        columns.AddComponentParameter(141, "HeaderTextAlign", left);
                        columns.AddComponentParameter(142, "TextAlign", right);
                        columns.AddComponentParameter(143, "Format", "N3");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(145);
                        columns.AddComponentParameter(146, "Field", "total_net_total");
                        columns.AddComponentParameter(147, "HeaderText", "Net");
                        columns.AddComponentParameter(148, "Width", "15");
                        columns.AddComponentParameter(149, "HeaderTextAlign", left);
                        columns.AddComponentParameter(150, "TextAlign", right);
                        columns.AddComponentParameter(151, "Format", "N3");
                        columns.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                // The capture sits after the grid's parameters and before CloseComponent, because
                // reference captures must follow all attributes of the component they capture.
                content.AddComponentReferenceCapture(152, value =>
                    Grid = (SfGrid<BillingBotWasm.Shared.Entities.Halo.GetInvoiceWithItems.HaloLineInvoice>)value);
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            dialog.CloseComponent();

            // DialogEvents is a separate child of the dialog, and its Closed event is the only
            // path to DialogClose and so to the parent callback.
            dialog.OpenComponent<DialogEvents>(154);
            dialog.AddComponentParameter(155, "Closed",
                EventCallback.Factory.Create<CloseEventArgs>(this, args => DialogClose(args)));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SfToast>(157);
        builder.AddComponentParameter(158, "ID", "toast_type");
        // The timeout is in milliseconds: 15000 keeps each toast on screen for 15 seconds.
        builder.AddComponentParameter(159, "Timeout", 15000);
        builder.AddComponentParameter(160, "ChildContent", (RenderFragment)(toast =>
        {
            toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(161);
            toast.AddComponentParameter(162, "X", ToastPosition);
            toast.CloseComponent();
        }));
        // Assigns ToastObj each time the toast renders; until then ShowMessage has no toast to
        // call.
        builder.AddComponentReferenceCapture(163, value => ToastObj = (SfToast)value);
        builder.CloseComponent();
    }
}
