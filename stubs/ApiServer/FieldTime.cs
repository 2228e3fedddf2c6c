// Part of the stand-in for the API server (not the real one): /api/FieldTime, the home page's hours and PTO, the Field Time page and Employee Lookup's job calls.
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
        // Field Time page: lookups, assignments, change orders, the day's rows and the time records.
        g.MapGet("/GetStates", (Store s) => { lock (s.Lock) return s.States.ToList(); });
        g.MapGet("/GetJobs", (Store s) => { lock (s.Lock) return s.Jobs.ToList(); });
        g.MapGet("/GetCostCodes", (Store s) => { lock (s.Lock) return s.CostCodes.ToList(); });
        g.MapGet("/GetTrades", (Store s) => { lock (s.Lock) return s.Trades.ToList(); });
        g.MapPost("/GetJobAssignments", (List<int> jobs, Store s) =>
        {
            lock (s.Lock)
            {
                var emps = s.JobAssignments.Where(a => jobs.Contains(a.JobNumber)).Select(a => a.EmployeeID).ToHashSet();
                return s.JobAssignments.Where(a => emps.Contains(a.EmployeeID)).ToList();
            }
        });
        g.MapPost("/GetChangeOrders", (List<int> jobs, Store s) => { lock (s.Lock) return s.ChangeOrders.Where(c => jobs.Contains(c.JobNumber)).ToList(); });
        g.MapPost("/GetTimeRecords", (GetTimeRecordsParam p, Store s) => { lock (s.Lock) return s.TimeRows(p); });
        g.MapPost("/GetEmployeeInfo", (List<int> ids, Store s) =>
        {
            lock (s.Lock) return s.Employees.Where(e => ids.Contains(e.EmpNumber)).Select(e => new EmployeeInfo { EmployeeID = e.EmpNumber, IsSuper = e.FieldSuper }).ToList();
        });
        g.MapPost("/UpdateEmployeesTime", (AddEditTimeGridViewModel m, Store s) => { lock (s.Lock) return s.UpsertTime(m, DateTime.Now); });
        g.MapGet("/GetEmployeeTime/{id:int}", (int id, Store s) =>
        {
            lock (s.Lock)
            {
                var t = s.TimeRecords.FirstOrDefault(x => x.IDTime == id);
                return t == null ? Results.NotFound() : Results.Ok(s.TimeRow(t, s.JobAssignments.FirstOrDefault(a => a.EmployeeID == t.EmployeeID && a.JobNumber == t.JobNumber)));
            }
        });
        // Manage view: assignments, adding to a job, ratings.
        g.MapPost("/UpdateJobAssignment", (JobAssignment m, Store s) =>
        {
            lock (s.Lock)
            {
                var a = s.JobAssignments.FirstOrDefault(x => x.EmployeeID == m.EmployeeID && x.JobNumber == m.JobNumber);
                if (a == null) return false;
                (a.SelectedShift, a.TSShift, a.TSTrade, a.TSPerDiem) = (m.SelectedShift, m.TSShift, m.TSTrade, m.TSPerDiem);
                return true;
            }
        });
        g.MapPost("/DeleteJobAssignment", (JobAssignment m, Store s) =>
        {
            lock (s.Lock) return s.JobAssignments.Where(x => x.EmployeeID == m.EmployeeID && x.JobNumber == m.JobNumber && x.UnassignedDate == null).Select(x => x.UnassignedDate = DateTime.Today).Count() > 0;
        });
        g.MapGet("/GetNotEmpJobs/{id:int}", async (int id, Store s) =>
        {
            await Task.Yield();
            lock (s.Lock) return s.Jobs.Where(j => !s.JobAssignments.Any(a => a.EmployeeID == id && a.JobNumber == j.JobNumber && a.UnassignedDate == null)).ToList();
        });
        g.MapPost("/AddEmployeeToJob", (AddEmployeeToJobRequestModel m, Store s) => { lock (s.Lock) return s.AddToJob(m); });
        g.MapGet("/GetUnassignedEmployees/{job:int}", (int job, Store s) =>
        {
            lock (s.Lock)
                return s.Employees.Where(e => !s.JobAssignments.Any(a => a.EmployeeID == e.EmpNumber && a.JobNumber == job && a.UnassignedDate == null))
                    .Select(e => new FieldTimeEmployeeViewModel { EmployeeID = e.EmpNumber, FullName = e.EmpNickName, Layoff = e.Layoff, EMPEMAIL = e.EmpEmail }).ToList();
        });
        g.MapGet("/GetRatings", (Store s) => { lock (s.Lock) return s.RatingChoices.Select(r => new Ratings { EmpRate = r }).ToList(); });
        g.MapPost("/UpsertRatings", (Ratings r, Store s) =>
        {
            lock (s.Lock)
            {
                s.Ratings.RemoveAll(x => r.EMPRATINGID != 0 && x.EMPRATINGID == r.EMPRATINGID);
                if (r.EMPRATINGID == 0) r.EMPRATINGID = s.Ratings.Select(x => x.EMPRATINGID).DefaultIfEmpty().Max() + 1;
                s.Ratings.Add(r);
                return r.EMPRATINGID;
            }
        });
        g.MapPost("/UpdateEmployeesInfoEMERGENCY", (UpdateEmployeesInfoEmergencyRequestModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var e = s.FieldEmployees.FirstOrDefault(x => x.EmployeeID == m.EmployeeID);
                if (e == null) return false;
                e.EmergencyContact = m.EmergencyContact; e.EMPHONEMERGENCY = m.EMPHONEMERGENCY;
                return true;
            }
        });
    }

    // A stored time card as the home page reads it: Number is the employee, todayTime the card's hours.
    public static TimeRecord ToTimeRecord(AddEditTimeGridViewModel t) => new()
    {
        IDTIME = t.IDTime, Number = t.EmployeeID, JobNumber = t.JobNumber, Date = t.DateWorked, CostCode = t.CostCode, Notes = t.Notes,
        STRAIGHTTIME = t.STRAIGHTTIME, OVERTIME = t.OVERTIME, DOUBLETIME = t.DOUBLETIME, Trade = t.TimeRecordTrade, TICONO = t.ChangeOrder,
        Locked = t.Locked, PERDIEM = t.PerDiem, PerDiemBool = t.PerDiemBool, Adjustment = t.Adjustment, TotHrs = t.Total, TotWorkTime = t.Total, todayTime = t.Total
    };
}
