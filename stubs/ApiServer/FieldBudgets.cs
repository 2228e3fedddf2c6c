// Part of the stand-in for the API server (not the real one): /api/FieldBudgets, the active field jobs and their budgets.
namespace ApiServer;

public static class FieldBudgetsEndpoints
{
    public static void MapFieldBudgets(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldBudgets");
        g.MapGet("/GetActiveFieldJobs", (Store s) => { lock (s.Lock) return s.Jobs.Where(j => j.FieldRequired && Store.Same(j.Status, "Active")).ToList(); });
        // The job's budget: the totals row (pkID 0) first, then one row per change order.
        g.MapGet("/GetFieldBudgetJob/{job:int}", (int job, Store s) => { lock (s.Lock) return s.FieldBudgets.Where(b => b.JobNumber == job).OrderBy(b => b.pkID).ToList(); });
    }
}
