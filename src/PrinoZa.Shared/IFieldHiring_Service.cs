/*
 * Declares the asynchronous operations of the field hiring workflow: loading jobs and states,
 * reading, updating and removing applications, fetching HR, tax-form and I-9 records, storing and
 * reading document images, and checking employee codes, I-9 need, key-employee status and ratings.
 * RemoveApplication is the only member that returns void, so callers cannot await it or observe
 * its failure through a task.
 */
namespace PrinoZa.Shared.Models
{
    public interface IFieldHiring_Service
    {
        Task<Job_Model[]> GetJobs();
        Task<States[]> GetStates();
        /// <summary>
        /// Callers that omit the argument pass 0.
        /// </summary>
        Task<List<FieldHiring_Applications>> GetApplications(int ApplicationID = 0);
        Task<FieldHiring_Applications> GetApplicationByEmployeeId(int employeeId);
        void RemoveApplication(int applicationID);
        Task<FieldHiring_HR> GetHiring_HR(int ApplicantID);
        Task<FieldHiring_FW4> GetHiring_FW4(int ApplicationID);
        Task<FieldHiring_SW4> GetHiring_SW4(int ApplicationID);
        Task<string> getImageString(int ApplicantID, int DocTypeID);
        Task<WhatDocument> UpsertDocImage(WhatDocument doc);
        Task<FieldHiring_I9> GetHiring_I9(int ApplicantID);
        Task<List<I9DocLists>> GetI9DocLists(string I9ListGroup);
        Task<List<I9CitizenStatus>> GetCitizenStatuses();
        Task<States> GetThisState(string State);
        Task<FieldHiring_Applications> UpdateApplication(FieldHiring_Applications app, int ProcessStep);
        Task<FieldHiring_I9> UpdateApplicantI9(FieldHiring_I9 i9);
        Task<bool> IsValidECode(int EmployeeID, int EMSSN);
        Task<bool> NeedI9(int EmployeeID, int ApplicantID);
        Task<string> GetPM(int JobID);
        Task<bool> IsKeyFieldEmployee(int EmployeeID);
        Task<List<Ratings>> GetEmployeeRatings(int EmployeeID);
    }
}
