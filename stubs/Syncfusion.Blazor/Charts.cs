// Stand-in for Syncfusion.Blazor.Charts and Syncfusion.Blazor.CircularGauge (not served here):
// a chart is drawn as a plain table of its series (one row per X value, one column per series);
// the axis, legend, marker and label tags are accepted and ignored. Only what the UI uses.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;

namespace Syncfusion.Blazor.Charts
{
    public enum ValueType { Double, Category, DateTime, DateTimeCategory, Logarithmic }
    public enum IntervalType { Auto, Years, Months, Days, Hours, Minutes, Seconds }
    public enum EdgeLabelPlacement { None, Hide, Shift }
    public enum ChartSeriesType { Line, Column, Area, Bar, StackingColumn, StackingColumn100, StackingBar, StackingBar100, StackingArea, Spline, SplineArea, StepLine, Scatter, Bubble, Radar, Polar, Pie }
    public enum ChartShape { Circle, Rectangle, Triangle, Diamond, Cross, HorizontalLine, VerticalLine, Pentagon, InvertedTriangle, Image, None }
    public enum Alignment { Near, Center, Far }
    public enum LegendPosition { Auto, Top, Left, Bottom, Right, Custom }
    public enum AccumulationLabelPosition { Inside, Outside }

    /// <summary>What a series tag registers with (the chart or the accumulation chart).</summary>
    public abstract class ChartBase : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Background { get; set; }
        /// <summary>
        /// Background, EnableAnimation and Theme have no effect on the table. Syncfusion's chart
        /// uses them for its drawing surface and its animation.
        /// </summary>
        [Parameter] public bool EnableAnimation { get; set; }
        [Parameter] public string? Theme { get; set; }

        internal readonly List<ISeries> Series = new();
        internal string? XTitle, YTitle, YFormat, XFormat;
        internal void Changed() => _ = Rerender();

        /// <summary>
        /// shouldAnimate is ignored; a refresh just renders the table again.
        /// </summary>
        public Task RefreshAsync(bool shouldAnimate = true) => Rerender();
        public void Refresh() => _ = Rerender();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<ChartBase>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();

            var series = Series.Where(s => s.Visible).ToList();
            var xs = new List<object?>();
            var values = new Dictionary<(ISeries, string), object?>();
            foreach (var s in series)
                foreach (var p in s.Points())
                {
                    var key = p.X?.ToString() ?? "";
                    // Points from all visible series are merged by the text of X, in order of
                    // first appearance. If a series has two points at the same X, only the later Y
                    // is kept, whereas Syncfusion plots every point.
                    if (!xs.Any(x => (x?.ToString() ?? "") == key)) xs.Add(p.X);
                    values[(s, key)] = p.Y;
                }

            b.OpenElement(10, "div");
            b.AddMultipleAttributes(11, Attrs("e-chart"));
            b.AddAttribute(12, "style", $"width:{(string.IsNullOrEmpty(Width) ? "100%" : Width)};{(string.IsNullOrEmpty(Height) ? "" : $"max-height:{Height};")}overflow:auto");
            if (!string.IsNullOrEmpty(Title)) { b.OpenElement(13, "div"); b.AddAttribute(14, "class", "fw-bold"); b.AddContent(15, Title); b.CloseElement(); }
            b.OpenElement(16, "table");
            b.AddAttribute(17, "class", "table table-sm small mb-0");
            b.OpenElement(18, "thead");
            b.OpenElement(19, "tr");
            // Only the X axis title heads a column. YTitle is stored but never shown, while
            // Syncfusion draws both axis titles.
            b.OpenElement(20, "th"); b.AddContent(21, XTitle ?? series.FirstOrDefault()?.XName); b.CloseElement();
            foreach (var s in series)
            {
                b.OpenElement(22, "th");
                b.AddAttribute(23, "class", "text-end");
                if (!string.IsNullOrEmpty(s.Fill)) b.AddAttribute(24, "style", $"border-bottom:3px solid {s.Fill}");
                b.AddContent(25, s.Name ?? s.YName);
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.OpenElement(26, "tbody");
            foreach (var x in xs)
            {
                var key = x?.ToString() ?? "";
                b.OpenElement(27, "tr");
                b.OpenElement(28, "td"); b.AddContent(29, SfData.Format(x, XFormat)); b.CloseElement();
                foreach (var s in series)
                {
                    b.OpenElement(30, "td");
                    b.AddAttribute(31, "class", "text-end");
                    b.AddContent(32, values.TryGetValue((s, key), out var y) ? s.FormatY(y, YFormat) : "");
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
        }
    }

    internal interface ISeries
    {
        string? Name { get; }
        string? XName { get; }
        string? YName { get; }
        string? Fill { get; }
        bool Visible { get; }
        IEnumerable<(object? X, object? Y)> Points();
        string FormatY(object? y, string? axisFormat);
    }

    public class SfChart : ChartBase { }

    public class SfAccumulationChart : ChartBase
    {
        /// <summary>
        /// EnableSmartLabels is ignored. A pie is the same table as any other chart here, with one
        /// row per X value.
        /// </summary>
        [Parameter] public bool EnableSmartLabels { get; set; }
    }

    /// <summary>Base of the chart's child tags that are only accepted (their settings don't apply to a table).</summary>
    public abstract class ChartSettingBase : ComponentBase
    {
        [CascadingParameter] internal ChartBase? Chart { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class ChartArea : ChartSettingBase { [Parameter] public string? Background { get; set; } }
    public class ChartAreaBorder : ChartSettingBase { [Parameter] public double Width { get; set; } [Parameter] public string? Color { get; set; } }

    public class ChartPrimaryXAxis : ChartSettingBase
    {
        [Parameter] public ValueType ValueType { get; set; }
        [Parameter] public double Interval { get; set; }
        [Parameter] public IntervalType IntervalType { get; set; }
        [Parameter] public string? LabelFormat { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public EdgeLabelPlacement EdgeLabelPlacement { get; set; }
        protected override void OnParametersSet() { if (Chart != null) { Chart.XTitle = Title; Chart.XFormat = LabelFormat; } }
    }

    public class ChartPrimaryYAxis : ChartSettingBase
    {
        [Parameter] public ValueType ValueType { get; set; }
        [Parameter] public double Interval { get; set; }
        [Parameter] public string? LabelFormat { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public EdgeLabelPlacement EdgeLabelPlacement { get; set; }
        [Parameter] public double? Minimum { get; set; }
        /// <summary>
        /// Minimum and Maximum clip nothing: every value from the data source is listed.
        /// </summary>
        [Parameter] public double? Maximum { get; set; }
        protected override void OnParametersSet() { if (Chart != null) { Chart.YTitle = Title; Chart.YFormat = LabelFormat; } }
    }

    public class ChartAxisMajorGridLines : ChartSettingBase { [Parameter] public double Width { get; set; } [Parameter] public string? Color { get; set; } }
    public class ChartAxisMajorTickLines : ChartSettingBase { [Parameter] public double Width { get; set; } [Parameter] public double Height { get; set; } }
    public class ChartAxisLineStyle : ChartSettingBase { [Parameter] public double Width { get; set; } [Parameter] public string? Color { get; set; } }
    public class ChartLegendSettings : ChartSettingBase { [Parameter] public bool Visible { get; set; } = true; [Parameter] public LegendPosition Position { get; set; } }

    public class ChartTooltipSettings : ChartSettingBase
    {
        [Parameter] public bool Enable { get; set; }
        [Parameter] public string? Header { get; set; }
        [Parameter] public bool Shared { get; set; }
        [Parameter] public string? Format { get; set; }
    }

    public class ChartZoomSettings : ChartSettingBase
    {
        [Parameter] public bool EnablePinchZooming { get; set; }
        [Parameter] public bool EnableSelectionZooming { get; set; }
        [Parameter] public bool EnableMouseWheelZooming { get; set; }
    }

    public class ChartSeriesCollection : ChartSettingBase { }

    /// <summary>Reads (X, Y) points from a data source by property names.</summary>
    public abstract class SeriesBase : ChartSettingBase, ISeries, IDisposable
    {
        [Parameter] public object? DataSource { get; set; }
        [Parameter] public string? XName { get; set; }
        [Parameter] public string? YName { get; set; }
        [Parameter] public string? Name { get; set; }
        [Parameter] public string? Fill { get; set; }
        [Parameter] public bool Visible { get; set; } = true;

        private string? sig;

        protected override void OnParametersSet()
        {
            if (Chart is null) return;
            if (!Chart.Series.Contains(this)) { Chart.Series.Add(this); Chart.Changed(); }
            // the drawn values, not the data source's identity (pages pass a new enumerable each render)
            var s = $"{Name}|{XName}|{YName}|{Visible}|" + string.Join(";", Points().Select(p => $"{p.X}={p.Y}"));
            if (sig != null && sig != s) Chart.Changed();
            sig = s;
        }

        public IEnumerable<(object? X, object? Y)> Points() =>
            DataSource is IEnumerable e && DataSource is not string
                ? e.Cast<object?>().Select(r => (SfData.GetValue(r, XName), SfData.GetValue(r, YName)))
                : Enumerable.Empty<(object?, object?)>();

        public string FormatY(object? y, string? axisFormat) => SfData.Format(y, axisFormat);

        public void Dispose() { if (Chart?.Series.Remove(this) == true) Chart.Changed(); }
    }

    public class ChartSeries : SeriesBase
    {
        /// <summary>
        /// Type is ignored, so line, column and pie series all become the same kind of table
        /// column.
        /// </summary>
        [Parameter] public ChartSeriesType Type { get; set; }
        [Parameter] public string? GroupName { get; set; }
        [Parameter] public double ColumnWidth { get; set; }
        [Parameter] public double ColumnSpacing { get; set; }
        [Parameter] public double Opacity { get; set; } = 1;
        [Parameter] public double Width { get; set; }
        [Parameter] public string? TooltipMappingName { get; set; }
    }

    public class ChartMarker : ChartSettingBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public double Height { get; set; }
        [Parameter] public double Width { get; set; }
        [Parameter] public ChartShape Shape { get; set; }
        [Parameter] public bool IsFilled { get; set; }
        [Parameter] public string? Fill { get; set; }
    }

    public class ChartDataLabel : ChartSettingBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public LabelPosition Position { get; set; }
        [Parameter] public string? Name { get; set; }
        [Parameter] public Alignment Alignment { get; set; }
        /// <summary>
        /// Format and the other data-label settings are ignored. Each Y value is formatted only
        /// with the Y axis LabelFormat.
        /// </summary>
        [Parameter] public string? Format { get; set; }
    }

    public class ChartDataLabelFont : ChartSettingBase
    {
        [Parameter] public string? Color { get; set; }
        [Parameter] public string? FontWeight { get; set; }
        [Parameter] public string? Size { get; set; }
    }

    public class ChartDataLabelBorder : ChartSettingBase { [Parameter] public string? Color { get; set; } [Parameter] public double Width { get; set; } }

    public class ChartCornerRadius : ChartSettingBase
    {
        [Parameter] public double TopLeft { get; set; }
        [Parameter] public double TopRight { get; set; }
        [Parameter] public double BottomLeft { get; set; }
        [Parameter] public double BottomRight { get; set; }
    }

    public class ChartSeriesAnimation : ChartSettingBase
    {
        [Parameter] public bool Enable { get; set; } = true;
        [Parameter] public double Duration { get; set; }
        [Parameter] public double Delay { get; set; }
    }

    // ---- accumulation (pie/doughnut) chart ----

    public class AccumulationChartSeriesCollection : ChartSettingBase { }

    public class AccumulationChartSeries : SeriesBase
    {
        [Parameter] public string? Radius { get; set; }
        [Parameter] public string? InnerRadius { get; set; }
        [Parameter] public bool Explode { get; set; }
        [Parameter] public string? ExplodeOffset { get; set; }
        [Parameter] public string? TooltipMappingName { get; set; }
        /// <summary>
        /// PointColorMapping is ignored. Only the series Fill is used, as the colour of the line
        /// under its column header.
        /// </summary>
        [Parameter] public string? PointColorMapping { get; set; }
    }

    public class AccumulationDataLabelSettings : ChartSettingBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public string? Name { get; set; }
        [Parameter] public AccumulationLabelPosition Position { get; set; }
    }

    public class AccumulationChartDataLabelFont : ChartDataLabelFont { }

    public class AccumulationChartLegendSettings : ChartSettingBase
    {
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public LegendPosition Position { get; set; }
        [Parameter] public string? MaximumLabelWidth { get; set; }
        [Parameter] public double ShapeHeight { get; set; }
        [Parameter] public double ShapeWidth { get; set; }
        [Parameter] public bool ToggleVisibility { get; set; } = true;
    }

    public class AccumulationChartTooltipSettings : ChartSettingBase
    {
        [Parameter] public bool Enable { get; set; }
        [Parameter] public string? Format { get; set; }
    }

    public class PointInfo
    {
        public object PointX { get; set; }
        public object PointY { get; set; }
        public string SeriesName { get; set; }
    }

    public class TooltipRenderEventArgs
    {
        public PointInfo Data { get; set; } = new();
        public string Text { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>The chart's events (a table has no tooltips, so none is raised).</summary>
    public class AccumulationChartEvents : ChartSettingBase
    {
        [Parameter] public Action<TooltipRenderEventArgs>? TooltipRender { get; set; }
    }

    public class ChartEvents : ChartSettingBase
    {
        [Parameter] public Action<TooltipRenderEventArgs>? TooltipRender { get; set; }
    }
}

namespace Syncfusion.Blazor.CircularGauge
{
    /// <summary>A gauge; the UI keeps only a reference to one and refreshes it (it is never drawn).</summary>
    public class SfCircularGauge : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? Width { get; set; }
        public Task RefreshAsync() => Rerender();
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, Attrs("e-circulargauge"));
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }
}
