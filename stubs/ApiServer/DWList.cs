// Part of the stand-in for the API server (not the real one): /api/DWList, the drawing lists per job.
namespace ApiServer;

public static class DWListEndpoints
{
    public static void MapDWList(this WebApplication app)
    {
        var g = app.MapGroup("/api/DWList");
        g.MapGet("/GetDrawingList/{job:int}", (int job, Store s) => { lock (s.Lock) return s.DrawingLists.GetValueOrDefault(job, []).ToList(); });
    }
}
