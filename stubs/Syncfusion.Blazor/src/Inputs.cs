// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Inputs
{
    public enum FloatLabelType { Never, Always, Auto }
    public enum InputType { Text, Password, Email, Number, Tel, Url }

    public class NumericBlurEventArgs<T> { public T Value { get; set; } = default!; }

    /// <summary>A text input (or textarea when Multiline); Value two-way on change.</summary>
    public class SfTextBox : SfBaseComponent
    {
        [Parameter] public string? Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>>? ValueExpression { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Multiline { get; set; }
        [Parameter] public InputType Type { get; set; }

        private ElementReference input;
        public ValueTask FocusAsync() => input.FocusAsync();

        private async Task Changed(ChangeEventArgs e)
        {
            Value = e.Value?.ToString();
            await ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, Multiline ? "textarea" : "input");
            AddHtmlAttributes(b, 1);
            b.AddAttribute(2, "class", ("e-input " + CssClass + " " + (UnusedAttributes?.GetValueOrDefault("class") as string)).Trim());
            if (!Multiline) b.AddAttribute(3, "type", Type.ToString().ToLowerInvariant());
            if (ID != null) b.AddAttribute(4, "id", ID);
            b.AddAttribute(5, "placeholder", Placeholder);
            b.AddAttribute(6, "readonly", Readonly);
            b.AddAttribute(7, "disabled", !Enabled);
            b.AddAttribute(8, "value", Value);
            b.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            b.AddElementReferenceCapture(10, r => input = r);
            b.CloseElement();
        }
    }

    /// <summary>A number input; Value two-way on change; NumericTextBoxEvents.Blur on leaving it.</summary>
    public class SfNumericTextBox<TValue> : SfBaseComponent
    {
        [Parameter] public TValue Value { get; set; } = default!;
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public RenderFragment? ChildContent { get; set; }
        internal EventCallback<NumericBlurEventArgs<TValue>> Blur;

        private ElementReference input;
        public ValueTask FocusAsync() => input.FocusAsync();

        private async Task Changed(ChangeEventArgs e)
        {
            Value = Util.To<TValue>(e.Value?.ToString())!;
            await ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfNumericTextBox<TValue>>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
            b.OpenElement(4, "input");
            AddHtmlAttributes(b, 5);
            b.AddAttribute(6, "class", ("e-input e-numerictextbox " + CssClass).Trim());
            b.AddAttribute(7, "type", "number");
            b.AddAttribute(8, "step", "any");
            if (ID != null) b.AddAttribute(9, "id", ID);
            b.AddAttribute(10, "placeholder", Placeholder);
            b.AddAttribute(11, "readonly", Readonly);
            b.AddAttribute(12, "disabled", !Enabled);
            b.AddAttribute(13, "value", Util.Invariant(Value));
            b.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            b.AddAttribute(15, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => Blur.InvokeAsync(new NumericBlurEventArgs<TValue> { Value = Value })));
            b.AddElementReferenceCapture(16, r => input = r);
            b.CloseElement();
        }
    }

    public class NumericTextBoxEvents<TValue> : SfBaseComponent
    {
        [CascadingParameter] public SfNumericTextBox<TValue>? Parent { get; set; }
        [Parameter] public EventCallback<NumericBlurEventArgs<TValue>> Blur { get; set; }
        protected override void OnParametersSet() { if (Parent != null) Parent.Blur = Blur; }
    }

    // ---- uploader ----
    public class UploadFiles
    {
        /// <summary>The chosen file: Name, Size, OpenReadStream(maxAllowedSize).</summary>
        public IBrowserFile File { get; set; } = default!;
    }

    public class UploadChangeEventArgs { public List<UploadFiles> Files { get; set; } = new(); }
    public class RemovingEventArgs { public bool PostRawFile { get; set; } = true; public bool Cancel { get; set; } }
    public class ClearingEventArgs { public bool Cancel { get; set; } }

    /// <summary>An &lt;input type=file&gt; (InputFile); the chosen files go to UploaderEvents ValueChange/OnChange.</summary>
    public class SfUploader : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? AllowedExtensions { get; set; }
        [Parameter] public bool AllowMultiple { get; set; } = true;
        internal UploaderEvents? Events;
        private int generation;

        public Task ClearAllAsync() { generation++; Rerender(); return Task.CompletedTask; }

        private async Task Chosen(InputFileChangeEventArgs e)
        {
            // With AllowMultiple, the chosen files are read through GetMultipleFiles(100), and
            // InputFile throws if more than 100 are chosen. That limit comes from this call and
            // not from Syncfusion's uploader.
            var files = (AllowMultiple ? e.GetMultipleFiles(100) : new[] { e.File }).Select(f => new UploadFiles { File = f }).ToList();
            var args = new UploadChangeEventArgs { Files = files };
            if (Events != null)
            {
                await Events.ValueChange.InvokeAsync(args);
                await Events.OnChange.InvokeAsync(args);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfUploader>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", ("e-upload " + CssClass).Trim());
            b.SetKey(generation);
            b.OpenComponent<InputFile>(6);
            var accept = AllowedExtensions == null ? null
                : string.Join(",", AllowedExtensions.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(x => x.StartsWith('.') ? x : "." + x).Distinct());
            var attrs = new Dictionary<string, object>();
            if (accept != null) attrs["accept"] = accept;
            if (AllowMultiple) attrs["multiple"] = true;
            if (ID != null) attrs["id"] = ID;
            b.AddComponentParameter(7, "AdditionalAttributes", attrs);
            b.AddComponentParameter(8, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, Chosen));
            b.CloseComponent();
            b.CloseElement();
        }
    }

    public class UploaderEvents : SfBaseComponent
    {
        [CascadingParameter] public SfUploader? Uploader { get; set; }
        [Parameter] public EventCallback<UploadChangeEventArgs> ValueChange { get; set; }
        [Parameter] public EventCallback<UploadChangeEventArgs> OnChange { get; set; }
        /// <summary>
        /// OnRemove and OnClear are stored but never raised here, because this stub keeps no file
        /// list to remove from or clear. Syncfusion's uploader raises them when files leave its
        /// list.
        /// </summary>
        [Parameter] public EventCallback<RemovingEventArgs> OnRemove { get; set; }
        [Parameter] public EventCallback<ClearingEventArgs> OnClear { get; set; }
        protected override void OnParametersSet() { if (Uploader != null) Uploader.Events = this; }
    }
}
