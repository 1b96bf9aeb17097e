// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations
{
    public enum ItemAlign { Left, Center, Right }
    public enum ItemType { Button, Separator, Input }
    public enum SidebarType { Auto, Over, Push, Slide }
    public enum Orientation { Horizontal, Vertical }

    /// <summary>A toolbar item as data (grid toolbars, ClickEventArgs.Item).</summary>
    public class ItemModel
    {
        public string? Id { get; set; }
        public string? Text { get; set; }
        public string? TooltipText { get; set; }
        public string? PrefixIcon { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ClickEventArgs
    {
        public ItemModel Item { get; set; } = new();
        public bool Cancel { get; set; }
    }

    /// <summary>A row of buttons; ToolbarItems/ToolbarItem inside, ToolbarEvents.Clicked for every click.</summary>
    public class SfToolbar : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        internal EventCallback<ClickEventArgs> Clicked;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", ("e-toolbar " + CssClass).Trim());
            AddHtmlAttributes(b, 2);
            b.OpenComponent<CascadingValue<SfToolbar>>(3);
            b.AddComponentParameter(4, "Value", this);
            b.AddComponentParameter(5, "IsFixed", true);
            b.AddComponentParameter(6, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class ToolbarItems : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class ToolbarEvents : SfBaseComponent
    {
        [CascadingParameter] public SfToolbar? Toolbar { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> Clicked { get; set; }
        protected override void OnParametersSet() { if (Toolbar != null) Toolbar.Clicked = Clicked; }
    }

    public class ToolbarItem : SfBaseComponent
    {
        [CascadingParameter] public SfToolbar? Toolbar { get; set; }
        [Parameter] public string? Text { get; set; }
        [Parameter] public string? TooltipText { get; set; }
        [Parameter] public string? PrefixIcon { get; set; }
        [Parameter] public ItemAlign Align { get; set; }
        /// <summary>
        /// Type is ignored, so a Separator item renders as a plain button, where Syncfusion draws a
        /// divider line.
        /// </summary>
        [Parameter] public ItemType Type { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<ClickEventArgs> OnClick { get; set; }

        private async Task Click()
        {
            var args = new ClickEventArgs { Item = new ItemModel { Id = ID, Text = Text, TooltipText = TooltipText, PrefixIcon = PrefixIcon } };
            await OnClick.InvokeAsync(args);
            if (Toolbar != null) await Toolbar.Clicked.InvokeAsync(args);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            // Only Right alignment is handled, and Center falls back to the left. Syncfusion
            // places Center items in the middle of the toolbar.
            b.AddAttribute(2, "class", "e-tbar-btn" + (Align == ItemAlign.Right ? " e-align-right" : ""));
            if (Align == ItemAlign.Right) b.AddAttribute(3, "style", "float:right");
            if (ID != null) b.AddAttribute(4, "id", ID);
            b.AddAttribute(5, "title", TooltipText ?? Text);
            b.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            b.AddContent(7, Text ?? TooltipText ?? PrefixIcon?.Split(' ').Last().Replace("e-", ""));
            b.CloseElement();
        }
    }

    /// <summary>A side panel showing its content; IsOpen two-way.</summary>
    public class SfSidebar : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public bool IsOpen { get; set; }
        [Parameter] public EventCallback<bool> IsOpenChanged { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? DockSize { get; set; }
        [Parameter] public bool EnableDock { get; set; }
        [Parameter] public Dictionary<string, object>? HtmlAttributes { get; set; }

        public Task ShowAsync() => SetOpen(true);
        public Task HideAsync() => SetOpen(false);
        public Task ToggleAsync() => SetOpen(!IsOpen);
        public void Show() => _ = ShowAsync();
        public void Hide() => _ = HideAsync();
        public void Toggle() => _ = ToggleAsync();

        private async Task SetOpen(bool open) { IsOpen = open; await IsOpenChanged.InvokeAsync(open); Rerender(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!IsOpen && !EnableDock) return;
            b.OpenElement(0, "aside");
            if (HtmlAttributes != null) b.AddMultipleAttributes(1, HtmlAttributes);
            b.AddAttribute(2, "class", ("e-sidebar " + (IsOpen ? "e-open " : "e-close ") + CssClass).Trim());
            var w = IsOpen ? Width : DockSize;
            if (w != null) b.AddAttribute(3, "style", "width:" + w);
            b.AddContent(4, ChildContent);
            b.CloseElement();
        }
    }
}
