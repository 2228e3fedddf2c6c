// Part of the stand-in for the API server (not the real one): /api/SpecialAgreement, the special agreements.
namespace ApiServer;

public static class SpecialAgreementEndpoints
{
    public static void MapSpecialAgreement(this WebApplication app)
    {
        var g = app.MapGroup("/api/SpecialAgreement");
        g.MapGet("/List", (int? applicantId, int? jobNumber, Store s) =>
        {
            lock (s.Lock)
                return s.SpecialAgreements.Where(a => (applicantId == null || a.ApplicantId == applicantId) && (jobNumber == null || a.JobNumber == jobNumber)).ToList();
        });
    }
}
