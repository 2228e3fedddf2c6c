/*
 * Exercises the field-time page model's reload steps on hand-built data. The steps group saved
 * time records into one entry per employee, filter employees by shift and layoff, and build
 * per-employee time rows whose shape depends on the window mode. Each test sets the filter job,
 * date and shift first, because the reloads read them. It then calls one reload and checks the
 * lists that reload rebuilt.
 */
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using static PrinoZa.Shared.Models.FieldTime.FieldTimePageModel;

namespace PrinoZa.Tests.Shared;

public class FieldTimePageModelTests
{
    /// <summary>
    /// A Wednesday at midnight; tests add hours to it for the date filter and check that only the
    /// date part is kept.
    /// </summary>
    static readonly DateTime Day = new(2024, 5, 8);

    /// <summary>
    /// FullName is E plus the employee id, so filtered names can be matched back to ids.
    /// </summary>
    static AddEditTimeGridViewModel Rec(int emp, int id, int job, DateTime worked, string team = null, float cc = 0) =>
        new() { EmployeeID = emp, IDTime = id, JobNumber = job, DateWorked = worked, Team = team, CostCode = cc, FullName = "E" + emp };

    [Fact]
    public void ReloadAllEmployees_OneRowPerEmployee_PrefersFilteredJob_KeepsOnlyFilterDate_AndRefilters()
    {
        var page = new FieldTimePageModel
        {
            FilterValueJobId = 12, DateFilterValue = Day.AddHours(9), FilterValueShift = null,
            AllTimeRecords =
            {
                Rec(2, 1, 7, Day.AddDays(-1), "x", 3),
                Rec(1, 2, 7, Day.AddHours(7), "first", 4),
                Rec(1, 3, 12, Day.AddDays(-1), "job12", 5),
                Rec(1, 4, 7, Day.AddHours(15), "later", 6),
            },
        };
        var info = new List<EmployeeInfo> { new() { EmployeeID = 1 }, new() { EmployeeID = 2 } };

        page.ReloadAllEmployees(info);

        var e1 = page.AllEmployees.Single(e => e.EmployeeID == 1);
        var e2 = page.AllEmployees.Single(e => e.EmployeeID == 2);
        Assert.Equal(2, page.AllEmployees.Count);
        // Employee 1's team comes from record 3 on the filtered job 12, even though that record is
        // dated the day before and listed after record 2; employee 2 has only record 1.
        Assert.Equal(("job12", "x"), (e1.Team, e2.Team));
        // Only records dated on the filter day survive, and the time of day is ignored: ids 2 and
        // 4 at 07:00 and 15:00 stay, while records 1 and 3 from the day before drop out.
        Assert.Equal(new[] { 2, 4 }, e1.TimeRecords.Select(r => r.IDTime));
        Assert.Empty(e2.TimeRecords);
        // Employee 1's 4 matches record 2, the first of its records on the filter day; employee 2
        // has no records left and gets 0.
        Assert.Equal((4f, 0f), (e1.DefaultCostCode, e2.DefaultCostCode));
        Assert.Equal(Day, e1.Date);
        Assert.Same(info[0], e1.Info);
        // The reload also refreshes FilteredEmployees, and with no shift filter both employees
        // pass.
        Assert.Equal(new[] { "E1", "E2" }, page.FilteredEmployees.Select(e => e.FullName));
    }

    // A shift filter drops laid-off employees; the shift itself must match only when exactly one
    // job is in play. Results are ordered laid-off last, then by name.
    [Theory]
    [InlineData(null, 12, "", "A,B,C")]
    [InlineData(Shifts.Day, 12, "", "A")]
    [InlineData(Shifts.Day, 12, "13", "A,B")]
    public void ReloadFilteredEmployees_ShiftMatchesOnlyForSingleJob_LayoffDroppedUnderShiftFilter(
        Shifts? shift, int jobId, string selected, string expected)
    {
        // In row 2 only A passes, because B works nights and C is laid off. In row 3, selecting
        // job 13 next to filter job 12 makes two jobs, so B's night shift no longer excludes it,
        // while C stays out under the shift filter.
        var page = new FieldTimePageModel
        {
            FilterValueShift = shift, FilterValueJobId = jobId,
            SelectedJobs = selected.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(),
            AllEmployees =
            {
                new() { FullName = "C", TSShift = Shifts.Day, Layoff = true },
                new() { FullName = "B", TSShift = Shifts.Night },
                new() { FullName = "A", TSShift = Shifts.Day },
            },
        };
        page.ReloadFilteredEmployees();
        Assert.Equal(expected, string.Join(",", page.FilteredEmployees.Select(e => e.FullName)));
    }

    // When the job has several change orders the first is used; with none, null. An employee with
    // no assignment on the filtered job (B, on another job of the group) gets cost code 0.
    [Theory]
    [InlineData("", null)]
    [InlineData("CO-1", "CO-1")]
    [InlineData("CO-1,CO-2", "CO-1")]
    public void ReloadTimeRecordsEmployee_EnterTime_BuildsBlankNewEntriesForActiveFilteredEmployees(string orders, string expectedCo)
    {
        var page = new FieldTimePageModel
        {
            WindowMode = WindowModes.EnterTime, FilterValueJobId = 12, FilterValueShift = Shifts.Night, DateFilterValue = Day.AddHours(9),
            AllEmployees = { new() { EmployeeID = 1, DefaultTrade = "EL", MI = "Q" }, new() { EmployeeID = 2 } },
            FilteredEmployees = { new() { EmployeeID = 1, FullName = "A", HoursWorkedAllJobs = 7 }, new() { EmployeeID = 3, Layoff = true }, new() { EmployeeID = 2, FullName = "B" } },
            JobAssignments = { new() { EmployeeID = 1, JobNumber = 7, CostCode = 1.5f }, new() { EmployeeID = 1, JobNumber = 12, CostCode = 2.5f }, new() { EmployeeID = 2, JobNumber = 7, CostCode = 3.5f } },
            ChangeOrders = { new() { JobNumber = 7, ChangeOrder = "CO-X" } },
        };
        foreach (var co in orders.Split(',', StringSplitOptions.RemoveEmptyEntries))
            page.ChangeOrders.Add(new() { JobNumber = 12, ChangeOrder = co });

        page.ReloadTimeRecordsEmployee();

        // Employee 3 is laid off and gets no row; the others keep their FilteredEmployees order, 1
        // then 2.
        Assert.Equal(new[] { 1, 2 }, page.TimeRecordsEmployee.Select(e => e.EmployeeID));
        // Employee 2 is assigned only on job 7, not on the filtered job 12.
        Assert.Equal(0f, page.TimeRecordsEmployee[1].CostCode);
        var r = page.TimeRecordsEmployee[0];
        Assert.True(r.IsNew && !r.Adjustment && r.IDTime == 0 && r.Guid != Guid.Empty && r.HoursWorkedAllJobs == 7);
        // Cost code 2.5 comes from the job-12 assignment, not job 7's 1.5. DefaultTrade and MI
        // come from the AllEmployees entry, not the filtered one, and TimeRecordTrade starts equal
        // to DefaultTrade. The CO-X order on job 7 is never picked.
        Assert.Equal((1, "A", 12, Day, Shifts.Night, 2.5f, "EL", "EL", "Q", expectedCo),
            (r.EmployeeID, r.FullName, r.JobNumber, r.DateWorked, r.ShiftWorked, r.CostCode, r.DefaultTrade, r.TimeRecordTrade, r.MI, r.ChangeOrder));
    }

    // Outside EnterTime: the selected employee's saved records by date, then job; no selection clears.
    [Theory]
    [InlineData(1, "9,10,11")]
    [InlineData(0, "")]
    public void ReloadTimeRecordsEmployee_OtherModes_ListsSavedRecordsOfSelectedEmployee(int selectedId, string expectedIds)
    {
        var page = new FieldTimePageModel
        {
            WindowMode = WindowModes.EditTime, SelectedEmployeeId = selectedId,
            AllTimeRecords =
            {
                Rec(1, 11, 12, Day), Rec(1, 10, 7, Day), Rec(1, 0, 7, Day.AddDays(-1)),
                Rec(1, 9, 12, Day.AddDays(-1)), Rec(2, 20, 7, Day), Rec(0, 30, 7, Day),
            },
            TimeRecordsEmployee = { Rec(5, 50, 7, Day) },
        };
        page.ReloadTimeRecordsEmployee();
        // For employee 1, id 9 is dated the day before, then ids 10 and 11 on Day, ordered job 7
        // before job 12. The record with IDTime 0 is left out, and the earlier contents (id 50)
        // are replaced. With selected id 0 nothing is listed, not even employee 0's record 30.
        Assert.Equal(expectedIds, string.Join(",", page.TimeRecordsEmployee.Select(r => r.IDTime)));
    }
}
