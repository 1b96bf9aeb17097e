/*
 * Shows a modal dialog for editing one order line and sends the edited line back through the data
 * service. The parent passes in the line, the list of items to pick from, the visibility flag and
 * a close callback. BuildRenderTree draws the dialog and a toast, and BuildDialogContent and
 * BuildFormFields fill it with an EditForm whose inputs write straight into the passed line
 * object. Picking an item copies its fields onto the line, and leaving the unit price field
 * recomputes the total. Save, Cancel and the dialog's own close events all hide the dialog and
 * then report back through CloseEditLineOrder: true after a save, false otherwise.
 */
using AutoMapper;
using BillingBotWasm.Client.Shared;
using BillingBotWasm.Shared.DTOs.BillingBot;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Entities.Halo.GetItems;
using BillingBotWasm.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using BillingBotWasm.Client.Repositories;
using BillingBotWasm.Client.Helpers;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.DropDowns;
using System.Security.Claims;
using System.Linq;
using System.Linq.Expressions;

namespace BillingBotWasm.Client.Pages.IngramMicro
{
    public class EditLineOrder : ComponentBase
    {
        /// <summary>
        /// Shows error messages to the user; each failure path in this class goes through it.
        /// </summary>
        [Inject] private IShowMessages showMessage { get; set; } = null!;
        /// <summary>
        /// Does the server calls: fetching the assignment charge, updating the line and writing
        /// error logs.
        /// </summary>
        [Inject] private DataProcessingBillingBot dataProcessingBillingBot { get; set; } = null!;

        /// <summary>
        /// Cascaded from an ancestor; its TenantId is parsed as a Guid for error logs and it is
        /// passed whole to the assignment charge lookup.
        /// </summary>
        [CascadingParameter]
        protected UserData? userData { get; set; }

        /// <summary>
        /// The line being edited. Form inputs change this object in place, so the parent's instance
        /// already holds the edits before any save.
        /// </summary>
        [Parameter]
        public OrderLineIngramMicroDto? orderLineIngramMicroDto { get; set; }

        /// <summary>
        /// Source for the product dropdown; HaloItemChanged searches it by id to copy the chosen
        /// item onto the line.
        /// </summary>
        [Parameter]
        public List<HaloItem>? HaloItems { get; set; } = new();
      
        /// <summary>
        /// Parent callback called once each time the dialog closes: true after Save, false for
        /// Cancel or a dialog close. Its returned bool is not read.
        /// </summary>
        [Parameter]
        public Func<bool, Task<bool>>? CloseEditLineOrder { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the first render.
        /// </summary>
        SfToast? ToastObj;
        public ToastModel toastModel = new();
        string ToastPosition = "Right";

        /// <summary>
        /// Drives the dialog's Visible parameter. The component also sets it to false itself before
        /// notifying the parent, and DialogClose relies on that to avoid reporting the same close
        /// twice.
        /// </summary>
        [Parameter]
        public bool EditOrderLineVisible { get; set; }

        /// <summary>
        /// Replaced with a new empty instance on every parameter set, then overwritten by the
        /// loaded charge when the line has an assignment charge id and the load succeeds.
        /// </summary>
        private AssignmentCharge? assignmentCharge = null!;

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders;
        /// any new frame needs its own unused constant, never a computed value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The dialog is modal, has no close icon, and closes only through the form buttons or
            // the dialog's own hide events.
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "Width", "800px");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "ShowCloseIcon", false);
            builder.AddComponentParameter(4, "Header", "");
            builder.AddComponentParameter(5, "Visible", EditOrderLineVisible);
            // Keeps EditOrderLineVisible in step when the dialog hides itself, passing a hide to
            // DialogClose so the parent is told, and the next render reads the real state.
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, async value => { if (!value) await DialogClose(value); else EditOrderLineVisible = value; }));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(8);
                dialogBuilder.AddAttribute(9, "Content", (RenderFragment)BuildDialogContent);
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(200);
                // Closed can fire after VisibleChanged has already called DialogClose; the
                // EditOrderLineVisible check in DialogClose turns that second call into a no-op
                // apart from the dropdown reset.
                dialogBuilder.AddComponentParameter(201, "Closed", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.CloseEventArgs>(this, DialogClose));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfToast>(203);
            builder.AddComponentParameter(204, "ID", "toast_type");
            // Toasts stay on screen for 15000 ms, that is 15 seconds.
            builder.AddComponentParameter(205, "Timeout", 15000);
            builder.AddAttribute(206, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(207);
                toastBuilder.AddComponentParameter(208, "X", ToastPosition);
                toastBuilder.CloseComponent();
            }));
            // Keeps the toast instance so ShowMessage can call ShowAsync on it.
            builder.AddComponentReferenceCapture(209, reference => ToastObj = (SfToast)reference);
            builder.CloseComponent();

            // A style element applies to the whole document while it is rendered, so this padding
            // rule reaches every dialog content area on the page, not only this one.
            builder.AddMarkupContent(211, "<style>\r\n    .e-dialog .e-dlg-content {\r\n        padding: 0;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// Wraps the form in themed containers; the four CloseElement calls at the end match the
        /// four divs opened here.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "my-darkmode");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "container mt-3");
            builder.AddAttribute(14, "style", "width: 100%; border: 0px hidden #212121");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card text-white bg-light mb-1");
            builder.AddAttribute(17, "style", "border: 0px none rgba(0, 0, 0, 0.125)");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-body pb-1");
            builder.AddAttribute(20, "style", "background-color: #323031; border: 0px none #323031");

            builder.OpenComponent<EditForm>(21);
            // The form validates the passed line object directly, so DataAnnotations attributes on
            // its type decide whether OnValidSubmit or OnInvalidSubmit runs.
            builder.AddComponentParameter(22, "Model", orderLineIngramMicroDto);
            builder.AddComponentParameter(23, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            builder.AddComponentParameter(24, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, OnInvalidSubmit));
            // The EditContext argument is ignored; the fields read the line object through the
            // component's own property.
            builder.AddAttribute(25, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildFormFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(26);
            builder.CloseComponent();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-lg-12 control-section custom-form");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "form-wrapper");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "content-wrapper");
            builder.AddAttribute(34, "style", "background-color: #323031");
            builder.AddMarkupContent(35, "<h3 style=\"color: #ffffff;\">Edit Line Order Ingram Micro</h3>");

            // Part and product
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "row mt-3");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-2");
            // Part number, part description and the Halo name are read-only here; the Halo name
            // changes only when an item is picked in the dropdown.
            builder.OpenComponent<SfTextBox>(40);
            builder.AddComponentParameter(41, "Placeholder", "Ingram Part");
            builder.AddComponentParameter(42, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(43, "Readonly", true);
            builder.AddComponentParameter(44, "Value", orderLineIngramMicroDto!.IngramPartNumber);
            builder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orderLineIngramMicroDto!.IngramPartNumber = value));
            builder.AddComponentParameter(46, "ValueExpression", (Expression<Func<string>>)(() => orderLineIngramMicroDto!.IngramPartNumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "col-4");
            builder.OpenComponent<SfTextBox>(50);
            builder.AddComponentParameter(51, "Placeholder", "Part Description");
            builder.AddComponentParameter(52, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(53, "Readonly", true);
            builder.AddComponentParameter(54, "Value", orderLineIngramMicroDto!.PartDescription);
            builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orderLineIngramMicroDto!.PartDescription = value));
            builder.AddComponentParameter(56, "ValueExpression", (Expression<Func<string>>)(() => orderLineIngramMicroDto!.PartDescription));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "col-4");
            builder.OpenComponent<SfTextBox>(60);
            builder.AddComponentParameter(61, "Placeholder", "Name Halo");
            builder.AddComponentParameter(62, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(63, "Readonly", true);
            builder.AddComponentParameter(64, "Value", orderLineIngramMicroDto!.NameHalo);
            builder.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orderLineIngramMicroDto!.NameHalo = value));
            builder.AddComponentParameter(66, "ValueExpression", (Expression<Func<string>>)(() => orderLineIngramMicroDto!.NameHalo));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "col-2");
            builder.OpenComponent<SfTextBox>(70);
            builder.AddComponentParameter(71, "Placeholder", "Halo SKU");
            builder.AddComponentParameter(72, "FloatLabelType", FloatLabelType.Always);
            // The SKU stays editable, so a user can overwrite the value copied from a picked item.
            builder.AddComponentParameter(73, "Value", orderLineIngramMicroDto!.SkuHalo);
            builder.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orderLineIngramMicroDto!.SkuHalo = value));
            builder.AddComponentParameter(75, "ValueExpression", (Expression<Func<string>>)(() => orderLineIngramMicroDto!.SkuHalo));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // New product and notes
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "row mt-3");

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "col-6");
            // Bound by item id: the field settings below map the HaloItem id and name properties
            // to the value and the shown text.
            builder.OpenComponent<SfDropDownList<int, HaloItem>>(81);
            builder.AddComponentParameter(82, "AllowFiltering", true);
            builder.AddComponentParameter(83, "DataSource", HaloItems);
            builder.AddComponentParameter(84, "ValueChanged", EventCallback.Factory.Create<int>(this, HaloItemChanged));
            // Starts at 0 and goes back to 0 in DialogClose, so the dropdown shows no item each
            // time the dialog opens.
            builder.AddComponentParameter(85, "Value", valueHaloItem);
            builder.AddComponentParameter(86, "Placeholder", "New Halo Product");
            builder.AddComponentParameter(87, "FloatLabelType", FloatLabelType.Always);
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(fieldsBuilder =>
            {
                fieldsBuilder.OpenComponent<DropDownListFieldSettings>(89);
                fieldsBuilder.AddComponentParameter(90, "Value", "id");
                fieldsBuilder.AddComponentParameter(91, "Text", "name");
                fieldsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "col-4");
            builder.OpenComponent<SfTextBox>(95);
            builder.AddComponentParameter(96, "Placeholder", "Ingram Notes");
            builder.AddComponentParameter(97, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(98, "Value", orderLineIngramMicroDto!.LineNotes);
            builder.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orderLineIngramMicroDto!.LineNotes = value));
            builder.AddComponentParameter(100, "ValueExpression", (Expression<Func<string>>)(() => orderLineIngramMicroDto!.LineNotes));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // Quantities and amounts
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "row mt-3");

            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "col-2");
            // Whole numbers only, with a minimum of 0. This value is read by LiquidateItem as the
            // quantity.
            builder.OpenComponent<SfNumericTextBox<int>>(106);
            builder.AddComponentParameter(107, "Format", "#####");
            builder.AddComponentParameter(108, "ShowSpinButton", false);
            builder.AddComponentParameter(109, "Min", 0);
            builder.AddComponentParameter(110, "EnableRtl", true);
            builder.AddComponentParameter(111, "Placeholder", "Qty Order");
            builder.AddComponentParameter(112, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(113, "Value", orderLineIngramMicroDto!.QuantityConfirmed);
            builder.AddComponentParameter(114, "ValueChanged", EventCallback.Factory.Create<int>(this, value => orderLineIngramMicroDto!.QuantityConfirmed = value));
            builder.AddComponentParameter(115, "ValueExpression", (Expression<Func<int>>)(() => orderLineIngramMicroDto!.QuantityConfirmed));
            builder.CloseComponent();
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<int>>(117);
            builder.AddComponentParameter(118, "For", (Expression<Func<int>>)(() => orderLineIngramMicroDto!.QuantityConfirmed));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "col-2");
            // Accepts up to four decimals, and ValidateDecimalOnType blocks typing a fifth.
            builder.OpenComponent<SfNumericTextBox<double>>(122);
            builder.AddComponentParameter(123, "Format", "####.####");
            builder.AddComponentParameter(124, "ShowSpinButton", false);
            builder.AddComponentParameter(125, "Decimals", (int?)4);
            builder.AddComponentParameter(126, "Min", 0d);
            builder.AddComponentParameter(127, "ValidateDecimalOnType", true);
            builder.AddComponentParameter(128, "EnableRtl", true);
            builder.AddComponentParameter(129, "Placeholder", "Unit Price");
            builder.AddComponentParameter(130, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(131, "Value", orderLineIngramMicroDto!.UnitPrice);
            builder.AddComponentParameter(132, "ValueChanged", EventCallback.Factory.Create<double>(this, value => orderLineIngramMicroDto!.UnitPrice = value));
            builder.AddComponentParameter(133, "ValueExpression", (Expression<Func<double>>)(() => orderLineIngramMicroDto!.UnitPrice));
            builder.AddAttribute(134, "ChildContent", (RenderFragment)(eventsBuilder =>
            {
                eventsBuilder.OpenComponent<NumericTextBoxEvents<double>>(135);
                // Leaving this field recomputes TotalPrice from quantity and unit price.
                eventsBuilder.AddComponentParameter(136, "Blur", EventCallback.Factory.Create<NumericBlurEventArgs<double>>(this, LiquidateItem));
                eventsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<double>>(138);
            builder.AddComponentParameter(139, "For", (Expression<Func<double>>)(() => orderLineIngramMicroDto!.UnitPrice));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "col-2");
            builder.OpenComponent<SfNumericTextBox<double>>(143);
            builder.AddComponentParameter(144, "Format", "####.####");
            builder.AddComponentParameter(145, "ShowSpinButton", false);
            builder.AddComponentParameter(146, "Decimals", (int?)4);
            builder.AddComponentParameter(147, "Min", 0d);
            builder.AddComponentParameter(148, "ValidateDecimalOnType", true);
            builder.AddComponentParameter(149, "EnableRtl", true);
            builder.AddComponentParameter(150, "Placeholder", "Tax Amount");
            builder.AddComponentParameter(151, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(152, "Value", orderLineIngramMicroDto!.TaxAmount);
            builder.AddComponentParameter(153, "ValueChanged", EventCallback.Factory.Create<double>(this, value => orderLineIngramMicroDto!.TaxAmount = value));
            builder.AddComponentParameter(154, "ValueExpression", (Expression<Func<double>>)(() => orderLineIngramMicroDto!.TaxAmount));
            builder.CloseComponent();
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<double>>(156);
            builder.AddComponentParameter(157, "For", (Expression<Func<double>>)(() => orderLineIngramMicroDto!.TaxAmount));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "col-4");
            // Read-only: its value comes from LiquidateItem, and the ValueChanged binding only
            // mirrors it.
            builder.OpenComponent<SfNumericTextBox<double>>(161);
            builder.AddComponentParameter(162, "Format", "####.####");
            builder.AddComponentParameter(163, "ShowSpinButton", false);
            builder.AddComponentParameter(164, "Decimals", (int?)4);
            builder.AddComponentParameter(165, "Min", 0d);
            builder.AddComponentParameter(166, "ValidateDecimalOnType", true);
            builder.AddComponentParameter(167, "EnableRtl", true);
            builder.AddComponentParameter(168, "Readonly", true);
            builder.AddComponentParameter(169, "Placeholder", "Total Price");
            builder.AddComponentParameter(170, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(171, "Value", orderLineIngramMicroDto!.TotalPrice);
            builder.AddComponentParameter(172, "ValueChanged", EventCallback.Factory.Create<double>(this, value => orderLineIngramMicroDto!.TotalPrice = value));
            builder.AddComponentParameter(173, "ValueExpression", (Expression<Func<double>>)(() => orderLineIngramMicroDto!.TotalPrice));
            builder.AddAttribute(174, "ChildContent", (RenderFragment)(eventsBuilder =>
            {
                // An events block with no handlers attached.
                eventsBuilder.OpenComponent<NumericTextBoxEvents<double>>(175);
                eventsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<double>>(177);
            builder.AddComponentParameter(178, "For", (Expression<Func<double>>)(() => orderLineIngramMicroDto!.TotalPrice));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // Buttons
            builder.OpenElement(180, "div");
            builder.AddAttribute(181, "class", "row mt-3 mb-3");

            builder.OpenElement(182, "div");
            builder.AddAttribute(183, "class", "col-3");
            builder.AddAttribute(184, "style", "text-align: right");
            // Cancel is a plain button rather than a submit, so it closes without running form
            // validation.
            builder.OpenComponent<SfButton>(185);
            builder.AddComponentParameter(186, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddComponentParameter(187, "style", "float: left");
            builder.AddComponentParameter(188, "Content", "Cancel");
            builder.AddComponentParameter(189, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Cancel));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(190, "<div class=\"col-6\"></div>");

            builder.OpenElement(191, "div");
            builder.AddAttribute(192, "class", "col-3");
            builder.AddAttribute(193, "style", "text-align: right");
            builder.OpenComponent<SfButton>(194);
            // A submit button, so clicking it runs EditForm validation and then OnValidSubmit or
            // OnInvalidSubmit.
            builder.AddComponentParameter(195, "Type", "submit");
            builder.AddComponentParameter(196, "class", "e-btn-pelrora-light-padded-hw");
            builder.AddComponentParameter(197, "style", "float: right");
            builder.AddComponentParameter(198, "Content", "Update Order Line");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs each time the parent supplies parameters, so reopening the dialog for another line
        /// resets the charge and reloads it only when that line has an assignment charge id.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            assignmentCharge = new AssignmentCharge();
            if(orderLineIngramMicroDto!.AssignmentChargesId != null)
            {
                await LoadAssignmentCharges();
            }
        }

        /// <summary>
        /// Called by the form after validation passes; all the work is in Save.
        /// </summary>
        private async void OnValidSubmit()
        {
            await Save();
        }

        /// <summary>
        /// An invalid submit leaves the dialog open with the validation messages shown under the
        /// fields.
        /// </summary>
        private void OnInvalidSubmit()
        {
        }

        private string invoiceDate = null!;

        /// <summary>
        /// The flag is cleared before the update is awaited, so a dialog close event arriving
        /// during the update finds the flag false and does not call the parent a second time.
        /// </summary>
        private async Task Save()
        {
            EditOrderLineVisible = false;
            await UpdateOrderLine();
            await CloseEditLineOrder!(true);
        }

        /// <summary>
        /// Edits already written into the line object are not undone here; the parent receives
        /// false and decides what to do with the line.
        /// </summary>
        private async void Cancel()
        {
            EditOrderLineVisible = false;
            await CloseEditLineOrder!(false);
        }

        /// <summary>
        /// An error response is shown to the user and the method then returns normally, so Save
        /// still hides the dialog and calls the parent with true.
        /// </summary>
        public async Task UpdateOrderLine()
        {
            try
            {
                BaseResponse<OrderLineIngramMicro> response = await dataProcessingBillingBot.UpdateEditLineOrder(orderLineIngramMicroDto!);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                }
            }
            catch (Exception ex)
            {
                // An exception is written to the error log with a new id, the user's tenant, the
                // message with its stack trace and local time, then shown to the user after the
                // service's standard log message.
                LogError logError = new LogError()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "EditLineOrder.UpdateOrderLine",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);

                return;
            }
        }

        private int valueHaloItem = 0;

        /// <summary>
        /// Looks up the picked id in HaloItems. If nothing matches, for example when the value is
        /// cleared, the line and the dropdown state stay as they were.
        /// </summary>
        private void HaloItemChanged(int value)
        {
            HaloItem? item = HaloItems!.FirstOrDefault(x => x.id == value);

            if(item != null)
            {
                // For example, picking an item with id 42 sets ProductIdHalo to 42 and copies that
                // item's name, description and qbosku into NameHalo, DescriptionHalo and SkuHalo.
                valueHaloItem = item.id;
                orderLineIngramMicroDto!.ProductIdHalo = item.id;
                orderLineIngramMicroDto!.NameHalo = item.name;
                orderLineIngramMicroDto!.DescriptionHalo = item.description;
                orderLineIngramMicroDto!.SkuHalo = item.qbosku;
            }
        }

        /// <summary>
        /// Called only from OnParametersSetAsync when AssignmentChargesId is set. The id is sent to
        /// the service as its string form.
        /// </summary>
        private async Task LoadAssignmentCharges()
        {
            try
            {
                BaseResponse<AssignmentCharge> response = await dataProcessingBillingBot.GetAssignmentCharge(userData!, orderLineIngramMicroDto!.AssignmentChargesId.ToString()!);

                if (response.IsError)
                {
                    await showMessage.ShowMessageError(response.Message);
                    // On an error response assignmentCharge keeps the empty instance set in
                    // OnParametersSetAsync.
                    return;
                }

                // Stores the charge the service returned in its response entry.
                assignmentCharge = response.Entry;
            }
            catch (Exception ex)
            {
                // Failures are logged and shown the same way as in UpdateOrderLine, with this
                // method's own source label.
                LogError logError = new()
                {
                    Id = Guid.NewGuid(),
                    TenantId = Guid.Parse(userData!.TenantId),
                    MessageError = "Error. " + ex.Message + " - " + ex.StackTrace,
                    DateTimeError = DateTime.Now,
                    SourceError = "EditInvoiceLine.LoadAssignmentCharges",
                    TypeError = "Log_client"
                };

                await dataProcessingBillingBot.CreateLogError(logError);
                await showMessage.ShowMessageError(await showMessage.MessageLogError() + " " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Wired to the unit price blur, so editing only the quantity leaves the total unchanged
        /// until the unit price field is left again. Example: quantity 3 and unit price 12.5 give
        /// 37.5, because the int quantity is widened to double before multiplying.
        /// </summary>
        public void LiquidateItem(object value)
        {
            orderLineIngramMicroDto!.TotalPrice = orderLineIngramMicroDto!.QuantityConfirmed * orderLineIngramMicroDto.UnitPrice;
        }

        /// <summary>
        /// Shared by VisibleChanged and the Closed event; the argument is not read. The dropdown is
        /// always reset, but the parent is told about the close only while the flag is still true.
        /// </summary>
        private async Task DialogClose(Object args)
        {
            bool result = false;
            valueHaloItem = 0;

            if (EditOrderLineVisible)
            {
                EditOrderLineVisible = false;
                // A close from the dialog itself reports false, the same result as Cancel.
                await CloseEditLineOrder!(result);
            }
        }

        /// <summary>
        /// Shows a model on the captured toast; it needs a render to have run so that ToastObj is
        /// set.
        /// </summary>
        private async Task ShowMessage(ToastModel _toastModel)
        {
            await this.ToastObj!.ShowAsync(_toastModel);
        }
    }
}
