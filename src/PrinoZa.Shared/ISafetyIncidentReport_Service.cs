/*
 * Declares async safety incident operations: creating, submitting, reading, listing and deleting
 * reports, the job and employee lists around them, and adding, listing and removing evidence
 * images by identifier.
 */
namespace PrinoZa.Shared.Models
{
    public interface ISafetyIncidentReport_Service
    {
        Task<SafetyIncidentReport> SubmitReport(bool SendIt, SafetyIncidentReport report);
        /// <summary>
        /// bFull is an int, not a bool, so any flag value is passed as a number.
        /// </summary>
        Task<List<SafetyIncidentReport>> GetAllIncidents(int bFull, int EmployeeNumber);
        Task<List<Job_Model>> GetSIRJobs();
        Task<List<Job_Model>> GetOpenJobs();
        Task<SafetyIncidentReport> CreateIncident(int incType, int incJob, string incLoc, int EmployeeNumber);
        Task<SafetyIncidentReport> GetIncidentReport(int pkID);
        Task<SafetyIncidentReport> DeleteIncidentReport(SafetyIncidentReport report);
        Task<List<Employee>> GetAllEmployees();
        Task<List<IncidentEvidence>> GetEvidenceImages(int pkID);
        Task<int> InsertEvidence(IncidentEvidence ie);
        Task DeleteEvidence(int id);
    }
}
