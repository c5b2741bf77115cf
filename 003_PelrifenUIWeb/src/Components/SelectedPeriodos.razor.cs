/*
 * Works out a set of preset date ranges from the current clock once, when the component first
 * initializes. The markup reads them alongside the parent-supplied current and previous ranges and
 * their upper limits. The two handlers pass each picker's event arguments unchanged to the
 * matching parent callback.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Calendars;

namespace Pelrifen.UI.Web.Components;

public partial class SelectedPeriodos : ComponentBase
{
    [Parameter] public DateTime PrevStartDate { get; set; }
    [Parameter] public DateTime PrevEndDate { get; set; }

    [Parameter, EditorRequired] public DateTime PrevMax { get; set; }
    [Parameter, EditorRequired] public DateTime StartDate { get; set; }
    [Parameter, EditorRequired] public DateTime EndDate { get; set; }
    [Parameter, EditorRequired] public DateTime Max { get; set; }

    [Parameter] public EventCallback<RangePickerEventArgs<DateTime>> OnPrevSelectedRange { get; set; }
    [Parameter, EditorRequired] public EventCallback<RangePickerEventArgs<DateTime>> OnSelectedRange { get; set; }

    private DateTime LastDay { get; set; }
    private DateTime LastMonth { get; set; }

    private DateTime WeekStart { get; set; }
    private DateTime WeekEnd { get; set; }

    private DateTime MonthStart { get; set; }
    private DateTime MonthEnd { get; set; }

    private DateTime YearStart { get; set; }
    private DateTime YearEnd { get; set; }

    private DateTime LastMonthStart { get; set; }
    private DateTime LastMonthEnd { get; set; }

    private DateTime LastYearStart { get; set; }
    private DateTime LastYearEnd { get; set; }


    private int Days { get; set; }


    protected override void OnInitialized()
    {
        // DayOfWeek counts from Sunday as zero, so on a Wednesday Days is 3 and WeekStart falls on
        // the preceding Sunday, keeping today's time of day.
        Days = (int)DateTime.Now.DayOfWeek;
        LastDay = DateTime.Now.AddDays(-1);
        LastMonth = DateTime.Now.AddMonths(-1);

        WeekStart = DateTime.Now.AddDays(-Days);
        WeekEnd = DateTime.Now.AddDays(-1);

        MonthStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        // On the first of the month no earlier day of this month exists, so the range collapses to
        // the first at midnight; otherwise it ends yesterday.
        MonthEnd = DateTime.Now.Day == 1 ? MonthStart : DateTime.Now.AddDays(-1);

        YearStart = new DateTime(DateTime.Now.Year, 1, 1);
        YearEnd = YearStart == DateTime.Today ? YearStart : DateTime.Now.AddDays(-1);

        LastMonthStart = new DateTime(LastMonth.Year, LastMonth.Month, 1);
        // Run on 10 March, LastMonth is 10 February, so the range runs from 1 February to the day
        // before 1 March, which also covers leap years.
        LastMonthEnd = LastMonthStart.AddMonths(1).AddDays(-1);

        LastYearStart = new DateTime(DateTime.Now.Year - 1, 1, 1);
        LastYearEnd = new DateTime(DateTime.Now.Year - 1, 12, 31);
    }

    public async Task OnPrevValueChangeHandler(RangePickerEventArgs<DateTime> args)
    {
        // This parameter is optional, and invoking an unset EventCallback simply completes.
        await OnPrevSelectedRange.InvokeAsync(args);
    }

    public async Task OnValueChangeHandler(RangePickerEventArgs<DateTime> args)
    {
        await OnSelectedRange.InvokeAsync(args);
    }
}
