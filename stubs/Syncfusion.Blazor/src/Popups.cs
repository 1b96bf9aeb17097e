// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups
{
    public enum DialogEffect { None, Fade, FadeZoom, Zoom }

    public class CloseEventArgs { public bool Cancel { get; set; } public bool IsInteracted { get; set; } }
    public class BeforeOpenEventArgs { public bool Cancel { get; set; } }

    /// <summary>A dialog: header, content and footer while Visible (two-way); its close button raises OnClose and Closed.</summary>
    public class SfDialog : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public string? Header { get; set; }
        [Parameter] public string? Content { get; set; }
        [Parameter] public bool ShowCloseIcon { get; set; }
        [Parameter] public bool IsModal { get; set; }
        [Parameter] public string? Width { get; set; }

        internal RenderFragment? HeaderTemplate, ContentTemplate, FooterTemplate;
        internal DialogEvents? Events;
        internal List<DialogButton> Buttons { get; } = new();

        /// <summary>
        /// The fullScreen argument is ignored here, while Syncfusion's ShowAsync opens the dialog
        /// full screen when it is true.
        /// </summary>
        public async Task ShowAsync(bool? fullScreen = null)
        {
            if (Visible) return;
            Visible = true;
            await VisibleChanged.InvokeAsync(true);
            if (Events != null) await Events.Opened.InvokeAsync(new object());
            Rerender();
        }

        public async Task HideAsync()
        {
            if (!Visible) return;
            var args = new CloseEventArgs { IsInteracted = false };
            if (Events != null) await Events.OnClose.InvokeAsync(args);
            if (args.Cancel) return;
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
            if (Events != null) await Events.Closed.InvokeAsync(args);
            Rerender();
        }

        public void Show() => _ = ShowAsync();
        public void Hide() => _ = HideAsync();

        private async Task CloseClicked()
        {
            var args = new CloseEventArgs { IsInteracted = true };
            if (Events != null) await Events.OnClose.InvokeAsync(args);
            if (args.Cancel) return;
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
            if (Events != null) await Events.Closed.InvokeAsync(args);
        }

        internal void Changed() => Rerender();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            // The child components (templates, events, buttons) always render so they register.
            b.OpenComponent<CascadingValue<SfDialog>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
            if (!Visible) return;
            // Above the page (its spinner containers and grids), so a click reaches the dialog and all it holds.
            if (IsModal) { b.OpenElement(4, "div"); b.AddAttribute(5, "class", "e-dlg-overlay"); b.AddAttribute(33, "style", "position:fixed;inset:0;z-index:999;background:rgba(0,0,0,.4)"); b.CloseElement(); }
            b.OpenElement(6, "div");
            b.AddAttribute(7, "class", ("e-dialog " + CssClass).Trim());
            b.AddAttribute(8, "role", "dialog");
            if (ID != null) b.AddAttribute(9, "id", ID);
            b.AddAttribute(10, "style", "position:fixed;top:5vh;left:0;right:0;margin:0 auto;max-width:95vw;max-height:90vh;overflow:auto;z-index:1000;"
                + "background:#fff;border:1px solid #888;padding:8px;width:" + (Width ?? "fit-content"));
            b.OpenElement(11, "div");
            b.AddAttribute(12, "class", "e-dlg-header");
            if (HeaderTemplate != null) b.AddContent(13, HeaderTemplate); else b.AddContent(14, Header);
            if (ShowCloseIcon)
            {
                b.OpenElement(15, "button");
                b.AddAttribute(16, "type", "button");
                b.AddAttribute(17, "class", "e-dlg-closeicon-btn");
                b.AddAttribute(18, "title", "Close");
                b.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseClicked));
                b.AddContent(20, "×");
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(21, "div");
            b.AddAttribute(22, "class", "e-dlg-content");
            if (ContentTemplate != null) b.AddContent(23, ContentTemplate); else b.AddContent(24, Content);
            b.CloseElement();
            if (FooterTemplate != null || Buttons.Count > 0)
            {
                b.OpenElement(25, "div");
                b.AddAttribute(26, "class", "e-footer-content");
                b.AddContent(27, FooterTemplate);
                foreach (var btn in Buttons)
                {
                    b.OpenElement(28, "button");
                    b.AddAttribute(29, "type", "button");
                    b.AddAttribute(30, "class", ("e-btn " + btn.CssClass).Trim());
                    b.AddAttribute(31, "onclick", btn.OnClick);
                    b.AddContent(32, btn.Content);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>Header, Content and FooterTemplate of the enclosing dialog.</summary>
    public class DialogTemplates : SfBaseComponent
    {
        [CascadingParameter] public SfDialog? Dialog { get; set; }
        [Parameter] public RenderFragment? Header { get; set; }
        [Parameter] public RenderFragment? Content { get; set; }
        [Parameter] public RenderFragment? FooterTemplate { get; set; }

        protected override void OnParametersSet()
        {
            if (Dialog == null) return;
            Dialog.HeaderTemplate = Header; Dialog.ContentTemplate = Content; Dialog.FooterTemplate = FooterTemplate;
        }

        protected override void OnInitialized() => Dialog?.Changed();
    }

    public class DialogEvents : SfBaseComponent
    {
        [CascadingParameter] public SfDialog? Dialog { get; set; }
        [Parameter] public EventCallback<CloseEventArgs> Closed { get; set; }
        [Parameter] public EventCallback<CloseEventArgs> OnClose { get; set; }
        [Parameter] public EventCallback<object> Opened { get; set; }
        /// <summary>
        /// OnOpen is never raised in this stub, so setting Cancel on its BeforeOpenEventArgs cannot
        /// stop the dialog from opening, as it can in Syncfusion.
        /// </summary>
        [Parameter] public EventCallback<BeforeOpenEventArgs> OnOpen { get; set; }
        protected override void OnParametersSet() { if (Dialog != null) Dialog.Events = this; }
    }

    public class DialogButtons : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class DialogButton : SfBaseComponent, IDisposable
    {
        [CascadingParameter] public SfDialog? Dialog { get; set; }
        [Parameter] public string? Content { get; set; }
        /// <summary>
        /// IsPrimary is never read, so the footer button gets no primary styling, unlike
        /// Syncfusion, which marks a primary dialog button with the e-primary class.
        /// </summary>
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        protected override void OnInitialized() { Dialog?.Buttons.Add(this); Dialog?.Changed(); }
        public void Dispose() => Dialog?.Buttons.Remove(this);
    }

    /// <summary>
    /// It takes no settings and does nothing, so this dialog shows and hides without animation,
    /// unlike Syncfusion's, which sets the effect and duration of those animations.
    /// </summary>
    public class DialogAnimationSettings : SfBaseComponent { }

    /// <summary>Shows Content as the title of its own content (or of the target's wrapper).</summary>
    public class SfTooltip : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Content { get; set; }
        /// <summary>
        /// Target only becomes a data-target attribute, and the title stays on this span.
        /// Syncfusion instead opens a popup on each element inside the content that matches the
        /// Target selector.
        /// </summary>
        [Parameter] public string? Target { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "e-tooltip");
            b.AddAttribute(2, "title", Content);
            if (Target != null) b.AddAttribute(4, "data-target", Target);
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }
}
