// Part of the stand-in for the API server (not the real one): /api/FieldTime, so far the home page's hours and PTO.
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Models.FieldTime.Helpers;

namespace ApiServer;

public static class FieldTimeEndpoints
{
    public static void MapFieldTime(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldTime");
        g.MapGet("/GetTodaysHours", (Store s) => { lock (s.Lock) return s.TimeRecords.Where(t => t.DateWorked.Date == DateTime.Today).Select(ToTimeRecord).ToList(); });
        g.MapGet("/GetPayPeriodTime", (Store s) =>
        {
            var p = PayPeriodHelpers.CurrentPayPeriod(DateTime.Now);
            lock (s.Lock) return s.TimeRecords.Where(t => t.DateWorked >= p.Start && t.DateWorked <= p.End).Select(ToTimeRecord).ToList();
        });
        g.MapGet("/GetPTO/{emp:int}", (int emp, Store s) => { lock (s.Lock) return s.Pto.FirstOrDefault(p => p.EmpNumber == emp)?.Hours ?? 0; });
    }

    // A stored time card as the home page reads it: Number is the employee, todayTime the card's hours.
    public static TimeRecord ToTimeRecord(AddEditTimeGridViewModel t) => new()
    {
        IDTIME = t.IDTime, Number = t.EmployeeID, JobNumber = t.JobNumber, Date = t.DateWorked, CostCode = t.CostCode, Notes = t.Notes,
        STRAIGHTTIME = t.STRAIGHTTIME, OVERTIME = t.OVERTIME, DOUBLETIME = t.DOUBLETIME, Trade = t.TimeRecordTrade, TICONO = t.ChangeOrder,
        Locked = t.Locked, PERDIEM = t.PerDiem, PerDiemBool = t.PerDiemBool, Adjustment = t.Adjustment, TotHrs = t.Total, TotWorkTime = t.Total, todayTime = t.Total
    };
}
