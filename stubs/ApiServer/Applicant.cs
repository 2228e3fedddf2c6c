// Part of the stand-in for the API server (not the real one): /api/Applicant, the applicants special agreements are made for.
namespace ApiServer;

public static class ApplicantEndpoints
{
    public static void MapApplicant(this WebApplication app)
    {
        var g = app.MapGroup("/api/Applicant");
        g.MapGet("/List", (Store s) => { lock (s.Lock) return s.Applicants.ToList(); });
    }
}
