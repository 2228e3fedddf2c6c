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

        // Employee lookup: the jobs, an employee's job assignments and emergency contact.
        g.MapGet("/GetJobs", (Store s) => { lock (s.Lock) return s.Jobs.ToList(); });
        g.MapGet("/GetNotEmpJobs/{id:int}", (int id, Store s) =>
        {
            lock (s.Lock) return s.Jobs.Where(j => !s.JobAssignments.Any(a => a.EmployeeID == id && a.JobNumber == j.JobNumber && a.UnassignedDate == null)).ToList();
        });
        // Names bind case-insensitively, so both EmployeeId and EmployeeID senders land here; an unassigned row comes back.
        g.MapPost("/AddEmployeeToJob", (AddEmployeeToJobRequestModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var job = s.Jobs.FirstOrDefault(j => j.JobNumber == m.JobNumber);
                var a = s.JobAssignments.FirstOrDefault(x => x.EmployeeID == m.EmployeeId && x.JobNumber == m.JobNumber);
                if (job == null || (a != null && a.UnassignedDate == null)) return false;
                if (a == null) s.JobAssignments.Add(a = new JobAssignment { EmployeeID = m.EmployeeId, JobNumber = m.JobNumber, JobTitle = job.JobTitle, TsPerDiemBool = false });
                var shift = m.TSShift ?? Shifts.Day;
                a.UnassignedDate = null; a.SelectedShift = shift; a.TSShift = PrinoZa.Shared.Utils.EnumExtensions.GetDescription(shift); a.TSTrade = m.TimeRecordTrade;
                return true;
            }
        });
        g.MapPost("/DeleteJobAssignment", (JobAssignment m, Store s) =>
        {
            lock (s.Lock)
            {
                var a = s.JobAssignments.FirstOrDefault(x => x.EmployeeID == m.EmployeeID && x.JobNumber == m.JobNumber && x.UnassignedDate == null);
                if (a == null) return false;
                a.UnassignedDate = DateTime.Today;
                return true;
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
