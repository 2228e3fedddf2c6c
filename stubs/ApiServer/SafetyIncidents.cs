// Part of the stand-in for the API server (not the real one): /api/SafetyIncidents, incident reports with their people, witnesses and evidence.
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Mvc;
using PrinoZa.Shared.Models;

namespace ApiServer;

public static class SafetyIncidentsEndpoints
{
    static readonly string[] TypeNames = ["", "CSI", "First Aid", "Beyond First Aid", "Property Damage"];
    static readonly string[] Locations = ["", "Field", "Shop", "Office"];

    public static void MapSafetyIncidents(this WebApplication app)
    {
        // Seeded report times are given relative to seedToday midnight, so "e-mailed 2 hours ago" stays so.
        var store = app.Services.GetRequiredService<Store>();
        var shift = DateTime.Now - store.SeedToday;
        foreach (var r in store.Incidents) { r.EnteredOn += shift; r.EmailedOn += shift; r.IncidentDate += TimeSpan.FromDays(shift.Days); }

        var g = app.MapGroup("/api/SafetyIncidents");
        g.MapGet("/GetSIRJobs", (Store s) => { lock (s.Lock) return s.Jobs.ToList(); });
        g.MapGet("/GetOpenJobs", (Store s) => { lock (s.Lock) return s.Jobs.Where(j => Store.Same(j.Status, "Active")).ToList(); });
        g.MapGet("/GetAllEmployees", (Store s) => { lock (s.Lock) return s.Employees.ToList(); });
        g.MapGet("/GetAllIncidents/{full:int}/{emp:int}", (int full, int emp, Store s) =>
        {
            lock (s.Lock)
            {
                var name = s.Employees.FirstOrDefault(e => e.EmpNumber == emp)?.EmpNickName;
                return s.Incidents.Where(r => full == 1 || Store.Same(r.EnteredBy, name)).OrderByDescending(r => r.EnteredOn).ToList();
            }
        });
        g.MapGet("/CreateIncident/{type:int}/{job:int}/{loc}/{emp:int}", (int type, int job, string loc, int emp, Store s) =>
        {
            lock (s.Lock)
            {
                var id = s.Incidents.Select(r => r.pkID).DefaultIfEmpty(0).Max() + 1;
                var r = new SafetyIncidentReport
                {
                    pkID = id, ReportID = id, IncidentID = id, IncidentType = type, itName = type is >= 1 and <= 4 ? TypeNames[type] : "",
                    IncNum = $"SIR-{job}-{id:D4}", JobNumber = job, Location = loc, LocationType = Array.IndexOf(Locations, loc),
                    EnteredBy = s.Employees.FirstOrDefault(e => e.EmpNumber == emp)?.EmpNickName ?? "", EnteredOn = DateTime.Now
                };
                r.Detail.pkID = id;
                s.Incidents.Add(r);
                return r;
            }
        });
        g.MapGet("/GetIncident/{id:int}", (int id, Store s) => { lock (s.Lock) return s.Incidents.FirstOrDefault(r => r.pkID == id); });
        g.MapGet("/GetEvidence/{id:int}", (int id, Store s) => { lock (s.Lock) return s.Evidence.Where(e => e.IncidentID == id).ToList(); });
        g.MapPost("/InsertEvidence", (IncidentEvidence ev, Store s) =>
        {
            lock (s.Lock)
            {
                ev.IncidentEvidenceID = s.Evidence.Select(e => e.IncidentEvidenceID).DefaultIfEmpty(0).Max() + 1;
                ev.DateUpdated = DateTime.Now;
                s.Evidence.Add(ev);
                return ev.IncidentEvidenceID;
            }
        });
        g.MapPost("/DeleteEvidence", ([FromBody] int id, Store s) => { lock (s.Lock) return s.Evidence.RemoveAll(e => e.IncidentEvidenceID == id) > 0; });
        g.MapPost("/SubmitReport/{send:bool}", (bool send, SafetyIncidentReport r, Store s, ILoggerFactory l) =>
        {
            lock (s.Lock)
            {
                var old = s.Incidents.FirstOrDefault(x => x.pkID == r.pkID);
                if (old == null) r.pkID = s.Incidents.Select(x => x.pkID).DefaultIfEmpty(0).Max() + 1;
                else s.Incidents.Remove(old);
                r.EmailedOn = send ? DateTime.Now : old?.EmailedOn;
                r.Detail ??= new();
                r.Detail.pkID = r.pkID;
                // The child lists are the complete sets: rows without an id are new.
                r.Employees = Children(r.Employees, s.Incidents.SelectMany(x => x.Employees).Select(e => e.EmpID), e => e.EmpID, (e, id) => e.EmpID = id, e => e.pkID = r.pkID);
                r.OtherIndividuals = Children(r.OtherIndividuals, s.Incidents.SelectMany(x => x.OtherIndividuals).Select(o => o.IndivID ?? 0), o => o.IndivID ?? 0, (o, id) => o.IndivID = id, o => o.pkID = r.pkID);
                r.Witnesses = Children(r.Witnesses, s.Incidents.SelectMany(x => x.Witnesses).Select(w => w.WitnessReportID ?? 0), w => w.WitnessReportID ?? 0, (w, id) => w.WitnessReportID = id, w => w.pkID = r.pkID);
                s.Incidents.Add(r);
                if (send)
                {
                    var m = new EmailModel { sUser = r.EnteredBy, sSubject = $"Safety incident {r.IncNum} ({r.itName})", isHTML = false,
                        sMessage = $"Job {r.JobNumber}, {r.Location}, {r.IncidentDate:d} {r.IncidentTime:t}\n{r.Detail.IncSummary}\nPrepared by {r.PrepBy}, {r.PrepByTitle}" };
                    s.Emails.Add(m);
                    l.CreateLogger("ApiServer.Emails").LogInformation("Incident e-mail: {Subject}\n{Message}", m.sSubject, m.sMessage);
                }
                return r;
            }
        });
        g.MapPost("/DeleteIncident", (SafetyIncidentReport r, Store s) =>
        {
            lock (s.Lock)
            {
                s.Evidence.RemoveAll(e => e.IncidentID == r.pkID);
                return s.Incidents.RemoveAll(x => x.pkID == r.pkID) > 0;
            }
        });
    }

    // Gives each new row (id 0) the next free id and ties every row to its report.
    static ObservableCollection<T> Children<T>(ObservableCollection<T> rows, IEnumerable<int> used, Func<T, int> id, Action<T, int> setId, Action<T> tie)
    {
        rows ??= [];
        var next = used.Concat(rows.Select(id)).DefaultIfEmpty(0).Max();
        foreach (var row in rows)
        {
            if (id(row) == 0) setId(row, ++next);
            tie(row);
        }
        return rows;
    }
}
