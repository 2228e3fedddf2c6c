// Part of the stand-in for the API server (not the real one): /api/FieldHiring, an employee's ratings.
namespace ApiServer;

public static class FieldHiringEndpoints
{
    public static void MapFieldHiring(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldHiring");
        g.MapGet("/GetEmployeeRatings/{id:int}", (int id, Store s) => { lock (s.Lock) return s.Ratings.Where(r => r.EmployeeID == id).OrderByDescending(r => r.EmpRatingDate).ToList(); });
    }
}
