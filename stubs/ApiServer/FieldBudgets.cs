// Part of the stand-in for the API server (not the real one): /api/FieldBudgets, the active field jobs.
namespace ApiServer;

public static class FieldBudgetsEndpoints
{
    public static void MapFieldBudgets(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldBudgets");
        g.MapGet("/GetActiveFieldJobs", (Store s) => { lock (s.Lock) return s.Jobs.Where(j => j.FieldRequired && Store.Same(j.Status, "Active")).ToList(); });
    }
}
