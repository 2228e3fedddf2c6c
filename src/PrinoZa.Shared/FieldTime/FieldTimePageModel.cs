/*
 * Holds the state of a field time-entry page: loaded time records, employees, jobs and filter
 * values, plus lists that the Reload methods rebuild from them. ReloadAllEmployees builds one
 * employee row per employee from AllTimeRecords and then refilters. ReloadTimeRecordsEmployee
 * builds either blank new records for the filtered employees or the selected employee's existing
 * records. ReloadEnterTimeCards then picks which list the entry window steps through. After
 * filters change, run them in that order, because each reads lists the earlier ones write.
 * SelectedTimeCard and JobGroups are recomputed from the current state on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

#nullable disable
namespace PrinoZa.Shared.Models.FieldTime
{
  public class FieldTimePageModel
  {
    public bool SizeSmallestPhone { get; set; } = false;

    public bool SizeSmallerPhone { get; set; } = false;

    public bool SizeSmallPhone { get; set; } = false;

    public bool SizePhone { get; set; } = false;

    public bool SizeLargePhone { get; set; } = false;

    public bool SizeTablet { get; set; } = false;

    public bool SizePC { get; set; } = false;

    public bool SizeLargePC { get; set; } = false;

    public bool SizeSmallScreen { get; set; } = false;

    public bool SizeMediumScreen { get; set; } = false;

    /// <summary>
    /// One-based position used by SelectedTimeCard; 1 selects the first entry of EnterTimeCards.
    /// </summary>
    public int Intpage { get; set; } = 1;

    public IList<AddEditTimeCardViewModel> AllEmployees { get; set; } = new List<AddEditTimeCardViewModel>();

    public IList<AddEditTimeCardViewModel> FilteredEmployees { get; set; } = new List<AddEditTimeCardViewModel>();

    public IList<AddEditTimeGridViewModel> AllTimeRecords { get; set; } = new List<AddEditTimeGridViewModel>();

    public IList<AddEditTimeGridViewModel> EnterTimeCards { get; set; } = new List<AddEditTimeGridViewModel>();

    public IList<AddEditTimeGridViewModel> TimeRecordsEmployee { get; set; } = new List<AddEditTimeGridViewModel>();

    public IList<States> AllStates { get; set; } = new List<States>();

    public IList<Job_Model> AllJobs { get; set; } = new List<Job_Model>();

    public IList<int> SelectedJobs { get; set; } = new List<int>();

    public IList<FieldTimeEmployeeViewModel> EveryEmployee { get; set; } = new List<FieldTimeEmployeeViewModel>();

    public IList<JobAssignment> JobAssignments { get; set; } = new List<JobAssignment>();

    public IList<CostCode> CostCodes { get; set; } = new List<CostCode>();

    public IList<ChangeOrders> ChangeOrders { get; set; } = new List<ChangeOrders>();

    public IList<DropdownModel<Shifts>> ShiftOptions { get; set; } = new List<DropdownModel<Shifts>>();

    public IList<Trades> TradeOptions { get; set; } = new List<Trades>();

    /// <summary>
    /// Set to today's date when the model is created; the Reload methods compare only its date
    /// part.
    /// </summary>
    [DataType(DataType.Date)]
    public DateTime DateFilterValue { get; set; } = DateTime.Now.Date;

    /// <summary>
    /// A null value turns off both shift and layoff filtering in ReloadFilteredEmployees.
    /// </summary>
    public Shifts? FilterValueShift { get; set; } = Shifts.Day;

    public AddEditTimeGridViewModel SelectedTimeCard
    {
      get
      {
        // An out-of-range page falls back to the first card, and an empty list gives null: with
        // two cards, Intpage 2 returns the second card, while Intpage 3 or 0 returns the first.
        return this.EnterTimeCards.Any() && this.Intpage > 0 && this.Intpage - 1 < this.EnterTimeCards.Count() ? this.EnterTimeCards[this.Intpage - 1] : this.EnterTimeCards.FirstOrDefault();
      }
    }

    public int SelectedEmployeeId { get; set; }

    public IList<int> JobGroups
    {
      get
      {
        // Duplicates are kept: FilterValueJobId 12 with SelectedJobs [7, 12] gives [12, 7, 12], a
        // Count of 3, so ReloadFilteredEmployees does not match on shift.
        return (this.FilterValueJobId != 0 ? new List<int> { this.FilterValueJobId } : new List<int>()).Concat(this.SelectedJobs).ToList();
      }
    }

    public bool UsingCustomDateFilter { get; set; } = false;

    public DateTime DateFilterCustomStart { get; set; }

    public DateTime DateFilterCustomEnd { get; set; }

    public string FilterValueState { get; set; }

    public int FilterValueJobId { get; set; }

    public FieldTimePageModel.WindowModes WindowMode { get; set; }

    public FieldTimePageModel.ViewModes ViewMode { get; set; }

    public FieldTimePageModel.TimeWindowMode Mode { get; set; }

    /// <summary>
    /// employeeInfo needs an entry for every employee in AllTimeRecords, since First throws when no
    /// Info matches.
    /// </summary>
    public void ReloadAllEmployees(IList<EmployeeInfo> employeeInfo)
    {
      // Each employee's row comes from their record on the filtered job if there is one, otherwise
      // from their first record; TimeRecords and DefaultCostCode use only records dated
      // DateFilterValue, with cost code 0 when there are none that day.
      this.AllEmployees = this.AllTimeRecords.GroupBy(x => x.EmployeeID).Select(g => g.FirstOrDefault(y => y.JobNumber == this.FilterValueJobId) ?? g.First()).Select(x => new AddEditTimeCardViewModel()
      {
        EmployeeID = x.EmployeeID,
        FullName = x.FullName,
        FirstName = x.FirstName,
        MI = x.MI,
        LastName = x.LastName,
        DefaultTrade = x.DefaultTrade,
        Team = x.Team,
        TimeRecordTrade = x.TimeRecordTrade,
        Layoff = x.Layoff,
        DoesQualifyForTimeEntry = x.DoesQualifyForTimeEntry,
        TSShift = x.TSShift,
        PerDiem = x.TSPERDIEM,
        TimeRecords = this.AllTimeRecords.Where(r => r.EmployeeID == x.EmployeeID && r.DateWorked.Date == this.DateFilterValue.Date).ToList(),
        Date = this.DateFilterValue.Date,
        Info = employeeInfo.First(y => y.EmployeeID == x.EmployeeID),
        EmployeeAddress = x.EmployeeAddress,
        EmployeeCity = x.EmployeeCity,
        EmployeeState = x.EmployeeState,
        EmployeeZip = x.EmployeeZip,
        EmployeePhone = x.EmployeePhone,
        EmergencyContact = x.EmergencyContact,
        EMPHONEMERGENCY = x.EMPHONEMERGENCY,
        EMPEMAIL = x.EMPEMAIL,
        PayStubEmail = x.PayStubEmail,
        DirectDeposit = x.DirectDeposit,
        HoursWorkedAllJobs = this.AllTimeRecords.FirstOrDefault(r => r.EmployeeID == x.EmployeeID).HoursWorkedAllJobs,
        DefaultCostCode = this.AllTimeRecords.Where(r => r.EmployeeID == x.EmployeeID && r.DateWorked.Date == this.DateFilterValue.Date).FirstOrDefault()?.CostCode ?? 0f
      }).ToList();
      this.ReloadFilteredEmployees();
    }

    public void ReloadFilteredEmployees()
    {
      this.FilteredEmployees = this.AllEmployees is null ? new List<AddEditTimeCardViewModel>() : this.AllEmployees.Where(x =>
      {
        if (!this.FilterValueShift.HasValue)
          return true;
        // Laid-off employees are dropped whenever a shift is set, but the shift itself is matched
        // only when JobGroups holds exactly one job; false sorts before true, so rows without a
        // layoff come first.
        return (this.JobGroups.Count != 1 || x.TSShift == this.FilterValueShift) && !x.Layoff;
      }).OrderBy(x => x.Layoff).ThenBy(x => x.FullName).ToList();
    }

    public void ReloadEnterTimeCards()
    {
      IList<AddEditTimeGridViewModel> timeGridViewModelList;
      switch (this.Mode)
      {
        case FieldTimePageModel.TimeWindowMode.RotateEmployee:
          // First throws for an employee with no record, so FilteredEmployees should come from
          // ReloadAllEmployees over the current AllTimeRecords.
          timeGridViewModelList = this.FilteredEmployees.Select(y => this.AllTimeRecords.First(x => x.EmployeeID == y.EmployeeID)).ToList();
          break;
        case FieldTimePageModel.TimeWindowMode.RotateTime:
          // This is the same list instance, so ReloadTimeRecordsEmployee has to run first.
          timeGridViewModelList = this.TimeRecordsEmployee;
          break;
        default:
          throw new InvalidOperationException();
      }
      this.EnterTimeCards = timeGridViewModelList;
    }

    public void ReloadTimeRecordsEmployee()
    {
      // Only EnterTime builds blank records; every other WindowMode loads the selected employee's
      // records.
      if (WindowMode == WindowModes.EnterTime) //load filtered employees
      {
        var employees = FilteredEmployees.Where(emp => !emp.Layoff).Select(emp =>
          {
            var currEmp = AllEmployees.FirstOrDefault(x => x.EmployeeID == emp.EmployeeID);

            // An employee with no assignment on the filtered job (one on another job of the group)
            // gets cost code 0.
            var currentMostRecentCC = JobAssignments.Where(x => x.EmployeeID == emp.EmployeeID).OrderBy(x => x.JobNumber).ToList().FirstOrDefault(r => r.JobNumber.Equals(FilterValueJobId))?.CostCode ?? 0f;

            var coCheck = ChangeOrders.Where( co => co.JobNumber == FilterValueJobId);
            // Both branches yield the job's first change order, or null when the job has none.
            string? changeOrder = coCheck.Count() == 1 ? coCheck.First().ChangeOrder : coCheck.FirstOrDefault()?.ChangeOrder;

            // IDTime 0 marks a new record, and the else branch filters such records out; each gets
            // a fresh Guid and the filtered job, date and shift.
            return new AddEditTimeGridViewModel
            {
              IsNew = true,
              Adjustment = false,
              ChangeOrder = changeOrder,
              DateWorked = this.DateFilterValue.Date,
              DefaultTrade = currEmp.DefaultTrade,
              EmployeeID = emp.EmployeeID,
              FullName = emp.FullName,
              Guid = Guid.NewGuid(),
              HoursWorkedAllJobs = emp.HoursWorkedAllJobs,
              IDTime = 0,
              JobNumber = FilterValueJobId,
              MI = currEmp.MI,
              Notes = string.Empty,
              TimeRecordTrade = currEmp.DefaultTrade,
              ShiftWorked = FilterValueShift,
              CostCode = currentMostRecentCC,
              ZaltanexCheckBox = true
            };
          }).ToList();

        TimeRecordsEmployee = employees;
      }
      else //load time records
      {
        // With no employee selected, the result is an empty list.
        if (SelectedEmployeeId <= 0)
        {
          TimeRecordsEmployee = new List<AddEditTimeGridViewModel>();
          return;
        }

        var timeRecords = AllTimeRecords
              .Where(x => x.EmployeeID == SelectedEmployeeId && x.IDTime != 0)
              .OrderBy(x => x.DateWorked) // First level of sorting
              .ThenBy(x => x.JobNumber)   // Second level of sorting
              .ToList();

        TimeRecordsEmployee = timeRecords;
      }
    }

    public enum WindowModes
    {
      None,
      AddTime,
      EnterTime,
      EditTime,
      DeleteTime,
      AddEmployee,
      AddJob,
      Layoff,
      App,
      EmployeeRatings,
    }

    public enum ViewModes
    {
      Default,
      FieldTimeManage,
    }

    /// <summary>
    /// Picks the source for ReloadEnterTimeCards: one record per filtered employee, or the
    /// TimeRecordsEmployee list.
    /// </summary>
    public enum TimeWindowMode
    {
      RotateEmployee,
      RotateTime,
    }
  }

}
#nullable enable
