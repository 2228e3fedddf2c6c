/*
 * Describes one employee's card for a day on field time entry. It holds their identity, trade,
 * team and shift, their contact details, and the list of time rows entered under the card.
 */
using PrinoZa.Shared.Models.FieldTime;

namespace PrinoZa.Shared.Models
{
    /// <summary>
    /// One employee's card on the Field Time page: who they are and that day's time rows.
    /// </summary>
    public class AddEditTimeCardViewModel
    {
        public int EmployeeID { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string MI { get; set; }
        public string LastName { get; set; }
        public string DefaultTrade { get; set; }
        public string Team { get; set; }
        public string TimeRecordTrade { get; set; }
        public bool Layoff { get; set; }
        public bool DoesQualifyForTimeEntry { get; set; }
        public Shifts TSShift { get; set; }
        public string PerDiem { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new card can take rows without a null check.
        /// </summary>
        public List<AddEditTimeGridViewModel> TimeRecords { get; set; } = new();
        public DateTime Date { get; set; }
        public EmployeeInfo Info { get; set; }
        public string EmployeeAddress { get; set; }
        public string EmployeeCity { get; set; }
        public string EmployeeState { get; set; }
        public string EmployeeZip { get; set; }
        public string EmployeePhone { get; set; }
        public string EmergencyContact { get; set; }
        public string EMPHONEMERGENCY { get; set; }
        public string EMPEMAIL { get; set; }
        public string PayStubEmail { get; set; }
        public int DirectDeposit { get; set; }
        public double HoursWorkedAllJobs { get; set; }
        /// <summary>
        /// A float, the same type as CostCode.Code and FieldTimeEmployeeViewModel.CostCode, so a
        /// code can be copied between them without conversion.
        /// </summary>
        public float DefaultCostCode { get; set; }
    }
}
