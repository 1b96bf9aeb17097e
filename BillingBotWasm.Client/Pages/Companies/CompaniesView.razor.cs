/*
 * A routable Blazor page for the Employee and Tenant roles. It lists the companies tied to a
 * chosen integration and lets the user edit them, link them to integration companies, unlink them
 * and assign invoices. On start it loads the tenant's Paddle subscription, sending the user to
 * /Subscription when there is no PaddleId, and then loads the tenant's integrations. Choosing an
 * integration writes its id and code into the cascaded userData, then loads the grid rows and the
 * unassigned-company list. Grid command buttons put the clicked row into the shared company field
 * and raise a visibility flag, which the render tree reads to show the matching dialog. Each
 * dialog's close callback lowers its flag and, if asked, re-fetches that company and writes it
 * back into its grid row.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Pages.ReadyToInvoices;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.DTOs.Paddle;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using BillingBotWasm.Shared.Entities.Halo.GetRecurringInvoice;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
namespace BillingBotWasm.Client.Pages.Companies;

[Authorize(Roles = "Employee, Tenant")]
[Route("/companies")]
public class CompaniesView : ComponentBase
{
    /// <summary>
    /// Shows error messages and supplies the prefix text used whenever an exception has been
    /// logged.
    /// </summary>
    [Inject] private IShowMessages showMessage { get; set; } = null!;
    /// <summary>
    /// Used only to fetch a company's HaloPSA invoices before the invoice-assignment dialog opens.
    /// </summary>
    [Inject] private DataProcessingHalo dataProcessingHalo { get; set; } = null!;
    [Inject] private NavigationManager navigationManager { get; set; } = null!;
    [Inject] private DataProcessingPax8 dataProcessingPax8 { get; set; } = null!;
    /// <summary>
    /// Backend client for integrations, companies, the Paddle subscription, company updates and
    /// error logs; every call here takes the cascaded userData.
    /// </summary>
    [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;
    /// <summary>
    /// Filled by the component reference capture when the grid renders, so it stays unset while the
    /// full-page spinner is showing. The export handlers and every row write-back use it.
    /// </summary>
    private SfGrid<CompaniesIntegration> Grid = null!;
    private ToolBar Toolbaritems = null!;
    private SfToast ToastObj = null!;

    /// <summary>
    /// Drop-down source, replaced wholesale by LoadIntegrations; it stays empty if that call fails.
    /// </summary>
    private List<IntegrationDto> IntegrationsTenant { get; set; } = new List<IntegrationDto>();
    /// <summary>
    /// The selected integration. Until one is chosen it is a default instance, and OnCommandClicked
    /// reads its AssignRecurringInvoice flag.
    /// </summary>
    private IntegrationDto Integration { get; set; } = new IntegrationDto();
    [CascadingParameter] public Task<AuthenticationState>? AuthenticationState { get; set; }
    /// <summary>
    /// Cascaded per-user context carrying the tenant id and the chosen integration id and code;
    /// IntegrationChanged writes into it.
    /// </summary>
    [CascadingParameter] protected UserData userData { get; set; } = null!;

    /// <summary>
    /// Grid rows, null until an integration is chosen or a refresh from HaloPSA succeeds.
    /// </summary>
    private List<CompaniesIntegration>? GridData { get; set; }

    // Fields for the dialog popup
    private CompaniesIntegration company { get; set; } = new CompaniesIntegration();
    /// <summary>
    /// Items shown in each column's menu: the column chooser and the filter.
    /// </summary>
    private string[] MenuItems = new string[] { "ColumnChooser", "Filter" };
    private PaddleSubscriptionDTO TenantsPaddle { get; set; } = null!;
    public ToastModel toastModel = new ToastModel();
    /// <summary>
    /// Companies from the integration not yet linked to a Halo company; handed to the assign dialog
    /// and added to when an assignment is deleted.
    /// </summary>
    private List<CompaniesUnassigned> companiesUnassigneds = new List<CompaniesUnassigned>();
    private string ToastPosition = "Right";
    /// <summary>
    /// Filled by LoadInvoicesByClientHalo and left null when that load fails, which keeps the
    /// invoice dialog closed.
    /// </summary>
    private List<HaloInvoice> HaloInvoices { get; set; } = null!;
    private TextAlign left = TextAlign.Left;
    private TextAlign center = TextAlign.Center;
    private TextAlign right = TextAlign.Right;
    /// <summary>
    /// Adds the "Loading companies from HaloPSA" line under the full-page spinner, and only while
    /// loading is also true.
    /// </summary>
    private bool loadCompanies { get; set; }
    private bool AsignCompanyIntegrationVisible { get; set; }
    private bool EditCompanyVisible { get; set; }
    private bool AssignRecurringInvoiceVisible { get; set; }
    private bool AsignInvoiceHaloVisible { get; set; }
    private bool loadingInvoices { get; set; }
    /// <summary>
    /// Starts true so only the spinner shows until OnInitializedAsync has loaded the subscription
    /// and integrations.
    /// </summary>
    private bool loading { get; set; } = true;
    /// <summary>
    /// Drives the overlay spinner during LoadCompanies, unlike loading, which swaps the whole page
    /// for a spinner.
    /// </summary>
    private bool loadingCompanies { get; set; }
    private bool enabledIntegration { get; set; } = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals so Blazor's diff can match frames between
        // renders. Keep them unique and rising within each builder, and never compute them.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "BillingBot :: Client Management");
        }));
        builder.CloseComponent();

        // While loading, the page body is only a spinner; the grid and drop-down are not rendered
        // at all, so the Grid reference is not set during this time.
        if (loading)
        {
            builder.AddMarkupContent(3, "<div class=\"spinner-border text-primary\" style=\"width: 3rem; height: 3rem;\" role=\"status\"></div>");
            if (loadCompanies)
            {
                builder.AddMarkupContent(4, "<p>Loading companies from HaloPSA..........................</p>");
            }
        }
        else
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "container-fluid");

            // Header row with the integration selector
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row mb-2");
            builder.AddMarkupContent(9, "<div class=\"col-2\"><h4>Client Management</h4></div>\r\n            <div class=\"col-2\"></div>\r\n            ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-2");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-grid gap-2 d-md-flex justify-content-md-left");
            // The drop-down's value type is string, so ValueChanged hands IntegrationChanged the
            // selected item's Id as text; IntegrationChanged matches it with Id.ToString().
            builder.OpenComponent<SfDropDownList<string, IntegrationDto>>(14);
            builder.AddAttribute(15, "AllowFiltering", true);
            builder.AddAttribute(16, "DataSource", (IEnumerable<IntegrationDto>)IntegrationsTenant);
            builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, IntegrationChanged));
            builder.AddAttribute(18, "Placeholder", "Select Integration");
            builder.AddAttribute(19, "Width", "150");
            builder.AddAttribute(20, "Enabled", enabledIntegration);
            // Maps each IntegrationDto to the list: Id becomes the value and NameIntegration the
            // text shown.
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(22);
                fields.AddAttribute(23, "Value", "Id");
                fields.AddAttribute(24, "Text", "NameIntegration");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Refresh button and companies grid
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row mx-4");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-12");
            builder.OpenComponent<SfButton>(30);
            builder.AddAttribute(31, "CssClass", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(32, "IconCss", "e-icons e-refresh");
            builder.AddAttribute(33, "style", "float: right");
            // Starts a full re-sync of the companies from HaloPSA, during which the page shows the
            // loading spinner.
            builder.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateFromHalo));
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(36, "Refresh Clients from HaloPSA");
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Companies grid with sorting, a filter bar, resizing, a column chooser and exports.
            // Paging is off, so every row sits in one 500px scrolling view.
            builder.OpenComponent<SfGrid<CompaniesIntegration>>(38);
            builder.AddAttribute(39, "ID", "Grid");
            builder.AddAttribute(40, "DataSource", GridData);
            builder.AddAttribute(41, "Height", "500");
            builder.AddAttribute(42, "Width", "100%");
            builder.AddAttribute(43, "RowHeight", 25d);
            builder.AddAttribute(44, "AllowPaging", false);
            builder.AddAttribute(45, "AllowSorting", true);
            builder.AddAttribute(46, "AllowFiltering", true);
            builder.AddAttribute(47, "AllowResizing", true);
            builder.AddAttribute(48, "ShowColumnMenu", true);
            builder.AddAttribute(49, "AllowGrouping", false);
            builder.AddAttribute(50, "ShowColumnChooser", true);
            builder.AddAttribute(51, "ColumnMenuItems", MenuItems);
            builder.AddAttribute(52, "AllowReordering", false);
            builder.AddAttribute(53, "EnableHover", false);
            builder.AddAttribute(54, "Toolbar", new List<string>() { "ExcelExport", "PdfExport", "CsvExport", "Search" });
            builder.AddAttribute(55, "AllowExcelExport", true);
            builder.AddAttribute(56, "AllowPdfExport", true);
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<CompaniesIntegration>>(58);
                // Command buttons are told apart only by their Title, so the titles set in the
                // Actions column must match the strings tested in OnCommandClicked exactly.
                grid.AddAttribute(59, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<CompaniesIntegration>>(this, OnCommandClicked));
                // Row selection keeps a cloned copy of the selected row in company.
                grid.AddAttribute(60, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<CompaniesIntegration>>(this, RowSelectHandler));
                // Toolbar clicks reach ToolbarClick, which handles the three export items by their
                // display text.
                grid.AddAttribute(61, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClick));
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(63);
                grid.AddAttribute(64, "Type", Syncfusion.Blazor.Grids.FilterType.FilterBar);
                grid.CloseComponent();

                grid.OpenComponent<GridEditSettings>(66);
                grid.AddAttribute(67, "AllowAdding", true);
                grid.AddAttribute(68, "AllowEditing", true);
                grid.AddAttribute(69, "AllowDeleting", true);
                grid.AddAttribute(70, "Mode", EditMode.Dialog);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(72);
                grid.AddAttribute(73, "ChildContent", (RenderFragment)(columns =>
                {
                    // Id is the primary key that SetRowDataAsync uses to find the row to replace;
                    // a width of "0" keeps it out of sight.
                    columns.OpenComponent<GridColumn>(74);
                    columns.AddAttribute(75, "Field", "Id");
                    columns.AddAttribute(76, "HeaderText", "Id");
                    columns.AddAttribute(77, "IsPrimaryKey", true);
                    columns.AddAttribute(78, "Width", "0");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(80);
                    columns.AddAttribute(81, "Field", "HaloCompanyId");
                    columns.AddAttribute(82, "HeaderText", "Halo Id");
                    columns.AddAttribute(83, "Width", "12");
                    columns.AddAttribute(84, "TextAlign", center);
                    columns.AddAttribute(85, "HeaderTextAlign", center);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(87);
                    columns.AddAttribute(88, "Field", "HaloCompanyName");
                    columns.AddAttribute(89, "HeaderText", "Halo Name");
                    columns.AddAttribute(90, "Width", "40");
                    columns.AddAttribute(91, "TextAlign", left);
                    columns.AddAttribute(92, "HeaderTextAlign", center);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(94);
                    columns.AddAttribute(95, "Field", "IntegrationCompanyName");
                    columns.AddAttribute(96, "HeaderText", "Company Name");
                    columns.AddAttribute(97, "Width", "40");
                    columns.AddAttribute(98, "TextAlign", left);
                    columns.AddAttribute(99, "HeaderTextAlign", center);
                    columns.CloseComponent();

                    // Stacked header: invoice numbers
                    columns.OpenComponent<GridColumn>(101);
                    columns.AddAttribute(102, "HeaderText", "# Invoice");
                    columns.AddAttribute(103, "HeaderTextAlign", center);
                    columns.AddAttribute(104, "ChildContent", (RenderFragment)(invoiceColumn =>
                    {
                        invoiceColumn.OpenComponent<GridColumns>(105);
                        invoiceColumn.AddAttribute(106, "ChildContent", (RenderFragment)(invoiceColumns =>
                        {
                            invoiceColumns.OpenComponent<GridColumn>(107);
                            invoiceColumns.AddAttribute(108, "Field", "WorkingInvoice");
                            invoiceColumns.AddAttribute(109, "HeaderText", "Last");
                            invoiceColumns.AddAttribute(110, "TextAlign", center);
                            invoiceColumns.AddAttribute(111, "Width", "12");
                            invoiceColumns.AddAttribute(112, "HeaderTextAlign", center);
                            invoiceColumns.CloseComponent();

                            invoiceColumns.OpenComponent<GridColumn>(114);
                            invoiceColumns.AddAttribute(115, "Field", "RecurringInvoice");
                            invoiceColumns.AddAttribute(116, "HeaderText", "Recurring");
                            invoiceColumns.AddAttribute(117, "TextAlign", center);
                            invoiceColumns.AddAttribute(118, "Width", "15");
                            invoiceColumns.AddAttribute(119, "HeaderTextAlign", center);
                            invoiceColumns.CloseComponent();
                        }));
                        invoiceColumn.CloseComponent();
                    }));
                    columns.CloseComponent();

                    // Stacked header: invoice assignment flags
                    columns.OpenComponent<GridColumn>(121);
                    columns.AddAttribute(122, "HeaderText", "Assign Invoice");
                    columns.AddAttribute(123, "HeaderTextAlign", center);
                    columns.AddAttribute(124, "ChildContent", (RenderFragment)(assignColumn =>
                    {
                        assignColumn.OpenComponent<GridColumns>(125);
                        assignColumn.AddAttribute(126, "ChildContent", (RenderFragment)(assignColumns =>
                        {
                            assignColumns.OpenComponent<GridColumn>(127);
                            assignColumns.AddAttribute(128, "Field", "AssignNewInvoice");
                            assignColumns.AddAttribute(129, "HeaderText", "New");
                            assignColumns.AddAttribute(130, "Width", "12");
                            assignColumns.AddAttribute(131, "TextAlign", center);
                            assignColumns.AddAttribute(132, "HeaderTextAlign", center);
                            assignColumns.AddAttribute(133, "DisplayAsCheckBox", true);
                            assignColumns.CloseComponent();

                            assignColumns.OpenComponent<GridColumn>(135);
                            assignColumns.AddAttribute(136, "Field", "AssignLastInvoice");
                            assignColumns.AddAttribute(137, "HeaderText", "Last");
                            assignColumns.AddAttribute(138, "Width", "12");
                            assignColumns.AddAttribute(139, "TextAlign", center);
                            assignColumns.AddAttribute(140, "HeaderTextAlign", center);
                            assignColumns.AddAttribute(141, "DisplayAsCheckBox", true);
                            assignColumns.CloseComponent();

                            assignColumns.OpenComponent<GridColumn>(143);
                            assignColumns.AddAttribute(144, "Field", "AssignRecurringInvoice");
                            assignColumns.AddAttribute(145, "HeaderText", "Recurring");
                            assignColumns.AddAttribute(146, "Width", "15");
                            assignColumns.AddAttribute(147, "TextAlign", center);
                            assignColumns.AddAttribute(148, "HeaderTextAlign", center);
                            assignColumns.AddAttribute(149, "DisplayAsCheckBox", true);
                            assignColumns.CloseComponent();
                        }));
                        assignColumn.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(151);
                    // Shows whether the company is excluded from invoicing; filtering is turned
                    // off for this column.
                    columns.AddAttribute(152, "Field", "ExcludeFromInvoice");
                    columns.AddAttribute(153, "HeaderText", "Exclude");
                    columns.AddAttribute(154, "TextAlign", center);
                    columns.AddAttribute(155, "Width", "15");
                    columns.AddAttribute(156, "HeaderTextAlign", center);
                    columns.AddAttribute(157, "DisplayAsCheckBox", true);
                    columns.AddAttribute(158, "AllowFiltering", false);
                    columns.CloseComponent();

                    // Row actions
                    columns.OpenComponent<GridColumn>(160);
                    columns.AddAttribute(161, "HeaderText", "Actions");
                    columns.AddAttribute(162, "TextAlign", center);
                    columns.AddAttribute(163, "Width", "25");
                    columns.AddAttribute(164, "AllowFiltering", false);
                    columns.AddAttribute(165, "ChildContent", (RenderFragment)(actionColumn =>
                    {
                        actionColumn.OpenComponent<GridCommandColumns>(166);
                        actionColumn.AddAttribute(167, "ChildContent", (RenderFragment)(commands =>
                        {
                            commands.OpenComponent<GridCommandColumn>(168);
                            // The Title of each button is the key OnCommandClicked compares
                            // against; renaming it without changing that method turns the button
                            // into a no-op.
                            commands.AddAttribute(169, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-edit", CssClass = "e-flat" });
                            commands.AddAttribute(170, "Title", "Edit");
                            commands.CloseComponent();

                            commands.OpenComponent<GridCommandColumn>(172);
                            commands.AddAttribute(173, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-repeat", CssClass = "e-flat" });
                            commands.AddAttribute(174, "Title", "Assign Invoice");
                            commands.CloseComponent();

                            commands.OpenComponent<GridCommandColumn>(176);
                            commands.AddAttribute(177, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-circle-add", CssClass = "e-flat" });
                            commands.AddAttribute(178, "Title", "Assign Company");
                            commands.CloseComponent();

                            commands.OpenComponent<GridCommandColumn>(180);
                            commands.AddAttribute(181, "ButtonOption", new CommandButtonOptions() { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                            commands.AddAttribute(182, "Title", "Delete Assignment");
                            commands.CloseComponent();
                        }));
                        actionColumn.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Keeps the live grid instance in Grid after each render so handlers can call export,
            // row-update and refresh methods on it.
            builder.AddComponentReferenceCapture(183, gridReference => Grid = (SfGrid<CompaniesIntegration>)gridReference);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        // Each dialog is in the tree only while its flag is true. It gets the shared company and a
        // close callback that lowers the flag and can refresh the row.
        if (AsignCompanyIntegrationVisible)
        {
            builder.OpenComponent<AsignCompanyIntegration>(184);
            // The assign dialog picks from the unassigned integration companies loaded with the
            // grid or added back by DeleteAsignHalo.
            builder.AddAttribute(185, "GridData", companiesUnassigneds);
            builder.AddAttribute(186, "Company", company);
            builder.AddAttribute(187, "CloseAsignCompanyIntegration", new Func<bool, Task<bool>>(CloseAsignCompanyIntegration));
            builder.AddAttribute(188, "AsignCompanyIntegrationVisible", AsignCompanyIntegrationVisible);
            builder.CloseComponent();
        }
        if (EditCompanyVisible)
        {
            builder.OpenComponent<EditCompany>(189);
            builder.AddAttribute(190, "Company", company);
            builder.AddAttribute(191, "CloseEditCompany", new Func<bool, Task<bool>>(CloseEditCompany));
            builder.AddAttribute(192, "EditCompanyVisible", EditCompanyVisible);
            builder.CloseComponent();
        }
        if (AssignRecurringInvoiceVisible)
        {
            // Recurring invoice dialog, opened when OnCommandClicked resolves the company, or
            // failing that the integration, to recurring assignment.
            builder.OpenComponent<AssignRecurringInvoice>(193);
            builder.AddAttribute(194, "Company", company);
            builder.AddAttribute(195, "CloseAssignRecurringInvoice", new Func<bool, Task<bool>>(CloseAssignRecurringInvoice));
            builder.AddAttribute(196, "AssignRecurringInvoiceVisible", AssignRecurringInvoiceVisible);
            builder.CloseComponent();
        }
        if (AsignInvoiceHaloVisible)
        {
            builder.OpenComponent<AsignInvoiceHalo>(197);
            builder.AddAttribute(198, "Company", company);
            // Gets the invoice list that LoadInvoicesByClientHalo just fetched; it opens only when
            // that list is not null.
            builder.AddAttribute(199, "GridData", HaloInvoices);
            builder.AddAttribute(200, "CloseAsignInvoiceHalo", new Func<bool, Task<bool>>(CloseAsignInvoiceHalo));
            builder.AddAttribute(201, "AsignInvoiceHaloVisible", AsignInvoiceHaloVisible);
            builder.CloseComponent();
        }

        builder.OpenElement(202, "div");
        builder.AddAttribute(203, "id", "spinnercontainer");
        // Overlay spinner shown while a company's HaloPSA invoices are loading; VisibleChanged
        // writes the spinner's own state back into loadingInvoices.
        builder.OpenComponent<SfSpinner>(204);
        builder.AddAttribute(205, "CssClass", "e-spin-overlay");
        builder.AddAttribute(206, "Label", "Update Information invoices company...");
        builder.AddAttribute(207, "Size", "50");
        builder.AddAttribute(208, "Type", SpinnerType.Bootstrap5);
        builder.AddAttribute(209, "Visible", loadingInvoices);
        builder.AddAttribute(210, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => loadingInvoices = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(212, "div");
        builder.AddAttribute(213, "id", "spinnercontainer");
        // Overlay spinner shown while LoadCompanies runs after an integration is chosen.
        builder.OpenComponent<SfSpinner>(214);
        builder.AddAttribute(215, "CssClass", "e-spin-overlay");
        builder.AddAttribute(216, "Label", "Update Information companies...");
        builder.AddAttribute(217, "Size", "50");
        builder.AddAttribute(218, "Type", SpinnerType.Bootstrap5);
        builder.AddAttribute(219, "Visible", loadingCompanies);
        builder.AddAttribute(220, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => loadingCompanies = value));
        builder.CloseComponent();
        builder.CloseElement();

        // Toast with a five-second timeout placed on the right. ToastObj holds the captured
        // instance, which ShowMessage uses.
        builder.OpenComponent<SfToast>(222);
        builder.AddAttribute(223, "ID", "toast_type");
        builder.AddAttribute(224, "Timeout", 5000);
        builder.AddAttribute(225, "ChildContent", (RenderFragment)(toast =>
        {
            toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(226);
            toast.AddAttribute(227, "X", ToastPosition);
            toast.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(228, toastReference => ToastObj = (SfToast)toastReference);
        builder.CloseComponent();

        // Emits the grid stylesheet link and the spinner container style as markup inside the
        // component's output.
        builder.AddMarkupContent(229, "\r\n\r\n<link rel=\"stylesheet\" href=\"css/DesignGrid.css\">\r\n");
        builder.AddMarkupContent(230, "<style>\r\n    .spinnercontainer {\r\n        margin-top: 20px;\r\n        position: relative;\r\n        height: 550px;\r\n    }\r\n</style>");
    }

    /// <summary>
    /// The order matters. The subscription check runs first, then the integrations load, and only
    /// then is loading cleared, so the first full render already has the drop-down data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadTenantPaddle();
        // TenantsPaddle stays null when the subscription call returns an error or throws, so
        // either failure also redirects to the subscription page.
        if (TenantsPaddle == null || TenantsPaddle.PaddleId == null)
        {
            navigationManager.NavigateTo("/Subscription", false);
        }
        await LoadIntegrations();
        // Clearing this swaps the spinner for the drop-down and grid on the render that follows
        // initialization.
        loading = false;

    }

    /// <summary>
    /// Fills IntegrationsTenant for the drop-down. On an error response it shows the message and
    /// leaves the list as it was. On an exception it writes a log entry to the backend and then
    /// shows the logged-error message.
    /// </summary>
    private async Task LoadIntegrations()
    {
        try
        {
            var response = await dataProcessingBillingBot.GetListIntegrationsTenant(userData);
            // Ends early so an error response never replaces the current list.
            if (response.IsError == true)
            {
                await showMessage.ShowMessageError(response.Message);
                return;
            }

            IntegrationsTenant = response.Entry;
        }
        catch (Exception error)
        {
            // Builds the log entry from the tenant id, message and stack trace. Guid.Parse
            // requires TenantId to hold a valid Guid string; otherwise it throws from inside this
            // catch block and the exception leaves the method.
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "ReadToInvoice.LoadIntegrations",
                TypeError = "Log_client"
            };

            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }
    }

    /// <summary>
    /// Runs when the drop-down value changes. It finds the integration whose Id as text equals the
    /// value, records it in userData, and loads that integration's companies.
    /// </summary>
    private async Task IntegrationChanged(string value)
    {
        // FirstOrDefault gives null when no Id matches, for example when the selection is cleared;
        // the check below then skips the update and the load.
        Integration = IntegrationsTenant.FirstOrDefault(item => item.Id.ToString() == value)!;
        if (Integration != null)
        {
            // Writing into the cascaded userData makes every later backend call on this page work
            // against the chosen integration.
            userData.IntegrationId = Integration.Id.ToString();
            userData.CodeIntegration = Integration.CodeIntegration;
            await LoadCompanies();
        }
    }

    /// <summary>
    /// Loads the linked companies for the integration in userData, along with the integration
    /// companies not yet linked, and shows the overlay spinner meanwhile.
    /// </summary>
    private async Task LoadCompanies()
    {
        try
        {
            loadingCompanies = true;
            var response = await dataProcessingBillingBot.GetCompaniesAndUnassignedByIntegration(userData);
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
            }
            else
            {
                // Rows are sorted by Halo company name in ascending order. For example, names
                // "Zeta", "Acme", "Beta" show as Acme, Beta, Zeta.
                GridData = response.Entry.companiesIntegration.OrderBy(c => c.HaloCompanyName).ToList();
                // Replaces the unassigned list in the same step, so the assign dialog only ever
                // offers companies from the current integration.
                companiesUnassigneds = response.Entry.companiesUnassigned;
            }
            loadingCompanies = false;
        }
        catch (Exception error)
        {
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "CompaniesView.LoadCompanies",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }
    }

    /// <summary>
    /// Loads the tenant's Paddle subscription into TenantsPaddle. On an error response or an
    /// exception the field keeps its earlier value, which is null on first load.
    /// </summary>
    private async Task LoadTenantPaddle()
    {
        try
        {
            var response = await dataProcessingBillingBot.GetTenantPaddle(userData);
            if (response.IsError == true)
            {
                await showMessage.ShowMessageError(response.Message);
                return;
            }

            TenantsPaddle = response.Entry!;
        }
        catch (Exception error)
        {
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "CompaniesView.LoadTenantPaddle",
                TypeError = "Log_client"
            };

            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }
    }

    /// <summary>
    /// Fetches the HaloPSA invoices of the selected company into HaloInvoices, sorted by Id.
    /// Callers tell success from failure by whether HaloInvoices ends up not null.
    /// </summary>
    private async Task LoadInvoicesByClientHalo()
    {
        try
        {
            loadingInvoices = true;
            // Clearing the list first keeps invoices from an earlier company from reaching the
            // dialog when this fetch fails.
            HaloInvoices = null!;
            // The Halo company id is sent as text; the service looks up the invoices by that
            // client id.
            var response = await dataProcessingHalo.GetHaloInvoicesByClientIdAsync(userData, company.HaloCompanyId.ToString()!);

            if (response.IsError == true)
            {
                await showMessage.ShowMessageError(response.Message);
            }
            else
            {
                // Sorted by invoice Id in ascending order; for example, ids 42, 7, 19 show as 7,
                // 19, 42.
                HaloInvoices = response.Entry.OrderBy(i => i.Id).ToList()!;
            }

            loadingInvoices = false;
        }
        catch (Exception error)
        {
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "ReadToInvoice.LoadInvoicesByClientHalo",
                TypeError = "Log_client"
            };

            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }
    }

    /// <summary>
    /// Re-syncs the integration's companies from HaloPSA through the backend. It replaces GridData
    /// with the returned list sorted by Halo name, and leaves companiesUnassigneds as it was.
    /// </summary>
    public async Task UpdateFromHalo()
    {
        try
        {
            // Both flags together show the full-page spinner plus the HaloPSA message; the grid
            // leaves the tree until they are cleared.
            loading = true;
            loadCompanies = true;
            var response = await dataProcessingBillingBot.UpdateCompaniesByIntegration(userData);
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
            }
            else
            {
                GridData = response.Entry.OrderBy(c => c.HaloCompanyName).ToList();
            }
            loading = false;
            loadCompanies = false;
        }
        catch (Exception error)
        {
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "CompaniesView.UpdateFromHalo",
                TypeError = "Log_client"
            };
            // The flags are cleared before logging so the page returns to the grid even while the
            // log call and message are still pending.
            loading = false;
            loadCompanies = false;
            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }
    }



    /// <summary>
    /// Handles the grid's command buttons for the clicked row. Because it returns void, the grid's
    /// render after the click happens before any await here completes. That is why the branches
    /// that await call StateHasChanged themselves to show the dialog.
    /// </summary>
    public async void OnCommandClicked(CommandClickEventArgs<CompaniesIntegration> args)
    {
        string command = args.CommandColumn.Title;
        // The clicked row becomes the company that the dialogs and DeleteAsignHalo work on.
        company = args.RowData;
        // Edit and Assign Company only raise a flag synchronously, so the render after the click
        // already shows their dialog.
        if (command == "Edit")
        {
            EditCompanyVisible = true;
        }
        if (command == "Assign Company")
        {
            AsignCompanyIntegrationVisible = true;
        }
        // Delete only acts on rows that currently have a linked integration company; for an
        // unlinked row the button does nothing.
        if (command == "Delete Assignment" && !string.IsNullOrEmpty(company.IntegrationCompanyName))
        {
            await DeleteAsignHalo();
        }
        if (command == "Assign Invoice")
        {
            // Invoice assignment runs only when the Halo company id gives non-empty text.
            if (!string.IsNullOrEmpty(company.HaloCompanyId.ToString()))
            {
                // A company-level override decides first. When CancelGlobalInvoiceAssignment is
                // true, the company's own AssignRecurringInvoice picks the dialog; otherwise the
                // integration's setting does. For example, with the integration on recurring and
                // no override, the recurring dialog opens; with an override and
                // AssignRecurringInvoice false, the HaloPSA invoices are loaded instead.
                if (company.CancelGlobalInvoiceAssignment == true)
                {
                    if (company.AssignRecurringInvoice)
                    {
                        AssignRecurringInvoiceVisible = true;
                    }
                    else
                    {
                        await LoadInvoicesByClientHalo();
                        // The invoice dialog opens only if the fetch produced a list; after an
                        // error message the page stays as it is.
                        AsignInvoiceHaloVisible = HaloInvoices != null;

                        StateHasChanged();
                    }
                }
                else if (Integration.AssignRecurringInvoice)
                {
                    AssignRecurringInvoiceVisible = true;
                }
                else
                {
                    await LoadInvoicesByClientHalo();
                    AsignInvoiceHaloVisible = HaloInvoices != null;
                    StateHasChanged();
                }
            }

        }
    }
    /// <summary>
    /// Runs the grid export that matches the toolbar item's display text; Search, and any other
    /// item, matches no case and does nothing here.
    /// </summary>
    public async void ToolbarClick(ClickEventArgs args)
    {
        // Handle the button click event here
        switch (args.Item.Text)
        {
            case "PDF Export":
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
    /// Unlinks the integration company from the selected row. It adds that company back to the
    /// local unassigned list, blanks the link fields, saves the company through UpdateCompany, then
    /// writes the row into the grid and refreshes it.
    /// </summary>
    private async Task DeleteAsignHalo()
    {
        try
        {
            //Only of the local to list
            CompaniesUnassigned newCompany = new CompaniesUnassigned()
            {
                IdCompany = company.IntegrationCompanyId,
                NameCompany = company.IntegrationCompanyName
            };
            // The local list and the blanked fields on company change before the save. If the save
            // returns an error, those changes stay in memory and the grid row is not updated.
            companiesUnassigneds.Add(newCompany);
            // Clear the integration company id and name
            company.IntegrationCompanyName = "";
            company.IntegrationCompanyId = "";
            var response = await dataProcessingBillingBot.UpdateCompany(company);
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
                return;
            }
            // Replaces the grid row whose primary key equals company.Id, clears the selection, and
            // refreshes so the emptied company name shows.
            await Grid.SetRowDataAsync(company.Id, company);
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();
            return;

        }
        catch (Exception error)
        {
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "CompaniesView.DeleteAsignHalo",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }

    }

    /// <summary>
    /// Stops the grid from re-rendering on selection, and stores a Clone of the selected row rather
    /// than the grid's own object.
    /// </summary>
    public void RowSelectHandler(RowSelectEventArgs<CompaniesIntegration> args)
    {
        args.PreventRender = true;
        company = (CompaniesIntegration)args.Data.Clone();
    }


    /// <summary>
    /// Close callback for the assign-company dialog, and the same pattern is used by the other
    /// three. It lowers the flag and, when update is true, re-fetches the company, writes it into
    /// its row by Id, clears the selection and refreshes. It always returns false.
    /// </summary>
    public async Task<bool> CloseAsignCompanyIntegration(bool update)
    {
        AsignCompanyIntegrationVisible = false;
        if (update)
        {
            // LoadCompany replaces company with the server's copy. If that fetch fails, company
            // keeps its current values, and those are what get written into the row.
            await LoadCompany(company.Id);
            await Grid.SetRowDataAsync(company.Id, company);
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();
        }
        return false;
    }

    /// <summary>
    /// Close callback for the edit dialog, following the same refresh-on-update pattern.
    /// </summary>
    public async Task<bool> CloseEditCompany(bool update)
    {
        EditCompanyVisible = false;
        if (update)
        {
            await LoadCompany(company.Id);
            await Grid.SetRowDataAsync(company.Id, company);
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();
        }
        return false;
    }

    /// <summary>
    /// Close callback for the recurring invoice dialog, following the same refresh-on-update
    /// pattern.
    /// </summary>
    public async Task<bool> CloseAssignRecurringInvoice(bool update)
    {
        AssignRecurringInvoiceVisible = false;
        if (update)
        {
            await LoadCompany(company.Id);
            await Grid.SetRowDataAsync(company.Id, company);
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();
        }
        return false;
    }

    /// <summary>
    /// Close callback for the HaloPSA invoice dialog, following the same refresh-on-update pattern.
    /// </summary>
    public async Task<bool> CloseAsignInvoiceHalo(bool update)
    {
        AsignInvoiceHaloVisible = false;
        if (update == true)
        {
            await LoadCompany(company.Id);
            await Grid.SetRowDataAsync(company.Id, company);
            await Grid.ClearSelectionAsync();
            await Grid.Refresh();
        }
        return false;
    }

    /// <summary>
    /// Fetches one company by Id and stores it in company so the close callbacks can push it into
    /// the grid. On an error response or an exception, company is left unchanged.
    /// </summary>
    private async Task LoadCompany(Guid Id)
    {
        try
        {
            var response = await dataProcessingBillingBot.GetCompany(userData, Id.ToString());
            if (response.IsError)
            {
                await showMessage.ShowMessageError(response.Message);
                return;
            }

            company = response.Entry;
        }
        catch (Exception error)
        {
            LogError newLog = new LogError()
            {
                Id = Guid.NewGuid(),
                TenantId = Guid.Parse(userData.TenantId!),
                MessageError = "Error. " + error.Message + " - " + error.StackTrace,
                DateTimeError = DateTime.Now,
                SourceError = "CompaniesView.LoadCompany",
                TypeError = "Log_client"
            };
            await dataProcessingBillingBot.CreateLogError(newLog);

            await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + error.Message);
            return;
        }
    }

    /// <summary>
    /// Shows the given toast model through the captured SfToast instance, so it needs the toast to
    /// have rendered first.
    /// </summary>
    private async Task ShowMessage(ToastModel _toastModel)
    {
        await this.ToastObj.ShowAsync(_toastModel);
    }

}
