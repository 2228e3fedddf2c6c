/*
 * Declares async reads of active field jobs and field budgets, all or per job.
 */
namespace PrinoZa.Shared.Models
{
    public interface IFieldBudget_Service
    {
        Task<List<Job_Model>> GetActiveFieldJobs();
        Task<List<FieldBudgetModel>> GetFieldBudgets();
        Task<List<FieldBudgetModel>> GetFieldBudgetJob(int iJob);
    }
}
