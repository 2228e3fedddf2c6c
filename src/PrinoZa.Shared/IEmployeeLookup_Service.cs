/*
 * Declares async employee lookups: everyone, a job's employee identifiers, and one employee's
 * details.
 */
namespace PrinoZa.Shared.Models
{
    public interface IEmployeeLookup_Service
    {
        Task<List<EmployeeLookupInfo>> GetAllEmployees();
        Task<List<int>> GetJobEmployees(int jobId);
        Task<EmployeeFullInfo> GetEmployeeFullInfo(int EmployeeID, bool jobsOnly);
    }
}
