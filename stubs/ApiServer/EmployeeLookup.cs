// Part of the stand-in for the API server (not the real one): /api/EmployeeLookup, the employee list and one employee's full record.
using System.Text.Json;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;

namespace ApiServer;

/// <summary>
/// A field employee as the store keeps it: the full record with the name parts and the key-employee flag.
/// </summary>
public class FieldEmployee : EmployeeFullInfo
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public bool KeyFieldEmployee { get; set; }
}

public static class EmployeeLookupEndpoints
{
    public static void MapEmployeeLookup(this WebApplication app)
    {
        var g = app.MapGroup("/api/EmployeeLookup");
        g.MapGet("/GetAllEmployees", (Store s) =>
        {
            lock (s.Lock)
                return s.FieldEmployees.Select(e => new EmployeeLookupInfo
                {
                    EmployeeID = e.EmployeeID, FirstName = e.FirstName, LastName = e.LastName, FullName = e.FullName, Layoff = e.Layoff,
                    KeyFieldEmployee = e.KeyFieldEmployee, NoHireList = e.NoHireList, AverageRating = e.AverageRating
                }).ToList();
        });
        g.MapGet("/GetJobEmployees/{job:int}", (int job, Store s) =>
        {
            lock (s.Lock) return s.JobAssignments.Where(a => a.JobNumber == job && a.UnassignedDate == null).Select(a => a.EmployeeID).Distinct().ToList();
        });
        // With /True only the job assignments are filled.
        g.MapGet("/GetEmployeeFullInfo/{id:int}/{jobsOnly:bool?}", (int id, bool? jobsOnly, Store s) =>
        {
            lock (s.Lock)
            {
                var e = s.FieldEmployees.FirstOrDefault(x => x.EmployeeID == id);
                if (e == null) return null;
                var info = jobsOnly == true ? new EmployeeFullInfo { EmployeeID = id }
                    : JsonSerializer.Deserialize<EmployeeFullInfo>(JsonSerializer.Serialize<EmployeeFullInfo>(e, Store.Json), Store.Json);
                info.JobAssignments = s.JobAssignments.Where(a => a.EmployeeID == id).ToList();
                if (jobsOnly == true) return info;
                info.Application = s.Applications.FirstOrDefault(a => a.EmployeeID == id);
                info.ShowTravelerKeymanAgreement = info.Application?.AgreementType is not (null or "None");
                info.TimeRecords = s.TimeRecords.Where(t => t.EmployeeID == id).OrderByDescending(t => t.DateWorked).Select(ToEmployeeTimeRecord).ToList();
                return info;
            }
        });
    }

    static EmployeeTimeRecord ToEmployeeTimeRecord(AddEditTimeGridViewModel t) => new()
    {
        Guid = t.Guid, IDTime = t.IDTime, EmployeeID = t.EmployeeID, JobNumber = t.JobNumber, DateWorked = t.DateWorked, ShiftWorked = t.ShiftWorked,
        TimeRecordTrade = t.TimeRecordTrade, STRAIGHTTIME = t.STRAIGHTTIME, OVERTIME = t.OVERTIME, DOUBLETIME = t.DOUBLETIME, ChangeOrder = t.ChangeOrder,
        PerDiem = t.PerDiem, PerDiemBool = t.PerDiemBool, Locked = t.Locked, Adjustment = t.Adjustment
    };
}
