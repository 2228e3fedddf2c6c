/*
 * Gives two shapes of employee data for the lookup. EmployeeLookupInfo is a short row for the
 * list. EmployeeFullInfo is the full record of one employee, which nests the hiring application,
 * the job assignments and the time records.
 */
namespace PrinoZa.Shared.Models
{
    /// <summary>
    /// One row of the employee lookup list.
    /// </summary>
    public class EmployeeLookupInfo
    {
        public int EmployeeID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public bool Layoff { get; set; }
        public bool KeyFieldEmployee { get; set; }
        public bool NoHireList { get; set; }
        /// <summary>
        /// A double, so an unrated -1 sorts below every real average.
        /// </summary>
        public double AverageRating { get; set; }
    }

    /// <summary>
    /// Everything Employee Lookup shows for one employee; AverageRating is -1 when unrated.
    /// </summary>
    public class EmployeeFullInfo
    {
        public int EmployeeID { get; set; }
        public string FullName { get; set; }
        public bool NoHireList { get; set; }
        public double AverageRating { get; set; }
        public string EmployeeAddress { get; set; }
        public string EmployeeCity { get; set; }
        public string EmployeeState { get; set; }
        public string EmployeeZip { get; set; }
        public string EmployeePhone { get; set; }
        public string EmergencyContact { get; set; }
        public string EMPHONEMERGENCY { get; set; }
        public string EMPEMAIL { get; set; }
        public string PayStubEmail { get; set; }
        /// <summary>
        /// An int here, while FieldHiring_Applications.DirectDeposit is a bool, so moving the value
        /// between them needs a conversion.
        /// </summary>
        public int DirectDeposit { get; set; }
        public string EMPTRADE { get; set; }
        public bool Layoff { get; set; }
        public bool ShowTravelerKeymanAgreement { get; set; }
        /// <summary>
        /// Nullable reference, so an employee can come with no application.
        /// </summary>
        public FieldHiring_Applications Application { get; set; }
        /// <summary>
        /// Both lists start empty, so a record sent without assignments or time rows can still be
        /// enumerated.
        /// </summary>
        public List<JobAssignment> JobAssignments { get; set; } = new();
        public List<EmployeeTimeRecord> TimeRecords { get; set; } = new();
    }
}
