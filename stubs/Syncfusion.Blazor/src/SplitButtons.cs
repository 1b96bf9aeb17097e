// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.SplitButtons
{
    public enum SpinPosition { Left, Right, Top, Bottom, Center }

    public class MenuItemModel { public string? Text { get; set; } public string? IconCss { get; set; } public string? Id { get; set; } }
    public class MenuEventArgs { public MenuItemModel Item { get; set; } = new(); }

    /// <summary>A button with its menu items listed as buttons beside it; picking one raises ItemSelected.</summary>
    public class SfSplitButton : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        internal EventCallback<MenuEventArgs> ItemSelected;
        private bool open;

        internal Task Select(DropDownMenuItem item)
        {
            open = false;
            return ItemSelected.InvokeAsync(new MenuEventArgs { Item = new MenuItemModel { Text = item.Text, IconCss = item.IconCss, Id = item.ID } });
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", ("e-split-btn-wrapper " + CssClass).Trim());
            AddHtmlAttributes(b, 2);
            b.OpenElement(3, "button");
            b.AddAttribute(4, "type", "button");
            b.AddAttribute(5, "class", "e-btn");
            // The single button both raises OnClick and opens or closes the item list. In
            // Syncfusion the primary button only raises its click, and a separate arrow opens the
            // popup.
            b.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async e => { open = !open; await OnClick.InvokeAsync(e); }));
            b.AddContent(7, Content);
            b.CloseElement();
            b.OpenElement(8, "div");
            b.AddAttribute(9, "class", "e-dropdown-popup");
            if (!open) b.AddAttribute(10, "style", "display:none");
            b.OpenComponent<CascadingValue<SfSplitButton>>(11);
            b.AddComponentParameter(12, "Value", this);
            b.AddComponentParameter(13, "IsFixed", true);
            b.AddComponentParameter(14, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class SplitButtonEvents : SfBaseComponent
    {
        [CascadingParameter] public SfSplitButton? Button { get; set; }
        [Parameter] public EventCallback<MenuEventArgs> ItemSelected { get; set; }
        protected override void OnParametersSet() { if (Button != null) Button.ItemSelected = ItemSelected; }
    }

    public class DropDownMenuItems : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class DropDownMenuItem : SfBaseComponent
    {
        [CascadingParameter] public SfSplitButton? Button { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? IconCss { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "e-item");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Button?.Select(this) ?? Task.CompletedTask));
            b.AddContent(4, Text);
            b.CloseElement();
        }
    }

    /// <summary>A button that shows "…" while its OnClick handler runs.</summary>
    public class SfProgressButton : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        private bool busy;

        /// <summary>
        /// percent is ignored and no progress is drawn, unlike Syncfusion, which starts the
        /// progress from that percent.
        /// </summary>
        public Task StartAsync(double percent = 0) { busy = true; Rerender(); return Task.CompletedTask; }
        public Task EndProgressAsync() { busy = false; Rerender(); return Task.CompletedTask; }
        public Task StopAsync() => EndProgressAsync();

        private async Task Click(MouseEventArgs e)
        {
            busy = true;
            try { await OnClick.InvokeAsync(e); } finally { busy = false; }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            AddHtmlAttributes(b, 1);
            b.AddAttribute(2, "type", "button");
            b.AddAttribute(3, "class", ("e-btn e-progress-btn " + CssClass + " " + (UnusedAttributes?.GetValueOrDefault("class") as string)).Trim());
            b.AddAttribute(4, "disabled", Disabled || busy);
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            b.AddContent(6, Content);
            if (busy) b.AddContent(7, " …");
            b.CloseElement();
        }
    }

    /// <summary>
    /// Empty here, so spin settings change nothing, unlike Syncfusion, which applies them to the
    /// button's spinner.
    /// </summary>
    public class ProgressButtonSpinSettings : SfBaseComponent { }
}
