// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner
{
    public enum SpinnerType { None, Material, Fabric, Bootstrap, Bootstrap4, Bootstrap5, HighContrast, Tailwind, Fluent, FluentUI }

    /// <summary>Shows its label (and content) while Visible.</summary>
    public class SfSpinner : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public string? Label { get; set; }

        public async Task ShowAsync() { Visible = true; await VisibleChanged.InvokeAsync(true); Rerender(); }
        public async Task HideAsync() { Visible = false; await VisibleChanged.InvokeAsync(false); Rerender(); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            // Only the label and content are drawn, with no spinner graphic, unlike Syncfusion,
            // which draws an animated spinner.
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", ("e-spinner-pane e-spin-show " + CssClass).Trim());
            b.AddAttribute(2, "role", "status");
            b.AddContent(3, Label);
            b.AddContent(4, ChildContent);
            b.CloseElement();
        }
    }
}
