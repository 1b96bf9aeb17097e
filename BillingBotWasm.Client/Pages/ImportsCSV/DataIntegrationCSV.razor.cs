/*
 * Renders an editing form for a CSV integration by building the render tree by hand. The top row
 * holds the integration name, the delimiter, a file name that is always read-only, and a Load CSV
 * button. Below it, seven target fields each pair a text box with a dropdown of CSV column titles.
 * ReadOnlyFieldStart locks the top row and ReadOnlyFieldEnd locks the mappings. Text boxes
 * captured during rendering are later used to move focus, and saving validates the mappings before
 * raising the parent's callback.
 */
#pragma warning disable BL0001
using System;
using System.IO;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CsvHelper;
using CsvHelper.Configuration;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using BillingBotWasm.Shared.Entities;
using BillingBotWasm.Shared.Models;
using BillingBotWasm.Client.Helpers;
using BillingBotWasm.Shared.Helpers;
using Microsoft.AspNetCore.Components.Web;

namespace BillingBotWasm.Client.Pages.ImportsCSV;

public class DataIntegrationCSV : ComponentBase
{
    /// <summary>
    /// The parent's object is edited in place, because every setter lambda below writes straight
    /// into it. It must be non-null before the first render, since rendering dereferences it
    /// without a check.
    /// </summary>
    [Parameter] public IntegrationCSV? integrationCSV { get; set; }

    [Parameter] public bool ReadOnlyFieldStart { get; set; } = false;

    [Parameter] public bool ReadOnlyFieldEnd { get; set; } = false;

    /// <summary>
    /// Rows for every mapping dropdown; each row's Title property is used as both the stored value
    /// and the shown text.
    /// </summary>
    [Parameter] public List<FieldTitle> FieldTitles { get; set; } = default!;

    /// <summary>
    /// Only raised by this component; loading the file and filling FieldTitles is left to the
    /// parent.
    /// </summary>
    [Parameter] public EventCallback OnLoadCSV { get; set; }

    [Parameter] public EventCallback OnSaveIntegration { get; set; }

    [Parameter] public EventCallback OnCancelIntegration { get; set; }

	/// <summary>
	/// On the first parameter set the text box reference has not been captured yet, so focus moves
	/// to the name box only on later parameter updates.
	/// </summary>
	protected override async Task OnParametersSetAsync()
    {
        if (TextBoxNameIntegration is not null)
        {
            await TextBoxNameIntegration.FocusAsync();
        }
    }

    private async Task OnLoadCSVGo()
    {
        await OnLoadCSV.InvokeAsync();
    }

    /// <summary>
    /// Checks the seven mapped fields in display order and stops at the first one that is null or
    /// empty, showing an error and focusing its text box. For example, with company id set but
    /// company name empty, only the company name message appears. The parent's save callback runs
    /// only when all seven have values. The name, delimiter and file name are not checked here.
    /// </summary>
    private async Task OnSaveIntegrationGo()
    {
        if (String.IsNullOrEmpty(integrationCSV!.SourceCompanyId))
        {
            await showMessage.ShowMessageError("Error! Incomplete company id data");
            // The reference exists because this handler is reachable only from the rendered save
            // button, and every mapped text box is rendered alongside it.
            await TextBoxSourceCompanyId!.FocusAsync();
            return;
        }

        if (String.IsNullOrEmpty(integrationCSV!.SourceCompanyName))
        {
            await showMessage.ShowMessageError("Error! Incomplete company name data");
            await TextBoxSourceCompanyName!.FocusAsync();
            return;
        }

        if (String.IsNullOrEmpty(integrationCSV!.SourceProductId))
        {
            await showMessage.ShowMessageError("Error! Incomplete product id data");
            await TextBoxSourceProductId!.FocusAsync();
            return;
        }

        if (String.IsNullOrEmpty(integrationCSV!.SourceProductName))
        {
            await showMessage.ShowMessageError("Error! Incomplete product name data");
            await TextBoxSourceProductName!.FocusAsync();
            return;
        }

        if (String.IsNullOrEmpty(integrationCSV!.Quantity))
        {
            await showMessage.ShowMessageError("Error! Incomplete Quantity data");
            await TextBoxQuantity!.FocusAsync();
            return;
        }

        if (String.IsNullOrEmpty(integrationCSV!.UnitCost))
        {
            await showMessage.ShowMessageError("Error! Incomplete Unit Cost data");
            await TextBoxUnitCost!.FocusAsync();
            return;
        }

        if (String.IsNullOrEmpty(integrationCSV!.Total))
        {
            await showMessage.ShowMessageError("Error! Incomplete Total data");
            await TextBoxTotal!.FocusAsync();
            return;
        }

        await OnSaveIntegration.InvokeAsync();
    }

    /// <summary>
    /// Supplies the error messages that validation shows.
    /// </summary>
    [Inject] private IShowMessages showMessage { get; set; } = default!;

    /// <summary>
    /// Assigned by reference capture after each render; each stays null until the component has
    /// rendered once.
    /// </summary>
    private SfTextBox? TextBoxNameIntegration;
    private SfTextBox? TextBoxSourceCompanyId;
    private SfTextBox? TextBoxSourceCompanyName;
    private SfTextBox? TextBoxSourceProductId;
    private SfTextBox? TextBoxSourceProductName;
    private SfTextBox? TextBoxQuantity;
    private SfTextBox? TextBoxUnitCost;
    private SfTextBox? TextBoxTotal;

    /// <summary>
    /// Sequence numbers are fixed per source position so the diff can match elements between
    /// renders. Conditional blocks keep their own numbers so that the elements after them keep
    /// theirs whether or not the block is emitted.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container mt-3");
        builder.AddAttribute(2, "style", "width: 100%; border: 0px hidden #212121");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card text-white bg-light mb-1");
        builder.AddAttribute(5, "style", "border: 0px none rgba(0, 0, 0, 0.125)");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-body pb-1");
        builder.AddAttribute(8, "style", "background-color: #323031; border: 0px none #323031");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row mb-2 align-items-end");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "col-4");
        // Each helper opens a region, so its own sequence numbers restart at zero without clashing
        // with the numbers used here.
        AddLabel(builder, 13, "Name Integration");
        AddTextBox(builder, 14, integrationCSV!.NameIntegration,
            value => integrationCSV!.NameIntegration = value,
            () => integrationCSV!.NameIntegration,
            ReadOnlyFieldStart, true, box => TextBoxNameIntegration = box);
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-3");
        AddLabel(builder, 17, "DelimiterField");
        AddTextBox(builder, 18, integrationCSV!.DelimiterField,
            value => integrationCSV!.DelimiterField = value,
            () => integrationCSV!.DelimiterField,
            ReadOnlyFieldStart, true, null);
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "col-3");
        AddLabel(builder, 21, "File Integration");
        // Passing true for readOnly keeps this box read-only regardless of either flag, and false
        // for textType leaves out the Type parameter.
        AddTextBox(builder, 22, integrationCSV!.FileNameIntegration,
            value => integrationCSV!.FileNameIntegration = value,
            () => integrationCSV!.FileNameIntegration,
            true, false, null);
        builder.CloseElement();

        // The Load CSV button is emitted only while the top row is editable.
        if (!ReadOnlyFieldStart)
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "col-2");
            // The parent's OnLoadCSV is wrapped with this component as receiver, so this component
            // re-renders after the parent handles the click.
            AddButton(builder, 25, EventCallback.Factory.Create<MouseEventArgs>(this, OnLoadCSV), ReadOnlyFieldStart, "Load CSV");
            builder.CloseElement();
        }

        // This closes the top row; the mapping row opened next holds one region per target field.
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "row mb-2");

        AddMappedField(builder, 28, "Source Company Id", integrationCSV!.SourceCompanyId,
            value => integrationCSV!.SourceCompanyId = value,
            () => integrationCSV!.SourceCompanyId,
            box => TextBoxSourceCompanyId = box);

        AddMappedField(builder, 29, "Source Company Name", integrationCSV!.SourceCompanyName,
            value => integrationCSV!.SourceCompanyName = value,
            () => integrationCSV!.SourceCompanyName,
            box => TextBoxSourceCompanyName = box);

        AddMappedField(builder, 30, "Source Product Id", integrationCSV!.SourceProductId,
            value => integrationCSV!.SourceProductId = value,
            () => integrationCSV!.SourceProductId,
            box => TextBoxSourceProductId = box);

        AddMappedField(builder, 31, "Source Product Name", integrationCSV!.SourceProductName,
            value => integrationCSV!.SourceProductName = value,
            () => integrationCSV!.SourceProductName,
            box => TextBoxSourceProductName = box);

        AddMappedField(builder, 32, "Quantity", integrationCSV!.Quantity,
            value => integrationCSV!.Quantity = value,
            () => integrationCSV!.Quantity,
            box => TextBoxQuantity = box);

        AddMappedField(builder, 33, "Unit Cost", integrationCSV!.UnitCost,
            value => integrationCSV!.UnitCost = value,
            () => integrationCSV!.UnitCost,
            box => TextBoxUnitCost = box);

        AddMappedField(builder, 34, "Total", integrationCSV!.Total,
            value => integrationCSV!.Total = value,
            () => integrationCSV!.Total,
            box => TextBoxTotal = box);

        // The Create Integration button appears only while the mappings are editable, and it
        // routes through validation before the parent is told to save.
        if (!ReadOnlyFieldEnd)
        {
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "row mt-3");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "col-3");
            AddButton(builder, 39, EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveIntegrationGo), ReadOnlyFieldEnd, "Create Integration");
            builder.CloseElement();
            builder.CloseElement();
        }

        // These four closes match the three wrapper divs opened at the start and the mapping row.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Wrapped in a region so callers can place a label with a single sequence number.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "form-text");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits the same three parameters that two-way binding generates: Value, ValueChanged and
    /// ValueExpression. The expression identifies the bound property to validation. The callback
    /// uses this component as receiver, so each edit runs the setter and then re-renders the form.
    /// When capture is given, the text box instance is handed back after rendering so focus can be
    /// moved to it later.
    /// </summary>
    private void AddTextBox(RenderTreeBuilder builder, int sequence, string? value, Action<string> setter,
        Expression<Func<string>> expression, bool readOnly, bool textType, Action<SfTextBox>? capture)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfTextBox>(0);
        if (textType)
        {
            builder.AddComponentParameter(1, "Type", InputType.Text);
        }
        builder.AddComponentParameter(2, "Readonly", readOnly);
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
        builder.AddComponentParameter(5, "ValueExpression", expression);
        if (capture is not null)
        {
            builder.AddComponentReferenceCapture(6, component => capture((SfTextBox)component));
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Lays out one mapping: a label, then a text box and a dropdown side by side. Both controls
    /// get the same value, setter and expression, so choosing a column title in the dropdown writes
    /// the same property as typing. For example, picking a title writes that title into the
    /// property, and both controls show it after the re-render. Both controls are read-only when
    /// ReadOnlyFieldEnd is set.
    /// </summary>
    private void AddMappedField(RenderTreeBuilder builder, int sequence, string label, string? value,
        Action<string> setter, Expression<Func<string>> expression, Action<SfTextBox> capture)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12");
        AddLabel(builder, 2, label);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-6");
        // Passing false for textType means the mapped text boxes get no explicit Type parameter.
        AddTextBox(builder, 7, value, setter, expression, ReadOnlyFieldEnd, false, capture);
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-6");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-grid gap-2 d-md-flex justify-content-md-right");
        builder.OpenComponent<SfDropDownList<string, FieldTitle>>(12);
        builder.AddComponentParameter(13, "DataSource", FieldTitles);
        builder.AddComponentParameter(14, "Placeholder", "Select Field CSV");
        builder.AddComponentParameter(15, "Readonly", ReadOnlyFieldEnd);
        builder.AddComponentParameter(16, "Value", value);
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
        builder.AddComponentParameter(18, "ValueExpression", expression);
        // The dropdown's field settings are supplied as child content, which tells it to read the
        // Title member of each FieldTitle for both value and text.
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(fields =>
        {
            fields.OpenComponent<DropDownListFieldSettings>(0);
            fields.AddComponentParameter(1, "Value", "Title");
            fields.AddComponentParameter(2, "Text", "Title");
            fields.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a styled button whose label is passed as child content; the click callback and the
    /// disabled state come from the caller.
    /// </summary>
    private static void AddButton(RenderTreeBuilder builder, int sequence, EventCallback<MouseEventArgs> onClick, bool disabled, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfButton>(0);
        builder.AddComponentParameter(1, "CssClass", "e-btn-pelrora-light-padded-hw");
        builder.AddComponentParameter(2, "IconCss", "e-icons e-refresh");
        builder.AddAttribute(3, "style", "align-self:end");
        builder.AddComponentParameter(4, "OnClick", onClick);
        builder.AddComponentParameter(5, "Disabled", disabled);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
