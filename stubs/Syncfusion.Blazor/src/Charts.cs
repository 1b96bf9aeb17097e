// Stand-in for the Syncfusion Blazor component library: plain HTML components, written only from the client's calls.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Charts
{
    public enum ChartSeriesType { Line, Column, Bar, Area, Spline, SplineArea, StepLine, Scatter }

    /// <summary>Collects its series and lists each one's points (x, y) as a table.</summary>
    public abstract class ChartBase : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Title { get; set; }
        internal List<SeriesBase> Series { get; } = new();
        protected virtual string Kind => "e-chart";

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            // Syncfusion's charts draw their series as SVG, but this stub renders the chart's
            // content hidden and lists each registered series as a table of x and y values,
            // repeating Title as each table's caption.
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", (Kind + " " + CssClass).Trim());
            if (ID != null) b.AddAttribute(2, "id", ID);
            b.OpenElement(3, "div");
            b.AddAttribute(4, "style", "display:none");
            b.OpenComponent<CascadingValue<ChartBase>>(5);
            b.AddComponentParameter(6, "Value", this);
            b.AddComponentParameter(7, "IsFixed", true);
            b.AddComponentParameter(8, "ChildContent", ChildContent);
            b.CloseComponent();
            b.CloseElement();
            foreach (var s in Series)
            {
                b.OpenElement(10, "table");
                b.AddAttribute(11, "class", "e-chart-series");
                b.OpenElement(12, "caption");
                b.AddContent(13, Title);
                b.CloseElement();
                b.OpenElement(14, "tr");
                b.OpenElement(15, "th"); b.AddContent(16, s.XName); b.CloseElement();
                b.OpenElement(17, "th"); b.AddContent(18, s.YName); b.CloseElement();
                b.CloseElement();
                foreach (var p in Util.Items(s.DataSource))
                {
                    b.OpenElement(20, "tr");
                    b.OpenElement(21, "td"); b.AddContent(22, Util.Format(Util.Get(p, s.XName), null)); b.CloseElement();
                    b.OpenElement(23, "td"); b.AddContent(24, Util.Format(Util.Get(p, s.YName), null)); b.CloseElement();
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public abstract class SeriesBase : SfBaseComponent, IDisposable
    {
        [CascadingParameter] public ChartBase? Chart { get; set; }
        [Parameter] public IEnumerable? DataSource { get; set; }
        [Parameter] public string? XName { get; set; }
        [Parameter] public string? YName { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        private IEnumerable? shown;

        protected override void OnInitialized() { Chart?.Series.Add(this); }
        protected override void OnParametersSet() { if (!ReferenceEquals(shown, DataSource)) { shown = DataSource; Chart?.Rerender(); } }
        public void Dispose() { Chart?.Series.Remove(this); }
    }

    public class Holder : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class SfChart : ChartBase { }
    public class ChartSeriesCollection : Holder { }
    public class ChartSeries : SeriesBase { }
    /// <summary>
    /// Marker, title style and tooltip settings are empty here, so their settings are absorbed and
    /// nothing of them is drawn, unlike in Syncfusion.
    /// </summary>
    public class ChartMarker : SfBaseComponent { }
    public class ChartTitleStyle : SfBaseComponent { }
    public class ChartTooltipSettings : SfBaseComponent { }

    public class SfAccumulationChart : ChartBase { protected override string Kind => "e-accumulationchart"; }
    public class AccumulationChartSeriesCollection : Holder { }
    public class AccumulationChartSeries : SeriesBase { }
    public class AccumulationChartTitleStyle : SfBaseComponent { }
    public class AccumulationChartTooltipSettings : SfBaseComponent { }
    public class AccumulationChartLegendSettings : SfBaseComponent { }
}
