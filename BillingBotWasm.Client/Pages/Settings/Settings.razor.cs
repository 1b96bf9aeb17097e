/*
 * Renders a tenant-only settings page and saves the tenant's default codes, product handling, line
 * modifiers and invoice behaviour. OnInitializedAsync first loads the tenant record through
 * LoadUserData, then fills four option lists from QuickBooks, Xero and HaloPSA data in
 * LoadTablesCodes, and finally turns the record's boolean flags into the two radio-group strings.
 * Until that finishes, BuildRenderTree shows only a spinner. Afterwards it shows an EditForm bound
 * to TenantSettings, which BuildSettingsForm fills through small builder helpers that take a base
 * sequence number. On a valid submit, UpdateTenantSettings writes the radio strings back into the
 * flags, adds the chosen codes' names and sends the record to UpdateTenant.
 */
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Shared.DTOs.Tenant;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Services;
using System;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;

namespace BillingBotWasm.Client.Pages.Settings
{
    /// <summary>
    /// Only users in the "Tenant" role can reach this page, and it is served at /Settings.
    /// </summary>
    [Authorize(Roles = "Tenant")]
    [Route("/Settings")]
    public class Settings : ComponentBase
    {
        [Inject] private IShowMessages showMessage { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// dataProcessingHalo supplies the accounting and HaloPSA code lists.
        /// dataProcessingBillingBot reads and updates the tenant record and stores client error
        /// logs.
        /// </summary>
        [Inject] private DataProcessingHalo dataProcessingHalo { get; set; }
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        /// <summary>
        /// Serves as the EditForm model. LoadUserData sets it to null while the request runs and
        /// then replaces it, so the form must not render before loading completes.
        /// </summary>
        public TenantDTO TenantSettings { get; set; } = new TenantDTO();
        public ToastModel toastModel = new ToastModel();
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree only once the form branch has
        /// rendered, so it is null while the spinner is showing.
        /// </summary>
        private SfToast ToastObj;
        string ToastPosition = "Right";
        [CascadingParameter] public Task<AuthenticationState> AuthenticationState { get; set; }
        /// <summary>
        /// Passed to every data call. LoadTablesCodes also writes AccountingIntegrationId and
        /// AccountingMode into it, so later calls that receive it see those values.
        /// </summary>
        [CascadingParameter] protected BillingBotWasm.Shared.Services.UserData UserData { get; set; }
        private TenantDTO DataTenant { get; set; } = new TenantDTO();
        private List<XeroDetails> xeroDetails = new List<XeroDetails>();
        private List<QuickBooksDetails> quickBooksDetails = new List<QuickBooksDetails>();
        private List<HaloTaxCode> haloTaxCodes = new List<HaloTaxCode>();
        private List<HaloAccountsCode> haloAccountsCodes = new List<HaloAccountsCode>();
        private List<QBOAccountsCode> qboIncomeAccountsCodes = new List<QBOAccountsCode>();
        private List<QBOAccountsCode> qboExpenseAccountsCodes = new List<QBOAccountsCode>();
        private List<BillingBotWasm.Shared.Entities.Halo.GetItems.HaloItem> haloItems = new List<BillingBotWasm.Shared.Entities.Halo.GetItems.HaloItem>();
        /// <summary>
        /// These four flags start true, and LoadTablesCodes only ever sets them to true, so each
        /// dropdown is enabled even when its list is empty.
        /// </summary>
        private bool enabledDefaultAccountsCode { get; set; } = true;
        private bool enabledDefaultExpenseCode { get; set; } = true;
        private bool enabledDefaultTaxCode { get; set; } = true;
        private bool enabledDefaultItemCode { get; set; } = true;
        /// <summary>
        /// Option lists shown in the four dropdowns. Their Id and Name properties are the fields
        /// named in the dropdowns' field settings.
        /// </summary>
        private List<DataDefaultAccountsCode> ListDefaultAccountsCode = new List<DataDefaultAccountsCode>();
        private List<DataDefaultExpenseCode> ListDefaultExpenseCode = new List<DataDefaultExpenseCode>();
        private List<DataDefaultTaxCode> ListDefaultTaxCode = new List<DataDefaultTaxCode>();
        private List<DataDefaultItemCode> ListDefaultItemCode = new List<DataDefaultItemCode>();
        /// <summary>
        /// Current value of the "assign" radio group, one of "ManuallyAssignProducts",
        /// "AssignDefaultProduct" or "CreateProductsAutomatically". An empty string means no button
        /// is checked.
        /// </summary>
        private string checkedValueAssign = string.Empty;
        /// <summary>
        /// Current value of the "invoicebehavior" radio group, one of "AssignNewInvoice",
        /// "AssignLastInvoice" or "AssignRecurringInvoice". An empty string means no button is
        /// checked.
        /// </summary>
        private string checkedValueAssignInvoice = string.Empty;
        /// <summary>
        /// Keeps the spinner shown instead of the form. Only the end of a successful
        /// OnInitializedAsync sets it to false, so if the tenant load fails the spinner stays.
        /// </summary>
        private bool VisibleLoadConfiguration { get; set; } = true;
        /// <summary>
        /// When true, the product-behaviour radio block is left out entirely. The same value is
        /// passed as the radios' Disabled parameter, but those radios render only when it is false,
        /// so they are never disabled while visible.
        /// </summary>
        private bool showassign = true;

        /// <summary>
        /// Shows one of two branches: a spinner while loading, or the form and toast container.
        /// Sequence numbers are fixed literals, so Blazor's diff can match frames between renders.
        /// The form body's numbers (28–257) live in BuildSettingsForm so the two methods never
        /// reuse a number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Settings")));
            __builder.CloseComponent();
            if (VisibleLoadConfiguration)
            {
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "id", "spinnercontainer");
                __builder.AddAttribute(5, "class", "mt-5");
                __builder.OpenComponent<SfSpinner>(6);
                __builder.AddComponentParameter(7, "CssClass", "e-spin-overlay");
                __builder.AddComponentParameter(8, "Label", "Loading Configuration...");
                __builder.AddComponentParameter(9, "Size", "50");
                __builder.AddComponentParameter(10, "Type", SpinnerType.Bootstrap);
                __builder.AddComponentParameter(11, "Visible", VisibleLoadConfiguration);
                // Lets the spinner write its visibility back into VisibleLoadConfiguration, like a
                // two-way binding.
                __builder.AddComponentParameter(12, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => VisibleLoadConfiguration = value));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(13, "div");
                __builder.AddAttribute(14, "class", "my-darkmode");
                __builder.OpenElement(15, "div");
                __builder.AddAttribute(16, "class", "container mt-3");
                __builder.AddAttribute(17, "style", "width: 60%; border: 0px hidden #212121");
                __builder.OpenElement(18, "div");
                __builder.AddAttribute(19, "class", "card bg-light mb-1 text-white");
                __builder.AddAttribute(20, "style", "border: 0px none rgba(0, 0, 0, 0.125)");
                __builder.OpenElement(21, "div");
                __builder.AddAttribute(22, "class", "card-body pb-1");
                __builder.AddAttribute(23, "style", "background-color: #323031; border: 0px none #323031");
                __builder.OpenComponent<EditForm>(24);
                __builder.AddComponentParameter(25, "Model", TenantSettings);
                // EditForm invokes UpdateTenantSettings only after the DataAnnotationsValidator in
                // the form body reports no errors.
                __builder.AddComponentParameter(26, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(UpdateTenantSettings)));
                // The EditContext argument is ignored, and the form body comes from the
                // BuildSettingsForm method group.
                __builder.AddAttribute(27, "ChildContent", (RenderFragment<EditContext>)(context => BuildSettingsForm));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.OpenComponent<SfToast>(258);
                __builder.AddComponentParameter(259, "Position", ToastPosition);
                // Stores the rendered SfToast instance so ShowMessage can call ShowAsync on it.
                __builder.AddComponentReferenceCapture(260, value => ToastObj = (SfToast)value);
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.AddMarkupContent(261, "<style>\r\n    .spinnercontainer {\r\n        margin-top: 20px;\r\n        position: relative;\r\n        height: 550px;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// Sequence numbers are spaced so that each helper's offsets fit before the next literal.
        /// For example, AddCodeDropDown at 39 uses 39 through 51 (base + 12), so the next element
        /// starts at 52. AddRadioButton at 139 uses 139 through 146, and the markup after it starts
        /// at 147.
        /// </summary>
        private void BuildSettingsForm(RenderTreeBuilder form)
        {
            // Validates TenantSettings against its data-annotation attributes before OnValidSubmit
            // can fire.
            form.OpenComponent<DataAnnotationsValidator>(28);
            form.CloseComponent();

            form.OpenElement(30, "div");
            form.AddAttribute(31, "class", "row");
            form.OpenElement(32, "div");
            form.AddAttribute(33, "class", "col-6");
            form.AddMarkupContent(34, "<label>Default Accounts Code: </label> <i class=\"fas fa-info-circle\" id=\"info-icon-default-accounts-code\"></i>");
            AddTooltip(form, 35, "#info-icon-default-accounts-code", "The default income account code that charges should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            // Passing null as the width leaves the Width parameter out, so only this dropdown
            // keeps the component's default width; the other three are "150".
            AddCodeDropDown(form, 39, ListDefaultAccountsCode, "Select Default Income Account", null, enabledDefaultAccountsCode,
                TenantSettings.DefaultAccountsCode, value => TenantSettings.DefaultAccountsCode = value, () => TenantSettings.DefaultAccountsCode);
            form.CloseElement();
            form.OpenElement(52, "div");
            form.AddAttribute(53, "class", "col-6");
            form.AddMarkupContent(54, "<label>Default Expense Code: </label> <i class=\"fas fa-info-circle\" id=\"info-icon-default-expense-code\"></i>");
            AddTooltip(form, 55, "#info-icon-default-expense-code", "The default expense account code that items should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            AddCodeDropDown(form, 59, ListDefaultExpenseCode, "Select Default Expense Account", "150", enabledDefaultExpenseCode,
                TenantSettings.DefaultExpenseCode, value => TenantSettings.DefaultExpenseCode = value, () => TenantSettings.DefaultExpenseCode);
            form.CloseElement();
            form.CloseElement();

            form.OpenElement(73, "div");
            form.AddAttribute(74, "class", "row");
            form.OpenElement(75, "div");
            form.AddAttribute(76, "class", "col-6");
            form.AddMarkupContent(77, "<label>Default Tax Code: </label> <i class=\"fas fa-info-circle\" id=\"info-icon-default-tax-code\"></i>");
            AddTooltip(form, 78, "#info-icon-default-tax-code", "The default tax code that items should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            AddCodeDropDown(form, 82, ListDefaultTaxCode, "Select Default Tax Code", "150", enabledDefaultTaxCode,
                TenantSettings.DefaultTaxCode, value => TenantSettings.DefaultTaxCode = value, () => TenantSettings.DefaultTaxCode);
            form.CloseElement();
            form.OpenElement(96, "div");
            form.AddAttribute(97, "class", "col-6");
            form.AddMarkupContent(98, "<label>Default Item Code: </label> <i class=\"fas fa-info-circle\" id=\"info-icon-default-item-code\"></i>");
            AddTooltip(form, 99, "#info-icon-default-item-code", "The default item code that charges should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            AddCodeDropDown(form, 103, ListDefaultItemCode, "Select Default Item Code", "150", enabledDefaultItemCode,
                TenantSettings.DefaultItemCode, value => TenantSettings.DefaultItemCode = value, () => TenantSettings.DefaultItemCode);
            form.CloseElement();
            form.CloseElement();
            form.AddMarkupContent(116, "<br>");

            form.OpenElement(117, "div");
            form.AddAttribute(118, "class", "row");
            form.OpenElement(119, "div");
            form.AddAttribute(120, "style", "text-align: center");
            form.AddMarkupContent(121, "<label>Manage Product Lifecycles </label> <i class=\"fas fa-info-circle\" id=\"info-icon-manage-product-lifecycle\"></i>");
            AddTooltip(form, 122, "#info-icon-manage-product-lifecycle", "Enable product lifecycle management functionality. This allows BillingBot to create and manage Items/Products in HaloPSA. Enabling this unlocks additional functionality. When managing product lifecycles you have three options for the default operation BillingBot will perform when it finds a new SKU that isn't matched to a HaloPSA item.");
            form.OpenComponent<SfSwitch<bool>>(126);
            // ValueChange runs ManageProductsChange, which reads TenantSettings.ManageProduct. It
            // therefore relies on the CheckedChanged binding below having already stored the new
            // switch state.
            form.AddComponentParameter(127, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, ManageProductsChange));
            form.AddComponentParameter(128, "Checked", TenantSettings.ManageProduct);
            form.AddComponentParameter(129, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => TenantSettings.ManageProduct = value));
            form.AddComponentParameter(130, "CheckedExpression", (Expression<Func<bool>>)(() => TenantSettings.ManageProduct));
            form.CloseComponent();
            form.AddMarkupContent(131, "<br>\r\n<br>");
            form.CloseElement();
            // The product-behaviour choices appear only while product management is on (showassign
            // false). OnInitializedAsync and ManageProductsChange keep the two in step.
            if (!showassign)
            {
                form.OpenElement(132, "div");
                form.AddAttribute(133, "class", "col-12");
                form.AddMarkupContent(134, "<label>How should BillingBot handle new, missing, or unmatched items?</label> <i class=\"fas fa-info-circle\" id=\"info-icon-newmissingunmatched\"></i>");
                AddTooltip(form, 135, "#info-icon-newmissingunmatched", "In order for posted charges to successfully sync from HaloPSA to your accounting platform all products must be linked to items in HaloPSA that are also syncing to your accounting integration. BillingBot can deal with this charges in several ways from forcing you to reconcile them to automatically creating the missing items and syncing them from HaloPSA to your accounting integration using the default codes you defined above.");
                // The three radios share the group name "assign", so only one can be checked.
                // Their Value strings are the exact strings UpdateTenantSettings compares against
                // to set the matching tenant flag.
                AddRadioButton(form, 139, "Prompt me to manually reconcile new, missing, or unmatched products to HaloPSA items", showassign, "assign", "ManuallyAssignProducts",
                    checkedValueAssign, value => checkedValueAssign = value, () => checkedValueAssign);
                form.AddMarkupContent(147, "<i class=\"fas fa-info-circle\" id=\"info-icon-product-behavior\"></i>");
                AddTooltip(form, 148, "#info-icon-product-behavior", "Manually Assign Products: BillingBot will prompt you to match missing items before posting.");
                AddRadioButton(form, 152, "Automatically use the default item code selected above when creating or reconciling charges", showassign, "assign", "AssignDefaultProduct",
                    checkedValueAssign, value => checkedValueAssign = value, () => checkedValueAssign);
                form.AddMarkupContent(160, "<i class=\"fas fa-info-circle\" id=\"info-icon-assign-default\"></i>");
                AddTooltip(form, 161, "#info-icon-assign-default", "Assign Default Product: BillingBot will use the default item you specified and send charges to HaloPSA linked to that item code.");
                AddRadioButton(form, 165, "Create items in HaloPSA automatically using the default income, expense, and tax codes defined above", showassign, "assign", "CreateProductsAutomatically",
                    checkedValueAssign, value => checkedValueAssign = value, () => checkedValueAssign);
                form.AddMarkupContent(173, "<i class=\"fas fa-info-circle\" id=\"info-icon-create-automatically\"></i>");
                AddTooltip(form, 174, "#info-icon-create-automatically", "Create Products Automatically: BillingBot will create a new product in HaloPSA for missing items and assign the default income/expense accounts and tax code you specified. Fully automated operation requires this option to be chosen.");
                form.CloseElement();
            }
            form.CloseElement();

            form.AddMarkupContent(177, "<br>\r\n<br>");
            form.AddMarkupContent(178, "<label>Global Modifiers </label> <i class=\"fas fa-info-circle\" id=\"info-icon-globalsettings\"></i>");
            AddTooltip(form, 179, "#info-icon-globalsettings", "These invoice modifiers can be set globally to apply to all customers. You can still override these at the customer level.");
            form.OpenElement(183, "div");
            form.AddAttribute(184, "class", "row mt-3 pl-2");
            form.OpenElement(185, "div");
            form.AddAttribute(186, "class", "col-4");
            // Each checkbox is bound straight to a boolean on TenantSettings, so its state is
            // saved as-is, with no mapping step.
            AddCheckBox(form, 187, "Drop Azure Lines", TenantSettings.DropAzureLines, value => TenantSettings.DropAzureLines = value, () => TenantSettings.DropAzureLines);
            form.CloseElement();
            form.OpenElement(193, "div");
            form.AddAttribute(194, "class", "col-4");
            AddCheckBox(form, 195, "Collapse Azure Lines", TenantSettings.CollapseAzureLines, value => TenantSettings.CollapseAzureLines = value, () => TenantSettings.CollapseAzureLines);
            form.CloseElement();
            form.CloseElement();
            form.OpenElement(201, "div");
            form.AddAttribute(202, "class", "row mt-3 pl-2");
            form.OpenElement(203, "div");
            form.AddAttribute(204, "class", "col-4");
            AddCheckBox(form, 205, "Drop Favorable Prorata", TenantSettings.DropFavorableProRata, value => TenantSettings.DropFavorableProRata = value, () => TenantSettings.DropFavorableProRata);
            form.CloseElement();
            form.OpenElement(211, "div");
            form.AddAttribute(212, "class", "col-4");
            AddCheckBox(form, 213, "Drop Zero Dollar Lines", TenantSettings.DropZeroDollarLines, value => TenantSettings.DropZeroDollarLines = value, () => TenantSettings.DropZeroDollarLines);
            form.CloseElement();
            form.CloseElement();

            form.AddMarkupContent(218, "<br>\r\n<br>");
            form.AddMarkupContent(219, "<label>Global Invoice Behavior </label> <i class=\"fas fa-info-circle\" id=\"info-icon-globalinvoice\"></i>");
            AddTooltip(form, 220, "#info-icon-globalinvoice", "This setting controls whether charges from BillingBot are appended to existing invoices for customers or added to new invoices. This setting can be overridden at the client level.");
            form.OpenElement(224, "div");
            form.AddAttribute(225, "class", "row mt-3 pl-2");
            form.OpenElement(226, "div");
            form.AddAttribute(227, "class", "col-12");
            // A null Disabled leaves that parameter out, so the invoice-behaviour radios are shown
            // regardless of the product switch. Their Value strings map to the three invoice flags
            // in UpdateTenantSettings.
            AddRadioButton(form, 228, "Always Create New Invoices in HaloPSA", null, "invoicebehavior", "AssignNewInvoice",
                checkedValueAssignInvoice, value => checkedValueAssignInvoice = value, () => checkedValueAssignInvoice);
            AddRadioButton(form, 236, "Always Append Charges to the Latest Invoices in HaloPSA", null, "invoicebehavior", "AssignLastInvoice",
                checkedValueAssignInvoice, value => checkedValueAssignInvoice = value, () => checkedValueAssignInvoice);
            AddRadioButton(form, 244, "Always Append Charges to the Recurring Invoices in HaloPSA", null, "invoicebehavior", "AssignRecurringInvoice",
                checkedValueAssignInvoice, value => checkedValueAssignInvoice = value, () => checkedValueAssignInvoice);
            form.CloseElement();
            form.CloseElement();

            form.AddMarkupContent(252, "<br>");
            // A submit-type button, so clicking it submits the surrounding EditForm and runs
            // validation before UpdateTenantSettings.
            form.OpenComponent<SfButton>(253);
            form.AddComponentParameter(254, "type", "submit");
            form.AddComponentParameter(255, "CssClass", "e-btn-pelrora-light-padded-hw");
            form.AddComponentParameter(256, "Content", "Save Settings");
            form.CloseComponent();
            form.AddMarkupContent(257, "<br>");
        }

        /// <summary>
        /// Uses sequence numbers sequence through sequence + 2. The target is a CSS selector
        /// matching the id of an info icon already written as markup just before the call.
        /// </summary>
        private static void AddTooltip(RenderTreeBuilder builder, int sequence, string target, string content)
        {
            builder.OpenComponent<SfTooltip>(sequence);
            builder.AddComponentParameter(sequence + 1, "Target", target);
            builder.AddComponentParameter(sequence + 2, "Content", content);
            builder.CloseComponent();
        }

        private void AddCodeDropDown<TItem>(RenderTreeBuilder builder, int sequence, List<TItem> dataSource, string placeholder, string width, bool enabled,
            string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenComponent<SfDropDownList<string, TItem>>(sequence);
            builder.AddComponentParameter(sequence + 1, "AllowFiltering", true);
            builder.AddComponentParameter(sequence + 2, "DataSource", (IEnumerable<TItem>)dataSource);
            builder.AddComponentParameter(sequence + 3, "Placeholder", placeholder);
            // A null width skips the parameter, which leaves the component's own default in place.
            if (width != null)
            {
                builder.AddComponentParameter(sequence + 4, "Width", width);
            }
            builder.AddComponentParameter(sequence + 5, "Enabled", enabled);
            builder.AddComponentParameter(sequence + 6, "Value", value);
            builder.AddComponentParameter(sequence + 7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(sequence + 8, "ValueExpression", valueExpression);
            builder.AddAttribute(sequence + 9, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(sequence + 10);
                fields.AddComponentParameter(sequence + 11, "Value", "Id");
                fields.AddComponentParameter(sequence + 12, "Text", "Name");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence numbers sequence through sequence + 7. Checked receives the group's
        /// current string, and a button shows as selected when that string equals its own Value.
        /// Choosing a button passes its Value to setChecked.
        /// </summary>
        private void AddRadioButton(RenderTreeBuilder builder, int sequence, string label, bool? disabled, string name, string value,
            string checkedValue, Action<string> setChecked, Expression<Func<string>> checkedExpression)
        {
            builder.OpenComponent<SfRadioButton<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", label);
            // A null disabled skips the Disabled parameter, so the component's default applies.
            if (disabled.HasValue)
            {
                builder.AddComponentParameter(sequence + 2, "Disabled", disabled.Value);
            }
            builder.AddComponentParameter(sequence + 3, "Name", name);
            builder.AddComponentParameter(sequence + 4, "Value", value);
            builder.AddComponentParameter(sequence + 5, "Checked", checkedValue);
            builder.AddComponentParameter(sequence + 6, "CheckedChanged", EventCallback.Factory.Create<string>(this, setChecked));
            builder.AddComponentParameter(sequence + 7, "CheckedExpression", checkedExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence numbers sequence through sequence + 4, and binds a single boolean through
        /// Checked, CheckedChanged and CheckedExpression.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, string label, bool checkedValue, Action<bool> setChecked, Expression<Func<bool>> checkedExpression)
        {
            builder.OpenComponent<SfCheckBox<bool>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", label);
            builder.AddComponentParameter(sequence + 2, "Checked", checkedValue);
            builder.AddComponentParameter(sequence + 3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
            builder.AddComponentParameter(sequence + 4, "CheckedExpression", checkedExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads the tenant before the code lists. If LoadUserData returns a message, the method
        /// stops early: the flags are not mapped and the spinner keeps hiding the form.
        /// LoadTablesCodes handles its own errors, so a failure there still lets the form show,
        /// with whatever options were collected.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            string error = await LoadUserData();
            if (!string.IsNullOrEmpty(error))
            {
                return;
            }
            await LoadTablesCodes();
            // Later checks overwrite earlier ones. For example, if both AssignDefaultProduct and
            // CreateProductAutomatically are true, checkedValueAssign ends as
            // "CreateProductsAutomatically". If no flag is true it stays empty and no radio is
            // checked. The invoice group below resolves the same way.
            if (TenantSettings.ManageProduct == true)
            {
                if (TenantSettings.ManuallyAssignProduct == true) { checkedValueAssign = "ManuallyAssignProducts"; }
                if (TenantSettings.AssignDefaultProduct == true) { checkedValueAssign = "AssignDefaultProduct"; }
                if (TenantSettings.CreateProductAutomatically == true) { checkedValueAssign = "CreateProductsAutomatically"; }
                showassign = false;
            }
            if (TenantSettings.AssignNewInvoice == true) { checkedValueAssignInvoice = "AssignNewInvoice"; }
            if (TenantSettings.AssignLastInvoice == true) { checkedValueAssignInvoice = "AssignLastInvoice"; }
            if (TenantSettings.AssignRecurringInvoice == true) { checkedValueAssignInvoice = "AssignRecurringInvoice"; }
            VisibleLoadConfiguration = false;
        }
        /// <summary>
        /// Turning the switch on rebuilds the selection from the saved tenant flags, not from an
        /// earlier on-page choice. A choice made, switched off and switched back on before saving
        /// is therefore replaced by the saved one. Turning the switch off clears the selection and
        /// hides the radios.
        /// </summary>
        private void ManageProductsChange()
        {
            if (TenantSettings.ManageProduct == true)
            {
                if (TenantSettings.ManuallyAssignProduct == true) { checkedValueAssign = "ManuallyAssignProducts"; }
                if (TenantSettings.AssignDefaultProduct == true) { checkedValueAssign = "AssignDefaultProduct"; }
                if (TenantSettings.CreateProductAutomatically == true) { checkedValueAssign = "CreateProductsAutomatically"; }
                showassign = false;
            }
            else
            {
                TenantSettings.ManageProduct = false;
                checkedValueAssign = string.Empty;
                showassign = true;
            }
        }
        //Load TenantSettings
        private async Task<string> LoadUserData()
        {
            try
            {
                TenantSettings = null;
                string message = string.Empty;
                BaseResponse<TenantDTO> GetTenantResult = await dataProcessingBillingBot.GetTenant(UserData);
                // Any error other than 404 is shown to the user and returned, which leaves
                // TenantSettings null.
                if (GetTenantResult.IsError && GetTenantResult.CodigoError != "404")
                {
                    await showMessage.ShowMessageError(GetTenantResult.Message);
                    return GetTenantResult.Message;
                }
                if (GetTenantResult.Message == "NO TENANT" || GetTenantResult.IsError)
                {
                    TenantSettings = new TenantDTO();
                }
                else
                {
                    TenantSettings = GetTenantResult.Entry;
                }
                return message;
            }
            catch (Exception ex)
            {
                // The log entry records the tenant id, the exception message and stack trace, and
                // this method's name as its source, then the error is shown to the user.
                BillingBotWasm.Shared.Entities.LogError logert = new BillingBotWasm.Shared.Entities.LogError { Id = Guid.NewGuid(), TenantId = Guid.Parse(UserData.TenantId), MessageError = "Error. " + ex.Message + " - " + ex.StackTrace, DateTimeError = DateTime.Now, SourceError = "Settings.LoadUserData", TypeError = "Log_client" };
                await dataProcessingBillingBot.CreateLogError(logert);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return "Error. " + ex.Message;
            }
        }
        //Update TenantSettings
        private async Task UpdateTenantSettings()
        {
            try
            {
                // All flags are cleared first, so a choice dropped since loading does not stay
                // true alongside the new one.
                TenantSettings.ManuallyAssignProduct = false;
                TenantSettings.AssignDefaultProduct = false;
                TenantSettings.CreateProductAutomatically = false;
                TenantSettings.AssignNewInvoice = false;
                TenantSettings.AssignLastInvoice = false;
                TenantSettings.AssignRecurringInvoice = false;
                if (TenantSettings.ManageProduct == true)
                {
                    if (checkedValueAssign == "ManuallyAssignProducts") { TenantSettings.ManuallyAssignProduct = true; }
                    if (checkedValueAssign == "AssignDefaultProduct") { TenantSettings.AssignDefaultProduct = true; }
                    if (checkedValueAssign == "CreateProductsAutomatically") { TenantSettings.CreateProductAutomatically = true; }
                }
                // If checkedValueAssignInvoice is empty, all three invoice flags stay false.
                if (checkedValueAssignInvoice == "AssignNewInvoice") { TenantSettings.AssignNewInvoice = true; }
                if (checkedValueAssignInvoice == "AssignLastInvoice") { TenantSettings.AssignLastInvoice = true; }
                if (checkedValueAssignInvoice == "AssignRecurringInvoice") { TenantSettings.AssignRecurringInvoice = true; }
                // The default codes' names are stored with them, as CreateTenant does (none when no code is chosen).
                TenantSettings.DefaultIncomeAccountsName = ListDefaultAccountsCode.FirstOrDefault(item => item.Id == TenantSettings.DefaultAccountsCode)?.Name;
                TenantSettings.DefaultExpenseAccountsName = ListDefaultExpenseCode.FirstOrDefault(item => item.Id == TenantSettings.DefaultExpenseCode)?.Name;
                TenantSettings.DefaultTaxAccountsName = ListDefaultTaxCode.FirstOrDefault(item => item.Id == TenantSettings.DefaultTaxCode)?.Name;
                // Sends the whole TenantSettings object, including the checkbox booleans and code
                // ids already bound by the form, then confirms and leaves the page.
                await dataProcessingBillingBot.UpdateTenant(TenantSettings);
                await showMessage.ShowMessageExitoso("Settings have been updated.");
                // Navigates within the app (no forced reload) and adds a history entry, since
                // replace is false.
                navigationManager.NavigateTo("/readytoinvoice", false,false);
                return;
            }
            catch (Exception ex)
            {
                BillingBotWasm.Shared.Entities.LogError logert = new BillingBotWasm.Shared.Entities.LogError { Id = Guid.NewGuid(), TenantId = Guid.Parse(UserData.TenantId), MessageError = "Error. " + ex.Message + " - " + ex.StackTrace, DateTimeError = DateTime.Now, SourceError = "Settings.UpdateTenantSettings", TypeError = "Log_client" };
                await dataProcessingBillingBot.CreateLogError(logert);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the given model's title, CSS class and icon with error styling before showing
        /// it. This needs ToastObj, which exists only after the form branch has rendered.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            _toastModel.Title = "Error!";
            _toastModel.CssClass = "e-toast-danger";
            _toastModel.Icon = "e-error toast-icons";
            await this.ToastObj.ShowAsync(_toastModel);
        }

        /// <summary>
        /// Fetches from each source in turn, then merges the results into the four option lists and
        /// sorts them by name. New entries are appended, and the lists start empty. An exception
        /// stops the remaining fetches, and the lists keep whatever was added before it, unsorted.
        /// </summary>
        private async Task LoadTablesCodes()
        {
            try
            {
                BaseResponse<List<QuickBooksDetails>> getQuickBooksDetailsResult = await dataProcessingHalo.GetQuickBooksDetails(UserData);
                if (getQuickBooksDetailsResult.IsError)
                {
                    await showMessage.ShowMessageError(getQuickBooksDetailsResult.Message);
                }
                // Only the first QuickBooks company is used. Its id goes into UserData before the
                // income and expense code requests, which receive UserData, so this assignment has
                // to come first.
                if (getQuickBooksDetailsResult.Entry.Count > 0)
                {
                    quickBooksDetails = getQuickBooksDetailsResult.Entry;
                    UserData.AccountingIntegrationId = quickBooksDetails[0].company_id;
                    BaseResponse<List<QBOAccountsCode>> QBOIncomeAccountsCodesResult = await dataProcessingHalo.GetQBOIncomeAccountsCodes(UserData);
                    BaseResponse<List<QBOAccountsCode>> QBOExpenseAccountsCodesResult = await dataProcessingHalo.GetQBOExpenseAccountsCodes(UserData);
                    qboIncomeAccountsCodes = QBOIncomeAccountsCodesResult.Entry;
                    qboExpenseAccountsCodes = QBOExpenseAccountsCodesResult.Entry;
                }
                BaseResponse<List<XeroDetails>> getXeroDetailsResult = await dataProcessingHalo.GetXeroDetails(UserData);
                if (getXeroDetailsResult.IsError)
                {
                    await showMessage.ShowMessageError(getXeroDetailsResult.Message);
                }
                else
                {
                    xeroDetails = getXeroDetailsResult.Entry;
                }
                BaseResponse<List<HaloAccountsCode>> getHaloAccountsCodesResult = await dataProcessingHalo.GetHaloAccountsCodes(UserData);
                if (getHaloAccountsCodesResult.IsError)
                {
                    await showMessage.ShowMessageError(getHaloAccountsCodesResult.Message);
                }
                else
                {
                    haloAccountsCodes = getHaloAccountsCodesResult.Entry;
                }
                BaseResponse<List<HaloTaxCode>> getHaloTaxCodesResult = await dataProcessingHalo.GetHaloTaxCodes(UserData);
                if (getHaloTaxCodesResult.IsError)
                {
                    await showMessage.ShowMessageError(getHaloTaxCodesResult.Message);
                }
                else
                {
                    haloTaxCodes = getHaloTaxCodesResult.Entry;
                }
                // The items come from the Entry's items property, not from Entry itself as with
                // the other requests.
                BaseResponse<BillingBotWasm.Shared.Entities.Halo.GetItems.HaloItemTable> getHaloItemTableResult = await dataProcessingHalo.GetHaloItemTable(UserData);
                if (getHaloItemTableResult.IsError)
                {
                    await showMessage.ShowMessageError(getHaloItemTableResult.Message);
                }
                else
                {
                    haloItems = getHaloItemTableResult.Entry.items;
                }
                // QuickBooks codes become options whose Id is the code's value as text and whose
                // Name is its label. AccountingMode is set to "QBO" here, but the Xero check below
                // runs later, so when both have entries the mode ends as "Xero".
                if (quickBooksDetails.Count > 0)
                {
                    UserData.AccountingMode = "QBO";
                    foreach (QBOAccountsCode entry in qboIncomeAccountsCodes)
                    {
                        DataDefaultAccountsCode someone = new DataDefaultAccountsCode { Id = entry.value.ToString(), Name = entry.label };
                        ListDefaultAccountsCode.Add(someone);
                    }
                    foreach (QBOAccountsCode entry in qboExpenseAccountsCodes)
                    {
                        DataDefaultExpenseCode someone = new DataDefaultExpenseCode { Id = entry.value.ToString(), Name = entry.label };
                        ListDefaultExpenseCode.Add(someone);
                    }
                    if (ListDefaultAccountsCode.Count > 0)
                    {
                        enabledDefaultAccountsCode = true;
                    }
                    if (ListDefaultExpenseCode.Count > 0)
                    {
                        enabledDefaultExpenseCode = true;
                    }
                }
                if (xeroDetails.Count > 0)
                {
                    UserData.AccountingMode = "Xero";
                    foreach (XeroDetails entry in xeroDetails)
                    {
                        // Each Xero detail with a non-empty default item code adds one item option
                        // using that code as Id under a fixed label. Several such details give
                        // several options with the same label.
                        if (!string.IsNullOrEmpty(entry.default_item_code))
                        {
                            DataDefaultItemCode someone = new DataDefaultItemCode { Id = entry.default_item_code, Name = "***Use Xero Default from HaloPSA***" };
                            ListDefaultItemCode.Add(someone);
                        }
                    }
                }
                // Every HaloPSA account code is added to both the income and expense lists, with
                // value2 as Id. These lists can then hold QuickBooks and HaloPSA codes together.
                if (haloAccountsCodes.Count > 0)
                {
                    foreach (HaloAccountsCode entry in haloAccountsCodes)
                    {
                        DataDefaultAccountsCode someone = new DataDefaultAccountsCode { Id = entry.value2, Name = entry.name };
                        ListDefaultAccountsCode.Add(someone);
                        DataDefaultExpenseCode persona = new DataDefaultExpenseCode { Id = entry.value2, Name = entry.name };
                        ListDefaultExpenseCode.Add(persona);
                    }
                }
                if (ListDefaultAccountsCode.Count > 0)
                {
                    enabledDefaultAccountsCode = true;
                }
                if (ListDefaultExpenseCode.Count > 0)
                {
                    enabledDefaultExpenseCode = true;
                }
                if (haloTaxCodes.Count > 0)
                {
                    foreach (HaloTaxCode entry in haloTaxCodes)
                    {
                        // Tax and item option ids are the HaloPSA numeric ids converted to text,
                        // and they are compared with the tenant's stored code strings by the
                        // dropdowns.
                        DataDefaultTaxCode someone = new DataDefaultTaxCode { Id = entry.id.ToString(), Name = entry.name };
                        ListDefaultTaxCode.Add(someone);
                    }
                    if (ListDefaultTaxCode.Count > 0)
                    {
                        enabledDefaultTaxCode = true;
                    }
                }
                if (haloItems.Count > 0)
                {
                    foreach (BillingBotWasm.Shared.Entities.Halo.GetItems.HaloItem entry in haloItems)
                    {
                        DataDefaultItemCode someone = new DataDefaultItemCode { Id = entry.id.ToString(), Name = entry.name };
                        ListDefaultItemCode.Add(someone);
                    }
                    if (ListDefaultItemCode.Count > 0)
                    {
                        enabledDefaultItemCode = true;
                    }
                }
                // Sorting happens after all sources are merged, so options from different sources
                // are interleaved by name. LINQ's default string ordering places null names first.
                ListDefaultAccountsCode = ListDefaultAccountsCode.OrderBy(item => item.Name).ToList();
                ListDefaultExpenseCode = ListDefaultExpenseCode.OrderBy(item => item.Name).ToList();
                ListDefaultTaxCode = ListDefaultTaxCode.OrderBy(item => item.Name).ToList();
                ListDefaultItemCode = ListDefaultItemCode.OrderBy(item => item.Name).ToList();

            }
            catch (Exception ex)
            {
                // A failure here is logged and shown but not returned, so OnInitializedAsync goes
                // on to map the flags and reveal the form.
                BillingBotWasm.Shared.Entities.LogError logert = new BillingBotWasm.Shared.Entities.LogError { Id = Guid.NewGuid(), TenantId = Guid.Parse(UserData.TenantId), MessageError = "Error. " + ex.Message + " - " + ex.StackTrace, DateTimeError = DateTime.Now, SourceError = "Settings.LoadTablesCodes", TypeError = "Log_client" };
                await dataProcessingBillingBot.CreateLogError(logert);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }
        /// <summary>
        /// The four option types have the same shape. Id is the value the dropdown writes into
        /// TenantSettings, and Name is the shown text that UpdateTenantSettings also copies into
        /// the stored name fields.
        /// </summary>
        public class DataDefaultAccountsCode
        {
            public string Id { get; set; }
            public string? Name { get; set; }
        }
        /// <summary>
        /// Filled from both QuickBooks expense codes and HaloPSA account codes.
        /// </summary>
        public class DataDefaultExpenseCode
        {
            public string Id { get; set; }
            public string? Name { get; set; }
        }
        /// <summary>
        /// Filled only from HaloPSA tax codes, with the numeric id as text.
        /// </summary>
        public class DataDefaultTaxCode
        {
            public string Id { get; set; }
            public string? Name { get; set; }
        }
        /// <summary>
        /// Filled from HaloPSA items and from any Xero default item codes.
        /// </summary>
        public class DataDefaultItemCode
        {
            public string Id { get; set; }
            public string? Name { get; set; }
        }
    }
}
