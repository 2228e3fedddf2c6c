/*
 * Holds the signed-in user's employee record. The client registers it as a scoped service, and in
 * a WebAssembly app one scope lasts as long as the app, so every page sees the same instance.
 */
namespace PrinoZa.Shared.Models
{
    /// <summary>
    /// The signed-in user's employee record, with the role flags that open pages and actions.
    /// </summary>
    public class Employee
    {
        public int EmpNumber { get; set; }
        public string EmpNickName { get; set; }
        public string EmpUserName { get; set; }
        public string EmpEmail { get; set; }
        public string EmpMobilePhone { get; set; }
        /// <summary>
        /// Nullable, so the record can have no hire date.
        /// </summary>
        public DateTime? EMHireDate { get; set; }
        public bool Layoff { get; set; }
        public bool Developer { get; set; }
        public bool Salesman { get; set; }
        public bool Engineer { get; set; }
        public bool LeadEng { get; set; }
        public bool PM { get; set; }
        public bool Purchasing { get; set; }
        public bool ShopFore { get; set; }
        public bool FieldSuper { get; set; }
        public bool Manager { get; set; }
        public bool SafetyLead { get; set; }
    }
}
