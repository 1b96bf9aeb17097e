// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Cards
{
    /// <summary>A div of the given class around the child content.</summary>
    public abstract class CardPart : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected abstract string Kind { get; }
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", (Kind + " " + CssClass).Trim());
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }

    public class SfCard : CardPart { protected override string Kind => "e-card"; }
    public class CardHeader : CardPart { protected override string Kind => "e-card-header"; }
    public class CardContent : CardPart { protected override string Kind => "e-card-content"; }
    public class CardFooter : CardPart { protected override string Kind => "e-card-actions"; }
    public class CardFooterContent : CardPart { protected override string Kind => "e-card-footer-content"; }
}

namespace Syncfusion.Blazor.ProgressBar
{
    public enum CornerType { Auto, Square, Round, Round4px }

    /// <summary>A &lt;progress&gt; element from Minimum to Maximum showing Value.</summary>
    public class SfProgressBar : SfBaseComponent
    {
        [Parameter] public double? Value { get; set; }
        [Parameter] public double Minimum { get; set; }
        [Parameter] public double Maximum { get; set; } = 100;
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            // Syncfusion's SfProgressBar draws its bar in SVG, but this stub renders a native
            // progress element plus a span with the value.
            b.OpenElement(0, "progress");
            b.AddAttribute(1, "class", "e-progressbar");
            b.AddAttribute(2, "max", Util.Invariant(Maximum - Minimum));
            b.AddAttribute(3, "value", Util.Invariant((Value ?? 0) - Minimum));
            b.CloseElement();
            b.OpenElement(4, "span");
            b.AddContent(5, $"{Value ?? 0:0}%");
            b.CloseElement();
        }
    }

    /// <summary>
    /// This is empty here, so animation settings are absorbed and ignored.
    /// </summary>
    public class ProgressBarAnimation : SfBaseComponent { }
}
