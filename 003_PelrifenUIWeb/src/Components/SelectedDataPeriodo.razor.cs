/*
 * Works out, once when the component initializes, preset date ranges relative to the current
 * clock: yesterday, the week, month and year up to yesterday, the previous month and the previous
 * year. It also passes each range-picker change on to the parent's callback.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Calendars;

namespace Pelrifen.UI.Web.Components
{
    public partial class SelectedDataPeriodo
    {
        [Parameter][EditorRequired] public DateTime StartDate { get; set; }
        [Parameter][EditorRequired] public DateTime EndDate { get; set; }
        [Parameter][EditorRequired] public DateTime Max { get; set; }
        [Parameter][EditorRequired] public EventCallback<RangePickerEventArgs<DateTime>> OnSelectedRange { get; set; }
        //-----------------------------------------------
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
        //-------------------------------------------------
        protected override void OnInitialized()
        {
            // DayOfWeek casts to 0 for Sunday up to 6 for Saturday, so weeks start on Sunday; on a
            // Wednesday Days is 3 and WeekStart is three days back.
            Days = (int)DateTime.Now.DayOfWeek; 
            LastDay = DateTime.Now.AddDays(-1);
            LastMonth = DateTime.Now.AddMonths(-1);
            WeekStart = DateTime.Now.AddDays(-Days);
            // On Sunday Days is 0, so the end stays on today, because yesterday would fall before
            // WeekStart.
            WeekEnd = (Days != 0 ? DateTime.Now.AddDays(-1) : WeekStart);
            MonthStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            MonthEnd = (DateTime.Now.Day != 1 ? DateTime.Now.AddDays(-1) : MonthStart);
            YearStart = new DateTime(DateTime.Now.Year, 1, 1);
            // YearStart is midnight, so it is compared with Today, not Now; on 1 January the range
            // collapses to that day.
            YearEnd = (YearStart != DateTime.Today ? DateTime.Now.AddDays(-1) : YearStart);
            LastMonthStart = new DateTime( LastMonth.Year, LastMonth.Month, 1);
            // Going to the first of the current month and back one day gives the month's last day;
            // in March that is 28 or 29 February.
            LastMonthEnd = LastMonthStart.AddMonths(1).AddDays(-1);
            LastYearStart = new DateTime(DateTime.Now.Year -1, 1,1);
            LastYearEnd = new DateTime(DateTime.Now.Year - 1, 12, 31);
        }
        //-------------------------------------------------
        public async Task OnValueChangeHandler(RangePickerEventArgs<DateTime> args)
        {
            // Passes the picker's arguments to the parent as they are.
            await OnSelectedRange.InvokeAsync(args);
        }
    }
}
