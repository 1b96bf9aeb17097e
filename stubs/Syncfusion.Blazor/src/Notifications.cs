// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Notifications
{
    public enum SkeletonType { Text, Circle, Square, Rectangle }

    /// <summary>What a toast shows.</summary>
    public class ToastModel
    {
        public string? Title { get; set; }
        public string? Content { get; set; }
        public string? CssClass { get; set; }
        public string? Icon { get; set; }
        public int Timeout { get; set; }
        public bool ShowCloseButton { get; set; }
    }

    /// <summary>Lists the toasts given to ShowAsync (title and content) until HideAsync or their close button.</summary>
    public class SfToast : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        /// <summary>
        /// Timeout is never read, so a toast stays until HideAsync or its close button.
        /// Syncfusion's toast hides itself after Timeout milliseconds.
        /// </summary>
        [Parameter] public int Timeout { get; set; } = 5000;
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Content { get; set; }

        private readonly List<ToastModel> shown = new();

        public Task ShowAsync(ToastModel? model = null)
        {
            shown.Add(model ?? new ToastModel { Title = Title, Content = Content, CssClass = CssClass });
            Rerender();
            return Task.CompletedTask;
        }

        public Task HideAsync(object? which = null)
        {
            if (which is ToastModel m) shown.Remove(m);
            else if (shown.Count > 0) shown.RemoveAt(0);
            Rerender();
            return Task.CompletedTask;
        }

        public Task Show(ToastModel? model = null) => ShowAsync(model);
        public Task Hide(object? which = null) => HideAsync(which);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.AddContent(0, ChildContent);
            b.OpenElement(1, "div");
            b.AddAttribute(2, "class", "e-toast-container");
            if (ID != null) b.AddAttribute(3, "id", ID);
            foreach (var t in shown.ToList())
            {
                b.OpenElement(4, "div");
                b.AddAttribute(5, "class", ("e-toast " + t.CssClass).Trim());
                b.AddAttribute(6, "role", "alert");
                b.OpenElement(7, "div"); b.AddAttribute(8, "class", "e-toast-title"); b.AddContent(9, t.Title); b.CloseElement();
                b.OpenElement(10, "div"); b.AddAttribute(11, "class", "e-toast-content"); b.AddContent(12, t.Content); b.CloseElement();
                // The close button is drawn for every toast and ShowCloseButton is ignored.
                // Syncfusion shows it only when that is true.
                b.OpenElement(13, "button");
                b.AddAttribute(14, "type", "button");
                b.AddAttribute(15, "class", "e-toast-close-icon");
                b.AddAttribute(16, "title", "Close");
                b.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HideAsync(t)));
                b.AddContent(18, "×");
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>Where toasts go; the stand-in lists them in place.</summary>
    public class ToastPosition : SfBaseComponent
    {
        [Parameter] public string? X { get; set; }
        [Parameter] public string? Y { get; set; }
    }

    /// <summary>A grey placeholder block.</summary>
    public class SfSkeleton : SfBaseComponent
    {
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? Height { get; set; }
        /// <summary>
        /// Shape is ignored, so every skeleton is a grey rectangle.
        /// </summary>
        [Parameter] public SkeletonType Shape { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", ("e-skeleton " + CssClass).Trim());
            b.AddAttribute(2, "style", $"width:{Width};height:{Height};background:#ccc");
            b.CloseElement();
        }
    }
}
