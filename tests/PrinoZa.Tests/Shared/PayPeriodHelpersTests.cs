/*
 * Pins down the Tuesday-to-Monday weekly pay period: how a date snaps to its week, and the four
 * most recent weeks relative to a given now. It also covers the time-entry window, whose lower
 * edge reaches back one week only on the period's first day before noon or for adjustments. Every
 * helper takes the current moment as an argument, so the tests pass fixed times rather than
 * reading the clock.
 */
using System.Globalization;
using PrinoZa.Shared.Models.FieldTime.Helpers;

namespace PrinoZa.Tests.Shared;

public class PayPeriodHelpersTests
{
    // Tuesday 7 May 2024 00:00 through Monday 13 May 2024 23:59:59.
    static readonly DateTime Start = new(2024, 5, 7), End = new(2024, 5, 13, 23, 59, 59);

    /// <summary>
    /// Invariant culture makes the ISO strings parse the same way on any machine.
    /// </summary>
    static DateTime D(string s) => DateTime.Parse(s, CultureInfo.InvariantCulture);

    [Theory]
    [InlineData("2024-05-07T00:00:00")] // Tuesday
    [InlineData("2024-05-08T23:30:00")] // Wednesday
    [InlineData("2024-05-09T12:00:00")] // Thursday
    [InlineData("2024-05-10T06:00:00")] // Friday
    [InlineData("2024-05-11T00:00:00")] // Saturday
    [InlineData("2024-05-12T18:00:00")] // Sunday
    [InlineData("2024-05-13T23:59:59")] // Monday
    public void PayPeriodForDate_SnapsEachWeekdayToItsTuesdayToMondayWeek(string date)
    {
        // The first argument is the date to place; the second is the now that decides IsCurrent.
        var p = PayPeriodHelpers.PayPeriodForDate(D(date), D(date));
        Assert.Equal((Start, End, true), (p.Start, p.End, p.IsCurrent));
        // One tick before Tuesday midnight falls in the previous week, which is not current.
        Assert.False(PayPeriodHelpers.PayPeriodForDate(Start.AddTicks(-1), D(date)).IsCurrent);
    }

    [Fact]
    public void GetRecentPayPeriods_FourAdjacentWeeksOldestFirst_OnlyTheLastIsCurrent()
    {
        // Thursday 9 May, 15:00, inside the Start to End week.
        var system = new DateTime(2024, 5, 9, 15, 0, 0);
        var list = PayPeriodHelpers.GetRecentPayPeriods(system);

        Assert.Equal(new[] { -3, -2, -1, 0 }, list.Select(p => p.Id));
        for (var i = 0; i < 4; i++)
        {
            // Each step back is 7 days, so list[0] runs from Tuesday 16 April to Monday 22 April.
            Assert.Equal(Start.AddDays(7 * (i - 3)), list[i].Start);
            Assert.Equal(End.AddDays(7 * (i - 3)), list[i].End);
            Assert.Equal(i == 3, list[i].IsCurrent);
        }
        Assert.Equal(list[2], PayPeriodHelpers.PreviousPayPeriod(system));
        Assert.Equal(list[3], PayPeriodHelpers.CurrentPayPeriod(system));
        // The latest enterable date is the end of the current period, Monday 23:59:59.
        Assert.Equal(End, PayPeriodHelpers.GetMaxDateForTimeEntry(system));
    }

    // The first day (Tuesday) keeps the previous week open until noon; from noon on, only
    // adjustments may reach back. On other days nothing reaches back.
    [Theory]
    [InlineData("2024-05-07T11:59:59", false, false, "2024-04-30")]
    [InlineData("2024-05-07T12:00:00", false, true, "2024-05-07")]
    [InlineData("2024-05-07T12:00:00", true, true, "2024-04-30")]
    [InlineData("2024-05-08T08:00:00", true, false, "2024-05-07")]
    public void GetMinDateForTimeEntry_FirstDayOpensPreviousPeriodBeforeNoonOrForAdjustments(
        string system, bool isAdjustment, bool adjustmentRequired, string expectedMin)
    {
        Assert.Equal(adjustmentRequired, PayPeriodHelpers.IsInTimeEntryAdjustmentRequiredPeriod(D(system)));
        // At 11:59:59 the minimum is 30 April, the previous period's start; on Wednesday even an
        // adjustment gets only 7 May.
        Assert.Equal(D(expectedMin), PayPeriodHelpers.GetMinDateForTimeEntry(D(system), isAdjustment));
    }

    [Theory]
    [InlineData("2024-05-07T11:59:59", "2024-04-30T00:00:00", false, true)]  // previous period, first day before noon
    [InlineData("2024-05-07T15:00:00", "2024-04-30T00:00:00", false, false)] // previous period, first day after noon
    [InlineData("2024-05-07T15:00:00", "2024-04-30T00:00:00", true, true)]   // the same, as an adjustment
    [InlineData("2024-05-07T11:00:00", "2024-04-29T23:59:59", false, false)] // two periods back
    [InlineData("2024-05-08T09:00:00", "2024-05-06T23:59:59", false, false)] // previous period, not first day
    [InlineData("2024-05-08T09:00:00", "2024-05-07T00:00:00", false, true)]  // current start
    [InlineData("2024-05-08T09:00:00", "2024-05-13T23:59:59", false, true)]  // current end
    [InlineData("2024-05-08T09:00:00", "2024-05-14T00:00:00", false, false)] // next period
    public void DateWorkedQualifiesForTimeEntry_CurrentPeriodOrPreviousOnFirstDayBeforeNoonOrAsAdjustment(string system, string worked, bool isAdjustment, bool expected)
    {
        // In row 4, 29 April 23:59:59 lies two periods back, which no rule opens. In rows 7 and 8,
        // 13 May 23:59:59 is the current end and 14 May 00:00 is already the next week.
        Assert.Equal(expected, PayPeriodHelpers.DateWorkedQualifiesForTimeEntry(D(system), D(worked), isAdjustment));
        // The first entry is dated at the now and so always qualifies, which makes the batch
        // result equal the single tested entry's result.
        Assert.Equal(expected, PayPeriodHelpers.DoesAllTimeWorkedQualifyForTimeEntry(D(system),
            new[] { new PayPeriodHelpers.TimeEntryData { DateWorked = D(system) }, new PayPeriodHelpers.TimeEntryData { DateWorked = D(worked), IsAdjustment = isAdjustment } }));
    }
}
