/*
 * Renders a modal dialog for editing one processed billing line, built by hand through
 * RenderTreeBuilder instead of markup, together with a toast host. The parent passes in the line
 * DTO and the lookup lists for companies, items and tax codes, and the form fields write straight
 * back into that DTO through their ValueChanged callbacks. When parameters arrive, the invoice
 * date is formatted for display. If the line links to an assignment charge, that charge is fetched
 * and shown read-only. Submitting recalculates the totals, sends the DTO to the update service and
 * hands control back through CloseEditInvoiceLine, while Cancel and an outside close hand it back
 * without saving.
 */
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetAccountant;
using BillingBotWasm.Shared.Entities.Halo.GetCustomers;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Services;
using BillingBotWasm.Shared.DTOs.BillingBot;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Primitives;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Client.Repositories;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace BillingBotWasm.Client.Pages.ReadyToInvoices
{
    /// <summary>
    /// The whole visual tree comes from BuildRenderTree and the helper builders below. The visible
    /// flag doubles as a guard, so the close callback is not repeated when the dialog's own Closed
    /// event follows Save or Cancel.
    /// </summary>
    public class EditInvoiceLine : ComponentBase
    {

        /// <summary>
        /// Cascaded user context. Its TenantId is parsed as a GUID for error logs, and the whole
        /// object is passed when fetching the assignment charge.
        /// </summary>
        [CascadingParameter] protected UserData userData { get; set; }
        [Parameter] public ProcessedLineDto ProcessedLineDto { get; set; }
        [Parameter] public List<HaloCustomer> HaloCompanies { get; set; }
        [Parameter] public List<HaloItem> HaloItems { get; set; }
        [Parameter] public List<HaloTaxCode> HaloTaxCodes { get; set; }
        /// <summary>
        /// Called with true after a save attempt and with false after Cancel or an outside close.
        /// The component awaits it but ignores the returned bool.
        /// </summary>
        [Parameter] public Func<bool, Task<bool>> CloseEditInvoiceLine { get; set; }
        /// <summary>
        /// Bound to the dialog's Visible attribute. It is set to false locally before the close
        /// callback runs, and DialogClose checks it to avoid a second call.
        /// </summary>
        [Parameter] public bool EditInvoiceLineVisible { get; set; }
        [Inject] IShowMessages showMessage { get; set; }
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; }

        /// <summary>
        /// Toast model and reference used by ShowMessage. ToastObj is filled by the reference
        /// capture in BuildRenderTree, so it is null until the first render has completed.
        /// </summary>
        public ToastModel toastModel = new ToastModel();
        SfToast ToastObj;
        /// <summary>
        /// Passed as the toast's horizontal position.
        /// </summary>
        private string ToastPosition = "Right";

        /// <summary>
        /// Replaced with an empty instance on each parameter set, then overwritten by the loaded
        /// charge if there is one.
        /// </summary>
        private AssignmentCharge assignmentCharge;
        /// <summary>
        /// Display copy of the line's invoice date. The text box bound to it is read-only, and
        /// nothing writes it back to the DTO.
        /// </summary>
        string invoiceDate;

        /// <summary>
        /// Builds the Syncfusion dialog, the toast and a style block as siblings. Sequence numbers
        /// are fixed literals so the diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(0);
            builder.AddAttribute(1, "Width", "800px");
            builder.AddAttribute(2, "IsModal", true);
            builder.AddAttribute(3, "ShowCloseIcon", false);
            builder.AddAttribute(4, "Header", "");
            builder.AddAttribute(5, "Visible", EditInvoiceLineVisible);
            // Mirrors only a show into the local flag. A hide is left for DialogClose, so it can
            // tell whether the close was already handled.
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { if (value) EditInvoiceLineVisible = value; }));
            // The dialog body is the form content, and the dialog's Closed event is routed to
            // DialogClose.
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(0);
                dialogBuilder.AddAttribute(1, "Content", (RenderFragment)BuildDialogContent);
                dialogBuilder.CloseComponent();
                dialogBuilder.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(2);
                dialogBuilder.AddAttribute(3, "Closed", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.CloseEventArgs>(this, DialogClose));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfToast>(8);
            builder.AddAttribute(9, "ID", "toast_type");
            // The timeout is in milliseconds, so each toast stays for 15 seconds.
            builder.AddAttribute(10, "Timeout", 15000);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(0);
                toastBuilder.AddAttribute(1, "X", ToastPosition);
                toastBuilder.CloseComponent();
            }));
            // Stores the rendered SfToast instance so ShowMessage can call ShowAsync on it.
            builder.AddComponentReferenceCapture(12, component => ToastObj = (SfToast)component);
            builder.CloseComponent();

            // Removes the default padding inside the dialog content area so the card layout fills
            // it.
            builder.AddMarkupContent(13, "<style>\n    .e-dialog .e-dlg-content{\n        padding: 0;\n    }\n</style>");
        }

        /// <summary>
        /// Wraps the EditForm in nested dark-styled card divs. The form's model is the DTO the
        /// parent passed, so edits change the parent's object directly.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-darkmode");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container mt-3");
            builder.AddAttribute(4, "style", "width: 100%; border: 0px hidden #212121");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card text-white bg-light mb-1");
            builder.AddAttribute(7, "style", "border: 0px none rgba(0, 0, 0, 0.125)");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card-body pb-1");
            builder.AddAttribute(10, "style", "background-color: #323031; border: 0px none #323031");
            builder.OpenComponent<EditForm>(11);
            builder.AddAttribute(12, "Model", ProcessedLineDto);
            // A valid submit leads to Save. An invalid submit does nothing further, which leaves
            // the validator's messages on screen.
            builder.AddAttribute(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            builder.AddAttribute(14, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmit));
            // The EditContext argument is not used. The lambda returns BuildFormContent, which
            // matches RenderFragment's signature.
            builder.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Lays out the fields in rows: company and product pairs (read-only source text beside
        /// Halo dropdowns), SKUs and tax code, quantity and amounts, status texts, the optional
        /// assignment charge, and the buttons. Each helper call gets a distinct outer sequence
        /// number so its region stays stable between renders.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Turns on checking of the DTO's data annotation attributes on submit. The
            // ValidationMessage components below display the results.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section custom-form");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "content-wrapper");
            builder.AddAttribute(7, "style", "background-color: #323031");
            builder.AddMarkupContent(8, "<h3 style=\"color: #ffffff;\">Edit Pax8 Processed Line</h3>");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row mt-3");
            AddTextBox(builder, 11, "col-6", "Source Company", true, ProcessedLineDto.SourceCompanyName, value => ProcessedLineDto.SourceCompanyName = value, () => ProcessedLineDto.SourceCompanyName);
            // Selecting a company stores the item's id member in HaloCompanyId. AddDropDown shows
            // how id and name are mapped.
            AddDropDown(builder, 12, "col-6", "Halo Company", HaloCompanies, ProcessedLineDto.HaloCompanyId, value => ProcessedLineDto.HaloCompanyId = value, () => ProcessedLineDto.HaloCompanyId);
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row mt-3");
            AddTextBox(builder, 15, "col-6", "Source Product", true, ProcessedLineDto.SourceProductName, value => ProcessedLineDto.SourceProductName = value, () => ProcessedLineDto.SourceProductName);
            AddDropDown(builder, 16, "col-6", "Halo Product", HaloItems, ProcessedLineDto.ProductIdHalo, value => ProcessedLineDto.ProductIdHalo = value, () => ProcessedLineDto.ProductIdHalo);
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row mt-3");
            AddTextBox(builder, 19, "col-4", "Pax8 SKU", true, ProcessedLineDto.SourceSku, value => ProcessedLineDto.SourceSku = value, () => ProcessedLineDto.SourceSku);
            // Halo SKU is the only editable text box in this form. Every other text field is
            // read-only.
            AddTextBox(builder, 20, "col-4", "Halo SKU", false, ProcessedLineDto.SkuHalo, value => ProcessedLineDto.SkuHalo = value, () => ProcessedLineDto.SkuHalo);
            AddDropDown(builder, 21, "col-4", "Tax code", HaloTaxCodes, ProcessedLineDto.ItemTaxCodeNum, value => ProcessedLineDto.ItemTaxCodeNum = value, () => ProcessedLineDto.ItemTaxCodeNum);
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row mt-3");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-2");
            // Quantity uses an int box with a minimum of zero and no spin buttons. Changing it
            // updates QtyOrder only, not the totals.
            builder.OpenComponent<SfNumericTextBox<int>>(26);
            builder.AddAttribute(27, "Format", "#####");
            builder.AddAttribute(28, "ShowSpinButton", false);
            builder.AddAttribute(29, "Min", 0);
            builder.AddAttribute(30, "EnableRtl", true);
            builder.AddAttribute(31, "Placeholder", "Qty Order");
            builder.AddAttribute(32, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(33, "Value", ProcessedLineDto.QtyOrder);
            builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ProcessedLineDto.QtyOrder = value));
            builder.AddAttribute(35, "ValueExpression", (Expression<Func<int>>)(() => ProcessedLineDto.QtyOrder));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<int>>(36);
            builder.AddAttribute(37, "For", (Expression<Func<int>>)(() => ProcessedLineDto.QtyOrder));
            builder.CloseComponent();
            builder.CloseElement();
            // Only this box recalculates totals, on blur. Changing quantity or unit cost alone
            // leaves the totals as they were until Unit Price loses focus or the line is saved.
            AddAmountBox(builder, 38, "col-2", "Unit Price", false, true, ProcessedLineDto.UnitPrice, value => ProcessedLineDto.UnitPrice = value, () => ProcessedLineDto.UnitPrice, () => ProcessedLineDto.UnitPrice);
            // The two total boxes after this one are read-only, so their values come from
            // LiquidateItem. The last argument picks the property the validation message reports
            // on, which can differ from the bound property.
            AddAmountBox(builder, 39, "col-2", "Unit Cost", false, false, ProcessedLineDto.UnitCost, value => ProcessedLineDto.UnitCost = value, () => ProcessedLineDto.UnitCost, () => ProcessedLineDto.TotalPrice);
            AddAmountBox(builder, 40, "col-3", "Total Price", true, false, ProcessedLineDto.TotalPrice, value => ProcessedLineDto.TotalPrice = value, () => ProcessedLineDto.TotalPrice, () => ProcessedLineDto.TotalPrice);
            AddAmountBox(builder, 41, "col-3", "Total Price", true, false, ProcessedLineDto.NetAmount, value => ProcessedLineDto.NetAmount = value, () => ProcessedLineDto.NetAmount, () => ProcessedLineDto.TotalPrice);
            builder.CloseElement();

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "row mt-3");
            AddTextBox(builder, 44, "col-4", "State", true, ProcessedLineDto.StateLine, value => ProcessedLineDto.StateLine = value, () => ProcessedLineDto.StateLine);
            AddTextBox(builder, 45, "col-4", "Result", true, ProcessedLineDto.ResultLine, value => ProcessedLineDto.ResultLine = value, () => ProcessedLineDto.ResultLine);
            // Shows the date string prepared in OnParametersSetAsync.
            AddTextBox(builder, 46, "col-4", "Result", true, invoiceDate, value => invoiceDate = value, () => invoiceDate);
            builder.CloseElement();

            // After OnParametersSetAsync this is either the empty placeholder or the loaded
            // charge, so the section renders unless a fetched entry is null. Its boxes stay blank
            // until a fetch, if any, fills them.
            if (assignmentCharge != null)
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "row mt-3");
                builder.AddMarkupContent(49, "<label>Position modified like this:</label>");
                AddTextBox(builder, 50, "col-6", "Source Company", true, assignmentCharge.SourceCompanyName, value => assignmentCharge.SourceCompanyName = value, () => assignmentCharge.SourceCompanyName);
                AddTextBox(builder, 51, "col-6", "Source Product", true, assignmentCharge.SourceProductName, value => assignmentCharge.SourceProductName = value, () => assignmentCharge.SourceProductName);
                builder.CloseElement();
            }

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "row mt-3 mb-3");
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col-3");
            builder.AddAttribute(56, "style", "text-align: right");
            builder.OpenComponent<SfButton>(57);
            builder.AddAttribute(58, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(59, "style", "float: left");
            builder.AddAttribute(60, "Content", "Cancel");
            // Cancel closes without saving. The submit button below is the only route to Save.
            builder.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(62, "<div class=\"col-6\"></div>");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "col-3");
            builder.AddAttribute(65, "style", "text-align: right");
            builder.OpenComponent<SfButton>(66);
            // A submit-type button sends the click through EditForm validation, which then calls
            // OnValidSubmit or OnInvalidSubmit.
            builder.AddAttribute(67, "Type", "submit");
            builder.AddAttribute(68, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddAttribute(69, "style", "float: right");
            builder.AddAttribute(70, "Content", "Update Invoice Line");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds a floating-label SfTextBox inside a div. OpenRegion gives the inner sequence
        /// numbers 0 to 8 their own scope, so repeated calls do not collide, but the caller's
        /// sequence must still be unique within its parent. The setter and the expression bind the
        /// box to one string property.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string cssClass, string placeholder, bool readOnly, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenComponent<SfTextBox>(2);
            builder.AddAttribute(3, "Placeholder", placeholder);
            builder.AddAttribute(4, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(5, "Readonly", readOnly);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic filterable dropdown over any item list, bound to an int property. The field
        /// settings take each item's value from its id member and its display text from its name
        /// member.
        /// </summary>
        private void AddDropDown<TItem>(RenderTreeBuilder builder, int sequence, string cssClass, string placeholder, IEnumerable<TItem> dataSource, int value, Action<int> setValue, Expression<Func<int>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenComponent<SfDropDownList<int, TItem>>(2);
            builder.AddAttribute(3, "AllowFiltering", true);
            builder.AddAttribute(4, "DataSource", dataSource);
            builder.AddAttribute(5, "Placeholder", placeholder);
            builder.AddAttribute(6, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            // The field settings are passed as child content of the dropdown component.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(fieldsBuilder =>
            {
                fieldsBuilder.OpenComponent<DropDownListFieldSettings>(0);
                fieldsBuilder.AddAttribute(1, "Value", "id");
                fieldsBuilder.AddAttribute(2, "Text", "name");
                fieldsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Numeric box for doubles: at most four decimals enforced while typing, a minimum of zero
        /// and no spin buttons. When liquidateOnBlur is true, losing focus runs LiquidateItem,
        /// which recomputes both totals from the current quantity and unit amounts.
        /// </summary>
        private void AddAmountBox(RenderTreeBuilder builder, int sequence, string cssClass, string placeholder, bool readOnly, bool liquidateOnBlur, double value, Action<double> setValue, Expression<Func<double>> valueExpression, Expression<Func<double>> validationFor)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenComponent<SfNumericTextBox<double>>(2);
            builder.AddAttribute(3, "Format", "####.####");
            builder.AddAttribute(4, "ShowSpinButton", false);
            builder.AddAttribute(5, "Decimals", (int?)4);
            builder.AddAttribute(6, "Min", 0d);
            builder.AddAttribute(7, "ValidateDecimalOnType", true);
            builder.AddAttribute(8, "EnableRtl", true);
            builder.AddAttribute(9, "Readonly", readOnly);
            builder.AddAttribute(10, "Placeholder", placeholder);
            builder.AddAttribute(11, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(12, "Value", value);
            builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<double>(this, setValue));
            builder.AddAttribute(14, "ValueExpression", valueExpression);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(eventsBuilder =>
            {
                eventsBuilder.OpenComponent<NumericTextBoxEvents<double>>(0);
                // LiquidateItem ignores the blur event argument.
                if (liquidateOnBlur)
                {
                    eventsBuilder.AddAttribute(1, "Blur", EventCallback.Factory.Create<NumericBlurEventArgs<double>>(this, args => LiquidateItem(args)));
                }
                eventsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // The validation message follows validationFor rather than valueExpression.
            builder.OpenComponent<ValidationMessage<double>>(16);
            builder.AddAttribute(17, "For", validationFor);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs each time the parent supplies parameters, so a reused component picks up the new
        /// line. The charge placeholder is set before the await, so the render that happens while
        /// the fetch is pending already sees a non-null object.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Month, day and four-digit year. The slash is replaced by the current culture's date
            // separator, as .NET custom date formats do.
            invoiceDate = ProcessedLineDto.InvoiceDate.ToString("MM/dd/yyyy");

            assignmentCharge = new AssignmentCharge();

            // Only lines linked to an assignment charge trigger a fetch.
            if (ProcessedLineDto.AssignmentChargesId.HasValue)
            {
                await LoadAssignmentCharges();
            }
        }

        /// <summary>
        /// Reached only after the data annotation validation passes.
        /// </summary>
        private async void OnValidSubmit()
        {
            await Save();
        }

        private void OnInvalidSubmit()
        {
        }

        /// <summary>
        /// The order matters. The flag goes false first, so DialogClose skips its own callback when
        /// the parent hides the dialog. The totals are recomputed next, so the saved TotalPrice and
        /// NetAmount match the current values even if Unit Price never lost focus.
        /// UpdateInvoiceLine reports its own errors and returns normally, so the parent receives
        /// true after a failed update as well.
        /// </summary>
        private async Task Save()
        {
            EditInvoiceLineVisible = false;
            LiquidateItem(null);
            await UpdateInvoiceLine();
            await CloseEditInvoiceLine(true);
        }
        /// <summary>
        /// Uses the same flag guard as Save but reports false and sends nothing to the service.
        /// Edits already made stay in the DTO object the parent passed in.
        /// </summary>
        private async void Cancel()
        {
            EditInvoiceLineVisible = false;
            await CloseEditInvoiceLine(false);
        }

        /// <summary>
        /// Sends the whole DTO to the update service. A response flagged IsError shows its message.
        /// An exception is recorded through CreateLogError and then shown after the standard
        /// log-error prefix. Neither path throws to the caller.
        /// </summary>
        public async Task UpdateInvoiceLine()
        {
            try
            {
                BaseResponse<ProcessedLine> responseUpdate = await dataProcessingBillingBot.UpdateEditInvoiceLine(ProcessedLineDto);

                if (responseUpdate.IsError)
                {
                    await showMessage.ShowMessageError(responseUpdate.Message);
                    return;
                }


            }
            catch (Exception ex)
            {
                // Builds a client error record with a new id, local time, the exception message
                // plus stack trace, and the method name as its source.
                var log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "EditInvoiceLine.UpdateInvoiceLine",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }

        }

        /// <summary>
        /// Fetches the charge linked to the line. On an error response or an exception, the
        /// placeholder from OnParametersSetAsync stays in place, so the read-only section shows
        /// empty boxes.
        /// </summary>
        private async Task LoadAssignmentCharges()
        {
            try
            {
                // HasValue was checked before this call, so ToString on the nullable id yields the
                // string of its value.
                BaseResponse<AssignmentCharge> response = await dataProcessingBillingBot.GetAssignmentCharge(userData, ProcessedLineDto.AssignmentChargesId.ToString());

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    return;
                }

                assignmentCharge = response.Entry;


            }
            catch (Exception ex)
            {
                var log = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "EditInvoiceLine.LoadAssignmentCharges",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(log);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Recomputes both totals as quantity times the unit amounts, with no rounding. The
        /// parameter is unused, which lets the method serve both the blur handler and the null call
        /// from Save. Example: QtyOrder 3, UnitPrice 12.5 and UnitCost 8.25 give TotalPrice 37.5
        /// and NetAmount 24.75.
        /// </summary>
        public void LiquidateItem(object value)
        {
            ProcessedLineDto.TotalPrice = ProcessedLineDto.QtyOrder * ProcessedLineDto.UnitPrice;
            ProcessedLineDto.NetAmount = ProcessedLineDto.QtyOrder * ProcessedLineDto.UnitCost;
        }

        /// <summary>
        /// Handles a close raised by the dialog itself. If Save or Cancel already cleared the flag,
        /// nothing happens. Otherwise the flag is cleared and the parent receives false, as with
        /// Cancel.
        /// </summary>
        private async Task DialogClose(Syncfusion.Blazor.Popups.CloseEventArgs args)
        {
            if (EditInvoiceLineVisible)
            {
                EditInvoiceLineVisible = false;
                await CloseEditInvoiceLine(false);
            }
        }

        /// <summary>
        /// Shows a toast through the captured SfToast. It needs a completed first render, because
        /// the reference capture is what sets ToastObj.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj.ShowAsync(_toastModel);
        }
    }

}
