/*
 * Renders a Blazor page, built with hand-written RenderTreeBuilder calls, that takes a signed-in
 * user through creating a tenant. The user enters the Halo agent URL and client credentials, tests
 * them, picks default codes and global invoice and product options, accepts the terms, and
 * submits. OnInitializedAsync first gets the authentication method and fills UserData and
 * tenantViewModel with the user id, email and public IP. TestCredentials checks the credentials
 * under a new tenant Guid, stores that Guid in UserData and calls LoadTablesCodes, whose lists
 * feed the configuration dropdowns that only render after a successful test. Agreeing in the terms
 * dialog enables the submit button, and OnValidSubmit then calls SaveTenant, which maps the radio
 * selections to flags, creates the tenant, sets the processing period and adds a Tenant role
 * claim.
 */
using Blazored.LocalStorage;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Popups;
using BillingBotWasm.Shared.DTOs.Tenant;
using BillingBotWasm.Shared.Entities.Halo.GetInvoice;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.SplitButtons;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using BillingBotWasm.Shared.DTOs.Integrations;
using BillingBotWasm.Shared.Models.Integrations;

namespace BillingBotWasm.Client.Pages.Tenants
{
    /// <summary>
    /// Only users in the NewTenant role can open this page at /CreateTenant. After SaveTenant
    /// succeeds, the current identity also gets a Tenant role claim in memory.
    /// </summary>
    [Authorize(Roles = "NewTenant")]
    [Route("/CreateTenant")]
    public class CreateTenant : ComponentBase
    {
        #region "Ihyections"

        /// <summary>
        /// Used only on the auth0 path of OnInitializedAsync, to fetch an access token whose
        /// payload supplies the user identifier.
        /// </summary>
        [Inject] IAccessTokenProvider AccessTokenProvider { get; set; }

        //Helpers
        [Inject] IShowMessages showMessage { get; set; }

        //NavigationManager
        [Inject] NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Read only for the IpLookupUrl key. The value is resolved against the app's base address
        /// by ToAbsoluteUri, so a relative path works as well as an absolute one.
        /// </summary>
        [Inject] Microsoft.Extensions.Configuration.IConfiguration configuration { get; set; }      
      

        //Repositories
        [Inject] Repositories.DataProcessingTwilio dataProcessingTwilio { get; set; }
        /// <summary>
        /// Backend calls for the authentication method, credential validation, tenant creation and
        /// error logging. Every catch block in this class logs through it.
        /// </summary>
        [Inject] Repositories.DataProcessingBillingBot dataProcessingBillingBot { get; set; }
        /// <summary>
        /// Supplies the QuickBooks, Xero, accounts, tax and item lookups that LoadTablesCodes turns
        /// into dropdown data. Each call is passed UserData after TestCredentials has set its
        /// BaseUrlHalo and TenantId.
        /// </summary>
        [Inject] Repositories.DataProcessingHalo dataProcessingHalo { get; set; }
        [Inject] Repositories.DataProcessingPax8 dataProcessingPax8 { get; set; }
        #endregion

        #region "Parameters"

        //Parameters
        [CascadingParameter]
        public Task<AuthenticationState> AuthenticationState { get; set; }

        /// <summary>
        /// Shared user state supplied by an ancestor component. This page writes UserId, the
        /// primary email, Ip, TenantId, BaseUrlHalo, the accounting fields, TokenHalo,
        /// ProcessPeriod and Role into it, and passes it to every Halo lookup.
        /// </summary>
        [CascadingParameter]
        protected UserData UserData { get; set; }      
       
        /// <summary>
        /// No control in the dialog changes this flag and it starts true, so the check in
        /// UbdateButton depends only on the two agreement checkboxes.
        /// </summary>
        private bool isBettaTestAgree { get; set; } = true;
        /// <summary>
        /// Bound to the two checkboxes in the dialog footer. Both must be true before the Agree
        /// button is enabled.
        /// </summary>
        private bool isPrivacyPolicyAgree { get; set; } = false;
        private bool isTermsOfUseAgree { get; set; } = false;
        private DateTime AgreeDate { get; set; }
        /// <summary>
        /// Two-way bound to the dialog's Visible parameter. TermsofUse sets it, and either footer
        /// button clears it.
        /// </summary>
        private bool PopUpVisible { get; set; } = false;
        /// <summary>
        /// Disabled state of the dialog's Agree button. UbdateButton recomputes it after every
        /// checkbox change.
        /// </summary>
        private bool PopUpVisibleButtonDisable { get; set; } = true;

        /// <summary>
        /// Public IP returned by the lookup service, copied into both tenantViewModel.Ip and
        /// UserData.Ip.
        /// </summary>
        private string IpAddress { get; set; }

        string message = string.Empty;
        public ToastModel? toastModel = new ToastModel();

        /// <summary>
        /// Passed to the toast as its X position.
        /// </summary>
        string ToastPosition = "Right";

        /// <summary>
        /// Drives the spinner. It is cleared only at the end of the non-error path of
        /// OnInitializedAsync.
        /// </summary>
        private bool loading { get; set; } = true;
        /// <summary>
        /// Disabled state of the Create Tenant button. Only onAgreeClick sets it to false.
        /// </summary>
        private bool buttonSubmit { get; set; } = true;
        /// <summary>
        /// Disabled state of the Terms of Use button. TestCredentials enables it after a successful
        /// test, and onAgreeClick disables it again.
        /// </summary>
        private bool buttonTermsofUse { get; set; } = true;

        /// <summary>
        /// Selected value of the invoicebehavior radio group: ManuallyAssignProducts,
        /// AssignDefaultProduct, CreateProductsAutomatically or empty. SaveTenant turns it into the
        /// three product flags.
        /// </summary>
        string checkedValueAssign = string.Empty;

        /// <summary>
        /// Passed as Disabled to the product-behavior radios. It is true while ManageProduct is off
        /// and becomes false once ManageProductsChange turns product management on.
        /// </summary>
        bool showassign = true;



        /// <summary>
        /// Model for the EditForm and the payload sent to CreateTenant. TermsOfUse starts as
        /// NotApproved and becomes Approved only in onAgreeClick, which OnValidSubmit checks before
        /// saving.
        /// </summary>
        private TenantViewModel tenantViewModel { get; set; } = new TenantViewModel { TermsOfUse = "NotApproved" };

        /// <summary>
        /// Halo Params
        /// </summary>
        private List<XeroDetails> xeroDetails { get; set; } = new List<XeroDetails>();
        /// <summary>
        /// Filled by LoadTablesCodes. If this list is non-empty, the accounting mode becomes QBO
        /// and the QBO income and expense codes are loaded.
        /// </summary>
        private List<QuickBooksDetails> quickBooksDetails { get; set; } = new List<QuickBooksDetails>();
        /// <summary>
        /// QBO income and expense codes, fetched only when QuickBooks details exist. Their value
        /// and label pairs become dropdown entries.
        /// </summary>
        private List<QBOAccountsCode> qboIncomeAccountsCodes { get; set; } = new List<QBOAccountsCode>();
        private List<QBOAccountsCode> qboExpenseAccountsCodes { get; set; } = new List<QBOAccountsCode>();
        /// <summary>
        /// Halo tax codes. Each id and name becomes a ListDefaultTaxCode entry.
        /// </summary>
        private List<HaloTaxCode> haloTaxCodes { get; set; } = new List<HaloTaxCode>();
        /// <summary>
        /// Halo account codes. The value2 and name of each entry go into both the default accounts
        /// list and the default expense list.
        /// </summary>
        private List<HaloAccountsCode> haloAccountsCodes { get; set; } = new List<HaloAccountsCode>();
        private HaloItemTable haloItemTable { get; set; } = new HaloItemTable();
        /// <summary>
        /// Items taken from the Halo item table response. Their ids and names feed the item-code
        /// dropdown.
        /// </summary>
        private List<HaloItem> haloItems { get; set; } = new List<HaloItem>();

        /// <summary>
        /// Enabled state of the four default-code dropdowns. They start true and LoadTablesCodes
        /// only ever sets them to true.
        /// </summary>
        private bool enabledDefaultAccountsCode { get; set; } = true;
        private bool enabledDefaultExpenseCode { get; set; } = true;
        private bool enabledDefaultTaxCode { get; set; } = true;
        private bool enabledDefaultItemCode { get; set; } = true;

        /// <summary>
        /// Dropdown data sources whose Id and Name match the field mapping in AddCodeDropDown.
        /// LoadTablesCodes appends to them without clearing, then replaces each with a copy sorted
        /// by Name.
        /// </summary>
        private List<DataDefaultAccountsCode> ListDefaultAccountsCode = new List<DataDefaultAccountsCode>();
        private List<DataDefaultExpenseCode> ListDefaultExpenseCode = new List<DataDefaultExpenseCode>();
        private List<DataDefaultTaxCode> ListDefaultTaxCode = new List<DataDefaultTaxCode>();
        private List<DataDefaultItemCode> ListDefaultItemCode = new List<DataDefaultItemCode>();
        #endregion

        #region "Invoice Parameters"
        /// <summary>
        /// Disabled state of Test Credentials. Once it is true after a successful test, the button
        /// cannot be pressed again, so no second tenant Guid is generated and the code lists are
        /// not appended twice.
        /// </summary>
        private bool buttonTestCredentials = false;
        /// <summary>
        /// Gates BuildConfiguration, which also holds the Terms of Use and Create Tenant buttons.
        /// Submitting is therefore impossible before a successful credential test.
        /// </summary>
        bool showDropdowns = false;

        /// <summary>
        /// Selected global invoice behavior. It stays empty until a radio is picked, in which case
        /// SaveTenant leaves all three invoice flags false.
        /// </summary>
        string checkedValueAssignInvoice = string.Empty;
        #endregion

        #region "Defaul Method"
        /// <summary>
        /// Set from the backend in OnInitializedAsync. Only the values auth0 and B2C change
        /// behavior there.
        /// </summary>
        string authenticationMethod = string.Empty;
        #endregion

        #region "Layout"

        /// <summary>
        /// Sequence numbers are literals so the renderer can match frames across renders. Each
        /// helper is given one number and opens a region, which gives its own frames a separate
        /// numbering that starts at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "BillingBot :: Create Tenant")));
            builder.CloseComponent();

            // The spinner shows above the form while loading is true, but the form is rendered
            // either way.
            if (loading)
            {
                builder.AddMarkupContent(2, "<div class=\"spinner-border text-primary\" style=\"width: rem; height: 5rem;\" role=\"status\"></div>");
            }

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "my-darkmode");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "container mt-3");
            builder.AddAttribute(7, "style", "width: 60%; border: 0px hidden #212121");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card text-white bg-light mb-1");
            builder.AddAttribute(10, "style", "border: 0px none rgba(0, 0, 0, 0.125)");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body pb-1");
            builder.AddAttribute(13, "style", "background-color: #323031; border: 0px none #323031");
            builder.OpenComponent<EditForm>(14);
            builder.AddComponentParameter(15, "Model", tenantViewModel);
            // Submitting goes through EditForm, so OnValidSubmit only runs after
            // DataAnnotationsValidator reports no errors on tenantViewModel.
            builder.AddComponentParameter(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            builder.AddComponentParameter(17, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmit));
            // The template ignores the EditContext it receives and always renders
            // BuildFormContent.
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // The dialog and toast sit outside the card but inside the outer wrapper, and they are
            // rendered on every pass. The dialog shows only while PopUpVisible is true.
            BuildTermsDialog(builder, 19);
            BuildToast(builder, 20);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Form body: the URL field, the Halo credential fields, the Test Credentials button and,
        /// after a successful test, the configuration section.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Turns on the model's data-annotation rules, whose results the ValidationMessage
            // components next to each field display.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section custom-form");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "content-wrapper");
            builder.AddAttribute(7, "style", "background-color: #323031");
            builder.AddMarkupContent(8, "<h3 style=\"color: #ffffff;\">Create BillingBot Tenant</h3>");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row material");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-1");
            AddInfoIcon(builder, 13, "<b class=\"form-subtitile\" style=\"color: #ffffff;\">Tenant Information</b>", "info-icon-agenturl",
                "The URL of your HaloPSA agent portal (e.g. yourmsp.halopsa.com)");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row mb-3");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-xs-12 col-sm-12 col-lg-12 col-md-12");
            // Each field passes its current value, a setter and a property expression. Together
            // these form a two-way binding that EditForm can validate.
            AddTextBoxField(builder, 18, "HaloPSA Agent URL", tenantViewModel.BaseUrl_Halo,
                value => tenantViewModel.BaseUrl_Halo = value, () => tenantViewModel.BaseUrl_Halo);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "row");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6 mb-1");
            AddInfoIcon(builder, 23, "<b class=\"form-subtitile\" style=\"color: #ffffff;\">API Keys</b>", "info-icon-apikeys",
                "The Client ID and Client Secret for HaloPSA and Pax8. Refer to the documents at docs.product.example for information on how to configure and retrieve these values.");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row  mb-3");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-xs-12 col-sm-12 col-lg-12 col-md-12");
            AddTextBoxField(builder, 28, "HaloPSA Client ID", tenantViewModel.ClientId_Halo,
                value => tenantViewModel.ClientId_Halo = value, () => tenantViewModel.ClientId_Halo);
            builder.CloseElement();
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col-xs-12 col-sm-12 col-lg-12 col-md-12");
            // isPassword masks the secret as it is typed in the browser.
            AddTextBoxField(builder, 31, "HaloPSA Client Secret", tenantViewModel.ClientSecret_Halo,
                value => tenantViewModel.ClientSecret_Halo = value, () => tenantViewModel.ClientSecret_Halo, isPassword: true);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-xs-12 col-sm-12 col-lg-12 col-md-12");
            builder.AddAttribute(36, "style", "text-align: center");
            BuildTestCredentialsButton(builder, 37);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(38, "<br>");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "row");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-xs-12 col-sm-12 col-lg-12 col-md-12");
            // showDropdowns becomes true only after TestCredentials succeeds and LoadTablesCodes
            // has run.
            if (showDropdowns)
            {
                BuildConfiguration(builder, 43);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// TestCredentials starts and stops this button's spinner. The reference capture stores the
        /// component instance in testCredsButton after render, so the click handler can reach it.
        /// </summary>
        private void BuildTestCredentialsButton(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfProgressButton>(0);
            builder.AddComponentParameter(1, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, TestCredentials));
            // Disabled follows buttonTestCredentials, which becomes true after a successful test.
            builder.AddComponentParameter(3, "Disabled", buttonTestCredentials);
            builder.AddComponentParameter(4, "Content", "Test Credentials");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(spin =>
            {
                spin.OpenComponent<ProgressButtonSpinSettings>(0);
                spin.AddComponentParameter(1, "Position", Syncfusion.Blazor.SplitButtons.SpinPosition.Right);
                spin.AddComponentParameter(2, "Width", "20");
                spin.AddComponentParameter(3, "SpinTemplate", (RenderFragment)(template => template.AddMarkupContent(0, "<div class=\"template\"></div>")));
                spin.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(6, component => testCredsButton = (SfProgressButton)component);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Configuration section shown after a successful test. It holds four default-code
        /// dropdowns, four global modifier checkboxes, the invoice behavior radios, the product
        /// lifecycle switch with its own radios, and the Terms of Use and submit buttons.
        /// </summary>
        private void BuildConfiguration(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-6");
            AddInfoIcon(builder, 4, "<label>Default Accounts Code: </label>", "info-icon-default-accounts-code",
                "The default income account code that charges should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            // The accounts and expense dropdowns have no Value binding. Their change handlers copy
            // both the selected code and its display name into tenantViewModel. The accounts
            // dropdown passes a null width, so no Width parameter is set for it.
            AddCodeDropDown(builder, 5, ListDefaultAccountsCode, "Select Default Income Account", null, enabledDefaultAccountsCode, AccountsCodeChanged);
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-6");
            AddInfoIcon(builder, 8, "<label>Default Expense Code: </label>", "info-icon-default-expense-code",
                "The default expense account code that items should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            AddCodeDropDown(builder, 9, ListDefaultExpenseCode, "Select Default Expense Account", "150", enabledDefaultExpenseCode, ExpenseCodeChanged);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-6");
            AddInfoIcon(builder, 14, "<label>Default Tax Code: </label>", "info-icon-default-tax-code",
                "The default tax code that items should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            AddCodeDropDown(builder, 15, ListDefaultTaxCode, "Select Default Tax Code", "150", enabledDefaultTaxCode, TaxCodeChanged);
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-6");
            AddInfoIcon(builder, 18, "<label>Default Item Code: </label>", "info-icon-default-item-code",
                "The default item code that charges should be linked to if a specific override hasn't been set per SKU. Optional but encouraged.");
            // Item code is the only dropdown bound two-way. It writes the selected Id straight
            // into DefaultItemCode and stores no name.
            AddCodeDropDown(builder, 19, ListDefaultItemCode, "Select Default Item Code", "150", enabledDefaultItemCode,
                value => tenantViewModel.DefaultItemCode = value, tenantViewModel.DefaultItemCode, () => tenantViewModel.DefaultItemCode);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(20, "<br>\r\n<br>");
            AddInfoIcon(builder, 21, "<b class=\"form-subtitile\" style=\"color: #ffffff;\">Global Modifiers</b>", "info-icon-globalsettings",
                "These invoice modifiers can be set globally to apply to all customers. You can still override these at the customer level.");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row mt-3 pl-2");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-3");
            // The global modifiers bind directly to boolean properties on tenantViewModel, and
            // SaveTenant sends them unchanged.
            AddCheckBox(builder, 26, "Drop Azure Lines", tenantViewModel.DropAzureLines,
                value => tenantViewModel.DropAzureLines = value, () => tenantViewModel.DropAzureLines);
            builder.CloseElement();
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col-3");
            AddCheckBox(builder, 29, "Collapse Azure Lines", tenantViewModel.CollapseAzureLines,
                value => tenantViewModel.CollapseAzureLines = value, () => tenantViewModel.CollapseAzureLines);
            builder.CloseElement();
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-3");
            AddCheckBox(builder, 32, "Drop Favorable Prorata", tenantViewModel.DropFavorableProRata,
                value => tenantViewModel.DropFavorableProRata = value, () => tenantViewModel.DropFavorableProRata);
            builder.CloseElement();
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-3");
            AddCheckBox(builder, 35, "Drop Zero Dollar Lines", tenantViewModel.DropZeroDollarLines,
                value => tenantViewModel.DropZeroDollarLines = value, () => tenantViewModel.DropZeroDollarLines);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(36, "<br>");
            AddInfoIcon(builder, 37, "<b class=\"form-subtitile\" style=\"color: #ffffff;\">Global Invoice Behavior</b>", "info-icon-globalinvoice",
                "This setting controls whether charges from BillingBot are appended to existing invoices for customers or added to new invoices. This setting can be overridden at the client level.");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "row mt-3 pl-2");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "col-12");
            // These three radios share the name assign and each carries a literal value.
            // SaveTenant compares checkedValueAssignInvoice against the same strings, so renaming
            // a value here requires the same change there.
            AddRadioButton(builder, 42, "Always Create New Invoices in HaloPSA", "assign", "AssignNewInvoice",
                checkedValueAssignInvoice, value => checkedValueAssignInvoice = value, () => checkedValueAssignInvoice);
            AddRadioButton(builder, 43, "Always Append Charges to the Latest Invoices in HaloPSA", "assign", "AssignLastInvoice",
                checkedValueAssignInvoice, value => checkedValueAssignInvoice = value, () => checkedValueAssignInvoice);
            AddRadioButton(builder, 44, "Always Append Charges to the Recurring Invoices in HaloPSA", "assign", "AssignRecurringInvoice",
                checkedValueAssignInvoice, value => checkedValueAssignInvoice = value, () => checkedValueAssignInvoice);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(45, "<br>");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "row");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "style", "text-align: center");
            AddInfoIcon(builder, 50, "<label>Manage Product Lifecycles </label>", "info-icon-manage-product-lifecycle",
                "Enable product lifecycle management functionality. This allows BillingBot to create and manage Items/Products in HaloPSA. Enabling this unlocks additional functionality. When managing product lifecycles you have three options for the default operation BillingBot will perform when it finds a new SKU that isn't matched to a HaloPSA item.");
            // The switch has a two-way binding on ManageProduct and also a ValueChange handler.
            // ManageProductsChange reads ManageProduct to decide whether to preselect and enable
            // the product-behavior radios.
            builder.OpenComponent<SfSwitch<bool>>(51);
            builder.AddComponentParameter(52, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, ManageProductsChange));
            builder.AddComponentParameter(53, "Checked", tenantViewModel.ManageProduct);
            builder.AddComponentParameter(54, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => tenantViewModel.ManageProduct = value));
            builder.AddComponentParameter(55, "CheckedExpression", (Expression<Func<bool>>)(() => tenantViewModel.ManageProduct));
            builder.CloseComponent();
            builder.AddMarkupContent(56, "<br>\r\n<br>");
            builder.CloseElement();

            // The behavior radios render only while ManageProduct is on. SaveTenant also ignores
            // checkedValueAssign when it is off.
            if (tenantViewModel.ManageProduct)
            {
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "col-12");
                AddInfoIcon(builder, 59, "<label>How should BillingBot handle new, missing, or unmatched items?</label>", "info-icon-newmissingunmatched",
                    "In order for posted charges to successfully sync from HaloPSA to your accounting platform all products must be linked to items in HaloPSA that are also syncing to your accounting integration. BillingBot can deal with this charges in several ways from forcing you to reconcile them to automatically creating the missing items and syncing them from HaloPSA to your accounting integration using the default codes you defined above.");
                // showassign is passed as Disabled, so these radios stay disabled until
                // ManageProductsChange sets it to false.
                AddRadioButton(builder, 60, "Prompt me to manually reconcile new, missing, or unmatched products to HaloPSA items", "invoicebehavior", "ManuallyAssignProducts",
                    checkedValueAssign, value => checkedValueAssign = value, () => checkedValueAssign, showassign);
                AddInfoIcon(builder, 61, string.Empty, "info-icon-product-behavior",
                    "Manually Assign Products: BillingBot will prompt you to match missing items before posting.");
                AddRadioButton(builder, 62, "Automatically use the default item code selected above when creating or reconciling charges", "invoicebehavior", "AssignDefaultProduct",
                    checkedValueAssign, value => checkedValueAssign = value, () => checkedValueAssign, showassign);
                AddInfoIcon(builder, 63, string.Empty, "info-icon-assign-default",
                    "Assign Default Product: BillingBot will use the default item you specified and send charges to HaloPSA linked to that item code.");
                AddRadioButton(builder, 64, "Create items in HaloPSA automatically using the default income, expense, and tax codes defined above", "invoicebehavior", "CreateProductsAutomatically",
                    checkedValueAssign, value => checkedValueAssign = value, () => checkedValueAssign, showassign);
                AddInfoIcon(builder, 65, string.Empty, "info-icon-create-automatically",
                    "Create Products Automatically: BillingBot will create a new product in HaloPSA for missing items and assign the default income/expense accounts and tax code you specified. Fully automated operation requires this option to be chosen.");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(66, "<br>\r\n<br>");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "row mb-3");
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "col-xs-3 col-sm-3 col-lg-3 col-md-3");
            // Opens the terms dialog. Its disabled state follows buttonTermsofUse.
            AddButton(builder, 71, "Terms of Use", buttonTermsofUse, TermsofUse);
            builder.CloseElement();
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-xs-6 col-sm-6 col-lg-6 col-md-6");
            // Shows any validation message the model produces for TermsOfUse, which has no input
            // control of its own on the form.
            builder.OpenComponent<ValidationMessage<string>>(74);
            builder.AddComponentParameter(75, "For", (Expression<Func<string>>)(() => tenantViewModel.TermsOfUse));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "col-xs-3 col-sm-3 col-lg-3 col-md-3");
            builder.AddAttribute(78, "style", "text-align: right");
            // A submit-type button with no click handler, so clicking it submits the EditForm. It
            // stays disabled until onAgreeClick sets buttonSubmit to false.
            AddButton(builder, 79, "Create Tenant", buttonSubmit, null, "submit");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        /// <summary>
        /// Modal dialog holding both policy components and a footer with the agreement checkboxes.
        /// VisibleChanged writes back to PopUpVisible when the dialog closes itself.
        /// </summary>
        private void BuildTermsDialog(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "50%");
            builder.AddComponentParameter(2, "MinHeight", "400");
            builder.AddComponentParameter(3, "IsModal", true);
            builder.AddComponentParameter(4, "Visible", PopUpVisible);
            builder.AddComponentParameter(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => PopUpVisible = value));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddComponentParameter(1, "Header", (RenderFragment)(header => header.AddContent(0, " Software Terms of Use and Privacy Policy ")));
                dialog.AddComponentParameter(2, "Content", (RenderFragment)BuildPolicies);
                dialog.AddComponentParameter(3, "FooterTemplate", (RenderFragment)BuildDialogFooter);
                dialog.CloseComponent();
                dialog.OpenComponent<DialogAnimationSettings>(4);
                dialog.AddComponentParameter(5, "Effect", DialogEffect.None);
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Stacks the two policy text components inside the dialog content.
        /// </summary>
        private void BuildPolicies(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "Policies");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "PrivacyPolicy");
            builder.OpenComponent<JaldaFenPrivacyPolicy_v1>(4);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "PrivacyPolicy");
            builder.OpenComponent<JaldaFenSoftwareTermsOfUse_v1>(7);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each checkbox passes UbdateButton as its change callback, so the Agree button's state is
        /// recomputed after every tick. Disagree passes null for disabled, so it is never disabled.
        /// </summary>
        private void BuildDialogFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "left");
            AddCheckBox(builder, 2, "I Agree to the PelroRa Cloud Concepts Privacy Policy", isPrivacyPolicyAgree,
                value => isPrivacyPolicyAgree = value, () => isPrivacyPolicyAgree, UbdateButton);
            AddCheckBox(builder, 3, "I Agree to the BillingBot Terms of Use", isTermsOfUseAgree,
                value => isTermsOfUseAgree = value, () => isTermsOfUseAgree, UbdateButton);
            builder.CloseElement();
            AddButton(builder, 4, "Agree", PopUpVisibleButtonDisable, onAgreeClick);
            AddButton(builder, 5, "Disagree", null, onDisagreeClick);
        }

        /// <summary>
        /// Toast with a 5000 ms timeout. Its instance is captured into ToastObj, which ShowMessage
        /// depends on, so ShowMessage can only work after this has rendered.
        /// </summary>
        private void BuildToast(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfToast>(0);
            builder.AddComponentParameter(1, "ID", "toast_type");
            builder.AddComponentParameter(2, "Timeout", 5000);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(0);
                toast.AddComponentParameter(1, "X", ToastPosition);
                toast.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(4, component => ToastObj = (SfToast)component);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits the caption and an info icon as raw markup, then attaches an SfTooltip through a
        /// CSS id selector, so each iconId must be unique on the page. An empty caption emits only
        /// the icon. For example, iconId info-icon-agenturl gives the target #info-icon-agenturl.
        /// The caption is inserted as markup, so callers can pass HTML such as bold subtitles.
        /// </summary>
        private static void AddInfoIcon(RenderTreeBuilder builder, int sequence, string caption, string iconId, string tooltip)
        {
            builder.OpenRegion(sequence);
            var icon = $"<i class=\"fas fa-info-circle\" id=\"{iconId}\"></i>";
            builder.AddMarkupContent(0, string.IsNullOrEmpty(caption) ? icon : caption + " " + icon);
            builder.OpenComponent<SfTooltip>(1);
            builder.AddComponentParameter(2, "Target", "#" + iconId);
            builder.AddComponentParameter(3, "Content", tooltip);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The same valueExpression goes to the text box and to its ValidationMessage, which ties
        /// the message to that model property. Type is set only when isPassword is true; otherwise
        /// the control keeps its default type.
        /// </summary>
        private void AddTextBoxField(RenderTreeBuilder builder, int sequence, string placeholder, string value,
            System.Action<string> setValue, Expression<Func<string>> valueExpression, bool isPassword = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Placeholder", placeholder);
            if (isPassword)
            {
                builder.AddComponentParameter(2, "Type", InputType.Password);
            }
            builder.AddComponentParameter(3, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(7);
            builder.AddComponentParameter(8, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic dropdown whose items expose Id and Name, mapped through
        /// DropDownListFieldSettings. Value and ValueExpression are set only when valueExpression
        /// is given. Otherwise the control keeps its own selection and valueChanged receives the
        /// chosen Id. Width is skipped when null.
        /// </summary>
        private void AddCodeDropDown<TItem>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> dataSource, string placeholder,
            string width, bool enabled, System.Action<string> valueChanged, string value = null, Expression<Func<string>> valueExpression = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfDropDownList<string, TItem>>(0);
            builder.AddComponentParameter(1, "AllowFiltering", true);
            builder.AddComponentParameter(2, "DataSource", dataSource);
            builder.AddComponentParameter(3, "Placeholder", placeholder);
            if (width != null)
            {
                builder.AddComponentParameter(4, "Width", width);
            }
            builder.AddComponentParameter(5, "Enabled", enabled);
            if (valueExpression != null)
            {
                builder.AddComponentParameter(6, "Value", value);
                builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            }
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Value", "Id");
                fields.AddComponentParameter(2, "Text", "Name");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// onChange is optional and wired to the onchange attribute. Without it, only
        /// CheckedChanged updates the bound value.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, string label, bool value,
            System.Action<bool> setValue, Expression<Func<bool>> valueExpression, System.Action onChange = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfCheckBox<bool>>(0);
            if (onChange != null)
            {
                builder.AddComponentParameter(1, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, onChange));
            }
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "Checked", value);
            builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddComponentParameter(5, "CheckedExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Radios in one group share a name and the same checkedValue string, and the radio whose
        /// value equals checkedValue shows as selected. Disabled is sent only when a value is
        /// supplied.
        /// </summary>
        private void AddRadioButton(RenderTreeBuilder builder, int sequence, string label, string name, string value, string checkedValue,
            System.Action<string> setChecked, Expression<Func<string>> checkedExpression, bool? disabled = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfRadioButton<string>>(0);
            builder.AddComponentParameter(1, "Label", label);
            if (disabled.HasValue)
            {
                builder.AddComponentParameter(2, "Disabled", disabled.Value);
            }
            builder.AddComponentParameter(3, "Name", name);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "Checked", checkedValue);
            builder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<string>(this, setChecked));
            builder.AddComponentParameter(7, "CheckedExpression", checkedExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Optional parts are added only when supplied: type for the submit button, OnClick when a
        /// handler exists, and Disabled when it is not null.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string content, bool? disabled, System.Action onClick, string type = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfButton>(0);
            if (type != null)
            {
                builder.AddComponentParameter(1, "Type", type);
            }
            if (onClick != null)
            {
                builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onClick));
            }
            if (disabled.HasValue)
            {
                builder.AddComponentParameter(3, "Disabled", disabled.Value);
            }
            builder.AddComponentParameter(4, "Content", content);
            builder.AddComponentParameter(5, "class", "e-btn-pelrora-light-padded-hw");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion

        /// <summary>
        /// Gets the authentication method, then identifies the user and records the id, email and
        /// public IP before turning off the spinner. An empty method shows an error and leaves
        /// loading true. Any exception is logged through the backend and shown to the user.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                authenticationMethod = await LoadAuthenticationMethod();

                if (string.IsNullOrEmpty(authenticationMethod))
                {
                    await showMessage.ShowMessageError("ERROR! authenticationMethod");
                }
                else
                {
                    var authState = await AuthenticationState;
                    var user = authState.User;


                    if (user.Identity.IsAuthenticated)
                    {
                        string userId = string.Empty;

                        // For auth0, the first value in the access token's payload is taken as the
                        // user identifier. It is later stored as the primary email value.
                        if (authenticationMethod == "auth0")
                        {
                            var tokenResult = await AccessTokenProvider.RequestAccessToken();
                            if (tokenResult.TryGetToken(out var accessToken))
                            {
                                var handler = new JwtSecurityTokenHandler();
                                var token = handler.ReadJwtToken(accessToken.Value);

                                var dataToken = token?.Payload?.Values?.ToList();
                                userId = dataToken[0].ToString();
                            }
                        }

                        ClaimsIdentity claimsIdentity = user?.Identity as ClaimsIdentity;
                        // sub is read for both methods and becomes UserData.UserId.
                        string sub = claimsIdentity.FindFirst("sub")?.Value;
                        string emailsClaimValue = string.Empty;

                        if (authenticationMethod == "B2C")
                        {
                            emailsClaimValue = claimsIdentity.FindFirst("emails")?.Value;
                        }

                        if (authenticationMethod == "auth0")
                        {
                            emailsClaimValue = userId;
                        }

                        UserData.UserId = sub;

                        // The B2C emails claim is parsed as a JSON array of strings, and its first
                        // entry becomes the primary email. A claim that is not a JSON array is
                        // reported to the console and the email stays unset.
                        if(authenticationMethod == "B2C" && !string.IsNullOrEmpty(emailsClaimValue))
                        {
                            try
                            {
                                var emailsArray = JsonSerializer.Deserialize<string[]>(emailsClaimValue);
                                if (emailsArray != null && emailsArray.Length > 0)
                                {
                                    UserData.PrimaryUserEmail = emailsArray[0]; // Assign first email in the array
                                    tenantViewModel.PrimaryUserEmail = emailsArray[0];
                                }
                            }
                            catch (JsonException)
                            {
                                Console.WriteLine("Failed to deserialize email claim.");
                            }
                        }

                        if (authenticationMethod == "auth0")
                        {
                            UserData.PrimaryUserEmail = emailsClaimValue;
                            tenantViewModel.PrimaryUserEmail = emailsClaimValue;
                        }

                        // For B2C, the sub claim must be a Guid, because Guid.Parse throws
                        // otherwise and control passes to the catch. For auth0, a new random Guid
                        // is used instead.
                        if (authenticationMethod == "B2C")
                        {
                            tenantViewModel.UserId = Guid.Parse(sub);
                        }

                        if (authenticationMethod == "auth0")
                        {
                            tenantViewModel.UserId = Guid.NewGuid();
                        }

                        // The public IP comes from the IpLookupUrl service with a 10-second timeout. A
                        // timeout or failure throws and ends up in the catch block, leaving the
                        // spinner shown.
                        string publicIpAddress = await new HttpClient { Timeout = TimeSpan.FromSeconds(10) }
                            .GetStringAsync(navigationManager.ToAbsoluteUri(configuration["IpLookupUrl"]));

                        Console.WriteLine($"My public IP address is: {publicIpAddress}");
                        IpAddress = publicIpAddress;
                        tenantViewModel.Ip = IpAddress;
                        UserData.Ip = IpAddress;
                    }

                    // Reached whether or not the user is authenticated, but only when an
                    // authentication method was returned.
                    loading = false;
                }
            }
            catch(Exception ex)
            {
                // Log record with a new id, the exception message and stack trace, and the method
                // name as its source. It is sent to the backend before the error message is shown.
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "CreateTenant.OnInitializedAsync",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Runs after validation passes. If TermsOfUse is not Approved, it only shows an error, and
        /// only when buttonSubmit is false. Otherwise it awaits SaveTenant and then navigates to
        /// /Integrations.
        /// </summary>
        private async void OnValidSubmit()
        {
            if(tenantViewModel.TermsOfUse != "Approved")
            {
                if(buttonSubmit == false)
                {
                    await showMessage.ShowMessageError("You must approve terms of use");
                }
            }
            else
            {
                await SaveTenant();
                navigationManager.NavigateTo("/Integrations", forceLoad: false, replace: false);
            }
            

        }

        /// <summary>
        /// Does nothing; invalid fields are reported by the ValidationMessage components.
        /// </summary>
        private void OnInvalidSubmit()
        {

        }

        /// <summary>
        /// Clears all six behavior flags, sets at most one product flag and one invoice flag from
        /// the radio strings, then posts tenantViewModel. On success it stores the new tenant id
        /// and Halo token, sets the processing period, adds a Tenant role claim and shows a success
        /// toast. An error response shows a danger toast and stops.
        /// </summary>
        private async Task SaveTenant()
        {
            try
            {
                // The flags are reset first so none stays set from an earlier value of the radio
                // strings. For example, with ManageProduct off all three product flags end up
                // false, whatever checkedValueAssign holds.
                tenantViewModel.ManuallyAssignProduct = false;
                tenantViewModel.AssignDefaultProduct = false;
                tenantViewModel.CreateProductAutomatically = false;

                tenantViewModel.AssignNewInvoice = false;
                tenantViewModel.AssignLastInvoice = false;
                tenantViewModel.AssignRecurringInvoice = false;

                if (tenantViewModel.ManageProduct)
                {
                    if (checkedValueAssign == "ManuallyAssignProducts")
                    {
                        tenantViewModel.ManuallyAssignProduct = true;
                    }

                    if (checkedValueAssign == "AssignDefaultProduct")
                    {
                        tenantViewModel.AssignDefaultProduct = true;
                    }

                    if (checkedValueAssign == "CreateProductsAutomatically")
                    {
                        tenantViewModel.CreateProductAutomatically = true;
                    }

                }

                if(checkedValueAssignInvoice == "AssignNewInvoice")
                {
                    tenantViewModel.AssignNewInvoice = true;
                }

                if (checkedValueAssignInvoice == "AssignLastInvoice")
                {
                    tenantViewModel.AssignLastInvoice = true;
                }

                if (checkedValueAssignInvoice == "AssignRecurringInvoice")
                {
                    tenantViewModel.AssignRecurringInvoice = true;
                }

                var newTenant = await dataProcessingBillingBot.CreateTenant(tenantViewModel);

                if (newTenant.IsError)
                {
                    await ShowMessage(new ToastModel { Title = "Error!", Content = newTenant.Message, CssClass = "e-toast-danger", Icon = "e-error toast-icons" });
                    return;
                }

                // This replaces the Guid that TestCredentials put in UserData with the id the
                // backend returned.
                UserData.TenantId = newTenant.Entry.Id.ToString();
                UserData.TokenHalo = newTenant.Entry.TokenHalo;

                // Runs after the tenant exists and writes UserData.ProcessPeriod.
                LoadPeriodProcess();

                // You can now access user claims like 'sub' or 'email' if available
                var authState = await AuthenticationState;
                var user = authState.User;

                if (user.Identity.IsAuthenticated)
                {
                    ClaimsIdentity claimsIdentity = user?.Identity as ClaimsIdentity;

                    string sub = claimsIdentity.FindFirst("sub")?.Value;
                    // The emails claim is read again here without checking the authentication
                    // method. Only a value in JSON-array form yields an email; other values are
                    // reported to the console or skipped.
                    string emailsClaimValue = claimsIdentity.FindFirst("emails")?.Value;


                    if (!string.IsNullOrEmpty(emailsClaimValue))
                    {
                        try
                        {
                            var emailsArray = JsonSerializer.Deserialize<string[]>(emailsClaimValue);
                            if (emailsArray != null && emailsArray.Length > 0)
                            {
                                UserData.PrimaryUserEmail = emailsArray[0]; // Assign first email in the array
                            }
                        }
                        catch (JsonException)
                        {
                            Console.WriteLine("Failed to deserialize email claim.");
                        }
                    }


                    string role = "Tenant"; // Change to your desired role

                    // Add claim dynamically
                    var newClaims = new Claim(claimsIdentity.RoleClaimType, role);
                    // The claim is added to the identity object held in memory, and UserData.Role
                    // mirrors it. StateHasChanged then re-renders so role-dependent output can
                    // update.
                    claimsIdentity.AddClaim(newClaims);

                    UserData.Role = role;
                    StateHasChanged();
                }


                await ShowMessage(new ToastModel { Title = "Successfully Created", Content = "", CssClass = "e-toast-success", Icon = "e-success toast-icons" });
            }
            catch (Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "CreateTenant.SaveTenant",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }

        }


        SfProgressButton? testCredsButton; // declare variable for button
        /// <summary>
        /// Checks the entered Halo credentials through the backend under a new tenant Guid, which
        /// also becomes tenantViewModel.Id. On success it disables the button, stores the URL and
        /// Guid in UserData, loads the code lists, reveals the configuration and enables Terms of
        /// Use.
        /// </summary>
        private async Task TestCredentials()
        {
            try
            {
                // testCredsButton is set by the reference capture during render, so it exists by
                // the time the button can be clicked.
                await testCredsButton.StartAsync(0.0); // animation is started

                Guid tenantId = Guid.NewGuid();

                tenantViewModel.Id = tenantId;

                ValidateCredentialRequest validateCredentialRequest = new ValidateCredentialRequest
                {
                    ClientId = tenantViewModel.ClientId_Halo,
                    ClientSecret = tenantViewModel.ClientSecret_Halo,
                    TenantId = tenantId.ToString(),
                    IntegrationCode = "halo",
                    BaseUrl = tenantViewModel.BaseUrl_Halo,
                    EnabledPax8OAuth2 = false,
                    Validated = true
                };


                // Two levels of failure: IsError for a call that failed, and Entry.Error for
                // credentials the backend rejected.
                var dataTest = await dataProcessingBillingBot.ValidateIntegration(validateCredentialRequest);


                if (dataTest.IsError)
                {
                    await showMessage.ShowMessageError(dataTest.Message);
                }
                else
                {
                    if (dataTest.Entry.Error)
                    {
                        await showMessage.ShowMessageError("!Error. Invalid Data");
                        return;
                    }
                    
                    buttonTestCredentials = true;

                    UserData.BaseUrlHalo = tenantViewModel.BaseUrl_Halo;
                    // Must be set before LoadTablesCodes, which passes UserData to every Halo
                    // lookup.
                    UserData.TenantId = tenantId.ToString();

                    //Enable Configuration Dropdowns
                    await LoadTablesCodes();
                    showDropdowns = true;
                    buttonTermsofUse = false;



                    await showMessage.ShowMessageExitoso("Credential test successful!");
                }

                await testCredsButton.EndProgressAsync(); // Stop the progress button

                // Re-renders with the configuration section and the new button states.
                StateHasChanged();



            }
            catch(Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "CreateTenant.TestCredentials",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }
        }


        

        /// <summary>
        /// Fetches the accounting and Halo lookups, then fills the four dropdown lists. QuickBooks
        /// details add QBO income and expense codes. Xero details set the mode to Xero and add
        /// their default item codes. Halo account codes go into both the accounts and expense
        /// lists, and tax codes and items fill their own lists. Every list is then sorted by Name.
        /// </summary>
        private async Task LoadTablesCodes()
        {
            try
            {
                var listQuickBooksDetails = await dataProcessingHalo.GetQuickBooksDetails(UserData);

                if (listQuickBooksDetails.IsError)
                {
                    await showMessage.ShowMessageError(listQuickBooksDetails.Message);
                }

                if (listQuickBooksDetails.Entry.Count > 0)
                {
                    quickBooksDetails = listQuickBooksDetails.Entry;

                    // Only the first company's id is used as the accounting integration id. It is
                    // set before the QBO code calls that receive UserData.
                    UserData.AccountingIntegrationId = quickBooksDetails[0].company_id;



                    var listQBOIncomeCodes = await dataProcessingHalo.GetQBOIncomeAccountsCodes(UserData);
                    var listQBOExpensecodes = await dataProcessingHalo.GetQBOExpenseAccountsCodes(UserData);

                    qboIncomeAccountsCodes = listQBOIncomeCodes.Entry;
                    qboExpenseAccountsCodes = listQBOExpensecodes.Entry;

                }


                // Xero details are fetched whether or not QBO exists. If both return entries, the
                // Xero block runs later and its mode replaces QBO.
                var dataXero = await dataProcessingHalo.GetXeroDetails(UserData);

                if (dataXero.IsError)
                {
                    await showMessage.ShowMessageError(dataXero.Message);
                }
                else
                {
                    xeroDetails = dataXero.Entry;
                }

                var listHaloAccountsCodes = await dataProcessingHalo.GetHaloAccountsCodes(UserData);

                if (listHaloAccountsCodes.IsError)
                {
                    await showMessage.ShowMessageError(listHaloAccountsCodes.Message);
                }
                else
                {
                    haloAccountsCodes = listHaloAccountsCodes.Entry;
                }

                var listHaloTaxCodes = await dataProcessingHalo.GetHaloTaxCodes(UserData);

                if (listHaloTaxCodes.IsError)
                {
                    await showMessage.ShowMessageError(listHaloTaxCodes.Message);
                }
                else
                {
                    haloTaxCodes = listHaloTaxCodes.Entry;
                }

                var listhaloItems = await dataProcessingHalo.GetHaloItemTable(UserData);

                if (listhaloItems.IsError)
                {
                    await showMessage.ShowMessageError(listhaloItems.Message);
                }
                else
                {
                    haloItems = listhaloItems.Entry.items;
                }

                if (quickBooksDetails.Count > 0)
                {
                    // The mode string is stored both in UserData and in the tenant sent to the
                    // backend.
                    UserData.AccountingMode = "QBO";
                    tenantViewModel.AccountingIntegration = "QBO";

                    foreach (var accountcodes in qboIncomeAccountsCodes) {

                        // The QBO value is converted with ToString because dropdown Ids are
                        // strings, matching the Halo entries added later.
                        DataDefaultAccountsCode data = new DataDefaultAccountsCode
                        {
                            Id = accountcodes.value.ToString(),
                            Name = accountcodes.label
                        };

                        ListDefaultAccountsCode.Add(data);
                    }


                    foreach (var expenseCodes in qboExpenseAccountsCodes)
                    {
                        DataDefaultExpenseCode data = new DataDefaultExpenseCode
                        {
                            Id = expenseCodes.value.ToString(),
                            Name = expenseCodes.label
                        };

                        ListDefaultExpenseCode.Add(data);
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
                    tenantViewModel.AccountingIntegration = "Xero";

                    foreach(var xero in  xeroDetails)
                    {
                        // Only Xero rows that have a default item code add an entry, all under the
                        // same fixed label, so several such rows produce identical labels.
                        if (!string.IsNullOrEmpty(xero.default_item_code))
                        {
                            DataDefaultItemCode data = new DataDefaultItemCode
                            {
                                Id = xero.default_item_code,
                                Name = "***Use Xero Default from HaloPSA***"
                            };

                            ListDefaultItemCode.Add(data);
                        }
                    }
                }

                if(haloAccountsCodes.Count > 0)
                {
                    // Each Halo account code is offered both as an income option and an expense
                    // option, keyed by value2. When QBO is connected, these are appended after the
                    // QBO codes in the same lists.
                    foreach(var haloaccountCodes in haloAccountsCodes)
                    {
                        DataDefaultAccountsCode data = new DataDefaultAccountsCode
                        {
                            Id = haloaccountCodes.value2,
                            Name = haloaccountCodes.name
                        };

                        ListDefaultAccountsCode.Add(data);


                        DataDefaultExpenseCode data1 = new DataDefaultExpenseCode
                        {
                            Id = haloaccountCodes.value2,
                            Name = haloaccountCodes.name
                        };

                        ListDefaultExpenseCode.Add(data1);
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

                if (haloTaxCodes.Count > 0) {

                    foreach (var haloTaxCode in haloTaxCodes)
                    {
                        DataDefaultTaxCode data = new DataDefaultTaxCode
                        {
                            Id = haloTaxCode.id.ToString(),
                            Name = haloTaxCode.name
                        };

                        ListDefaultTaxCode.Add(data);
                    }

                    if (ListDefaultTaxCode.Count > 0)
                    {
                        enabledDefaultTaxCode = true;
                    }

                }

                // Item ids are converted to strings and share ListDefaultItemCode with any Xero
                // default codes added above.
                if(haloItems.Count > 0)
                {
                    foreach (var haloItem in haloItems)
                    {
                        DataDefaultItemCode data = new DataDefaultItemCode
                        {
                            Id = haloItem.id.ToString(),
                            Name = haloItem.name
                        };

                        ListDefaultItemCode.Add(data);
                    }

                    if (ListDefaultItemCode.Count > 0)
                    {
                        enabledDefaultItemCode = true;
                    }
                }  


                // Sorting happens last, so entries from every source are ordered together by Name;
                // for example, Sales and Consulting come out as Consulting, Sales. Ids are
                // unchanged, so the change handlers still find entries by Id.
                ListDefaultAccountsCode = ListDefaultAccountsCode.OrderBy(item => item.Name).ToList();
                ListDefaultExpenseCode = ListDefaultExpenseCode.OrderBy(item => item.Name).ToList();
                ListDefaultTaxCode = ListDefaultTaxCode.OrderBy(item => item.Name).ToList();
                ListDefaultItemCode = ListDefaultItemCode.OrderBy(item => item.Name).ToList();
            }
            catch (Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "CreateTenant.LoadTablesCodes",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
            }

            
            

        }

        /// <summary>
        /// Opens the terms dialog. Its Agree button stays disabled until both checkboxes are
        /// ticked.
        /// </summary>
        private void TermsofUse()
        {
            PopUpVisible = true;
        }

        /// <summary>
        /// Agree is enabled only when the privacy flag, the terms flag and isBettaTestAgree are all
        /// true. Since isBettaTestAgree stays true, ticking both checkboxes makes this false and
        /// enables Agree.
        /// </summary>
        private void UbdateButton()
        {
            PopUpVisibleButtonDisable = !(isPrivacyPolicyAgree && isTermsOfUseAgree && isBettaTestAgree);
        }

        /// <summary>
        /// Marks the terms as Approved, which OnValidSubmit requires. It also enables Create Tenant
        /// and disables Terms of Use, so the dialog cannot be reopened from the form.
        /// </summary>
        private void onAgreeClick()
        {
            PopUpVisible = false;
            tenantViewModel.TermsOfUse = "Approved";
            buttonSubmit = false;
            buttonTermsofUse = true;
        }

        /// <summary>
        /// Closes the dialog without changing the approval or the checkboxes.
        /// </summary>
        private void onDisagreeClick()
        {
            PopUpVisible = false;
        }

        /// <summary>
        /// When ManageProduct is on, preselects ManuallyAssignProducts and enables the behavior
        /// radios. When it is off, clears the choice and disables them, so SaveTenant sends no
        /// product flag.
        /// </summary>
        private void ManageProductsChange()
        {
            if (tenantViewModel.ManageProduct)
            {
                checkedValueAssign= "ManuallyAssignProducts";
                showassign = false;
            }
            else
            {
                checkedValueAssign = string.Empty;
                showassign = true;
            }
        }

        /// <summary>
        /// Looks up the chosen Id and stores both the code and its display name. An Id that is not
        /// found, including null, leaves the earlier choice in place. If Ids repeat, the first
        /// entry in Name order wins.
        /// </summary>
        private void AccountsCodeChanged(string value)
        {
            var data = ListDefaultAccountsCode.FirstOrDefault(item => item.Id == value);
            if (data is not null)
            {
                tenantViewModel.DefaultAccountsCode = data.Id;
                tenantViewModel.DefaultIncomeAccountsName = data.Name;
            }
        }

        /// <summary>
        /// Same lookup as for accounts, writing the expense code and its name. An unmatched Id
        /// changes nothing.
        /// </summary>
        private void ExpenseCodeChanged(string value)
        {
            var data = ListDefaultExpenseCode.FirstOrDefault(item => item.Id == value);
            if (data is not null)
            {
                tenantViewModel.DefaultExpenseCode = data.Id;
                tenantViewModel.DefaultExpenseAccountsName = data.Name;
            }
        }

        /// <summary>
        /// Same lookup, writing the tax code and its name. An unmatched Id changes nothing.
        /// </summary>
        private void TaxCodeChanged(string value)
        {
            var data = ListDefaultTaxCode.FirstOrDefault(item => item.Id == value);
            if (data is not null)
            {
                tenantViewModel.DefaultTaxCode = data.Id;
                tenantViewModel.DefaultTaxAccountsName = data.Name;
            }
        }

        /// <summary>
        /// Stays null until LoadPeriodProcess sets it. Once set, later calls keep the earlier
        /// value.
        /// </summary>
        private string MonthProcess { get; set; }
        /// <summary>
        /// Picks the month to process in yyyy-MM form and writes it to UserData.ProcessPeriod.
        /// After day 6 of the month, the current month is used. On days 1 to 6, the first pass
        /// skips it, the date moves back one month, and the second pass records the previous month.
        /// For example, day 3 gives last month and day 10 gives this month.
        /// </summary>
        private void LoadPeriodProcess()
        {

            DateTime date = DateTime.Now;

            for (var i = 1; i < 13; i++)
            {
                // Four-digit year, a dash, then the two-digit month.
                var monthCurrent = date.Year.ToString() + "-" + date.ToString("MM");

                if (string.IsNullOrEmpty(MonthProcess))
                {
                    if (i > 1 || (i == 1 && date.Day > 6))
                    {
                        MonthProcess = monthCurrent;
                    }

                }

                // Each pass moves the date back by i months, so the steps grow. Only the first
                // step, one month, can affect the result, because MonthProcess is set by the
                // second pass at the latest.
                date = date.AddMonths(-i);
            }

            UserData.ProcessPeriod = MonthProcess;
        }


        /// <summary>
        /// Returns the backend's authentication method, or an empty string on an error response or
        /// an exception. OnInitializedAsync treats the empty string as failure.
        /// </summary>
        private async Task<string> LoadAuthenticationMethod()
        {
            try
            {
                var AuthenticationMethod = await dataProcessingBillingBot.AuthenticationMethod();

                if (AuthenticationMethod.IsError)
                {
                    await showMessage.ShowMessageError(AuthenticationMethod.Message);
                    return string.Empty;
                }

                return AuthenticationMethod.Entry;
            }
            catch (Exception ex)
            {
                var LogError = new LogError
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(UserData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "CreateTenant.LoadAuthenticationMethod",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(LogError);

                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);

                return"";
            }
        }

        /// <summary>
        /// Set by the reference capture in BuildToast.
        /// </summary>
        SfToast? ToastObj;
        /// <summary>
        /// Shows a toast through the SfToast instance captured in BuildToast, using the title,
        /// content and CSS classes of the given model.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj.ShowAsync(_toastModel);
        }
    }
}
