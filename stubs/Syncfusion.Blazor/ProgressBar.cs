// Stand-in for Syncfusion.Blazor.ProgressBar (not served here): a plain HTML progress bar (linear or
// "circular", both drawn as a bar) with its value and annotations. Only what the UI uses.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.ProgressBar
{
    public enum ProgressType { Linear, Circular }
    public enum CornerType { Auto, Square, Round, Round4px }
    public enum ModeType { Auto, Success, Info, Warning, Danger, Buffer }
    public enum TextAlignmentType { Near, Center, Far }

    public class SfProgressBar : SfBaseComponent
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public ProgressType Type { get; set; }
        [Parameter] public double? Value { get; set; }
        [Parameter] public double? SecondaryProgress { get; set; }
        [Parameter] public double Minimum { get; set; }
        [Parameter] public double Maximum { get; set; } = 100;
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public double TrackThickness { get; set; }
        [Parameter] public double ProgressThickness { get; set; }
        [Parameter] public string? ProgressColor { get; set; }
        [Parameter] public string? TrackColor { get; set; }
        [Parameter] public CornerType CornerRadius { get; set; }
        [Parameter] public bool ShowProgressValue { get; set; }
        [Parameter] public bool IsIndeterminate { get; set; }
        [Parameter] public string? InnerRadius { get; set; }
        [Parameter] public string? Radius { get; set; }
        [Parameter] public double StartAngle { get; set; }
        [Parameter] public double EndAngle { get; set; }
        /// <summary>
        /// SecondaryProgress, ProgressThickness, CornerRadius, Role, Height and the radius and
        /// angle settings are not used by this stub.
        /// </summary>
        [Parameter] public ModeType Role { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var range = Maximum - Minimum;
            var pct = range <= 0 ? 0 : Math.Clamp(((Value ?? 0) - Minimum) / range * 100, 0, 100);
            var p = pct.ToString("0.##", CultureInfo.InvariantCulture);
            b.OpenElement(0, "div");
            b.AddMultipleAttributes(1, Attrs("e-progressbar"));
            b.AddAttribute(2, "style", $"width:{(string.IsNullOrEmpty(Width) ? "100%" : Width)}");
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "progress");
            b.AddAttribute(5, "role", "progressbar");
            b.AddAttribute(6, "aria-valuenow", p);
            b.AddAttribute(7, "style", $"height:{(TrackThickness > 0 ? TrackThickness.ToString(CultureInfo.InvariantCulture) + "px" : "1rem")};{(TrackColor is null ? "" : $"background:{TrackColor};")}");
            b.OpenElement(8, "div");
            b.AddAttribute(9, "class", "progress-bar" + (IsIndeterminate ? " progress-bar-striped progress-bar-animated" : ""));
            b.AddAttribute(10, "style", $"width:{(IsIndeterminate ? "100" : p)}%;{(ProgressColor is null ? "" : $"background:{ProgressColor};")}");
            if (ShowProgressValue) b.AddContent(11, $"{p}%");
            b.CloseElement();
            b.CloseElement();
            b.AddContent(12, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>
    /// Animation settings are ignored in this stub.
    /// </summary>
    public class ProgressBarAnimation : ComponentBase
    {
        [Parameter] public bool Enable { get; set; }
        [Parameter] public double Duration { get; set; }
        [Parameter] public double Delay { get; set; }
    }

    public class ProgressBarAnnotations : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    /// <summary>Text shown with the bar (below it).</summary>
    public class ProgressBarAnnotation : ComponentBase
    {
        [Parameter] public RenderFragment? ContentTemplate { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-progressbar-annotation text-center small");
            b.AddContent(2, ContentTemplate);
            b.AddContent(3, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>
    /// Label style settings are not applied; the value text keeps Bootstrap's progress-bar styling.
    /// </summary>
    public class ProgressBarLabelStyle : ComponentBase
    {
        [Parameter] public string? Color { get; set; }
        [Parameter] public string? FontWeight { get; set; }
        [Parameter] public string? Size { get; set; }
        [Parameter] public TextAlignmentType TextAlignment { get; set; }
    }
}
