/*
 * Carries an employee ID, a super flag and a linked field hiring application.
 */
namespace PrinoZa.Shared.Models
{
    public class EmployeeInfo
    {
        public int EmployeeID { get; set; }
        public bool IsSuper { get; set; }
        public FieldHiring_Applications Application { get; set; }
    }
}
