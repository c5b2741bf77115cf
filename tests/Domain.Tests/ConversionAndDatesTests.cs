/*
 * Checks the static conversion and date helpers against fixed inputs: how HTTP status codes map to
 * a toast level and title, how delimited strings become id lists or arrays and id lists become
 * query strings, how large amounts are abbreviated, and how month ranges, previous periods and the
 * month's tens and weeks are computed. Each test is self-contained, except that the amount test
 * changes the thread culture and restores it afterwards.
 */
using System.Net;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;

namespace Domain.Tests;

public class ConversionAndDatesTests
{
    [Fact]
    public void StatusCodesGiveTheToastLevelAndTitleThePagesShow()
    {
        // Each status is mapped on its own, so 204 and 409 both give Information while their
        // titles differ ("Aviso" against "Informação").
        Assert.Equal(EToastLevel.Success, HttpStatusCode.OK.CodeInToastLevel());
        Assert.Equal(EToastLevel.Information, HttpStatusCode.NoContent.CodeInToastLevel());
        Assert.Equal(EToastLevel.Error, HttpStatusCode.BadRequest.CodeInToastLevel());
        Assert.Equal(EToastLevel.Warning, HttpStatusCode.Unauthorized.CodeInToastLevel());
        Assert.Equal(EToastLevel.Information, HttpStatusCode.Conflict.CodeInToastLevel());
        Assert.Equal("Aviso", HttpStatusCode.NoContent.CodeInTitle());
        Assert.Equal("Informação", HttpStatusCode.Conflict.CodeInTitle());
    }

    [Fact]
    public void IdListsAreParsedFromTheirSeparators()
    {
        // The comma parser drops the empty entry, the 0 and the -2, which leaves {1, 3}.
        Assert.Equal(new List<int> { 1, 3 }, "1,,0,3,-2".StringToListInt());
        // Unlike the comma form, the semicolon form keeps 0, so "0;5" gives {0, 5}.
        Assert.Equal(new List<int> { 0, 5 }, "0;5".StringToListIntPv());
        Assert.Equal(new[] { 2, 4 }, "2;4".StringToArrayInt());
        // An empty string gives null rather than an empty array.
        Assert.Null("".StringToArrayString());
        // The name is repeated for each id and the pairs are joined with '&', the same form the
        // API clients use for lojasId.
        Assert.Equal("id=1&id=2", Conversion.ParameterUrl([1, 2], "id"));
    }

    [Fact]
    public void KiloFormatAbbreviatesLargeAmounts()
    {
        // KiloFormat reads the current culture, so the invariant culture is set to fix '.' as the
        // decimal point and ',' as the group separator. The previous culture is restored in
        // finally so later tests on this thread are unaffected.
        var culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            // 12345 comes out as 12.3 thousands with one decimal, 250000 as a whole 250K and
            // 15000000 as 15M.
            Assert.Equal("12.3K", 12345m.KiloFormat());
            Assert.Equal("250K", 250000m.KiloFormat());
            Assert.Equal("15M", 15000000m.KiloFormat());
            // 9999 is not abbreviated and keeps its group separator, while 12345 already is.
            Assert.Equal("9,999", 9999m.KiloFormat());
        }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
    }

    [Fact]
    public void RangeDateCoversTheWholeMonth()
    {
        // Any day of the month gives the same range; 2024 is a leap year, so February ends on the
        // 29th.
        var (start, end) = new DateTime(2024, 2, 10).RangeDate();
        Assert.Equal(new DateTime(2024, 2, 1), start);
        // The end is 23:59 with zero seconds, not the last tick of the day.
        Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 0), end);
    }

    [Fact]
    public void PreviousPeriodFollowsTheChosenCalendar()
    {
        var ini = new DateTime(2024, 3, 1);
        var fim = new DateTime(2024, 3, 7);

        // With the first three arguments at 0 the whole range moves back one day.
        Assert.Equal((ini.AddDays(-1), fim.AddDays(-1)), Dates.RangeAnalyticsPreviousDate(0, 0, 0, ini, fim));
        // With (1, 1, 0) the same dates are taken one year earlier.
        Assert.Equal((new DateTime(2023, 3, 1), new DateTime(2023, 3, 7)), Dates.RangeAnalyticsPreviousDate(1, 1, 0, ini, fim));
        // With (2, 1, 7) the result is the 7 days just before the start: 1 March minus 7 days is
        // 23 February, through 29 February.
        Assert.Equal((new DateTime(2024, 2, 23), new DateTime(2024, 2, 29)), Dates.RangeAnalyticsPreviousDate(2, 1, 7, ini, fim));

        // With (2, 2, 7) only the shape is pinned: the range starts on the same weekday as ini and
        // spans 7 days, 6 days apart.
        var (weekStart, weekEnd) = Dates.RangeAnalyticsPreviousDate(2, 2, 7, ini, fim);
        Assert.Equal(ini.DayOfWeek, weekStart.DayOfWeek);
        Assert.Equal(6, (weekEnd - weekStart).Days);
    }

    [Fact]
    public void MonthIsSplitIntoTensAndWeeks()
    {
        // Days 1 to 10 fall in tens 1; day 21 is already in tens 3.
        Assert.Equal(1, Dates.Dezena(new DateTime(2024, 1, 10)));
        Assert.Equal(3, Dates.Dezena(new DateTime(2024, 1, 21)));
        // Day 28 still counts as week 4 and day 29 starts week 5.
        Assert.Equal(4, Dates.Semana(new DateTime(2024, 1, 28)));
        Assert.Equal(5, Dates.Semana(new DateTime(2024, 1, 29)));
    }
}
