/*
 * Shows a modal dialog that lists the Pax8 lines placed on a Halo invoice in a read-only grid with
 * paging, sorting, filtering, search and export. The parent supplies the rows through
 * ListProcessedLinesHalo and controls visibility through ShowPax8InvoiceHaloVisible.
 * BuildRenderTree builds the render tree by hand and also captures references to the grid and to a
 * toast. Toolbar clicks go to ToolbarClickHandler, which needs the captured grid. Closing the
 * dialog runs DialogClose, which hides it and tells the parent through CloseShowPax8InvoiceHalo.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    public class ShowPax8InvoiceHalo : ComponentBase
    {
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree once the grid has rendered.
        /// ToolbarClickHandler dereferences it, and that handler can only run after this render,
        /// because the toolbar lives inside the grid.
        /// </summary>
        private SfGrid<ProcessedLine> Grid = null!;
        /// <summary>
        /// Never assigned, so it keeps the default value of TextAlign. The numeric columns pass it
        /// as their header alignment.
        /// </summary>
        private TextAlign left;
        /// <summary>
        /// Set by the reference capture on the toast in BuildRenderTree, so ShowMessage only works
        /// after the first render.
        /// </summary>
        private SfToast ToastObj = null!;

        [Inject] private IShowMessages showMessage { get; set; } = null!;
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; } = null!;
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;

        /// <summary>
        /// Passed straight to the grid's DataSource, so the grid shows exactly this list. A null
        /// value is handed on unchanged.
        /// </summary>
        [Parameter] public List<ProcessedLine>? ListProcessedLinesHalo { get; set; }
        [Parameter] public EventCallback CloseShowPax8InvoiceHalo { get; set; }
        /// <summary>
        /// Bound in both directions. The dialog reads it as Visible, while its VisibleChanged
        /// callback and DialogClose write it back.
        /// </summary>
        [Parameter] public bool ShowPax8InvoiceHaloVisible { get; set; }
        private bool loading { get; set; }

        TextAlign center = TextAlign.Center;
        TextAlign right = TextAlign.Right;

        public ToastModel toastModel = new ToastModel();
        /// <summary>
        /// Passed as the toast's X position on every render.
        /// </summary>
        private string ToastPosition = "Right";

        /// <summary>
        /// The sequence numbers are fixed literals so the renderer can match frames between
        /// renders. Each number must stay tied to its own source position when nodes are added or
        /// moved.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "1200px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "ShowCloseIcon", true);
            builder.AddComponentParameter(4, "CssClass", "Dialogclass");
            builder.AddComponentParameter(5, "Visible", ShowPax8InvoiceHaloVisible);
            // Writes the dialog's own visibility changes, such as a click on the close icon, back
            // into the parameter. Without this, a later render would still pass true and show the
            // dialog again.
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPax8InvoiceHaloVisible = value));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(8);
                dialog.AddAttribute(9, "Header", (RenderFragment)(header =>
                {
                    header.AddMarkupContent(10, "<h6>Items Pax8 in Halo Invoice</h6>");
                }));
                dialog.AddAttribute(11, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(12, "div");
                    content.AddAttribute(13, "class", "card");
                    content.AddAttribute(14, "style", "background-color: #212121");
                    content.AddMarkupContent(15, "<div class=\"card-header\"><div class=\"row\" style=\"margin-bottom: 3px\"><div class=\"col-12\"></div></div></div>");
                    content.OpenElement(16, "div");
                    content.AddAttribute(17, "class", "row mb-2");
                    content.OpenElement(18, "div");
                    content.AddAttribute(19, "class", "col align-self-center d-flex");

                    content.OpenComponent<SfGrid<ProcessedLine>>(20);
                    content.AddComponentParameter(21, "ID", "Grid");
                    content.AddComponentParameter(22, "DataSource", ListProcessedLinesHalo);
                    content.AddComponentParameter(23, "Height", "480");
                    content.AddComponentParameter(24, "Width", "100%");
                    content.AddComponentParameter(25, "RowHeight", 25d);
                    content.AddComponentParameter(26, "EnableHover", false);
                    content.AddComponentParameter(27, "AllowPaging", true);
                    content.AddComponentParameter(28, "AllowSorting", true);
                    content.AddComponentParameter(29, "AllowFiltering", true);
                    content.AddComponentParameter(30, "AllowGrouping", false);
                    content.AddComponentParameter(31, "AllowResizing", true);
                    content.AddComponentParameter(32, "AllowExcelExport", true);
                    content.AddComponentParameter(33, "AllowPdfExport", true);
                    // These names pick the grid's built-in toolbar items. ToolbarClickHandler
                    // matches them by their displayed text, which differs, so "PdfExport" arrives
                    // as "PDF Export".
                    content.AddComponentParameter(34, "Toolbar", new List<string>() { "ExcelExport", "PdfExport", "CsvExport", "Search" });
                    content.AddComponentParameter(35, "AllowSelection", true);
                    content.AddComponentParameter(36, "AllowTextWrap", true);
                    content.AddAttribute(37, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<GridFilterSettings>(38);
                        // Adds a filter bar row under the headers, where the user types a filter
                        // for each column.
                        grid.AddComponentParameter(39, "Type", FilterType.FilterBar);
                        grid.CloseComponent();

                        grid.OpenComponent<GridEvents<ProcessedLine>>(124);
                        // The EventCallback is created with this component as receiver, so the
                        // component re-renders after ToolbarClickHandler finishes.
                        grid.AddComponentParameter(125, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClickHandler));
                        grid.CloseComponent();

                        grid.OpenComponent<GridEditSettings>(40);
                        // Adding, editing and deleting are all switched off, which keeps the grid
                        // read-only.
                        grid.AddComponentParameter(41, "AllowAdding", false);
                        grid.AddComponentParameter(42, "AllowEditing", false);
                        grid.AddComponentParameter(43, "AllowDeleting", false);
                        grid.AddComponentParameter(44, "Mode", EditMode.Dialog);
                        grid.CloseComponent();

                        grid.OpenComponent<GridPageSettings>(45);
                        // Shows fifty rows per page and ten page numbers in the pager. PageSizes
                        // set to true adds the page-size picker; the cast to object matches the
                        // parameter's object type.
                        grid.AddComponentParameter(46, "PageSize", 50);
                        grid.AddComponentParameter(47, "PageCount", 10);
                        grid.AddComponentParameter(48, "PageSizes", (object)true);
                        grid.CloseComponent();

                        grid.OpenComponent<GridColumns>(49);
                        grid.AddAttribute(50, "ChildContent", (RenderFragment)(columns =>
                        {
                            columns.OpenComponent<GridColumn>(51);
                            columns.AddComponentParameter(52, "Field", "Id");
                            columns.AddComponentParameter(53, "HeaderText", "Id");
                            // The grid uses Id as the primary key to identify rows. A width of 0
                            // keeps it from taking visible space.
                            columns.AddComponentParameter(54, "IsPrimaryKey", true);
                            columns.AddComponentParameter(55, "Width", "0");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(56);
                            columns.AddComponentParameter(57, "Field", "StateLine");
                            columns.AddComponentParameter(58, "HeaderText", "State");
                            columns.AddComponentParameter(59, "Width", "14");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(60);
                            columns.AddComponentParameter(61, "Field", "ResultLine");
                            columns.AddComponentParameter(62, "HeaderText", "Result");
                            columns.AddComponentParameter(63, "Width", "14");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(64);
                            columns.AddComponentParameter(65, "Field", "SourceCompanyName");
                            columns.AddComponentParameter(66, "HeaderText", "Pax8 Company");
                            columns.AddComponentParameter(67, "Width", "30");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(68);
                            columns.AddComponentParameter(69, "Field", "SourceProductName");
                            columns.AddComponentParameter(70, "HeaderText", "Pax8 Product");
                            columns.AddComponentParameter(71, "Width", "40");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(72);
                            columns.AddComponentParameter(73, "Field", "NameHalo");
                            columns.AddComponentParameter(74, "HeaderText", "Halo Item");
                            columns.AddComponentParameter(75, "Width", "40");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(76);
                            columns.AddComponentParameter(77, "Field", "SkuHalo");
                            columns.AddComponentParameter(78, "HeaderText", "Halo SKU");
                            columns.AddComponentParameter(79, "Width", "25");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(80);
                            columns.AddComponentParameter(81, "Field", "QtyOrder");
                            columns.AddComponentParameter(82, "HeaderText", "Qty");
                            columns.AddComponentParameter(83, "Width", "12");
                            columns.AddComponentParameter(84, "HeaderTextAlign", left);
                            columns.AddComponentParameter(85, "TextAlign", right);
                            // N3 shows three decimals with group separators; for example, a
                            // quantity of 1234.5 appears as 1,234.500 under an en-US culture. The
                            // cost, price and total columns below use the same format.
                            columns.AddComponentParameter(86, "Format", "N3");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(87);
                            columns.AddComponentParameter(88, "Field", "UnitCost");
                            columns.AddComponentParameter(89, "HeaderText", "Cost");
                            columns.AddComponentParameter(90, "Width", "12");
                            columns.AddComponentParameter(91, "HeaderTextAlign", left);
                            columns.AddComponentParameter(92, "TextAlign", right);
                            columns.AddComponentParameter(93, "Format", "N3");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(94);
                            columns.AddComponentParameter(95, "Field", "UnitPrice");
                            columns.AddComponentParameter(96, "HeaderText", "Price");
                            columns.AddComponentParameter(97, "Width", "12");
                            columns.AddComponentParameter(98, "HeaderTextAlign", left);
                            columns.AddComponentParameter(99, "TextAlign", right);
                            columns.AddComponentParameter(100, "Format", "N3");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(101);
                            columns.AddComponentParameter(102, "Field", "TotalPrice");
                            columns.AddComponentParameter(103, "HeaderText", "Total");
                            columns.AddComponentParameter(104, "Width", "15");
                            columns.AddComponentParameter(105, "HeaderTextAlign", left);
                            columns.AddComponentParameter(106, "TextAlign", right);
                            columns.AddComponentParameter(107, "Format", "N3");
                            columns.CloseComponent();

                            columns.OpenComponent<GridColumn>(108);
                            columns.AddComponentParameter(109, "Field", "ExcludeLine");
                            columns.AddComponentParameter(110, "HeaderText", "Exclude");
                            columns.AddComponentParameter(111, "Width", "15");
                            // The Exclude column is centred in both header and cells, unlike the
                            // right-aligned numeric columns.
                            columns.AddComponentParameter(112, "HeaderTextAlign", center);
                            columns.AddComponentParameter(113, "TextAlign", center);
                            columns.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    // Runs after the grid component is created and stores the instance in Grid,
                    // which the export calls rely on.
                    content.AddComponentReferenceCapture(114, reference => Grid = (SfGrid<ProcessedLine>)reference);
                    content.CloseComponent();

                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(115);
                // Routes the dialog's Closed event to DialogClose, so the parent hears about the
                // close.
                dialog.AddComponentParameter(116, "Closed", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.CloseEventArgs>(this, DialogClose));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfToast>(117);
            builder.AddComponentParameter(118, "ID", "toast_type");
            // The timeout is 15000 ms, so a toast stays up for 15 seconds.
            builder.AddComponentParameter(119, "Timeout", 15000);
            builder.AddAttribute(120, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(121);
                toast.AddComponentParameter(122, "X", ToastPosition);
                toast.CloseComponent();
            }));
            // Stores the toast instance in ToastObj for ShowMessage.
            builder.AddComponentReferenceCapture(123, reference => ToastObj = (SfToast)reference);
            builder.CloseComponent();
        }

        public async Task RowSelectHandler(RowSelectEventArgs<HaloInvoice> args)
        {

        }

        private async Task ToolbarClickHandler(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Matches on the clicked item's display text. Search and any other item fall through
            // with no action here.
            switch (args.Item.Text)
            {
                case "PDF Export":
                    // Each branch awaits the grid's own export of its data before the handler
                    // returns.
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

        private async Task DialogClose(object args)
        {
            // Cleared before notifying the parent, so this component already holds the closed
            // state if it re-renders before the parent updates the parameter.
            ShowPax8InvoiceHaloVisible = false;
            await CloseShowPax8InvoiceHalo.InvokeAsync();
        }

        private async Task ShowMessage(ToastModel _toastModel)
        {
            // Throws a NullReferenceException if called before the toast reference has been
            // captured.
            await this.ToastObj.ShowAsync(_toastModel);
        }
    }
}
