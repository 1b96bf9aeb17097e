// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.DropDowns
{
    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; } = default!;
        public TItem ItemData { get; set; } = default!;
        public TValue PreviousValue { get; set; } = default!;
        public TItem PreviousItemData { get; set; } = default!;
        public bool IsInteracted { get; set; }
    }

    /// <summary>What the field settings set on their list.</summary>
    public interface IDropDownFields { string? TextField { get; set; } string? ValueField { get; set; } }

    /// <summary>
    /// A &lt;select&gt; of DataSource: option text from the Text field, value from the Value field
    /// (the item itself when no field is set); Value two-way; events' ValueChange with Value and ItemData.
    /// </summary>
    public class SfDropDownList<TValue, TItem> : SfBaseComponent, IDropDownFields
    {
        [Parameter] public IEnumerable<TItem>? DataSource { get; set; }
        [Parameter] public TValue Value { get; set; } = default!;
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        public string? TextField { get; set; }
        public string? ValueField { get; set; }
        internal EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange;

        private List<TItem> Items => DataSource?.ToList() ?? new();
        private object? ValueOf(TItem item) => ValueField == null ? item : Util.Get(item, ValueField);
        private string TextOf(TItem item) => Util.Format(TextField == null ? ValueOf(item) : Util.Get(item, TextField), null);
        private bool IsCurrent(TItem item) => Value != null && Util.Invariant(ValueOf(item)) == Util.Invariant(Value);

        private async Task Changed(ChangeEventArgs e)
        {
            var items = Items;
            var previous = items.FirstOrDefault(IsCurrent);
            var oldValue = Value;
            TItem item = default!;
            if (int.TryParse(e.Value?.ToString(), out var i) && i >= 0 && i < items.Count)
            {
                item = items[i];
                Value = ValueOf(item) is TValue v ? v : Util.To<TValue>(ValueOf(item))!;
            }
            else Value = default!;
            await ValueChanged.InvokeAsync(Value);
            await ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem>
            { Value = Value, ItemData = item, PreviousValue = oldValue, PreviousItemData = previous!, IsInteracted = true });
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfDropDownList<TValue, TItem>>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
            var items = Items;
            // Syncfusion's SfDropDownList renders its own input and popup list, but this stub uses
            // a native select whose placeholder is a first option that can be chosen, setting
            // Value back to default.
            b.OpenElement(4, "select");
            b.AddAttribute(5, "class", ("e-dropdownlist " + CssClass).Trim());
            if (ID != null) b.AddAttribute(6, "id", ID);
            b.AddAttribute(7, "disabled", !Enabled || Readonly);
            b.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            b.OpenElement(9, "option");
            b.AddAttribute(10, "value", "");
            b.AddContent(11, Placeholder);
            b.CloseElement();
            for (int i = 0; i < items.Count; i++)
            {
                b.OpenElement(12, "option");
                b.AddAttribute(13, "value", i.ToString());
                b.AddAttribute(14, "selected", IsCurrent(items[i]));
                b.AddContent(15, TextOf(items[i]));
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>
    /// This is the same as the dropdown list here, so there is no typing of custom values or
    /// filtering as Syncfusion's SfComboBox allows.
    /// </summary>
    public class SfComboBox<TValue, TItem> : SfDropDownList<TValue, TItem> { }

    public class DropDownListFieldSettings : SfBaseComponent
    {
        [CascadingParameter] public IDropDownFields? List { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? Value { get; set; }

        protected override void OnParametersSet()
        {
            if (List == null || (List.TextField == Text && List.ValueField == Value)) return;
            List.TextField = Text; List.ValueField = Value;
            (List as SfBaseComponent)?.Rerender();
        }
    }

    public class ComboBoxFieldSettings : DropDownListFieldSettings { }

    public class DropDownListEvents<TValue, TItem> : SfBaseComponent
    {
        [CascadingParameter] public SfDropDownList<TValue, TItem>? List { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        protected override void OnParametersSet() { if (List != null) List.ValueChange = ValueChange; }
    }

    public class ComboBoxEvents<TValue, TItem> : DropDownListEvents<TValue, TItem> { }
}
