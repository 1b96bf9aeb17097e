/*
 * A Blazor page, built in code through BuildRenderTree, that lists a tenant's CSV integrations. It
 * lets the user define a new integration or pick an existing one, load a CSV file through the
 * LoadCSV child component, and send the file's cells as processed charge lines for a chosen
 * year-month. OnInitializedAsync runs its steps in order: it marks userData for the CSV
 * integration, fetches the parent integration and stores its Id in userData, fills the 24-entry
 * month list, and then fetches the integrations grid. The layout is driven by private bool flags
 * that each handler flips together, and the Button* flags are inverted, so a toolbar button shows
 * only while its flag is false. integrationCSV, the FieldTitles, FieldName, GridField and
 * FieldsCsv lists, and userData are shared between this page, its child components and the service
 * calls. Each method that sends a DataProcessingBillingBot request catches exceptions, writes a
 * LogError through the same service and shows a message.
 */
using AutoMapper;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Models;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;


namespace BillingBotWasm.Client.Pages.ImportsCSV;

/// <summary>
/// Roles lists Employee and Tenant separated by a comma, so a user in either role may open the page
/// at /IntegrationsCSV.
/// </summary>
[Authorize(Roles = "Employee, Tenant")]
[Route("/IntegrationsCSV")]
public class IntegrationsCSV : ComponentBase
{
    /// <summary>
    /// Shared per-user state. This page writes CodeIntegration, IntegrationId and ProcessPeriod
    /// into it and passes the whole object to the service calls, so those writes must happen before
    /// the calls that depend on them.
    /// </summary>
    [CascadingParameter] protected UserData userData { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Inject] NavigationManager navigationManager { get; set; }
    [Inject] IMapper mapper { get; set; }
    [Inject] IShowMessages showMessage { get; set; }

    /// <summary>
    /// All server requests on this page, including error logging, go through this service, and each
    /// reply is checked through IsError with Message and Entry.
    /// </summary>
    [Inject] DataProcessingBillingBot dataProcessingBillingBot { get; set; }

    [Inject] DataProcessingTwilio dataProcessingTwilio { get; set; }
    [Inject] DataProcessingHalo dataProcessingHalo { get; set; }
    [Inject] DataProcessingPax8 dataProcessingPax8 { get; set; }

    /// <summary>
    /// False while the LoadCSV dialog is open. BuildRenderTree then skips the whole main layout and
    /// renders only the dialog and the overlay spinner.
    /// </summary>
    private bool IntegrationsCsvVisible { get; set; } = true;

    /// <summary>
    /// True for the whole of OnInitializedAsync. During that time BuildRenderTree shows only the
    /// title and a spinner in place of the page.
    /// </summary>
    private bool loading { get; set; }

    /// <summary>
    /// The integration currently being created, edited or loaded. Its mapping properties
    /// (SourceCompanyId, Quantity, Total and the others) hold CSV column names that OnSaveCharges
    /// matches against each cell's NameField. The same object is handed to DataIntegrationCSV and
    /// LoadCSV.
    /// </summary>
    private IntegrationCSV integrationCSV { get; set; } = new();

    /// <summary>
    /// Parent integration fetched by code in LoadIntegration. Its Id goes into userData and into
    /// every ProcessedLine built by OnSaveCharges.
    /// </summary>
    private IntegrationDto integration { get; set; } = new();

    public ToastModel toastModel = new ToastModel();

    /// <summary>
    /// Captured by RenderIntegrationsGrid through AddComponentReferenceCapture; GridCsv below is
    /// captured the same way by RenderFileGrid.
    /// </summary>
    private SfGrid<IntegrationCSV>? Grid;

    private SfGrid<ExpandoObject>? GridCsv;

    TextAlign center = TextAlign.Center;
    TextAlign right = TextAlign.Right;
    TextAlign left = TextAlign.Left;

    /// <summary>
    /// Passed to DataIntegrationCSV. OnNewIntegration opens the start fields, CloseLoadFileCsv
    /// opens the end fields for a new integration, and each reset handler sets both back to true.
    /// </summary>
    private bool ReadOnlyFieldStart { get; set; } = true;
    private bool ReadOnlyFieldEnd { get; set; } = true;

    /// <summary>
    /// The Button* flags are inverted: BuildRenderTree renders the matching toolbar button only
    /// while the flag is false, so true means hidden.
    /// </summary>
    private bool ButtonCancelIntegration { get; set; } = true;

    private bool ButtonSavecharges { get; set; } = true;
    /// <summary>
    /// Together with DataIntegrationsCol1Visible, DataIntegrationsCol2Visible and UploadedFile,
    /// this flag picks the layout. Normally the integrations grid sits in the left column and the
    /// data form in the right. After a file load, the form moves left and the file grid appears on
    /// the right.
    /// </summary>
    private bool GridIntegrationsVisible { get; set; } = true;

    private bool LoadFileCsvVisible { get; set; }
    private bool DataIntegrationsCol2Visible { get; set; } = true;

    /// <summary>
    /// Bootstrap column classes for the two halves of the row, 5 and 7 of the 12 grid columns.
    /// </summary>
    private string Columna1 { get; set; } = "col-5";

    private string Columna2 { get; set; } = "col-7";

    /// <summary>
    /// Set only by OnNewIntegration and cleared by the reset handlers. CloseLoadFileCsv reads it to
    /// tell a new-integration file load from a charges load.
    /// </summary>
    private bool NewIntegration = false;

    /// <summary>
    /// Rows for the integrations grid, replaced wholesale by LoadIntegrationsCSV. It stays null if
    /// that request fails on the first load.
    /// </summary>
    private List<IntegrationCSV> GridData { get; set; }

    /// <summary>
    /// FieldTitles and FieldName are parallel lists. RenderFileGrid uses FieldName[a] as a column's
    /// field and FieldTitles[a].Title as its header, so FieldName needs at least as many entries as
    /// FieldTitles.
    /// </summary>
    public List<FieldTitle> FieldTitles { get; set; }
    public List<string> FieldName { get; set; }
    public List<ExpandoObject> GridField { get; set; }

    /// <summary>
    /// Flat list of cells in row order; OnSaveCharges cuts it into rows of FieldTitles.Count cells
    /// each.
    /// </summary>
    private List<FieldCsv> FieldsCsv { get; set; }
    /// <summary>
    /// True after a file load closes with update, which makes BuildRenderTree render the file grid
    /// in the right column.
    /// </summary>
    private bool UploadedFile { get; set; }

    private bool ButtonNewIntegration { get; set; }

    private bool DataIntegrationsCol1Visible { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per call site so the diffing keeps components stable. Helpers
    /// open regions, which give their content a separate numbering, so RenderDataIntegration can be
    /// called under 130 and 141 without clashes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "BillingBot :: Integrations CSV")));
        builder.CloseComponent();

        // While loading, the spinner markup stands in for the layout. The LoadCSV dialog and the
        // SfSpinner further down still render by their own flags.
        if (loading)
        {
            builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>");
        }
        else if (IntegrationsCsvVisible)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-fluid");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row mb-1");
            builder.AddAttribute(8, "style", "margin-left: 25px;");
            builder.AddMarkupContent(9, "<div class=\"col-2\"><h5>Integrations CSV</h5></div>");
            if (!ButtonNewIntegration)
            {
                // A button is drawn only when its flag is false, and that same flag goes in as
                // Disabled, so a drawn button is always enabled.
                RenderToolbarButton(builder, 10, EventCallback.Factory.Create<MouseEventArgs>(this, OnNewIntegration), ButtonNewIntegration, "New Integration");
            }
            if (!ButtonCancelIntegration)
            {
                RenderToolbarButton(builder, 20, EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelIntegration), ButtonCancelIntegration, "Cancel Integration");
            }
            if (!ButtonSavecharges)
            {
                RenderToolbarButton(builder, 30, EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveCharges), ButtonSavecharges, "Save charges");
            }
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "col-1");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "d-grid gap-2 d-md-flex justify-content-md-end");
            // Year-month picker bound two ways to MonthProcess. The nested DropDownListEvents
            // raises OnMonthProcess on change, so userData.ProcessPeriod follows the pick.
            builder.OpenComponent<SfDropDownList<string, string>>(44);
            builder.AddAttribute(45, "DataSource", (IEnumerable<string>)MonthsProcess);
            builder.AddAttribute(46, "Placeholder", "Select Year-Month");
            builder.AddAttribute(47, "Enabled", enabledYearMonthProcess);
            builder.AddAttribute(48, "Value", MonthProcess);
            builder.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MonthProcess = value));
            builder.AddAttribute(50, "ValueExpression", (Expression<Func<string>>)(() => MonthProcess));
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(dropDown =>
            {
                dropDown.OpenComponent<DropDownListEvents<string, string>>(52);
                dropDown.AddAttribute(53, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, OnMonthProcess));
                dropDown.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "row");

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", Columna1);
            if (GridIntegrationsVisible)
            {
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "container mt-3");
                builder.AddAttribute(61, "style", "width: 100%; border: 0px hidden #212121");
                RenderIntegrationsGrid(builder, 62);
                builder.CloseElement();
            }
            // The data form goes in column 1 only after a file load, when the integrations grid is
            // hidden, and in column 2 otherwise. Every handler that changes Col1 and Col2 sets
            // them to opposite values, so the form renders in exactly one column.
            if (DataIntegrationsCol1Visible)
            {
                RenderDataIntegration(builder, 130);
            }
            builder.CloseElement();

            builder.OpenElement(139, "div");
            builder.AddAttribute(140, "class", Columna2);
            if (DataIntegrationsCol2Visible)
            {
                RenderDataIntegration(builder, 141);
            }
            if (UploadedFile)
            {
                builder.OpenElement(149, "div");
                builder.AddAttribute(150, "class", "container mt-3");
                builder.AddAttribute(151, "style", "width: 100%; border: 0px hidden #212121");
                RenderFileGrid(builder, 152);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        // The dialog renders whenever its flag is set, independent of loading and
        // IntegrationsCsvVisible. It receives the lists OnLoadCSV just created and calls
        // CloseLoadFileCsv when done.
        if (LoadFileCsvVisible)
        {
            builder.OpenComponent<LoadCSV>(190);
            builder.AddAttribute(191, "CloseLoadFileCsv", (Func<bool, Task<bool>>)CloseLoadFileCsv);
            builder.AddAttribute(192, "LoadFileCsvVisible", LoadFileCsvVisible);
            builder.AddAttribute(193, "FieldsCsv", FieldsCsv);
            builder.AddAttribute(194, "FieldTitles", FieldTitles);
            builder.AddAttribute(195, "FieldName", FieldName);
            builder.AddAttribute(196, "GridField", GridField);
            builder.AddAttribute(197, "integrationCSV", integrationCSV);
            builder.CloseComponent();
        }

        // Overlay spinner shown while OnSaveCharges runs. It sits outside the other branches, so
        // it covers whichever layout is current.
        builder.OpenElement(198, "div");
        builder.AddAttribute(199, "id", "spinnercontainer");
        builder.OpenComponent<SfSpinner>(200);
        builder.AddAttribute(201, "CssClass", "e-spin-overlay");
        builder.AddAttribute(202, "Label", "Building invoices...");
        builder.AddAttribute(203, "Size", "50");
        builder.AddAttribute(204, "Type", SpinnerType.Bootstrap5);
        builder.AddAttribute(205, "Visible", BuildingInvoicesVisible);
        builder.AddAttribute(206, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => BuildingInvoicesVisible = value));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws one toolbar button inside its own region. The caller's sequence (10, 20 or 30)
    /// identifies the region, so the inner numbers 0 to 9 can repeat across buttons.
    /// </summary>
    private void RenderToolbarButton(RenderTreeBuilder builder, int sequence, EventCallback<MouseEventArgs> onClick, bool disabled, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-2 d-flex flex-row justify-content-left align-items-end");
        builder.OpenComponent<SfButton>(2);
        builder.AddAttribute(3, "CssClass", "e-btn-pelrora-light-padded-hw");
        builder.AddAttribute(4, "IconCss", "e-icons e-refresh");
        builder.AddAttribute(5, "style", "float: left;");
        builder.AddAttribute(6, "OnClick", onClick);
        builder.AddAttribute(7, "Disabled", disabled);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, text)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Hosts the DataIntegrationCSV form and wires its three callbacks back to this page. It uses a
    /// region because BuildRenderTree calls it from both columns.
    /// </summary>
    private void RenderDataIntegration(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<DataIntegrationCSV>(0);
        builder.AddAttribute(1, "integrationCSV", integrationCSV);
        builder.AddAttribute(2, "ReadOnlyFieldStart", ReadOnlyFieldStart);
        builder.AddAttribute(3, "ReadOnlyFieldEnd", ReadOnlyFieldEnd);
        builder.AddAttribute(4, "FieldTitles", FieldTitles);
        builder.AddAttribute(5, "OnLoadCSV", EventCallback.Factory.Create(this, OnLoadCSV));
        builder.AddAttribute(6, "OnSaveIntegration", EventCallback.Factory.Create(this, OnSaveIntegration));
        builder.AddAttribute(7, "OnCancelIntegration", EventCallback.Factory.Create(this, OnCancelIntegration));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Grid of saved CSV integrations bound to GridData. OnCommandClicked tells the two command
    /// buttons apart by their Title text, so renaming a Title here means changing the string
    /// compared there.
    /// </summary>
    private void RenderIntegrationsGrid(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfGrid<IntegrationCSV>>(0);
        builder.AddAttribute(1, "ID", "Grid");
        builder.AddAttribute(2, "DataSource", GridData);
        builder.AddAttribute(3, "Height", "485");
        builder.AddAttribute(4, "Width", "100%");
        builder.AddAttribute(5, "RowHeight", 25d);
        builder.AddAttribute(6, "AllowPaging", false);
        builder.AddAttribute(7, "AllowFiltering", true);
        builder.AddAttribute(8, "AllowGrouping", false);
        builder.AddAttribute(9, "AllowExcelExport", false);
        builder.AddAttribute(10, "AllowSorting", true);
        builder.AddAttribute(11, "AllowPdfExport", false);
        builder.AddAttribute(12, "ShowColumnMenu", false);
        builder.AddAttribute(13, "AllowResizing", true);
        builder.AddAttribute(14, "AllowSelection", true);
        builder.AddAttribute(15, "EnableHover", true);
        builder.AddAttribute(16, "AllowTextWrap", true);
        builder.AddAttribute(17, "EnableAltRow", true);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridEvents<IntegrationCSV>>(19);
            grid.AddAttribute(20, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<IntegrationCSV>>(this, OnCommandClicked));
            grid.AddAttribute(21, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<IntegrationCSV>>(this, RowSelectHandler));
            grid.CloseComponent();

            grid.OpenComponent<GridFilterSettings>(22);
            grid.AddAttribute(23, "Type", FilterType.FilterBar);
            grid.AddAttribute(24, "Mode", FilterBarMode.Immediate);
            grid.AddAttribute(25, "ImmediateModeDelay", 300);
            grid.CloseComponent();

            grid.OpenComponent<GridEditSettings>(26);
            grid.AddAttribute(27, "AllowAdding", true);
            grid.AddAttribute(28, "AllowEditing", true);
            grid.AddAttribute(29, "AllowDeleting", true);
            grid.AddAttribute(30, "Mode", EditMode.Normal);
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(31);
            grid.AddAttribute(32, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(33);
                columns.AddAttribute(34, "Field", "Id");
                columns.AddAttribute(35, "HeaderText", "Id");
                columns.AddAttribute(36, "IsPrimaryKey", true);
                // Width 0 keeps the primary-key column out of sight while the grid still keys rows
                // by Id.
                columns.AddAttribute(37, "Width", "0");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(38);
                columns.AddAttribute(39, "Field", "NameIntegration");
                columns.AddAttribute(40, "HeaderText", "Name Integration");
                columns.AddAttribute(41, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                columns.AddAttribute(42, "Width", "60");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(43);
                columns.AddAttribute(44, "Field", "FileNameIntegration");
                columns.AddAttribute(45, "HeaderText", "File Integration");
                columns.AddAttribute(46, "Width", "40");
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(47);
                columns.AddAttribute(48, "HeaderText", "Actions");
                columns.AddAttribute(49, "TextAlign", center);
                columns.AddAttribute(50, "Width", "30");
                columns.AddAttribute(51, "ChildContent", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<GridCommandColumns>(52);
                    actions.AddAttribute(53, "ChildContent", (RenderFragment)(commands =>
                    {
                        commands.OpenComponent<GridCommandColumn>(54);
                        commands.AddAttribute(55, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-comment-reopen", CssClass = "e-flat" });
                        commands.AddAttribute(56, "Title", "Load charges");
                        commands.CloseComponent();

                        commands.OpenComponent<GridCommandColumn>(57);
                        commands.AddAttribute(58, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                        commands.AddAttribute(59, "Title", "Delete");
                        commands.CloseComponent();
                    }));
                    actions.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(60, component => Grid = (SfGrid<IntegrationCSV>)component);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Grid of the uploaded file's rows from GridField, with one column per FieldTitles entry.
    /// Columns are built at render time from whatever lists are current when UploadedFile is true.
    /// </summary>
    private void RenderFileGrid(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfGrid<ExpandoObject>>(0);
        builder.AddAttribute(1, "ID", "GridFile");
        builder.AddAttribute(2, "DataSource", GridField);
        builder.AddAttribute(3, "Height", "455");
        builder.AddAttribute(4, "Width", "100%");
        builder.AddAttribute(5, "RowHeight", 25d);
        builder.AddAttribute(6, "AllowPaging", false);
        builder.AddAttribute(7, "AllowFiltering", true);
        builder.AddAttribute(8, "AllowSorting", true);
        builder.AddAttribute(9, "AllowResizing", true);
        builder.AddAttribute(10, "AllowSelection", true);
        builder.AddAttribute(11, "AllowGrouping", false);
        builder.AddAttribute(12, "EnableHover", true);
        builder.AddAttribute(13, "AllowExcelExport", false);
        builder.AddAttribute(14, "AllowPdfExport", false);
        builder.AddAttribute(15, "Toolbar", new List<string>() { "Search" });
        builder.AddAttribute(16, "AllowTextWrap", true);
        builder.AddAttribute(17, "EnableAltRow", true);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<GridEvents<ExpandoObject>>(19);
            grid.CloseComponent();

            grid.OpenComponent<GridFilterSettings>(20);
            grid.AddAttribute(21, "Type", FilterType.FilterBar);
            grid.CloseComponent();

            grid.OpenComponent<GridEditSettings>(22);
            grid.AddAttribute(23, "AllowAdding", true);
            grid.AddAttribute(24, "AllowEditing", true);
            grid.AddAttribute(25, "AllowDeleting", true);
            grid.AddAttribute(26, "Mode", EditMode.Dialog);
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(27);
            grid.AddAttribute(28, "ChildContent", (RenderFragment)(columns =>
            {
                // Each pass reuses sequence numbers 29 to 33, the usual pattern for loops in a
                // render tree. With 3 titles, three columns are emitted with fields FieldName[0],
                // FieldName[1] and FieldName[2].
                for (int a = 0; a < FieldTitles.Count; a++)
                {
                    columns.OpenComponent<GridColumn>(29);
                    columns.AddAttribute(30, "Field", FieldName[a]);
                    columns.AddAttribute(31, "HeaderText", FieldTitles[a].Title);
                    columns.AddAttribute(32, "Width", "40");
                    columns.AddAttribute(33, "HeaderTextAlign", center);
                    columns.CloseComponent();
                }
            }));
            grid.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(34, component => GridCsv = (SfGrid<ExpandoObject>)component);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Order matters: CodeIntegration is set before LoadIntegration fetches by code, and
    /// LoadIntegration stores IntegrationId in userData before LoadIntegrationsCSV sends userData.
    /// If LoadIntegration fails or navigates away, the remaining loads still run.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        loading = true;
        userData.CodeIntegration = "csv"; // Integration CSV manual
        await LoadIntegration();
        await LoadPeriodProcess();
        await LoadIntegrationsCSV();

        loading = false;
    }

    private async Task LoadIntegration()
    {
        try
        {
            // Reset first, so a failed fetch leaves an empty DTO instead of an earlier one.
            integration = new();

            var responseHttp = await dataProcessingBillingBot.GetIntegrationByCode(userData);
            if (responseHttp.IsError)
            {
                await showMessage.ShowMessageError("Integration is not configured");
                // Navigation returns control here, and OnInitializedAsync still goes on to the
                // period and list loads.
                navigationManager.NavigateTo("/Integrations");
                return;
            }

            integration = responseHttp.Entry;
            userData.IntegrationId = integration.Id.ToString();
        }
        catch (Exception ex)
        {
            // The error record is stamped with the tenant, the message plus the stack trace, and
            // this method's name as SourceError. Every catch on the page repeats this pattern with
            // its own SourceError.
            var logerror = new LogError
            {
                Id = Guid.NewGuid(),

                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "IntegrationsCSV.LoadIntegration",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logerror);

            var messageError = await showMessage.MessageLogError();
            await showMessage.ShowMessageError(messageError + " " + ex.Message);
        }
    }

    private async Task LoadIntegrationsCSV()
    {
        try
        {
            // userData now carries the CodeIntegration and IntegrationId set earlier in
            // OnInitializedAsync.
            var responseHttp = await dataProcessingBillingBot.GetListIntegrationsCSV(userData);
            if (responseHttp.IsError)
            {
                await showMessage.ShowMessageError(responseHttp.Message);
                return;
            }

            // On an error reply GridData keeps its previous value, so after a failed reload the
            // grid still shows the old rows.
            GridData = responseHttp.Entry;
        }
        catch (Exception ex)
        {
            var logerror = new LogError
            {
                Id = Guid.NewGuid(),

                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "IntegrationsCSV.LoadIntegrationsCSV",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logerror);

            var messageError = await showMessage.MessageLogError();
            await showMessage.ShowMessageError(messageError + " " + ex.Message);
        }
    }

    /// <summary>
    /// Year-month keys of the form year, dash, two-digit month, newest first, filled by
    /// LoadPeriodProcess.
    /// </summary>
    private List<string> MonthsProcess { get; set; } = new List<string>();
    private bool enabledYearMonthProcess { get; set; } = true;
    /// <summary>
    /// Selected year-month; bound to the drop-down and stamped on each ProcessedLine.
    /// </summary>
    private string? MonthProcess { get; set; }

    /// <summary>
    /// Bound to the overlay spinner. OnSaveCharges sets it on entry and clears it in finally.
    /// </summary>
    private bool BuildingInvoicesVisible { get; set; } = false;

    /// <summary>
    /// Builds 24 months back from the current one and picks a default: the current month from day 7
    /// on, otherwise the previous month. On day 3, the list still starts with the current month,
    /// but i = 0 is skipped and i = 1 gives the previous month. On day 10, i = 0 is taken. Since i
    /// = 1 always qualifies, MonthProcess is never empty after the loop.
    /// </summary>
    private async Task LoadPeriodProcess()
    {
        try
        {
            var date = DateTime.Now;

            for (int i = 0; i < 24; i++)
            {
                var month = date.Year.ToString() + "-" + date.ToString("MM");
                MonthsProcess.Add(month);
                if (MonthProcess == null || MonthProcess == "")
                {
                    if (i > 0 || (i == 0 && date.Day > 6))
                    { MonthProcess = month; }
                }
                // AddMonths may lower the day (a 31st can become a 30th or earlier), but the month
                // still steps back by one, and only year and month go into the key.
                date = date.AddMonths(-1);
            }
            // ProcessPeriod starts equal to the default here; OnMonthProcess updates it on later
            // picks.
            userData.ProcessPeriod = MonthProcess;
        }
        catch (Exception ex)
        {
            var logerror = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "IntegrationsCSV.LoadPeriodProcess",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logerror);

            var messageError = await showMessage.MessageLogError();
            await showMessage.ShowMessageError(messageError + " " + ex.Message);
            return;
        }
    }
    /// <summary>
    /// Sends integrationCSV to be created and reloads the grid only on success. It then resets the
    /// layout to its start state either way, leaving integrationCSV as it was.
    /// </summary>
    private async Task OnSaveIntegration()
    {
        try
        {
            var responseHttp = await dataProcessingBillingBot.CreateIntegrationCSV(integrationCSV);
            if (responseHttp.IsError)
            {
                await showMessage.ShowMessageError(responseHttp.Message);
            }
            else
            {
                await LoadIntegrationsCSV();
            }
            ReadOnlyFieldStart = true;
            ReadOnlyFieldEnd = true;
            GridIntegrationsVisible = true;

            DataIntegrationsCol1Visible = false;
            DataIntegrationsCol2Visible = true;
            UploadedFile = false;
            ButtonNewIntegration = false;
            ButtonCancelIntegration = true;
            NewIntegration = false;
            ButtonSavecharges = true;
        }
        catch (Exception ex)
        {
            var logerror = new LogError
            {
                Id = Guid.NewGuid(),

                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "IntegrationsCSV.OnSaveIntegration",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logerror);

            var messageError = await showMessage.MessageLogError();
            await showMessage.ShowMessageError(messageError + " " + ex.Message);
            return;
        }
    }

    /// <summary>
    /// Same layout reset as after a save, plus a fresh empty integrationCSV so the form is cleared.
    /// Nothing is sent to the server.
    /// </summary>
    private void OnCancelIntegration()
    {
        ReadOnlyFieldStart = true;
        ReadOnlyFieldEnd = true;
        GridIntegrationsVisible = true;

        DataIntegrationsCol1Visible = false;
        DataIntegrationsCol2Visible = true;
        UploadedFile = false;
        NewIntegration = false;

        ButtonNewIntegration = false;
        ButtonCancelIntegration = true;
        ButtonSavecharges = true;
        integrationCSV = new();
    }
    /// <summary>
    /// Turns the flat FieldsCsv cells into ProcessedLine records and sends them in one request with
    /// userData. Each integrationCSV mapping property names a column, and a cell whose NameField
    /// equals it fills that field of the line. Trace with FieldTitles.Count = 3 and 6 cells: cells
    /// 1 to 3 fill line A (i = 1 to 3). Cell 4 pushes i to 4, A is added, line B starts and i
    /// resets to 1. Cells 4 to 6 fill B, and after the loop i = 3 equals the count, so B is added.
    /// </summary>
    private async Task OnSaveCharges()
    {
        BuildingInvoicesVisible = true;

        try
        {
            var linesProcessed = new List<ProcessedLine>();
            int i = 0;
            // Each line is stamped with the tenant, integration name, chosen month, CSV
            // integration Id and parent integration Id. InvoiceDate is the moment the line object
            // was created.
            var processedLine = new ProcessedLine
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                IntegrationName = integrationCSV.NameIntegration,
                MonthProcess = MonthProcess,
                InvoiceDate = DateTime.Now,
                IntegrationCSVId = integrationCSV.Id,
                IntegrationId = integration.Id
            };
            foreach (var fieldCsv in FieldsCsv)
            {
                i++;
                // A line is added to linesProcessed here, when the cell after it arrives (the last
                // full line after the loop), so the cell count per row must equal FieldTitles.Count.
                if (i > FieldTitles.Count)
                {
                    linesProcessed.Add(processedLine);
                    processedLine = new ProcessedLine
                    {
                        Id = Guid.NewGuid(),
                        TenantId = Guid.Parse(userData.TenantId),
                        IntegrationName = integrationCSV.NameIntegration,
                        MonthProcess = MonthProcess,
                        InvoiceDate = DateTime.Now,
                        IntegrationCSVId = integrationCSV.Id,
                        IntegrationId = integration.Id,
                    };
                    i = 1;
                }
                // Every cell, text or number, is cleaned the same way: all '$' and '-' characters
                // are stripped. So "-$12.50" becomes "12.50", and a name such as "A-B" becomes
                // "AB".
                string FieldValue = fieldCsv.ValueField;
                FieldValue = FieldValue.Replace("$", "");
                FieldValue = FieldValue.Replace("-", "");
                char charToCount = '.';
                // With more than one dot, only the first is removed, so "1.234.56" becomes
                // "1234.56". The Insert of an empty string leaves the text unchanged.
                if (FieldValue.Count(c => c == charToCount) > 1)
                {
                    int index = FieldValue.IndexOf(".");
                    FieldValue = FieldValue.Remove(index, 1).Insert(index, "");
                }
                // Empty cells become "0", so double.Parse accepts them in numeric columns.
                if (string.IsNullOrEmpty(FieldValue))
                {
                    FieldValue = "0";
                }
                // A cell reading Total after cleaning stops the scan. The current line is kept
                // afterwards only when i equals FieldTitles.Count, that is, when that cell was the
                // last column of its row.
                if (FieldValue == "Total")
                {
                    break;
                }

                // The checks are independent, so if one column name is mapped to several
                // properties, a single cell fills each of them.
                if (integrationCSV.SourceCompanyId == fieldCsv.NameField)
                {
                    processedLine.SourceCompanyId = FieldValue;
                }

                if (integrationCSV.SourceCompanyName == fieldCsv.NameField)
                {
                    processedLine.SourceCompanyName = FieldValue;
                }

                if (integrationCSV.SourceProductId == fieldCsv.NameField)
                {
                    processedLine.SourceProductId = FieldValue;
                }

                if (integrationCSV.SourceProductName == fieldCsv.NameField)
                {
                    processedLine.SourceProductName = FieldValue;
                }

                if (integrationCSV.Quantity == fieldCsv.NameField)
                {
                    // double.Parse uses the current culture and throws on text that is not a
                    // number. The catch below then logs it, and nothing is sent.
                    processedLine.QtyOrder = double.Parse(FieldValue);
                }

                if (integrationCSV.UnitCost == fieldCsv.NameField)
                {
                    processedLine.UnitCost = double.Parse(FieldValue);
                }

                if (integrationCSV.Total == fieldCsv.NameField)
                {
                    processedLine.TotalPrice = double.Parse(FieldValue);
                }
            }
            // The i > 0 test keeps an empty FieldsCsv from producing a blank line; with no cells,
            // linesProcessed stays empty.
            if (i > 0 && i == FieldTitles.Count) linesProcessed.Add(processedLine);
            var request = new ProcessedLineRequest
            {
                LinesProcessed = linesProcessed,
                userData = userData
            };

            var responseHttp = await dataProcessingBillingBot.UpdateProcessedLinesFromCSVByTenant(request);
            if (responseHttp.IsError)
            {
                await showMessage.ShowMessageError(responseHttp.Message);
                // Returning here skips the reset below, so the layout and the loaded file stay in
                // place.
                return;
            }

            // On success, the page goes back to its start state and integrationCSV is cleared.
            ReadOnlyFieldStart = true;
            ReadOnlyFieldEnd = true;
            GridIntegrationsVisible = true;
            DataIntegrationsCol1Visible = false;
            DataIntegrationsCol2Visible = true;
            UploadedFile = false;
            NewIntegration = false;
            ButtonNewIntegration = false;
            ButtonCancelIntegration = true;
            ButtonSavecharges = true;
            integrationCSV = new();
        }
        catch (Exception ex)
        {
            var logerror = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "IntegrationsCSV.OnSaveCharges",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logerror);

            var messageError = await showMessage.MessageLogError();
            await showMessage.ShowMessageError(messageError + " " + ex.Message);
            return;
        }
        finally
        {
            // Runs on every path, including the early returns, so the overlay always closes.
            BuildingInvoicesVisible = false;
        }
    }

    /// <summary>
    /// Fires from the integrations grid's command buttons. integrationCSV is set to the grid's row
    /// object itself, not to a clone as in RowSelectHandler.
    /// </summary>
    public async void OnCommandClicked(CommandClickEventArgs<IntegrationCSV> args)
    {
        string command = args.CommandColumn.Title;
        integrationCSV = args.RowData;

        if (command == "Load charges")
        {
            // Shows Save charges and hides New Integration, then opens the file dialog.
            // CloseLoadFileCsv later sees ButtonSavecharges false and switches to the file-grid
            // layout.
            ButtonSavecharges = false;
            ButtonNewIntegration = true;
            ButtonCancelIntegration = true;
            await OnLoadCSV();
        }
        if (command == "Delete")
        {
            await DeleteIntegrationCSV(integrationCSV);
        }
    }
    /// <summary>
    /// Asks for confirmation through the JSRuntime Confirm helper, and deletes and reloads only
    /// when the answer is yes. StateHasChanged is called explicitly because the command handler is
    /// async void, so the grid event does not wait for this reload before rendering.
    /// </summary>
    private async Task DeleteIntegrationCSV(IntegrationCSV integrationCSV)
    {
        try
        {
            var answer = await JSRuntime.Confirm("Confirm", "Are you sure you want to delete this integration?", TypeMessageSweetAlert.question);
            if (answer)
            {
                var responseHttp = await dataProcessingBillingBot.DeleteIntegrationCSV(integrationCSV);
                if (responseHttp.IsError)
                {
                    await showMessage.ShowMessageError(responseHttp.Message);
                    return;
                }
                await LoadIntegrationsCSV();
                StateHasChanged();
            }
        }
        catch (Exception ex)
        {
            var logerror = new LogError
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId),
                MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "IntegrationCSV.DeleteIntegrationCSV",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(logerror);

            var messageError = await showMessage.MessageLogError();
            await showMessage.ShowMessageError(messageError + " " + ex.Message);
            return;
        }
    }

    public void RowSelectHandler(RowSelectEventArgs<IntegrationCSV> args)
    {
        // PreventRender skips the render this selection would cause, so the clone reaches
        // DataIntegrationCSV at the page's next render.
        args.PreventRender = true;
        integrationCSV = (IntegrationCSV)args.Data.Clone(); //Se requiere ya que no vamos a editar el mismo registro del Grid, requerimos el cambio al momento de grabar si cancelar.
    }

    /// <summary>
    /// Callback handed to LoadCSV. It always closes the dialog and shows the main layout. With
    /// update true, it switches to the file layout, either for a new integration (start fields stay
    /// read-only, end fields open) or for a charges load with Save charges visible. It returns true
    /// in every case.
    /// </summary>
    public async Task<bool> CloseLoadFileCsv(bool update)
    {
        LoadFileCsvVisible = false; //Oculta ventana de carga de archivo
        IntegrationsCsvVisible = true;
        if (update & NewIntegration)
        {
            ReadOnlyFieldStart = true;
            ReadOnlyFieldEnd = false;
            GridIntegrationsVisible = false;

            DataIntegrationsCol1Visible = true;
            DataIntegrationsCol2Visible = false;
            UploadedFile = true;
        }
        if (update & !ButtonSavecharges)
        {
            GridIntegrationsVisible = false;
            DataIntegrationsCol1Visible = true;
            DataIntegrationsCol2Visible = false;
            UploadedFile = true;
        }
        // Needed because LoadCSV receives a plain Func rather than an EventCallback, so invoking
        // it does not re-render this page by itself.
        StateHasChanged();
        return true;
    }

    private async Task OnFieldHeader()
    {
    }

    /// <summary>
    /// Hands LoadCSV fresh lists each time, so each load starts empty. The page holds the same list
    /// instances and reads them in RenderFileGrid and OnSaveCharges.
    /// </summary>
    private async Task OnLoadCSV()
    {
        FieldTitles = new List<FieldTitle>();
        FieldName = new List<string>();
        GridField = new List<ExpandoObject>();
        FieldsCsv = new List<FieldCsv>();

        LoadFileCsvVisible = true; //Habilita ventana de carga de archivo
        IntegrationsCsvVisible = false;
    }

    /// <summary>
    /// Starts a new integration with a fresh Id and the tenant's Id, opens the start fields, hides
    /// New Integration and shows Cancel Integration. NewIntegration then tells CloseLoadFileCsv
    /// which layout to use.
    /// </summary>
    private void OnNewIntegration()
    {
        ReadOnlyFieldStart = false;

        ButtonNewIntegration = true;
        ButtonCancelIntegration = false;

        NewIntegration = true;

        integrationCSV = new()
        {
            Id = Guid.NewGuid(),
            TenantId = Guid.Parse(userData.TenantId),
        };
    }
    /// <summary>
    /// Copies the picked year-month into userData.ProcessPeriod, the period value that later
    /// service calls receive with userData.
    /// </summary>
    private async Task OnMonthProcess()
    {
        userData.ProcessPeriod = MonthProcess;
    }

    public class MyClass
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
