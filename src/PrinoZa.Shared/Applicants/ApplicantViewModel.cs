/*
 * Holds an applicant's name parts, employee number and applied-for state, and builds a read-only
 * display label from them.
 */
namespace PrinoZa.Shared.Models.Applicants
{
    public class ApplicantViewModel
    {
        public int Id { get; set; }
        public string DisplayName
        {
            get
            {
                // Zero or negative numbers count as unassigned: FullName "X", EmployeeNumber 0 and
                // AppliedForState " TX " give "X - New (TX)", while a blank or whitespace-only
                // state adds nothing.
                var displayName = EmployeeNumber > 0 ?
                                $"{FullName} - {EmployeeNumber}" :
                                $"{FullName} - New";
                if (!string.IsNullOrWhiteSpace(this.AppliedForState))
                {
                    displayName += " (" + this.AppliedForState.Trim() + ")";
                }

                return displayName;
            }
        }
        public int EmployeeNumber { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string MiddleInitial { get; set; }
        public string LastName { get; set; }
        public string? AppliedForState { get; set; }
    }
}
