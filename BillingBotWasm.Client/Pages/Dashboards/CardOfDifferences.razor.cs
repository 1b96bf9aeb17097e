/*
 * Renders a dashboard card for one figure from a CardOfDifferencesModel: an icon, the formatted
 * value with a prefix, a title, and an optional percentage change with an increase or decrease
 * label and arrow. The markup is built by hand in BuildRenderTree rather than from a template. The
 * imageSrc and summary properties turn the model's Positive flag into the arrow image and its
 * label. The rendered card then passes itself down through a CascadingValue, so components placed
 * in ChildContent can reach the card instance.
 */
using BillingBotWasm.Shared.Models.Dashboard;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Notifications;
using System.Globalization;

namespace BillingBotWasm.Client.Pages.Dashboards;

public class CardOfDifferences : ComponentBase
{
    /// <summary>
    /// Written before the value with a single space between them; prefix "$" and Value 1234567
    /// render as "$ 1,234,567".
    /// </summary>
    [Parameter]
    public string ValuePrefix { get; set; } = string.Empty;
    
    /// <summary>
    /// Supplies Value, Difference, Positive and Name, and must be set before the first render
    /// because imageSrc, summary and BuildRenderTree read it without a null check.
    /// </summary>
    [Parameter] 
    public CardOfDifferencesModel latestPaxInvoiceViewModel { get; set; }
    
    /// <summary>
    /// Arrow image used when the model's Positive flag is true; NegativeSrc is used otherwise, and
    /// imageSrc picks between them.
    /// </summary>
    [Parameter] 
    public string PositiveSrc { get; set; } = "/images/IncreaseIcon.png";
    
    [Parameter] 
    public string NegativeSrc { get; set; } = "/images/DecreaseIcon.png";

    [Parameter] 
    public string Title { get; set; } = string.Empty;
    
    /// <summary>
    /// Only a file name is expected here, because the render adds the "/images/" folder in front;
    /// "pie.png" becomes "/images/pie.png".
    /// </summary>
    [Parameter] 
    public string Icon { get; set; } = string.Empty;
        
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Chooses the arrow from the Positive flag, not from the sign of Difference: Positive false
    /// with Difference 5 gives NegativeSrc, together with the alt text "Decrease" from summary.
    /// </summary>
    private string imageSrc 
    { 
        get
        {
            if (!latestPaxInvoiceViewModel.Positive)
                return NegativeSrc;

            return PositiveSrc;
        }
    }

    private string summary
    {
        get
        {
            if (!latestPaxInvoiceViewModel.Positive)
                return "Decrease";

            return "Increase";
        }
    }

    /// <summary>
    /// When true, the full card is drawn; when false, an SfSkeleton placeholder rectangle is drawn
    /// in its place.
    /// </summary>
    private bool loaded = true;

    /// <summary>
    /// Sequence numbers are fixed literals tied to their position in this method, so the renderer
    /// can match elements between renders; they must not be computed at run time or changed between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");

        if (loaded)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex");
            builder.AddAttribute(4, "style", "margin-top: 10px");

            builder.OpenElement(5, "img");
            builder.AddAttribute(6, "src", "/images/" + Icon);
            builder.AddAttribute(7, "alt", "ChartPieIcon");
            builder.AddAttribute(8, "width", "44");
            builder.AddAttribute(9, "height", "44");
            builder.AddAttribute(10, "class", "me-3");
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-column");
            builder.OpenElement(14, "strong");
            builder.AddAttribute(15, "style", "font-size: 20px; font-weight: 600;");
            builder.AddContent(16, ValuePrefix);
            builder.AddContent(17, " ");
            // The "N0" format with the invariant culture gives comma group separators and no
            // decimals whatever the browser culture is; 1234567 becomes "1,234,567".
            builder.AddContent(18, latestPaxInvoiceViewModel.Value.ToString("N0", CultureInfo.InvariantCulture));
            builder.CloseElement();
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "style", "font-size: 12px; font-weight: 400;");
            builder.AddContent(22, Title);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "d-flex align-items-center justify-content-end");

            // A null Difference hides the whole change block (percentage, label and arrow), while
            // the value and the Name span still render.
            if (latestPaxInvoiceViewModel.Difference.HasValue)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "d-flex align-items-center mt-2");
                builder.AddAttribute(27, "style", "font-size: 14px; font-weight: 400;");
                // The label is shown only for a strictly positive Difference; zero or a negative
                // value shows just the number and " %", for example "-3 %".
                if (latestPaxInvoiceViewModel.Difference > 0)
                {
                    builder.AddContent(28, summary);
                }
                builder.OpenElement(29, "p");
                builder.AddAttribute(30, "class", "ms-2 mb-0");
                builder.AddContent(31, latestPaxInvoiceViewModel.Difference);
                builder.AddContent(32, " %");
                builder.CloseElement();
                builder.CloseElement();

                // Uses the same strictly-positive test as the label above, so the arrow and its
                // label always appear together or not at all.
                if (latestPaxInvoiceViewModel.Difference > 0)
                {
                    builder.OpenElement(33, "img");
                    builder.AddAttribute(34, "src", imageSrc);
                    builder.AddAttribute(35, "alt", summary);
                    builder.AddAttribute(36, "width", "25");
                    builder.AddAttribute(37, "height", "15");
                    builder.AddAttribute(38, "class", "ms-2");
                    builder.CloseElement();
                }
            }

            builder.OpenElement(39, "span");
            builder.AddAttribute(40, "style", "font-size: 20px; font-weight: 600;");
            builder.AddContent(41, latestPaxInvoiceViewModel.Name);
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<SfSkeleton>(42);
            builder.AddComponentParameter(43, "CssClass", "skeletonRectangleMedium");
            builder.AddComponentParameter(44, "Shape", SkeletonType.Rectangle);
            builder.AddComponentParameter(45, "Width", "20%");
            builder.AddComponentParameter(46, "Height", "35px");
            builder.CloseComponent();
        }

        // Placed after the loaded branch, so descendants get this card through a
        // [CascadingParameter] of type CardOfDifferences in both the loaded and the skeleton
        // state.
        builder.OpenComponent<CascadingValue<CardOfDifferences>>(47);
        builder.AddComponentParameter(48, "Value", this);
        builder.AddComponentParameter(49, "ChildContent", (RenderFragment)(cascade =>
        {
            cascade.AddContent(50, ChildContent);
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
