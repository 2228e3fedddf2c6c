/*
 * Describes one time record as a flat row. It carries the hours and their flags, the shift, cost
 * code, trade and per diem, together with the employee's name, contact and layoff details.
 * EmployeeTimeRecord reuses the shape unchanged for the lookup's time grid.
 */
namespace PrinoZa.Shared.Models
{
    /// <summary>
    /// One time record as the server sends it, with the employee's details.
    /// </summary>
    public class FieldTimeEmployeeViewModel
    {
        public Guid Guid { get; set; }
        public int IDTime { get; set; }
        public int EmployeeID { get; set; }
        public string FirstName { get; set; }
        public string MI { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public int JobNumber { get; set; }
        public DateTime DateWorked { get; set; }
        /// <summary>
        /// Nullable, unlike TSShift, so a record can lack a worked shift while TSShift still holds
        /// a value, the enum's zero member by default.
        /// </summary>
        public Shifts? ShiftWorked { get; set; }
        public Shifts TSShift { get; set; }
        public float CostCode { get; set; }
        /// <summary>
        /// Each of the three hour kinds has its own _Validated flag beside it, so one kind can be
        /// validated while the others are not.
        /// </summary>
        public double STRAIGHTTIME { get; set; }
        public bool STRAIGHTTIME_Validated { get; set; }
        public double OVERTIME { get; set; }
        public bool OVERTIME_Validated { get; set; }
        public double DOUBLETIME { get; set; }
        public bool DOUBLETIME_Validated { get; set; }
        public string Notes { get; set; }
        public string TimeRecordTrade { get; set; }
        public string ChangeOrder { get; set; }
        public bool Locked { get; set; }
        public bool DoesQualifyForTimeEntry { get; set; }
        public double HoursWorkedAllJobs { get; set; }
        public bool Adjustment { get; set; }
        public string DefaultTrade { get; set; }
        /// <summary>
        /// Per diem comes in three forms: the TSPERDIEM and PerDiem strings and PerDiemBool.
        /// YesNoConverter.ToBool turns only a "Yes" string, in any case and with spaces trimmed,
        /// into true.
        /// </summary>
        public string TSPERDIEM { get; set; }
        public string PerDiem { get; set; }
        public bool PerDiemBool { get; set; }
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
        /// <summary>
        /// An int, like EmployeeFullInfo.DirectDeposit, unlike the bool on
        /// FieldHiring_Applications.
        /// </summary>
        public int DirectDeposit { get; set; }
        public string PayStubEmail { get; set; }
    }

    /// <summary>
    /// A time record row of Employee Lookup's Time Info grid.
    /// </summary>
    public class EmployeeTimeRecord : FieldTimeEmployeeViewModel
    {
    }
}
