// Part of the stand-in for the API server (not the real one): /api/FieldHiring, ratings, key employees and the hiring application.
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.SpecialAgreements;

namespace ApiServer;

/// <summary>
/// The HR record of one applicant.
/// </summary>
public class HiringHR : FieldHiring_HR
{
    public int ApplicantID { get; set; }
}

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
        g.MapGet("/GetHiring_HR/{applicantId:int}", (int applicantId, Store s) =>
        {
            lock (s.Lock) return s.HiringHR.FirstOrDefault(h => h.ApplicantID == applicantId) ?? new FieldHiring_HR();
        });
        // An application is one applicant's for one job.
        g.MapPost("/UpdateApplication", (FieldHiring_Applications a, Store s) =>
        {
            lock (s.Lock)
            {
                var i = s.Applications.FindIndex(x => x.ApplicantID == a.ApplicantID && x.JobID == a.JobID);
                if (i < 0) s.Applications.Add(a); else s.Applications[i] = a;
            }
            return a;
        });
    }
}
