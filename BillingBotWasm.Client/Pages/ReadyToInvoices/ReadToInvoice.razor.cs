/*
 * Renders the Ready To Invoice page by emitting Blazor render-tree frames directly: a page title,
 * then either a loading spinner or the main workspace, then dialog components, a toast and overlay
 * spinners. The workspace has integration and year-month selectors, a dark header bar with view
 * checkboxes and an Actions split button, and two grids: a per-company grid of LineSumary rows and
 * a detail grid of ProcessedLine rows. Boolean fields on the component decide which pieces appear,
 * mainly loading, ReadToInvoiceVisible, BSummary, the grid visibility flags and the dialog flags,
 * so event handlers change state and the next render reflects it. The grids and the toast are
 * captured into fields during rendering so handlers can call into them afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using BillingBotWasm.Client.Pages.Companies;
using BillingBotWasm.Client.Pages.MapProducts;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.SplitButtons;
using Text = System.Text;
namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    [Route("/readytoinvoice")]
    [Microsoft.AspNetCore.Authorization.Authorize] 
    public partial class ReadToInvoice : ComponentBase
    {
        /// <summary>
        /// Blazor calls this on every render and diffs the frames it produces against the previous
        /// render. Every integer argument is a sequence number tied to its call site, and the
        /// renderer matches frames by these numbers. They must stay fixed per call site, including
        /// inside conditional branches and nested RenderFragment lambdas. If they shift, elements
        /// and components are rebuilt instead of updated, and a rebuilt grid starts over with a new
        /// instance. Each Open call needs its matching Close in nesting order, or the tree is
        /// malformed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageTitle takes its text as ChildContent, so the title is supplied through a
            // RenderFragment lambda with its own builder rather than as a plain string parameter.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "BillingBot :: Ready To Invoice");
            }));
            builder.CloseComponent();

            // While loading is true only the spinner renders and the whole workspace branch is
            // skipped. Any grids from an earlier render then leave the tree, and GridSumary and
            // GridLines are not captured again until the workspace comes back.
            if (loading)
            {
                builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>");
                // loadInvoiceLines only adds a waiting message under the spinner and has no effect
                // unless loading is also true. With loading true and loadInvoiceLines false, the
                // spinner shows alone.
                if (loadInvoiceLines)
                {
                    builder.AddMarkupContent(4, "<p>Loading charges from integration - this may take a minute..........................</p>");
                }
            }
            else if (ReadToInvoiceVisible)
            {
                // Reached only when loading is false and ReadToInvoiceVisible is true. If both are
                // false, the page keeps just the title, any open dialogs, the toast and the
                // spinners further down.
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "container-fluid");

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "row mb-2");
                // The first row holds Bootstrap columns col-4, col-2, col-1, a col-3 spacer and an
                // optional col-2. With ShowIntegrations true they add up to 4+2+1+3+2 = 12;
                // without the CSV selector the row uses 10 of 12.
                builder.AddMarkupContent(9, "<div class=\"col-4\"><h5>Ready to Invoice</h5></div>\r\n                ");

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col-2");
                // The integration selector lists IntegrationsTenant and shows whatever
                // valueIntegration holds at render time. Nothing here writes valueIntegration
                // back. The new value goes only to IntegrationChanged, so the displayed selection
                // follows whatever state that method leaves behind.
                builder.OpenComponent<SfDropDownList<string, IntegrationDto>>(12);
                builder.AddComponentParameter(13, "AllowFiltering", true);
                builder.AddComponentParameter(14, "DataSource", IntegrationsTenant);
                // Because the callback is created with this component as receiver, Blazor
                // re-renders the page once the Task from IntegrationChanged completes, with no
                // explicit StateHasChanged needed for this event.
                builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(value => IntegrationChanged(value))));
                builder.AddComponentParameter(16, "Value", valueIntegration);
                builder.AddComponentParameter(17, "Placeholder", "Select Integration");
                builder.AddComponentParameter(18, "Width", "30");
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(fieldsBuilder =>
                {
                    // The field mapping makes each item's Id the selected value and
                    // NameIntegration the visible text. The string passed to IntegrationChanged is
                    // therefore an Id, not a display name.
                    fieldsBuilder.OpenComponent<DropDownListFieldSettings>(20);
                    fieldsBuilder.AddComponentParameter(21, "Value", "Id");
                    fieldsBuilder.AddComponentParameter(22, "Text", "NameIntegration");
                    fieldsBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(23, "\r\n                ");

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "col-1");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "d-grid d-md-flex justify-content-md-end gap-2");
                // The year-month selector lists MonthsProcess and is disabled whenever
                // enabledYearMonthProcess is false, which blocks a month change while that flag is
                // off.
                builder.OpenComponent<SfDropDownList<string, string>>(28);
                builder.AddComponentParameter(29, "DataSource", MonthsProcess);
                builder.AddComponentParameter(30, "Placeholder", "Select Year-Month");
                builder.AddComponentParameter(31, "Enabled", enabledYearMonthProcess);
                builder.AddComponentParameter(32, "Value", MonthProcess);
                // Value, ValueChanged and ValueExpression together are what @bind-Value on this
                // component expands to. Together they keep MonthProcess and the dropdown in sync
                // in both directions.
                builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { MonthProcess = value; }));
                builder.AddComponentParameter(34, "ValueExpression", (Expression<Func<string>>)(() => MonthProcess));
                builder.AddAttribute(35, "ChildContent", (RenderFragment)(eventsBuilder =>
                {
                    eventsBuilder.OpenComponent<DropDownListEvents<string, string>>(36);
                    // OnMonthProcess is wrapped as a parameterless Func<Task>, so the
                    // ChangeEventArgs from ValueChange are discarded. The handler can only learn
                    // the chosen month through MonthProcess.
                    eventsBuilder.AddComponentParameter(37, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, new Func<Task>(OnMonthProcess)));
                    eventsBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(38, "\r\n                <div class=\"col-3\"></div>");

                // The CSV integration selector appears only when ShowIntegrations is true. It
                // mirrors the first selector: items come from IntegrationsCSVProcess with Id as
                // value and NameIntegration as text, the shown value is valueIntegrationCSV, and
                // changes go to IntegrationCSVChanged without updating the field here.
                if (ShowIntegrations)
                {
                    builder.OpenElement(39, "div");
                    builder.AddAttribute(40, "class", "col-2");
                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "class", "d-grid d-md-flex justify-content-md-end gap-2");
                    builder.OpenComponent<SfDropDownList<string, IntegrationCSVDto>>(43);
                    builder.AddComponentParameter(44, "AllowFiltering", true);
                    builder.AddComponentParameter(45, "DataSource", IntegrationsCSVProcess);
                    builder.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(value => IntegrationCSVChanged(value))));
                    builder.AddComponentParameter(47, "Value", valueIntegrationCSV);
                    builder.AddComponentParameter(48, "Placeholder", "Select Integration CSV");
                    builder.AddComponentParameter(49, "Width", "30");
                    builder.AddAttribute(50, "ChildContent", (RenderFragment)(fieldsBuilder =>
                    {
                        fieldsBuilder.OpenComponent<DropDownListFieldSettings>(51);
                        fieldsBuilder.AddComponentParameter(52, "Value", "Id");
                        fieldsBuilder.AddComponentParameter(53, "Text", "NameIntegration");
                        fieldsBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(54, "\r\n            ");

                // This is the dark card header above the grids. Its two inner column blocks take
                // their widths from classGridSummary and classGridLines, the same fields used for
                // the grid containers further down, so each group of controls sits over its own
                // grid.
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "card text-dark bg-light mb-0");
                builder.AddAttribute(57, "style", "border: 0px solid #212121");
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "card-header cardready");
                builder.AddAttribute(60, "style", "background-color: #212121; border: 1px none #212121; border-top-left-radius: 0px; border-top-right-radius: 0px; border-bottom-left-radius: 0px; border-bottom-right-radius: 0px");
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "row d-flex justify-content-left m-0 flex-row");

                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", classGridSummary);
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "row");
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "col-6 d-md-flex justify-content-md-left");
                // The Summary View checkbox is two-way bound to BSummary through Checked,
                // CheckedChanged and CheckedExpression. It also gets an onchange attribute that
                // runs OnSummary. BSummary selects the column sets of both grids below, so
                // toggling it reshapes both tables on the next render.
                builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(69);
                builder.AddComponentParameter(70, "Label", "Summary View");
                // OnSummary is wrapped as a parameterless Action. It runs synchronously without
                // the change args, and the EventCallback receiver still triggers a re-render after
                // it returns.
                builder.AddAttribute(71, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, new Action(OnSummary)));
                // The chbox class is what the style block at the end targets to turn checkbox
                // labels white against the dark header background.
                builder.AddComponentParameter(72, "CssClass", "chbox");
                builder.AddComponentParameter(73, "Checked", BSummary);
                builder.AddComponentParameter(74, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { BSummary = value; }));
                builder.AddComponentParameter(75, "CheckedExpression", (Expression<Func<bool>>)(() => BSummary));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(76, "\r\n                                ");
                builder.OpenElement(77, "div");
                builder.AddAttribute(78, "class", "col-6 d-md-flex justify-content-md-end");
                // The Excluded checkbox binds BExcluded the same way and runs OnExcluded
                // asynchronously on change. The re-render follows once its Task finishes.
                builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(79);
                builder.AddComponentParameter(80, "Label", "Excluded");
                builder.AddAttribute(81, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, new Func<Task>(OnExcluded)));
                builder.AddComponentParameter(82, "CssClass", "chbox");
                builder.AddComponentParameter(83, "Checked", BExcluded);
                builder.AddComponentParameter(84, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { BExcluded = value; }));
                builder.AddComponentParameter(85, "CheckedExpression", (Expression<Func<bool>>)(() => BExcluded));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(86, "\r\n                        ");

                builder.OpenElement(87, "div");
                builder.AddAttribute(88, "class", classGridLines);
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "row");
                builder.OpenElement(91, "div");
                builder.AddAttribute(92, "class", "col-6 d-grid d-md-flex gap-2");
                // The Show Unmatched Companies checkbox binds BNotMatch and runs OnNotMatch on
                // change. It sits in the header block sized by classGridLines, above the detail
                // grid.
                builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(93);
                builder.AddComponentParameter(94, "Label", "Show Unmatched Companies");
                builder.AddAttribute(95, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, new Func<Task>(OnNotMatch)));
                builder.AddComponentParameter(96, "Checked", BNotMatch);
                builder.AddComponentParameter(97, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { BNotMatch = value; }));
                builder.AddComponentParameter(98, "CheckedExpression", (Expression<Func<bool>>)(() => BNotMatch));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(99, "\r\n                                ");
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "col-6");
                builder.AddAttribute(102, "style", "text-align: right");
                // The Actions split button raises ItemSelected with MenuEventArgs for any menu
                // item. No item sets an Id, so the Text strings below are the only identifying
                // values this markup provides. Renaming an item's Text changes what ItemSelected
                // receives.
                builder.OpenComponent<SfSplitButton>(103);
                builder.AddComponentParameter(104, "CssClass", "e-btn-pelrora-light");
                builder.AddComponentParameter(105, "Content", "Actions");
                builder.AddComponentParameter(106, "IconCss", "e-icons e-changes-track");
                builder.AddComponentParameter(107, "style", "float: right");
                builder.AddAttribute(108, "ChildContent", (RenderFragment)(splitBuilder =>
                {
                    splitBuilder.OpenComponent<SplitButtonEvents>(109);
                    // The SplitButtonEvents child is how the Syncfusion split button receives
                    // event callbacks. ItemSelected is awaited as a Task-returning handler, and
                    // the page re-renders after it completes.
                    splitBuilder.AddComponentParameter(110, "ItemSelected", EventCallback.Factory.Create<Syncfusion.Blazor.SplitButtons.MenuEventArgs>(this, new Func<Syncfusion.Blazor.SplitButtons.MenuEventArgs, Task>(ItemSelected)));
                    splitBuilder.CloseComponent();
                    splitBuilder.AddMarkupContent(111, "\r\n                                        ");
                    splitBuilder.OpenComponent<DropDownMenuItems>(112);
                    splitBuilder.AddAttribute(113, "ChildContent", (RenderFragment)(itemsBuilder =>
                    {
                        // Menu items depend on exact, case-sensitive string comparisons against
                        // IntegrationsProcess. For example, "Pax8" with a capital letter matches
                        // neither branch, and a null value also matches neither, so only the three
                        // common items appear.
                        if (IntegrationsProcess == "pax8")
                        {
                            itemsBuilder.OpenComponent<DropDownMenuItem>(114);
                            itemsBuilder.AddComponentParameter(115, "Text", "Import Pax8 Charges");
                            itemsBuilder.AddComponentParameter(116, "IconCss", "e-icons e-download");
                            itemsBuilder.CloseComponent();
                        }
                        // The "twilio" value adds its own import entry but none of the cross-map
                        // entries.
                        if (IntegrationsProcess == "twilio")
                        {
                            itemsBuilder.OpenComponent<DropDownMenuItem>(117);
                            itemsBuilder.AddComponentParameter(118, "Text", "Import Twilio Charges");
                            itemsBuilder.AddComponentParameter(119, "IconCss", "e-icons e-download");
                            itemsBuilder.CloseComponent();
                        }
                        // The three items from here on appear for every value of
                        // IntegrationsProcess.
                        itemsBuilder.OpenComponent<DropDownMenuItem>(120);
                        itemsBuilder.AddComponentParameter(121, "Text", "Queue Charges for HaloPSA");
                        itemsBuilder.AddComponentParameter(122, "IconCss", "e-icons e-send");
                        itemsBuilder.CloseComponent();
                        itemsBuilder.AddMarkupContent(123, "\r\n                                            ");
                        itemsBuilder.OpenComponent<DropDownMenuItem>(124);
                        itemsBuilder.AddComponentParameter(125, "Text", "Show Queued Charges");
                        itemsBuilder.AddComponentParameter(126, "IconCss", "e-icons e-clock");
                        itemsBuilder.CloseComponent();
                        itemsBuilder.AddMarkupContent(127, "\r\n                                            ");
                        itemsBuilder.OpenComponent<DropDownMenuItem>(128);
                        itemsBuilder.AddComponentParameter(129, "Text", "Automap Invoices");
                        itemsBuilder.AddComponentParameter(130, "IconCss", "e-icons e-page-numbering");
                        itemsBuilder.CloseComponent();
                        // The two cross-map entries are added only for "pax8". The menu therefore
                        // has six items for "pax8", four for "twilio" and three for any other
                        // value.
                        if (IntegrationsProcess == "pax8")
                        {
                            itemsBuilder.OpenComponent<DropDownMenuItem>(131);
                            itemsBuilder.AddComponentParameter(132, "Text", "Cross-Map Company");
                            itemsBuilder.AddComponentParameter(133, "IconCss", "e-icons e-restart-at-1");
                            itemsBuilder.CloseComponent();
                            itemsBuilder.AddMarkupContent(134, "\r\n                                                ");
                            itemsBuilder.OpenComponent<DropDownMenuItem>(135);
                            itemsBuilder.AddComponentParameter(136, "Text", "Cross-Map Product");
                            itemsBuilder.AddComponentParameter(137, "IconCss", "e-icons e-restart-at-1");
                            itemsBuilder.CloseComponent();
                        }
                    }));
                    splitBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(138, "\r\n            ");

                // The second row holds the two grids, each inside a div whose column class matches
                // the header block above it.
                builder.OpenElement(139, "div");
                builder.AddAttribute(140, "class", "row");

                builder.OpenElement(141, "div");
                builder.AddAttribute(142, "class", classGridSummary);
                // GridLinesSummaryVisible only gates the grid component. The surrounding div still
                // renders with classGridSummary, so its column width stays reserved even when the
                // grid is hidden.
                if (GridLinesSummaryVisible)
                {
                    // The summary grid shows GridLineSumary in a fixed 480-pixel-high scroll area
                    // with sticky headers and paging off. Every row lives in one scrolling list,
                    // and export is disabled for this grid.
                    builder.OpenComponent<SfGrid<LineSumary>>(143);
                    builder.AddComponentParameter(144, "ID", "GridSummary");
                    builder.AddComponentParameter(145, "DataSource", GridLineSumary);
                    builder.AddComponentParameter(146, "Height", "480");
                    builder.AddComponentParameter(147, "Width", "100%");
                    // The d suffix makes this a double. Values passed through the builder are not
                    // converted when assigned to parameters, so an int here would not match the
                    // grid's double RowHeight parameter.
                    builder.AddComponentParameter(148, "RowHeight", 25d);
                    builder.AddComponentParameter(149, "AllowExcelExport", false);
                    builder.AddComponentParameter(150, "AllowFiltering", true);
                    builder.AddComponentParameter(151, "AllowPdfExport", false);
                    builder.AddComponentParameter(152, "AllowGrouping", false);
                    builder.AddComponentParameter(153, "AllowSorting", true);
                    builder.AddComponentParameter(154, "AllowResizing", true);
                    builder.AddComponentParameter(155, "AllowPaging", false);
                    builder.AddComponentParameter(156, "AllowSelection", true);
                    // The context menu and toolbar contents come from MenuItems and
                    // ToolbarGridSummary. Toolbar clicks are routed to the same ToolbarClick
                    // handler the detail grid uses.
                    builder.AddComponentParameter(157, "ContextMenuItems", MenuItems);
                    builder.AddComponentParameter(158, "ShowColumnChooser", true);
                    builder.AddComponentParameter(159, "EnableHover", true);
                    builder.AddComponentParameter(160, "Toolbar", ToolbarGridSummary);
                    builder.AddComponentParameter(161, "EnableStickyHeader", true);
                    builder.AddComponentParameter(162, "AllowMultiSorting", true);
                    builder.AddAttribute(163, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        // These handlers resolve to the LineSumary overloads through the explicit
                        // delegate types. The detail grid uses methods with the same names but
                        // ProcessedLine arguments, and there RowSelectHandler is the
                        // Task-returning overload. ToolbarClick takes the non-generic
                        // ClickEventArgs, so one method receives toolbar clicks from both grids.
                        gridBuilder.OpenComponent<GridEvents<LineSumary>>(164);
                        gridBuilder.AddComponentParameter(165, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<LineSumary>>(this, new Action<CommandClickEventArgs<LineSumary>>(OnCommandClicked)));
                        gridBuilder.AddComponentParameter(166, "RowSelecting", EventCallback.Factory.Create<RowSelectingEventArgs<LineSumary>>(this, new Action<RowSelectingEventArgs<LineSumary>>(RowSelectingHandler)));
                        gridBuilder.AddComponentParameter(167, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<LineSumary>>(this, new Action<RowSelectEventArgs<LineSumary>>(RowSelectHandler)));
                        gridBuilder.AddComponentParameter(168, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<LineSumary>>(this, new Action<RowDeselectEventArgs<LineSumary>>(RowDeselectHandler)));
                        gridBuilder.AddComponentParameter(169, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, new Action<Syncfusion.Blazor.Navigations.ClickEventArgs>(ToolbarClick)));
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(170, "\r\n                            ");
                        gridBuilder.OpenComponent<GridFilterSettings>(171);
                        // The filter bar in Immediate mode reapplies filtering 300 milliseconds
                        // after the last keystroke, rather than waiting for Enter.
                        gridBuilder.AddComponentParameter(172, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                        gridBuilder.AddComponentParameter(173, "Mode", FilterBarMode.Immediate);
                        gridBuilder.AddComponentParameter(174, "ImmediateModeDelay", 300);
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(175, "\r\n                            ");
                        // Normal edit mode edits rows inline. Columns that set AllowEditing to
                        // false, such as the selection column, stay read-only while the row is in
                        // edit mode.
                        gridBuilder.OpenComponent<GridEditSettings>(176);
                        gridBuilder.AddComponentParameter(177, "AllowAdding", true);
                        gridBuilder.AddComponentParameter(178, "AllowEditing", true);
                        gridBuilder.AddComponentParameter(179, "AllowDeleting", true);
                        gridBuilder.AddComponentParameter(180, "Mode", Syncfusion.Blazor.Grids.EditMode.Normal);
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(181, "\r\n                            ");
                        gridBuilder.OpenComponent<GridSelectionSettings>(182);
                        // Type takes the component's Multiple member as the selection type. The
                        // RowSelecting, RowSelected and RowDeselected handlers above may therefore
                        // see several rows selected at once.
                        gridBuilder.AddComponentParameter(183, "Type", Multiple);
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(184, "\r\n                            ");
                        gridBuilder.OpenComponent<GridColumns>(185);
                        gridBuilder.AddAttribute(186, "ChildContent", (RenderFragment)(columnsBuilder =>
                        {
                            // The Sel column is bound to the row's SelectedRecord field, uses
                            // SeleccionEditParams as its editor settings, and cannot be edited
                            // through the grid's edit form.
                            columnsBuilder.OpenComponent<GridColumn>(187);
                            // Field strings bind to LineSumary properties by name at runtime. A
                            // property rename that is not copied into these strings leaves the
                            // column empty without any compile error.
                            columnsBuilder.AddComponentParameter(188, "Field", "SelectedRecord");
                            columnsBuilder.AddComponentParameter(189, "HeaderText", "Sel");
                            columnsBuilder.AddComponentParameter(190, "Type", ColumnType.CheckBox);
                            columnsBuilder.AddComponentParameter(191, "Width", "8");
                            columnsBuilder.AddComponentParameter(192, "AllowEditing", false);
                            columnsBuilder.AddComponentParameter(193, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            columnsBuilder.AddComponentParameter(194, "EditorSettings", (IEditorSettings)SeleccionEditParams);
                            columnsBuilder.CloseComponent();
                            columnsBuilder.AddMarkupContent(195, "\r\n                                ");
                            columnsBuilder.OpenComponent<GridColumn>(196);
                            // SourceCompanyId is the grid's primary key. Selection, editing and
                            // deletion identify rows by it, so each row in GridLineSumary needs a
                            // distinct value. A width of "0" keeps the column as data while hiding
                            // it from view.
                            columnsBuilder.AddComponentParameter(197, "Field", "SourceCompanyId");
                            columnsBuilder.AddComponentParameter(198, "HeaderText", "Id");
                            columnsBuilder.AddComponentParameter(199, "IsPrimaryKey", true);
                            columnsBuilder.AddComponentParameter(200, "Width", "0");
                            columnsBuilder.CloseComponent();
                            columnsBuilder.AddMarkupContent(201, "\r\n                                ");
                            // CompanyId is carried as a second zero-width column, kept in the grid
                            // but not visible.
                            columnsBuilder.OpenComponent<GridColumn>(202);
                            columnsBuilder.AddComponentParameter(203, "Field", "CompanyId");
                            columnsBuilder.AddComponentParameter(204, "HeaderText", "Id");
                            columnsBuilder.AddComponentParameter(205, "Width", "0");
                            columnsBuilder.CloseComponent();
                            columnsBuilder.AddMarkupContent(206, "\r\n                                ");
                            columnsBuilder.OpenComponent<GridColumn>(207);
                            columnsBuilder.AddComponentParameter(208, "Field", "SourceCompanyName");
                            columnsBuilder.AddComponentParameter(209, "HeaderText", "Company Source");
                            // The Contains operator makes the filter bar match the typed text
                            // anywhere in SourceCompanyName, not only at its start.
                            columnsBuilder.AddComponentParameter(210, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                            columnsBuilder.AddComponentParameter(211, "Width", "40");
                            columnsBuilder.AddAttribute(212, "Template", (RenderFragment<object>)(context => templateBuilder =>
                            {
                                // The context arrives as object and is cast with as, so each read
                                // assumes the row really is a LineSumary. Any other object would
                                // give null here and fail on the property access.
                                string withoutHalo = (context as LineSumary).WithoutHalo;
                                bool excluded = (context as LineSumary).ExcludeFromInvoice;
                                string companyName = (context as LineSumary).SourceCompanyName;
                                // A WithoutHalo value of exactly "U" is checked before
                                // ExcludeFromInvoice. A row that is both "U" and excluded shows
                                // the red badge, and the blue excluded badge appears only when
                                // WithoutHalo is anything else.
                                if (withoutHalo == "U")
                                {
                                    templateBuilder.OpenElement(213, "span");
                                    templateBuilder.AddAttribute(214, "class", "tw-bg-red-100 tw-text-red-800 tw-text-xs tw-inline-flex tw-font-medium tw-me-2 tw-px-0.5 tw-py-0.5 tw-rounded tw-border tw-border-red-700 dark:tw-bg-gray-800 dark:tw-text-red-600");
                                    templateBuilder.AddMarkupContent(215, "<svg class=\"tw-w-[18px] tw-h-[18px] tw-text-red-600 tw-mr-0.5 dark:tw-text-red-600\" aria-hidden=\"true\" xmlns=\"http://www.w3.org/2000/svg\" fill=\"none\" viewBox=\"0 0 24 24\"><path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"m15 9-6 6m0-6 6 6m6-3a9 9 0 1 1-18 0 9 9 0 0 1 18 0Z\"></path></svg>\r\n                                                    ");
                                    templateBuilder.AddContent(216, companyName);
                                    templateBuilder.CloseElement();
                                }
                                else if (excluded)
                                {
                                    templateBuilder.OpenElement(217, "span");
                                    // The excluded badge uses blue fill and text classes but keeps
                                    // the same red border and cross icon as the unmatched badge.
                                    // Only the background and text colour tell the two states
                                    // apart.
                                    templateBuilder.AddAttribute(218, "class", "tw-bg-blue-100 tw-text-blue-800 tw-text-xs tw-inline-flex tw-font-medium tw-me-2 tw-px-0.5 tw-py-0.5 tw-rounded tw-border tw-border-red-700 dark:tw-bg-gray-800 dark:tw-text-red-600");
                                    templateBuilder.AddMarkupContent(219, "<svg class=\"tw-w-[18px] tw-h-[18px] tw-text-red-600 tw-mr-0.5 dark:tw-text-red-600\" aria-hidden=\"true\" xmlns=\"http://www.w3.org/2000/svg\" fill=\"none\" viewBox=\"0 0 24 24\"><path stroke=\"currentColor\" stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"m15 9-6 6m0-6 6 6m6-3a9 9 0 1 1-18 0 9 9 0 0 1 18 0Z\"></path></svg>\r\n                                                        ");
                                    templateBuilder.AddContent(220, companyName);
                                    templateBuilder.CloseElement();
                                }
                                else
                                {
                                    templateBuilder.OpenElement(221, "span");
                                    templateBuilder.AddContent(222, companyName);
                                    templateBuilder.CloseElement();
                                }
                            }));
                            columnsBuilder.CloseComponent();
                            // In summary mode the company grid shows just the selection, company
                            // name and line count columns. Outside summary mode it adds Halo
                            // company, invoice, count and an Actions column. The two CountCompany
                            // columns use different sequence numbers, so toggling BSummary
                            // rebuilds that column.
                            if (BSummary)
                            {
                                columnsBuilder.OpenComponent<GridColumn>(223);
                                columnsBuilder.AddComponentParameter(224, "Field", "CountCompany");
                                columnsBuilder.AddComponentParameter(225, "HeaderText", "# Lines");
                                columnsBuilder.AddComponentParameter(226, "Width", "15");
                                // center and right are component members used as the alignment
                                // value for headers and cells in several columns.
                                columnsBuilder.AddComponentParameter(227, "HeaderTextAlign", center);
                                columnsBuilder.AddComponentParameter(228, "TextAlign", center);
                                columnsBuilder.AddComponentParameter(229, "AllowFiltering", false);
                                columnsBuilder.AddAttribute(230, "Template", (RenderFragment<object>)(context => templateBuilder =>
                                {
                                    // CountCompany is shown inside a rounded pill span. Filtering
                                    // is turned off for this column, so the filter bar offers no
                                    // box above it.
                                    int countCompany = (context as LineSumary).CountCompany;
                                    templateBuilder.OpenElement(231, "span");
                                    templateBuilder.AddAttribute(232, "class", "tw-bg-blue-100 tw-text-blue-800 tw-text-xs tw-font-medium tw-me-2 tw-px-2.5 tw-py-0.5 tw-rounded-full dark:tw-bg-blue-600 dark:tw-text-blue-200");
                                    templateBuilder.AddContent(233, countCompany);
                                    templateBuilder.CloseElement();
                                }));
                                columnsBuilder.CloseComponent();
                            }
                            if (!BSummary)
                            {
                                columnsBuilder.OpenComponent<GridColumn>(234);
                                columnsBuilder.AddComponentParameter(235, "Field", "HaloCompanyName");
                                columnsBuilder.AddComponentParameter(236, "HeaderText", "Halo Company");
                                columnsBuilder.AddComponentParameter(237, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                                columnsBuilder.AddComponentParameter(238, "Width", "30");
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(239, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(240);
                                // InvoiceIdAssing must match the LineSumary property name
                                // character for character, since the grid binds the column by this
                                // string.
                                columnsBuilder.AddComponentParameter(241, "Field", "InvoiceIdAssing");
                                columnsBuilder.AddComponentParameter(242, "HeaderText", "Inv");
                                columnsBuilder.AddComponentParameter(243, "Width", "10");
                                columnsBuilder.AddComponentParameter(244, "HeaderTextAlign", center);
                                columnsBuilder.AddComponentParameter(245, "TextAlign", center);
                                columnsBuilder.AddComponentParameter(246, "AllowFiltering", false);
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(247, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(248);
                                columnsBuilder.AddComponentParameter(249, "Field", "CountCompany");
                                columnsBuilder.AddComponentParameter(250, "HeaderText", "# Lines");
                                columnsBuilder.AddComponentParameter(251, "Width", "15");
                                columnsBuilder.AddComponentParameter(252, "HeaderTextAlign", center);
                                columnsBuilder.AddComponentParameter(253, "TextAlign", center);
                                columnsBuilder.AddComponentParameter(254, "AllowFiltering", false);
                                columnsBuilder.AddAttribute(255, "Template", (RenderFragment<object>)(context => templateBuilder =>
                                {
                                    int countCompany = (context as LineSumary).CountCompany;
                                    templateBuilder.OpenElement(256, "span");
                                    templateBuilder.AddAttribute(257, "class", "tw-bg-blue-100 tw-text-blue-800 tw-text-xs tw-font-medium tw-me-2 tw-px-2.5 tw-py-0.5 tw-rounded-full dark:tw-bg-blue-600 dark:tw-text-blue-200");
                                    templateBuilder.AddContent(258, countCompany);
                                    templateBuilder.CloseElement();
                                }));
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(259, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(260);
                                columnsBuilder.AddComponentParameter(261, "HeaderText", "Actions");
                                columnsBuilder.AddComponentParameter(262, "TextAlign", center);
                                columnsBuilder.AddComponentParameter(263, "Width", "25");
                                // The Actions column holds four command buttons with no command
                                // type set. Title text and icon class are the only distinguishing
                                // values given, and any click on them reaches OnCommandClicked for
                                // LineSumary. These buttons exist only when BSummary is false.
                                columnsBuilder.AddAttribute(264, "ChildContent", (RenderFragment)(commandsBuilder =>
                                {
                                    commandsBuilder.OpenComponent<GridCommandColumns>(265);
                                    commandsBuilder.AddAttribute(266, "ChildContent", (RenderFragment)(commandBuilder =>
                                    {
                                        commandBuilder.OpenComponent<GridCommandColumn>(267);
                                        commandBuilder.AddComponentParameter(268, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(269, "Title", "Edit Company");
                                        commandBuilder.CloseComponent();
                                        commandBuilder.AddMarkupContent(270, "\r\n                                            ");
                                        commandBuilder.OpenComponent<GridCommandColumn>(271);
                                        commandBuilder.AddComponentParameter(272, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-page-numbering", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(273, "Title", "Assign Invoice");
                                        commandBuilder.CloseComponent();
                                        commandBuilder.AddMarkupContent(274, "\r\n                                            ");
                                        commandBuilder.OpenComponent<GridCommandColumn>(275);
                                        commandBuilder.AddComponentParameter(276, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-circle-add", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(277, "Title", "Map Halo Company");
                                        commandBuilder.CloseComponent();
                                        commandBuilder.AddMarkupContent(278, "\r\n                                            ");
                                        commandBuilder.OpenComponent<GridCommandColumn>(279);
                                        commandBuilder.AddComponentParameter(280, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-recurrence-edit", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(281, "Title", "Exclude-Include Company");
                                        commandBuilder.CloseComponent();
                                    }));
                                    commandsBuilder.CloseComponent();
                                }));
                                columnsBuilder.CloseComponent();
                            }
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    // The reference capture assigns the live grid instance to GridSumary after
                    // each render in which this grid is present. Code that calls grid methods can
                    // use it only after such a render has run.
                    builder.AddComponentReferenceCapture(282, value => GridSumary = (SfGrid<LineSumary>)value);
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.AddMarkupContent(283, "\r\n                ");

                builder.OpenElement(284, "div");
                builder.AddAttribute(285, "class", classGridLines);
                // The detail grid follows the same pattern: GridLinesVisible gates only the
                // component, while the classGridLines div always renders.
                if (GridLinesVisible)
                {
                    // The detail grid shows GridData with export, grouping and multi-sort enabled
                    // and hover highlighting off. With paging off, enableVirtualization decides
                    // whether only the visible rows are rendered or every row in GridData goes
                    // into the page.
                    builder.OpenComponent<SfGrid<ProcessedLine>>(286);
                    builder.AddComponentParameter(287, "ID", "GridProcessedLines");
                    builder.AddComponentParameter(288, "DataSource", GridData);
                    builder.AddComponentParameter(289, "Height", "480");
                    builder.AddComponentParameter(290, "Width", "100%");
                    builder.AddComponentParameter(291, "RowHeight", 25d);
                    builder.AddComponentParameter(292, "AllowExcelExport", true);
                    builder.AddComponentParameter(293, "AllowFiltering", true);
                    builder.AddComponentParameter(294, "AllowPdfExport", true);
                    builder.AddComponentParameter(295, "AllowGrouping", true);
                    builder.AddComponentParameter(296, "AllowSorting", true);
                    builder.AddComponentParameter(297, "AllowResizing", true);
                    builder.AddComponentParameter(298, "AllowPaging", false);
                    builder.AddComponentParameter(299, "AllowSelection", true);
                    builder.AddComponentParameter(300, "EnableVirtualization", enableVirtualization);
                    builder.AddComponentParameter(301, "ShowColumnChooser", true);
                    builder.AddComponentParameter(302, "EnableHover", false);
                    // The toolbar is a new list of built-in item names on every render. Clicks on
                    // these items also arrive at ToolbarClick, and the AllowExcelExport and
                    // AllowPdfExport flags above have to stay on for the export items to work.
                    builder.AddComponentParameter(303, "Toolbar", new List<string> { "ExcelExport", "PdfExport", "CsvExport", "ColumnChooser", "Search" });
                    builder.AddComponentParameter(304, "EnableStickyHeader", true);
                    builder.AddComponentParameter(305, "AllowMultiSorting", true);
                    builder.AddAttribute(306, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<GridEvents<ProcessedLine>>(307);
                        gridBuilder.AddComponentParameter(308, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<ProcessedLine>>(this, new Action<CommandClickEventArgs<ProcessedLine>>(OnCommandClicked)));
                        gridBuilder.AddComponentParameter(309, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<ProcessedLine>>(this, new Func<RowSelectEventArgs<ProcessedLine>, Task>(RowSelectHandler)));
                        gridBuilder.AddComponentParameter(310, "OnToolbarClick", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, new Action<Syncfusion.Blazor.Navigations.ClickEventArgs>(ToolbarClick)));
                        // QueryCellInfo fires for each cell as the grid renders it, which lets
                        // QueryCellInfoEvent change a cell's appearance. With virtualization on,
                        // only the rows actually rendered trigger it.
                        gridBuilder.AddComponentParameter(311, "QueryCellInfo", EventCallback.Factory.Create<QueryCellInfoEventArgs<ProcessedLine>>(this, new Action<QueryCellInfoEventArgs<ProcessedLine>>(QueryCellInfoEvent)));
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(312, "\r\n                            ");
                        gridBuilder.OpenComponent<GridFilterSettings>(313);
                        gridBuilder.AddComponentParameter(314, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                        gridBuilder.AddComponentParameter(315, "Mode", FilterBarMode.Immediate);
                        gridBuilder.AddComponentParameter(316, "ImmediateModeDelay", 300);
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(317, "\r\n                            ");
                        gridBuilder.OpenComponent<GridEditSettings>(318);
                        gridBuilder.AddComponentParameter(319, "AllowAdding", true);
                        gridBuilder.AddComponentParameter(320, "AllowEditing", true);
                        gridBuilder.AddComponentParameter(321, "AllowDeleting", true);
                        // Dialog edit mode opens edits in a popup form instead of inline, unlike
                        // the summary grid.
                        gridBuilder.AddComponentParameter(322, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(323, "\r\n                            ");
                        gridBuilder.OpenComponent<GridSelectionSettings>(324);
                        // With CheckboxOnly set, clicking a row does not select it; only the
                        // checkbox column does. PersistSelection keeps selected rows across
                        // filtering and sorting, and it relies on the primary key Id column to
                        // recognise rows. The mode comes from selectionRow.
                        gridBuilder.AddComponentParameter(325, "CheckboxOnly", true);
                        gridBuilder.AddComponentParameter(326, "Mode", selectionRow);
                        gridBuilder.AddComponentParameter(327, "Type", Multiple);
                        gridBuilder.AddComponentParameter(328, "PersistSelection", true);
                        gridBuilder.CloseComponent();
                        gridBuilder.AddMarkupContent(329, "\r\n                            ");
                        gridBuilder.OpenComponent<GridColumns>(330);
                        gridBuilder.AddAttribute(331, "ChildContent", (RenderFragment)(columnsBuilder =>
                        {
                            // Id is the primary key in both column sets and is hidden with zero
                            // width. Row identity for selection and persistence depends on Id
                            // being unique per ProcessedLine.
                            columnsBuilder.OpenComponent<GridColumn>(332);
                            columnsBuilder.AddComponentParameter(333, "Field", "Id");
                            columnsBuilder.AddComponentParameter(334, "HeaderText", "Id");
                            columnsBuilder.AddComponentParameter(335, "IsPrimaryKey", true);
                            columnsBuilder.AddComponentParameter(336, "Width", "0");
                            columnsBuilder.CloseComponent();
                            columnsBuilder.AddMarkupContent(337, "\r\n                                ");
                            // The Sel column has no Field, so it is bound to no data and exists
                            // only to hold the selection checkboxes.
                            columnsBuilder.OpenComponent<GridColumn>(338);
                            columnsBuilder.AddComponentParameter(339, "HeaderText", "Sel");
                            columnsBuilder.AddComponentParameter(340, "Type", ColumnType.CheckBox);
                            columnsBuilder.AddComponentParameter(341, "Width", "10");
                            columnsBuilder.AddComponentParameter(342, "AllowFiltering", false);
                            columnsBuilder.AddComponentParameter(343, "AllowEditing", false);
                            columnsBuilder.AddComponentParameter(344, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                            columnsBuilder.CloseComponent();
                            // In summary mode the detail grid gets the fuller column set: state,
                            // company, product with badges, quantity, cost, price, total, mapped,
                            // include and actions. Otherwise it gets a compact set of company,
                            // product, SKU and quantity. So turning Summary View on collapses the
                            // company grid while expanding this one.
                            if (BSummary)
                            {
                                columnsBuilder.OpenComponent<GridColumn>(345);
                                columnsBuilder.AddComponentParameter(346, "Field", "StateLine");
                                columnsBuilder.AddComponentParameter(347, "HeaderText", "State");
                                columnsBuilder.AddComponentParameter(348, "Width", "14");
                                // The StateLine column replaces the default filter bar input with
                                // the fragment from BuildStateFilterTemplate, which receives the
                                // filter context object unchanged.
                                columnsBuilder.AddAttribute(349, "FilterTemplate", (RenderFragment<object>)(context => BuildStateFilterTemplate(context)));
                                columnsBuilder.CloseComponent();
                                columnsBuilder.OpenComponent<GridColumn>(362);
                                columnsBuilder.AddComponentParameter(363, "Field", "SourceCompanyName");
                                columnsBuilder.AddComponentParameter(364, "HeaderText", "Company Source");
                                // As in the company grid, Contains lets the filter bar match any
                                // part of the company name.
                                columnsBuilder.AddComponentParameter(365, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                                columnsBuilder.AddComponentParameter(366, "Width", "25");
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(367, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(368);
                                columnsBuilder.AddComponentParameter(369, "Field", "SourceProductName");
                                columnsBuilder.AddComponentParameter(370, "HeaderText", "Product");
                                columnsBuilder.AddComponentParameter(371, "Width", "35");
                                columnsBuilder.AddAttribute(372, "Template", (RenderFragment<object>)(context => templateBuilder =>
                                {
                                    // The row is cast with as, so a non-ProcessedLine context
                                    // would leave line null and fail at the first property read.
                                    ProcessedLine line = context as ProcessedLine;
                                    templateBuilder.OpenElement(373, "div");
                                    templateBuilder.AddAttribute(374, "class", "d-flex align-items-center");
                                    // The null-or-empty check comes first, so Contains is never
                                    // called on a null DescriptionPax8.
                                    if (!string.IsNullOrEmpty(line.DescriptionPax8))
                                    {
                                        // Contains is an ordinal, case-sensitive match, and
                                        // "Partial" wins over "Arrears". A description like
                                        // "Partial month, Arrears" shows only the Partial badge,
                                        // and "partial" in lower case shows none. The badge
                                        // colours come from the .partial and .arrears rules in the
                                        // style block.
                                        if (line.DescriptionPax8.Contains("Partial"))
                                        {
                                            templateBuilder.AddMarkupContent(375, "<span class=\"partial tw-text-white tw-text-xs tw-font-medium tw-me-2 tw-px-2.5 tw-py-0.5 tw-rounded-full dark:partial dark:tw-text-white\">Partial</span>");
                                        }
                                        else if (line.DescriptionPax8.Contains("Arrears"))
                                        {
                                            templateBuilder.AddMarkupContent(376, "<span class=\"arrears tw-text-white tw-text-xs tw-font-medium tw-me-2 tw-px-2.5 tw-py-0.5 tw-rounded-full dark:arrears dark:tw-text-white\">Arrears</span>");
                                        }
                                    }
                                    templateBuilder.OpenElement(377, "span");
                                    templateBuilder.AddContent(378, line.SourceProductName);
                                    templateBuilder.CloseElement();
                                    templateBuilder.CloseElement();
                                }));
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(379, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(380);
                                // N2 shows two decimals for quantity, so 3 displays as 3.00. The
                                // cost, price and total columns use N3, so 12.5 displays as
                                // 12.500. The current culture decides the separators.
                                columnsBuilder.AddComponentParameter(381, "Field", "QtyOrder");
                                columnsBuilder.AddComponentParameter(382, "HeaderText", "Qty");
                                columnsBuilder.AddComponentParameter(383, "Width", "12");
                                columnsBuilder.AddComponentParameter(384, "HeaderTextAlign", right);
                                columnsBuilder.AddComponentParameter(385, "TextAlign", right);
                                columnsBuilder.AddComponentParameter(386, "Format", "N2");
                                columnsBuilder.AddComponentParameter(387, "AllowFiltering", false);
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(388, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(389);
                                columnsBuilder.AddComponentParameter(390, "Field", "UnitCost");
                                columnsBuilder.AddComponentParameter(391, "HeaderText", "Cost");
                                columnsBuilder.AddComponentParameter(392, "Width", "12");
                                columnsBuilder.AddComponentParameter(393, "HeaderTextAlign", right);
                                columnsBuilder.AddComponentParameter(394, "TextAlign", right);
                                columnsBuilder.AddComponentParameter(395, "Format", "N3");
                                columnsBuilder.AddComponentParameter(396, "AllowFiltering", false);
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(397, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(398);
                                columnsBuilder.AddComponentParameter(399, "Field", "UnitPrice");
                                columnsBuilder.AddComponentParameter(400, "HeaderText", "Price");
                                columnsBuilder.AddComponentParameter(401, "Width", "12");
                                columnsBuilder.AddComponentParameter(402, "HeaderTextAlign", right);
                                columnsBuilder.AddComponentParameter(403, "TextAlign", right);
                                columnsBuilder.AddComponentParameter(404, "Format", "N3");
                                columnsBuilder.AddComponentParameter(405, "AllowFiltering", false);
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(406, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(407);
                                // TotalPrice is displayed exactly as stored on the row. Nothing
                                // here recomputes it from quantity and unit price, so a stale
                                // total would show as is.
                                columnsBuilder.AddComponentParameter(408, "Field", "TotalPrice");
                                columnsBuilder.AddComponentParameter(409, "HeaderText", "Total");
                                columnsBuilder.AddComponentParameter(410, "Width", "15");
                                columnsBuilder.AddComponentParameter(411, "HeaderTextAlign", right);
                                columnsBuilder.AddComponentParameter(412, "TextAlign", right);
                                columnsBuilder.AddComponentParameter(413, "Format", "N3");
                                columnsBuilder.AddComponentParameter(414, "AllowFiltering", false);
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(415, "\r\n                                    ");
                                // The Mapped column has no Field. Its cell content comes entirely
                                // from BuildMappedTemplate, which receives the row context.
                                columnsBuilder.OpenComponent<GridColumn>(416);
                                columnsBuilder.AddComponentParameter(417, "HeaderText", "Mapped");
                                columnsBuilder.AddComponentParameter(418, "Width", "12");
                                columnsBuilder.AddComponentParameter(419, "HeaderTextAlign", center);
                                columnsBuilder.AddComponentParameter(420, "TextAlign", center);
                                columnsBuilder.AddAttribute(421, "Template", (RenderFragment<object>)(context => BuildMappedTemplate(context)));
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(424, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(425);
                                columnsBuilder.AddComponentParameter(426, "HeaderText", "Include");
                                columnsBuilder.AddComponentParameter(427, "Width", "12");
                                columnsBuilder.AddComponentParameter(428, "HeaderTextAlign", center);
                                columnsBuilder.AddComponentParameter(429, "TextAlign", center);
                                columnsBuilder.AddAttribute(430, "Template", (RenderFragment<object>)(context => templateBuilder =>
                                {
                                    // The Include column shows a green check when ExcludeLine is
                                    // false and a red circled mark when it is true. The column has
                                    // no Field, so this state is visible but not bound to
                                    // filtering or sorting.
                                    if (!(context as ProcessedLine).ExcludeLine)
                                    {
                                        templateBuilder.AddMarkupContent(431, "<div class=\"tw-flex tw-flex-col tw-items-center tw-h-full tw-w-full tw-py-2\"><svg xmlns=\"http://www.w3.org/2000/svg\" fill=\"green\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\"><path d=\"M9 16.17l-4.24-4.24-1.41 1.41 5.66 5.66 12-12-1.41-1.41z\"></path></svg></div>");
                                    }
                                    else
                                    {
                                        templateBuilder.AddMarkupContent(432, "<div class=\"tw-flex tw-flex-col tw-items-center tw-h-full tw-w-full tw-py-2\"><svg xmlns=\"http://www.w3.org/2000/svg\" fill=\"red\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\"><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm0-11c-.55 0-1 .45-1 1v5c0 .55.45 1 1 1s1-.45 1-1v-5c0-.55-.45-1-1-1z\"></path></svg></div>");
                                    }
                                }));
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(433, "\r\n                                    ");
                                // These three command buttons exist only in summary mode. In the
                                // compact column set the detail grid has no commands, so
                                // OnCommandClicked for ProcessedLine can fire only while BSummary
                                // is true.
                                columnsBuilder.OpenComponent<GridColumn>(434);
                                columnsBuilder.AddComponentParameter(435, "HeaderText", "Actions");
                                columnsBuilder.AddComponentParameter(436, "TextAlign", center);
                                columnsBuilder.AddComponentParameter(437, "Width", "22");
                                columnsBuilder.AddComponentParameter(438, "AllowFiltering", false);
                                columnsBuilder.AddAttribute(439, "ChildContent", (RenderFragment)(commandsBuilder =>
                                {
                                    commandsBuilder.OpenComponent<GridCommandColumns>(440);
                                    commandsBuilder.AddAttribute(441, "ChildContent", (RenderFragment)(commandBuilder =>
                                    {
                                        commandBuilder.OpenComponent<GridCommandColumn>(442);
                                        commandBuilder.AddComponentParameter(443, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(444, "Title", "Edit");
                                        commandBuilder.CloseComponent();
                                        commandBuilder.AddMarkupContent(445, "\r\n                                            ");
                                        commandBuilder.OpenComponent<GridCommandColumn>(446);
                                        commandBuilder.AddComponentParameter(447, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-circle-add", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(448, "Title", "Assign Halo Product");
                                        commandBuilder.CloseComponent();
                                        commandBuilder.AddMarkupContent(449, "\r\n                                            ");
                                        commandBuilder.OpenComponent<GridCommandColumn>(450);
                                        commandBuilder.AddComponentParameter(451, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-recurrence-edit", CssClass = "e-flat" });
                                        commandBuilder.AddComponentParameter(452, "Title", "Exclude/Include Line");
                                        commandBuilder.CloseComponent();
                                    }));
                                    commandsBuilder.CloseComponent();
                                }));
                                columnsBuilder.CloseComponent();
                            }
                            else
                            {
                                // The compact set repeats Id as a hidden primary-key column and
                                // adds plain columns without templates or formats. Here quantity
                                // is shown without a number format and right-aligned under a
                                // centred header.
                                columnsBuilder.OpenComponent<GridColumn>(453);
                                columnsBuilder.AddComponentParameter(454, "Field", "Id");
                                columnsBuilder.AddComponentParameter(455, "HeaderText", "Id");
                                columnsBuilder.AddComponentParameter(456, "IsPrimaryKey", true);
                                columnsBuilder.AddComponentParameter(457, "Width", "0");
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(458, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(459);
                                columnsBuilder.AddComponentParameter(460, "Field", "SourceCompanyName");
                                columnsBuilder.AddComponentParameter(461, "HeaderText", "Company Source");
                                columnsBuilder.AddComponentParameter(462, "Width", "30");
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(463, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(464);
                                columnsBuilder.AddComponentParameter(465, "Field", "SourceProductName");
                                columnsBuilder.AddComponentParameter(466, "HeaderText", "Product Source");
                                columnsBuilder.AddComponentParameter(467, "Width", "60");
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(468, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(469);
                                columnsBuilder.AddComponentParameter(470, "Field", "SourceSku");
                                columnsBuilder.AddComponentParameter(471, "HeaderText", "SKU");
                                columnsBuilder.AddComponentParameter(472, "Width", "25");
                                columnsBuilder.CloseComponent();
                                columnsBuilder.AddMarkupContent(473, "\r\n                                    ");
                                columnsBuilder.OpenComponent<GridColumn>(474);
                                columnsBuilder.AddComponentParameter(475, "Field", "QtyOrder");
                                columnsBuilder.AddComponentParameter(476, "HeaderText", "Qty");
                                columnsBuilder.AddComponentParameter(477, "Width", "20");
                                columnsBuilder.AddComponentParameter(478, "HeaderTextAlign", center);
                                columnsBuilder.AddComponentParameter(479, "TextAlign", right);
                                columnsBuilder.CloseComponent();
                            }
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    // GridLines receives the detail grid instance after each render in which
                    // GridLinesVisible is true, mirroring the GridSumary capture.
                    builder.AddComponentReferenceCapture(480, value => GridLines = (SfGrid<ProcessedLine>)value);
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The dialogs sit outside the loading and workspace branches, so they render even
            // while the spinner is showing. Each has its own flag, so several could be present at
            // once. Their close callbacks are plain delegates, not EventCallbacks, so calling one
            // does not by itself re-render this page the way the grid and checkbox events do.
            if (AsignCompanyHaloVisible)
            {
                // The company-mapping dialog receives HaloCompanies, the selected company, the
                // source company name and its type. Its close callback receives a
                // ResponseUpdateCompanyDto rather than a bool, which lets it hand back the outcome
                // of the mapping.
                builder.OpenComponent<AsignCompanyHalo>(481);
                builder.AddComponentParameter(482, "GridData", HaloCompanies);
                builder.AddComponentParameter(483, "Company", company);
                builder.AddComponentParameter(484, "SourceCompanyNameToBeAssigned", SourceCompanyNameToBeAssigned);
                builder.AddComponentParameter(485, "TypeSourceCompanyName", TypeSourceCompanyName);
                builder.AddComponentParameter(486, "CloseAsignCompanyHalo", new Func<ResponseUpdateCompanyDto, Task<bool>>(CloseAsignCompanyHalo));
                builder.AddComponentParameter(487, "AsignCompanyHaloVisible", AsignCompanyHaloVisible);
                builder.CloseComponent();
            }
            // The invoice-assignment dialog receives company and the HaloInvoices list, and it
            // reports back a bool through CloseAsignInvoiceHalo.
            if (AsignInvoiceHaloVisible)
            {
                builder.OpenComponent<AsignInvoiceHalo>(488);
                builder.AddComponentParameter(489, "Company", company);
                builder.AddComponentParameter(490, "GridData", HaloInvoices);
                builder.AddComponentParameter(491, "CloseAsignInvoiceHalo", new Func<bool, Task<bool>>(CloseAsignInvoiceHalo));
                builder.AddComponentParameter(492, "AsignInvoiceHaloVisible", AsignInvoiceHaloVisible);
                builder.CloseComponent();
            }
            // The recurring-invoice dialog needs only company and closes through
            // CloseAssignRecurringInvoice with a bool.
            if (AssignRecurringInvoiceVisible)
            {
                builder.OpenComponent<AssignRecurringInvoice>(493);
                builder.AddComponentParameter(494, "Company", company);
                builder.AddComponentParameter(495, "CloseAssignRecurringInvoice", new Func<bool, Task<bool>>(CloseAssignRecurringInvoice));
                builder.AddComponentParameter(496, "AssignRecurringInvoiceVisible", AssignRecurringInvoiceVisible);
                builder.CloseComponent();
            }
            // The company edit dialog shares the same company field as the other company dialogs,
            // so whichever row set company last determines what it edits.
            if (EditCompanyVisible)
            {
                builder.OpenComponent<EditCompany>(497);
                builder.AddComponentParameter(498, "Company", company);
                builder.AddComponentParameter(499, "CloseEditCompany", new Func<bool, Task<bool>>(CloseEditCompany));
                builder.AddComponentParameter(500, "EditCompanyVisible", EditCompanyVisible);
                builder.CloseComponent();
            }
            // DisplayInvoiceHalo receives haloProcessedLineResponse, tenantsPaddle, a close
            // callback and UpdateLinesInvoiceHalo. UpdateLinesInvoiceHalo is passed as a member
            // value rather than wrapped in a new delegate like the close callback.
            if (DisplayGridHaloVisible)
            {
                builder.OpenComponent<DisplayInvoiceHalo>(501);
                builder.AddComponentParameter(502, "haloProcessedLineResponse", haloProcessedLineResponse);
                builder.AddComponentParameter(503, "DisplayGridHaloVisible", DisplayGridHaloVisible);
                builder.AddComponentParameter(504, "TenantsPaddle", tenantsPaddle);
                builder.AddComponentParameter(505, "CloseDisplayInvoiceHalo", new Func<bool, Task<bool>>(CloseDisplayInvoiceHalo));
                builder.AddComponentParameter(506, "UpdateLinesInvoiceHalo", UpdateLinesInvoiceHalo);
                builder.CloseComponent();
            }
            // The line editor receives ProcessedLineDto together with three lookup lists:
            // HaloCompanies, HaloItems and HaloTaxCodes. The HaloCompanies and HaloItems lists are
            // also used by the company and product mapping dialogs.
            if (EditInvoiceLineVisible)
            {
                builder.OpenComponent<EditInvoiceLine>(507);
                builder.AddComponentParameter(508, "ProcessedLineDto", ProcessedLineDto);
                builder.AddComponentParameter(509, "HaloCompanies", HaloCompanies);
                builder.AddComponentParameter(510, "HaloItems", HaloItems);
                builder.AddComponentParameter(511, "HaloTaxCodes", HaloTaxCodes);
                builder.AddComponentParameter(512, "CloseEditInvoiceLine", new Func<bool, Task<bool>>(CloseEditInvoiceLine));
                builder.AddComponentParameter(513, "EditInvoiceLineVisible", EditInvoiceLineVisible);
                builder.CloseComponent();
            }
            // The product-mapping dialog receives the HaloItems list and mapProduct. It closes
            // with the chosen ProductsIntegration, or whatever that delegate passes, instead of a
            // bool.
            if (AsignProductHaloVisible)
            {
                builder.OpenComponent<AsignProductHalo>(514);
                builder.AddComponentParameter(515, "GridData", HaloItems);
                builder.AddComponentParameter(516, "MapProduct", mapProduct);
                builder.AddComponentParameter(517, "CloseAsignProductHalo", new Func<ProductsIntegration, Task<bool>>(CloseAsignProductHalo));
                builder.AddComponentParameter(518, "AsignProductHaloVisible", AsignProductHaloVisible);
                builder.CloseComponent();
            }
            // AssignmentCharges receives Companies, LinesAssignmentCharges and two process members
            // for company and product cross-mapping. Only these two members carry the cross-map
            // work that the menu's Cross-Map entries lead to.
            if (AssignmentChargesVisible)
            {
                builder.OpenComponent<AssignmentCharges>(519);
                builder.AddComponentParameter(520, "GridData", Companies);
                builder.AddComponentParameter(521, "LinesAssignmentCharges", LinesAssignmentCharges);
                builder.AddComponentParameter(522, "ProcessAssignmentChargesCompany", ProcessAssignmentChargesCompany);
                builder.AddComponentParameter(523, "ProcessAssignmentChargesProduct", ProcessAssignmentChargesProduct);
                builder.AddComponentParameter(524, "CloseAssignmentCharges", new Func<bool, Task<bool>>(CloseAssignmentCharges));
                builder.AddComponentParameter(525, "AssignmentChargesVisible", AssignmentChargesVisible);
                builder.CloseComponent();
            }

            // The toast is always in the tree, independent of every flag, so it exists whenever a
            // handler needs to show a message. Timeout is in milliseconds, so messages stay 15
            // seconds. The component type is fully qualified because a component member named
            // ToastPosition supplies the X value here.
            builder.OpenComponent<SfToast>(526);
            builder.AddComponentParameter(527, "ID", "toast_type");
            builder.AddComponentParameter(528, "Timeout", 15000);
            builder.AddAttribute(529, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(530);
                toastBuilder.AddComponentParameter(531, "X", ToastPosition);
                toastBuilder.CloseComponent();
            }));
            // ToastObj is assigned only after this component has rendered once. During
            // initialization, before the first render completes, the field is not yet set.
            builder.AddComponentReferenceCapture(532, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
            builder.AddMarkupContent(533, "\r\n\r\n");

            // The invoice-building spinner's container always renders and takes the 250-pixel
            // relative-positioned box set in the style block. BuildingInvoicesVisible shows or
            // hides the overlay, and VisibleChanged writes the spinner's own changes back to the
            // field.
            builder.OpenElement(534, "div");
            builder.AddAttribute(535, "id", "spinnercontainer");
            builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(536);
            builder.AddComponentParameter(537, "CssClass", "e-spin-overlay");
            builder.AddComponentParameter(538, "Label", "Building invoices...");
            builder.AddComponentParameter(539, "Size", "50");
            builder.AddComponentParameter(540, "Type", Syncfusion.Blazor.Spinner.SpinnerType.Bootstrap5);
            builder.AddComponentParameter(541, "Visible", BuildingInvoicesVisible);
            builder.AddComponentParameter(542, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { BuildingInvoicesVisible = value; }));
            builder.CloseComponent();
            builder.CloseElement();

            // Unlike the building spinner, this container exists only while LoadTablesHaloVisible
            // is true. Visible gets the same flag, so the spinner is always shown when present,
            // and clearing the flag removes the whole block.
            if (LoadTablesHaloVisible)
            {
                builder.OpenElement(543, "div");
                builder.AddAttribute(544, "id", "spinnertableshalo");
                builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(545);
                builder.AddComponentParameter(546, "CssClass", "e-spin-overlay");
                builder.AddComponentParameter(547, "Label", "Loading Tables Halo...");
                builder.AddComponentParameter(548, "Size", "50");
                builder.AddComponentParameter(549, "Type", Syncfusion.Blazor.Spinner.SpinnerType.Bootstrap5);
                builder.AddComponentParameter(550, "Visible", LoadTablesHaloVisible);
                builder.AddComponentParameter(551, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { LoadTablesHaloVisible = value; }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The stylesheet link and the inline style block are emitted as raw markup on every
            // render, so these rules apply only while this page is displayed.
            builder.AddMarkupContent(552, "<link rel=\"stylesheet\" href=\"css/DesignGrid.css\">\r\n");
            // These rules style this page's own markup: white checkbox labels inside chbox,
            // compact header padding, the spinner containers and their dim overlay, the
            // e-attr-assignmentcharge background, and the purple and magenta fills for the Partial
            // and Arrears badges used in the product column.
            builder.AddMarkupContent(553, "<style>\r\n    .chbox .e-label {\r\n        color: white !important;\r\n    }\r\n\r\n    .card-header.cardready {\r\n        padding: 3px 8px;\r\n        border: 1px solid #212121;\r\n    }\r\n\r\n    .input-container {\r\n        display: flex;\r\n        align-items: center;\r\n    }\r\n\r\n        .input-container label {\r\n            margin-right: 10px;\r\n        }\r\n\r\n    #spinnercontainer {\r\n        position: relative; /* This stays the same */\r\n        height: 250px; /* Adjust based on your needs */\r\n    }\r\n\r\n    #spinnertableshalo {\r\n        position: center; /* This stays the same */\r\n        height: 250px; /* Adjust based on your needs */\r\n    }\r\n\r\n    .e-spin-overlay {\r\n        background-color: rgba(0, 0, 0, 0.5); /* Adjust color and opacity as needed */\r\n    }\r\n\r\n    .e-attr-assignmentcharge {\r\n        background-color: #98a7ee;\r\n    }\r\n\r\n    .partial {\r\n        background-color: #6300DB;\r\n    }\r\n\r\n    .arrears {\r\n        background-color: #DB00B1;\r\n    }\r\n</style>");
        }
    }
}
