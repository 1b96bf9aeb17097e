// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Buttons
{
    public class ChangeEventArgs<T>
    {
        public T Checked { get; set; } = default!;
        public object? Event { get; set; }
    }

    public class CheckBoxModel<T>
    {
        public T Checked { get; set; } = default!;
        public bool EnablePersistence { get; set; }
    }

    /// <summary>A button showing Content (or its child content); OnClick on click.</summary>
    public class SfButton : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public string? IconCss { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public EventCallback<bool> DisabledChanged { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        /// <summary>
        /// IconCss and IsPrimary are accepted but never rendered in this stub, so no icon element
        /// and no primary styling appear, unlike Syncfusion, which adds an icon span for IconCss
        /// and the e-primary class for IsPrimary.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            object? type = null;
            if (UnusedAttributes?.TryGetValue("type", out type) != true) UnusedAttributes?.TryGetValue("Type", out type);
            b.OpenElement(0, "button");
            AddHtmlAttributes(b, 1);
            b.AddAttribute(2, "type", type as string ?? "button");
            b.AddAttribute(3, "class", ("e-btn " + CssClass + " " + (UnusedAttributes?.GetValueOrDefault("class") as string)).Trim());
            if (ID != null) b.AddAttribute(4, "id", ID);
            b.AddAttribute(5, "disabled", Disabled);
            b.AddAttribute(6, "onclick", OnClick);
            b.AddContent(7, Content);
            b.AddContent(8, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>Base of checkbox and switch: Checked two-way, ValueChange, and a raw "onchange" handler if one is passed.</summary>
    public abstract class CheckBase<TChecked> : SfBaseComponent
    {
        [Parameter] public TChecked Checked { get; set; } = default!;
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public System.Linq.Expressions.Expression<Func<TChecked>>? CheckedExpression { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }
        [Parameter] public string? Label { get; set; }
        [Parameter] public bool Disabled { get; set; }
        protected virtual string Kind => "e-checkbox";

        private async Task Changed(ChangeEventArgs e)
        {
            var on = e.Value is bool v ? v : string.Equals(e.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
            Checked = Util.To<TChecked>(on)!;
            await CheckedChanged.InvokeAsync(Checked);
            var args = new ChangeEventArgs<TChecked> { Checked = Checked, Event = e };
            await ValueChange.InvokeAsync(args);
            await InvokeRawAsync("onchange", e);
            await InvokeRawAsync("Change", args);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "label");
            b.AddAttribute(1, "class", (Kind + " " + CssClass).Trim());
            b.OpenElement(2, "input");
            b.AddAttribute(3, "type", "checkbox");
            if (ID != null) b.AddAttribute(4, "id", ID);
            b.AddAttribute(5, "checked", Checked is true);
            b.AddAttribute(6, "disabled", Disabled);
            b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            b.CloseElement();
            b.AddContent(8, Label);
            b.CloseElement();
        }
    }

    public class SfCheckBox<TChecked> : CheckBase<TChecked> { }

    public class SfSwitch<TChecked> : CheckBase<TChecked> { protected override string Kind => "e-switch"; }

    /// <summary>A radio input: checked when Checked equals Value; choosing it sets Checked to Value.</summary>
    public class SfRadioButton<TChecked> : SfBaseComponent
    {
        [Parameter] public TChecked Checked { get; set; } = default!;
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public System.Linq.Expressions.Expression<Func<TChecked>>? CheckedExpression { get; set; }
        [Parameter] public EventCallback<ChangeArgs<TChecked>> ValueChange { get; set; }
        [Parameter] public string? Value { get; set; }
        [Parameter] public string? Name { get; set; }
        [Parameter] public string? Label { get; set; }
        [Parameter] public bool Disabled { get; set; }

        private async Task Changed(ChangeEventArgs e)
        {
            Checked = Util.To<TChecked>(Value)!;
            await CheckedChanged.InvokeAsync(Checked);
            await ValueChange.InvokeAsync(new ChangeArgs<TChecked> { Value = Checked });
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "label");
            b.AddAttribute(1, "class", ("e-radio " + CssClass).Trim());
            b.OpenElement(2, "input");
            b.AddAttribute(3, "type", "radio");
            if (Name != null) b.AddAttribute(4, "name", Name);
            b.AddAttribute(5, "value", Value);
            b.AddAttribute(6, "checked", string.Equals(Util.Invariant(Checked), Value, StringComparison.OrdinalIgnoreCase));
            b.AddAttribute(7, "disabled", Disabled);
            b.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            b.CloseElement();
            b.AddContent(9, Label);
            b.CloseElement();
        }
    }

    public class ChangeArgs<T> { public T Value { get; set; } = default!; }
}
