/*
 * Holds one employee's time-entry row together with that employee's contact and payroll details.
 * Read-only properties compute editability, deletability, total hours and the 16-hour cap from the
 * stored fields on every read, so they never need to be set or refreshed. Per-diem values are
 * stored as strings and exposed as booleans through YesNoConverter. Allowed date bounds come from
 * PayPeriodHelpers and are evaluated against the current clock on each access.
 */
using PrinoZa.Shared.Models.Abstractions;
using PrinoZa.Shared.Models.FieldTime.Helpers;
using PrinoZa.Shared.Utils;

using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.FieldTime;
public record AddEditTimeGridViewModel : IHasValidation {
    public bool IsValid { get; set; }
    public bool IsNew { get; set; }
    public bool DoesQualifyForTimeEntry { get; set; }
    /// <summary>
    /// A row that is locked, marked as a layoff or not qualified for time entry cannot be edited,
    /// even if it is new.
    /// </summary>
    public bool IsEditable { get { return !Locked && !Layoff && DoesQualifyForTimeEntry; } }
    /// <summary>
    /// A positive IDTime marks a row that has already been saved, so unsaved rows are never
    /// deletable.
    /// </summary>
    public bool IsDeletable { get { return IDTime > 0 && IsEditable; } }
    public Guid Guid { get; set; }
    public int EmployeeID { get; set; }
    public string FirstName { get; set; }
    public string MI { get; set; }
    public string LastName { get; set; }
    public string FullName { get; set; }
    [Required] public int JobNumber { get; set; }
    public double Total { get { return STRAIGHTTIME + DOUBLETIME + OVERTIME; } }
    public double HoursWorkedAllJobs { get; set; }
    /// <summary>
    /// The cap is strict: 10 prior hours plus a 6-hour Total gives 16, which is allowed, while a
    /// 7-hour Total gives 17, which is flagged.
    /// </summary>
    public bool IsHoursMaxedOut { get { return (HoursWorkedAllJobs + Total) > 16; } }
    public int IDTime { get; set; }
    public string TSPERDIEM { get; set; }
    public string PerDiem { get; set; }
    public DateTime DateWorked { get; set; }
    public Shifts? ShiftWorked { get; set; }
    public float CostCode { get; set; }
    public bool ZaltanexCheckBox { get; set; }
    public double STRAIGHTTIME { get; set; }
    public bool StraightTimeValidated { get; set; }
    public double OVERTIME { get; set; }
    public bool OvertimeValidated { get; set; }
    public double DOUBLETIME { get; set; }
    public bool DoubletimeValidated { get; set; }
    public string Notes { get; set; }
    public string TimeRecordTrade { get; set; }
    public string ChangeOrder { get; set; }
    public bool Locked { get; set; }
    public string DefaultTrade { get; set; }
    public bool Adjustment { get; set; }
    public Shifts TSShift { get; set; }
    public bool Layoff { get; set; }
    public string LayoffRating { get; set; }
    public string LayoffNotes { get; set; }
    public string PayrollNotes { get; set; }
    public string EmergencyContact { get; set; }
    public string EMPHONEMERGENCY { get; set; }
    public string Team { get; set; }
    public string EmployeeAddress { get; set; }
    public string EmployeeCity { get; set; }
    public string EmployeeState { get; set; }
    public string EmployeeZip { get; set; }
    public string EmployeePhone { get; set; }
    public string EMPEMAIL { get; set; }
    public int DirectDeposit { get; set; }
    public string PayStubEmail { get; set; }
    /// <summary>
    /// Setting this writes PerDiem back as a string, so both properties always reflect the same
    /// value.
    /// </summary>
    public bool PerDiemBool {
        get { return YesNoConverter.ToBool(PerDiem); }
        set { PerDiem = YesNoConverter.ToString(value); }
    }
    /// <summary>
    /// Each of the three hour fields is clamped to zero on its own, and positive values stay
    /// unchanged.
    /// </summary>
    public void ResetNegative() {
        if (STRAIGHTTIME < 0) STRAIGHTTIME = 0;
        if (DOUBLETIME < 0) DOUBLETIME = 0;
        if (OVERTIME < 0) OVERTIME = 0;
    }
    public void ResetTime() {
        STRAIGHTTIME = DOUBLETIME = OVERTIME = 0;
    }
    public bool HasNegative {
        get {
            return STRAIGHTTIME < 0 || DOUBLETIME < 0 || OVERTIME < 0;
        }
    }
    public bool TsPerDiemBool {
        get {
            return YesNoConverter.ToBool(TSPERDIEM);
        }
    }
    /// <summary>
    /// Both bounds read DateTime.Now, so they can change between reads, for example across a
    /// pay-period boundary.
    /// </summary>
    public DateTime MinDate { get { return PayPeriodHelpers.GetMinDateForTimeEntry(DateTime.Now, Adjustment); } }
    public DateTime MaxDate { get { return PayPeriodHelpers.GetMaxDateForTimeEntry(DateTime.Now); } }
}
