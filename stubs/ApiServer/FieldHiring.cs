// Part of the stand-in for the API server (not the real one): /api/FieldHiring, field hiring lookups and an employee's ratings.
using PrinoZa.Shared.Models.SpecialAgreements;

namespace ApiServer;

public static class FieldHiringEndpoints
{
    public static void MapFieldHiring(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldHiring");
        // A key field employee is one with an active Key Employee agreement.
        g.MapGet("/IsKeyFieldEmployee/{employee:int}", (int employee, Store s) =>
        {
            lock (s.Lock) return s.SpecialAgreements.Any(a => a.EmployeeNumber == employee && a.IsActive && a.Type == SpecialAgreementTypes.KeyEmployee);
        });
        g.MapGet("/GetEmployeeRatings/{id:int}", (int id, Store s) => { lock (s.Lock) return s.Ratings.Where(r => r.EmployeeID == id).OrderByDescending(r => r.EmpRatingDate).ToList(); });
    }
}
