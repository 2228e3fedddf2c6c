// Part of the stand-in for the API server (not the real one): /api/SpecialAgreement, the field special agreements.
using PrinoZa.Shared.Models.SpecialAgreements;

namespace ApiServer;

public static class SpecialAgreementEndpoints
{
    public static void MapSpecialAgreement(this WebApplication app)
    {
        var g = app.MapGroup("/api/SpecialAgreement");
        // Seeded agreement dates move with seedToday, like the other seeded dates.
        var store = app.Services.GetRequiredService<Store>();
        store.SpecialAgreements.ForEach(a => { a.StartDate += DateTime.Today - store.SeedToday.Date; a.EndDate += DateTime.Today - store.SeedToday.Date; });
        g.MapGet("/List", (Store s, int? applicantId, int? jobNumber) =>
        {
            lock (s.Lock)
                return s.SpecialAgreements.Where(a => (applicantId == null || a.ApplicantId == applicantId) && (jobNumber == null || a.JobNumber == jobNumber)).ToList();
        });
        g.MapGet("/Jobs", (Store s) =>
        {
            lock (s.Lock)
                return s.Jobs.Where(j => Store.Same(j.Status, "Active")).Select(j => new SpecialAgreementJobViewModel { JobNumber = j.JobNumber, JobTitle = j.JobTitle, JobState = j.JobState?.Trim() ?? "" }).ToList();
        });
        // The client never sets IsActive; a new agreement starts active.
        g.MapPost("/Create", (CreateSpecialAgreementGridItemViewModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var a = s.Applicants.FirstOrDefault(x => x.Id == m.ApplicantId);
                var j = s.Jobs.FirstOrDefault(x => x.JobNumber.ToString() == m.JobNumber);
                if (a == null || j == null) return false;
                s.SpecialAgreements.Add(new SpecialAgreementGridItemViewModel
                {
                    Id = s.SpecialAgreements.Select(x => x.Id).DefaultIfEmpty().Max() + 1,
                    ApplicantId = a.Id, EmployeeNumber = a.EmployeeNumber,
                    ApplicantFirstName = a.FirstName, ApplicantMiddleName = a.MiddleInitial, ApplicantLastName = a.LastName,
                    JobNumber = j.JobNumber, JobTitle = j.JobTitle,
                    PerDiem = m.PerDiem, PerDiemAmount = m.PerDiemAmount, HotelPaid = m.HotelPaid, MileagePaid = m.MileagePaid,
                    BenefitLocal = m.HasHomeLocalForBenefit ? m.HomeLocalNumberForBenefit : null,
                    UnionLocal = m.HasPayRateLocal ? m.PayRateLocalNumber : null,
                    Type = m.Type, IsActive = true, StartDate = m.StartDate, EndDate = m.EndDate, Notes = m.Notes
                });
                return true;
            }
        });
        g.MapPost("", (UpdateSpecialAgreementGridItemViewModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var a = s.SpecialAgreements.FirstOrDefault(x => x.Id == m.Id);
                if (a == null) return false;
                (a.PerDiem, a.PerDiemAmount, a.HotelPaid, a.MileagePaid) = (m.PerDiem, m.PerDiemAmount, m.HotelPaid, m.MileagePaid);
                (a.BenefitLocal, a.UnionLocal, a.Type) = (m.BenefitLocal, m.UnionLocal, m.Type);
                (a.StartDate, a.EndDate, a.Notes) = (m.StartDate, m.EndDate, m.Notes);
                return true;
            }
        });
    }
}
