// Stand-in for Syncfusion.Blazor.Calendars (not served here): the date picker as an HTML date (or
// month) input bound to Value/ValueChanged, the date-range picker as two such inputs bound to
// StartDate/EndDate with its presets as buttons. Only what the UI uses.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.Calendars
{
    public enum CalendarView { Month, Year, Decade }

    public class ChangedEventArgs<TValue>
    {
        public TValue Value { get; set; }
        public bool IsInteracted { get; set; }
    }

    public class RangePickerEventArgs<TValue>
    {
        public TValue StartDate { get; set; }
        public TValue EndDate { get; set; }
        public int DaySpan { get; set; }
        public bool IsInteracted { get; set; }
    }

    internal static class DateInput
    {
        /// <summary>The HTML input type: "month" when the picker stops at months.</summary>
        public static string Type(CalendarView depth, CalendarView start) => depth == CalendarView.Year || start == CalendarView.Year && depth != CalendarView.Month ? "month" : "date";

        public static string? Text(object? v, string type) => v is DateTime d ? d.ToString(type == "month" ? "yyyy-MM" : "yyyy-MM-dd", CultureInfo.InvariantCulture) : null;

        public static DateTime? Parse(string? s, string type)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            return DateTime.TryParseExact(s, type == "month" ? "yyyy-MM" : "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
        }

        /// <summary>A DateTime (or null) as the picker's TValue (DateTime or DateTime?).</summary>
        public static TValue As<TValue>(DateTime? d) => d is null ? default! : (TValue)(object)d.Value;
    }

    [CascadingTypeParameter(nameof(TValue))]
    public class SfDatePicker<TValue> : SfInputBase<TValue>
    {
        /// <summary>
        /// Format is ignored, so the browser shows the date in its own format. Syncfusion displays
        /// and parses the typed text with this pattern.
        /// </summary>
        [Parameter] public string? Format { get; set; }
        [Parameter] public CalendarView Start { get; set; }
        [Parameter] public CalendarView Depth { get; set; }
        /// <summary>
        /// EnableMask, FirstDayOfWeek, ShowTodayButton and AllowEdit are ignored. The native input
        /// has no mask, no choice of week start and no today button, and it is always editable.
        /// </summary>
        [Parameter] public bool EnableMask { get; set; }
        [Parameter] public DateTime Min { get; set; } = new DateTime(1900, 1, 1);
        [Parameter] public DateTime Max { get; set; } = new DateTime(2099, 12, 31);
        [Parameter] public int FirstDayOfWeek { get; set; }
        [Parameter] public bool ShowTodayButton { get; set; } = true;
        [Parameter] public bool AllowEdit { get; set; } = true;

        internal DatePickerEvents<TValue>? Events { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfDatePicker<TValue>>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();
            var type = DateInput.Type(Depth, Start);
            Wrap(b, ib =>
            {
                ib.OpenElement(0, "input");
                ib.AddAttribute(1, "type", type);
                CommonInputAttributes(ib, 2);
                ib.AddAttribute(6, "min", DateInput.Text(Min, type));
                ib.AddAttribute(7, "max", DateInput.Text(Max, type));
                ib.AddAttribute(8, "value", DateInput.Text(Value, type));
                ib.AddAttribute(9, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => OnChangeAsync(e.Value?.ToString(), type)));
                ib.CloseElement();
            });
        }

        private async Task OnChangeAsync(string? text, string type)
        {
            var d = DateInput.Parse(text, type);
            if (d is null && Nullable.GetUnderlyingType(typeof(TValue)) is null) return;
            var v = DateInput.As<TValue>(d);
            await SetValueAsync(v);
            if (Events?.ValueChange.HasDelegate == true) await Events.ValueChange.InvokeAsync(new ChangedEventArgs<TValue> { Value = v, IsInteracted = true });
        }
    }

    public class DatePickerEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfDatePicker<TValue>? Picker { get; set; }
        [Parameter] public EventCallback<ChangedEventArgs<TValue>> ValueChange { get; set; }
        protected override void OnParametersSet() { if (Picker != null) Picker.Events = this; }
    }

    /// <summary>What the range picker's child tags register with.</summary>
    public interface IRangePickerHost
    {
        List<DateRangePickerPreset> Presets { get; }
        object? EventsTag { get; set; }
        void Changed();
    }

    [CascadingTypeParameter(nameof(TValue))]
    public class SfDateRangePicker<TValue> : SfBaseComponent, IRangePickerHost
    {
        [CascadingParameter] private EditContext? EditContext { get; set; }
        [Parameter] public TValue StartDate { get; set; }
        [Parameter] public EventCallback<TValue> StartDateChanged { get; set; }
        [Parameter] public Expression<Func<TValue>>? StartDateExpression { get; set; }
        [Parameter] public TValue EndDate { get; set; }
        [Parameter] public EventCallback<TValue> EndDateChanged { get; set; }
        [Parameter] public Expression<Func<TValue>>? EndDateExpression { get; set; }
        [Parameter] public DateTime Min { get; set; } = new DateTime(1900, 1, 1);
        [Parameter] public DateTime Max { get; set; } = new DateTime(2099, 12, 31);
        /// <summary>
        /// Format and ShowTodayButton are ignored. Placeholder never appears inside the inputs;
        /// unless FloatLabelType is Never, it becomes a fixed label above them.
        /// </summary>
        [Parameter] public string? Format { get; set; }
        [Parameter] public CalendarView Start { get; set; }
        [Parameter] public CalendarView Depth { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public FloatLabelType FloatLabelType { get; set; }
        [Parameter] public bool ShowTodayButton { get; set; } = true;
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? CssClass { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        public object? EventsTag { get; set; }
        private DateRangePickerEvents<TValue>? Events => EventsTag as DateRangePickerEvents<TValue>;
        public List<DateRangePickerPreset> Presets { get; } = new();
        public void Changed() => _ = Rerender();

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<IRangePickerHost>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", ChildContent);
            b.CloseComponent();

            var type = DateInput.Type(Depth, Start);
            b.OpenElement(10, "div");
            b.AddMultipleAttributes(11, Attrs("e-daterangepicker e-input-group mb-1 " + CssClass));
            if (!string.IsNullOrEmpty(Width)) b.AddAttribute(12, "style", $"width:{Width}");
            if (FloatLabelType != FloatLabelType.Never && !string.IsNullOrEmpty(Placeholder))
            {
                b.OpenElement(13, "label");
                b.AddAttribute(14, "class", "e-float-text form-label small mb-0");
                b.AddContent(15, Placeholder);
                b.CloseElement();
            }
            b.OpenElement(16, "div");
            b.AddAttribute(17, "class", "d-flex gap-1 align-items-center");
            Input(b, 20, type, StartDate, true);
            // The range is two separate inputs, one for the start and one for the end. Syncfusion
            // uses a single text box with a popup of two calendars.
            b.AddContent(30, "–");
            Input(b, 40, type, EndDate, false);
            b.CloseElement();
            if (Presets.Count > 0)
            {
                b.OpenElement(50, "div");
                b.AddAttribute(51, "class", "e-presets d-flex flex-wrap gap-1 mt-1");
                foreach (var p in Presets)
                {
                    var preset = p;
                    b.OpenElement(52, "button");
                    b.AddAttribute(53, "type", "button");
                    b.AddAttribute(54, "class", "btn btn-sm btn-outline-secondary");
                    // Presets appear as a row of buttons under the inputs rather than as a list in
                    // the popup, and a click sets both dates at once.
                    b.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetRangeAsync(preset.Start, preset.End)));
                    b.AddContent(56, preset.Label);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void Input(RenderTreeBuilder b, int seq, string type, TValue value, bool isStart)
        {
            b.OpenElement(seq, "input");
            b.AddAttribute(seq + 1, "type", type);
            b.AddAttribute(seq + 2, "class", "e-input form-control form-control-sm");
            b.AddAttribute(seq + 3, "min", DateInput.Text(Min, type));
            b.AddAttribute(seq + 4, "max", DateInput.Text(Max, type));
            b.AddAttribute(seq + 5, "readonly", Readonly);
            b.AddAttribute(seq + 6, "disabled", !Enabled);
            b.AddAttribute(seq + 7, "value", DateInput.Text(value, type));
            b.AddAttribute(seq + 8, "onchange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e =>
            {
                var d = DateInput.Parse(e.Value?.ToString(), type);
                if (d is null) return Task.CompletedTask;
                // a month input means the whole month: the end date is the month's last day
                if (!isStart && type == "month") d = d.Value.AddMonths(1).AddDays(-1);
                return isStart ? SetRangeAsync(d.Value, EndDate as DateTime?) : SetRangeAsync(StartDate as DateTime?, d.Value);
            }));
            b.CloseElement();
        }

        private async Task SetRangeAsync(DateTime? start, DateTime? end)
        {
            StartDate = DateInput.As<TValue>(start);
            EndDate = DateInput.As<TValue>(end);
            await StartDateChanged.InvokeAsync(StartDate);
            await EndDateChanged.InvokeAsync(EndDate);
            if (EditContext != null)
            {
                if (StartDateExpression != null) EditContext.NotifyFieldChanged(FieldIdentifier.Create(StartDateExpression));
                if (EndDateExpression != null) EditContext.NotifyFieldChanged(FieldIdentifier.Create(EndDateExpression));
            }
            if (Events?.ValueChange.HasDelegate == true)
                await Events.ValueChange.InvokeAsync(new RangePickerEventArgs<TValue>
                {
                    StartDate = StartDate, EndDate = EndDate, IsInteracted = true,
                    DaySpan = start is null || end is null ? 0 : (int)(end.Value.Date - start.Value.Date).TotalDays + 1
                });
        }
    }

    public class DateRangePickerEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private IRangePickerHost? Picker { get; set; }
        [Parameter] public EventCallback<RangePickerEventArgs<TValue>> ValueChange { get; set; }
        protected override void OnParametersSet() { if (Picker != null) Picker.EventsTag = this; }
    }

    public class DateRangePickerPresets : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    public class DateRangePickerPreset : ComponentBase, IDisposable
    {
        [CascadingParameter] private IRangePickerHost? Picker { get; set; }
        [Parameter] public string? Label { get; set; }
        [Parameter] public DateTime Start { get; set; }
        [Parameter] public DateTime End { get; set; }

        protected override void OnInitialized()
        {
            if (Picker is null) return;
            Picker.Presets.Add(this);
            Picker.Changed();
        }

        public void Dispose() => Picker?.Presets.Remove(this);
    }
}
