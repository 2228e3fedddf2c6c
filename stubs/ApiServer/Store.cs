// Part of the stand-in for the API server (not the real one): the in-memory store, seeded from seed.json.
using System.Text.Json;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Models.Shipping;

namespace ApiServer;

public record MenuGrant(string EmpUserName, int MenuItemID);
public record PtoBalance(int EmpNumber, double Hours);

public class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };
    public readonly object Lock = new();

    public DateTime SeedToday { get; set; }
    public List<Employee> Employees { get; set; } = [];
    public List<Job_Model> Jobs { get; set; } = [];
    public List<States> States { get; set; } = [];
    public List<Shifts> Shifts { get; set; } = [];
    public List<Trades> Trades { get; set; } = [];
    public List<CostCode> CostCodes { get; set; } = [];
    public List<ChangeOrders> ChangeOrders { get; set; } = [];
    public List<AppCategories> MenuCategories { get; set; } = [];
    public List<Index_Menu> MenuItems { get; set; } = [];
    public List<MenuGrant> MenuGrants { get; set; } = [];
    public List<Favorites> Favorites { get; set; } = [];
    public List<KnowBe4TrainingData> TrainingData { get; set; } = [];
    public List<Expenses> Expenses { get; set; } = [];
    public List<ExpIndex> ExpensesToApprove { get; set; } = [];
    public List<PtoBalance> Pto { get; set; } = [];
    public List<AddEditTimeGridViewModel> TimeRecords { get; set; } = [];
    public List<EmailModel> Emails { get; set; } = [];

    public static Store Load(string path)
    {
        var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json);
        var shift = DateTime.Today - s.SeedToday.Date;
        s.TimeRecords.ForEach(t => t.DateWorked += shift);
        s.Expenses.ForEach(e => e.ExpDate += shift);
        s.ExpensesToApprove.ForEach(e => e.DateRequested += shift);
        foreach (var i in s.MenuItems)
            i.MenuCategoryTitle = s.MenuCategories.First(c => c.MenuCategoryID == i.MenuCategoryID).MenuCategoryTitle;
        return s;
    }

    public static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public Employee EmployeeByEmail(string email) { lock (Lock) return Employees.FirstOrDefault(e => Same(e.EmpEmail, email)); }

    public Employee EmployeeByUser(string user) { lock (Lock) return Employees.FirstOrDefault(e => Same(e.EmpUserName, user)); }

    public bool IsGranted(string user, int itemId) { lock (Lock) return MenuGrants.Any(g => Same(g.EmpUserName, user) && g.MenuItemID == itemId); }

    // A copy of a menu item as seen by one user: EmpUserName, EmpNickName and MIAssigned filled in.
    public Index_Menu ItemFor(Index_Menu i, string user)
    {
        var c = JsonSerializer.Deserialize<Index_Menu>(JsonSerializer.Serialize(i, Json), Json);
        c.EmpUserName = user;
        c.EmpNickName = EmployeeByUser(user)?.EmpNickName;
        c.MIAssigned = IsGranted(user, i.MenuItemID);
        return c;
    }

    public List<AppCategories> UserCategories(string user)
    {
        lock (Lock)
            return MenuCategories.OrderBy(c => c.MenuCategoryID).Select(c => new AppCategories
            {
                MenuCategoryID = c.MenuCategoryID,
                MenuCategoryTitle = c.MenuCategoryTitle,
                EmpUserName = user,
                ItemList = MenuItems.Where(i => i.MenuCategoryID == c.MenuCategoryID && IsGranted(user, i.MenuItemID))
                    .OrderBy(i => i.MenuItemID).Select(i => ItemFor(i, user)).ToList()
            }).Where(c => c.ItemList.Count > 0).ToList();
    }

    // Shop and tool requests: packing lists, their items and stored files, shipping lines, receiving logs, tool request headers.
    public List<PackingList> PackingLists { get; set; } = [];
    public List<PackingListItem> PackingListItems { get; set; } = [];
    public List<PackingFile> PackingFiles { get; set; } = [];
    public List<ShippingItem> ShippingItems { get; set; } = [];
    public List<QualityShippingTableReceived> ReceivingLogs { get; set; } = [];
    public List<FieldToolHeader> ToolHeaders { get; set; } = [];

    public List<PackingFile> PackingFolder(int job, string packNo, string folder)
    {
        lock (Lock) return PackingFiles.Where(f => f.Job == job && f.PackNo == packNo && Same(f.Folder, folder)).ToList();
    }

    // Drawings: the drawings of each job (by job number) and the field budget rows.
    public Dictionary<int, List<DrawingListsModel>> DrawingLists { get; set; } = new();
    public List<FieldBudgetModel> FieldBudgets { get; set; } = [];

    // Special agreements
    public List<PrinoZa.Shared.Models.SpecialAgreements.SpecialAgreementGridItemViewModel> SpecialAgreements { get; set; } = [];
    public List<PrinoZa.Shared.Models.Applicants.ApplicantViewModel> Applicants { get; set; } = [];

    // Field gases: the gases one can order, the gas requests and the gas on hand, per job.
    public List<PrinoZa.Shared.Models.FieldGases.AvailableGasesViewModel> Gases { get; set; } = [];
    public List<PrinoZa.Shared.Models.FieldGases.GasRequestGridItemViewModel> GasRequests { get; set; } = [];
    public List<PrinoZa.Shared.Models.FieldGases.GasInventoryGridItemViewModel> GasInventory { get; set; } = [];

    // Field time: job assignments, given ratings and the rating choices, and the page's time rows built from the stored records.
    public List<JobAssignment> JobAssignments { get; set; } = [];
    public List<Ratings> Ratings { get; set; } = [];
    public List<string> RatingChoices { get; set; } = [];

    public List<FieldTimeEmployeeViewModel> TimeRows(GetTimeRecordsParam p)
    {
        var jobs = (p.JobGroup ?? []).Append(p.JobID).Where(j => j != 0).ToHashSet();
        return JobAssignments.Where(a => jobs.Contains(a.JobNumber) && (a.UnassignedDate == null || a.UnassignedDate > p.Date.Date))
            .GroupBy(a => a.EmployeeID).SelectMany(g =>
            {
                var a = g.OrderBy(x => x.JobNumber != p.JobID).First();
                var day = TimeRecords.Where(t => t.EmployeeID == g.Key && t.DateWorked.Date == p.Date.Date).ToList();
                return (day.Count > 0 ? day : [new AddEditTimeGridViewModel { EmployeeID = g.Key, JobNumber = a.JobNumber, DateWorked = p.Date.Date }]).Select(t => TimeRow(t, a));
            }).ToList();
    }

    // A time record with its employee's details; a is the assignment the defaults come from.
    public FieldTimeEmployeeViewModel TimeRow(AddEditTimeGridViewModel t, JobAssignment a)
    {
        var e = Employees.First(x => x.EmpNumber == t.EmployeeID);
        var name = e.EmpNickName.Split(' ', 2);
        if (t.IDTime != 0 && t.Guid == Guid.Empty) t.Guid = Guid.NewGuid();
        return new()
        {
            Guid = t.IDTime == 0 ? Guid.NewGuid() : t.Guid, IDTime = t.IDTime, EmployeeID = t.EmployeeID, FirstName = name[0], LastName = name.ElementAtOrDefault(1), FullName = e.EmpNickName,
            JobNumber = t.JobNumber, DateWorked = t.DateWorked, ShiftWorked = t.IDTime == 0 ? a?.SelectedShift : t.ShiftWorked, TSShift = a?.SelectedShift ?? 0, CostCode = t.IDTime == 0 ? a?.CostCode ?? 0 : t.CostCode,
            STRAIGHTTIME = t.STRAIGHTTIME, STRAIGHTTIME_Validated = t.StraightTimeValidated, OVERTIME = t.OVERTIME, OVERTIME_Validated = t.OvertimeValidated,
            DOUBLETIME = t.DOUBLETIME, DOUBLETIME_Validated = t.DoubletimeValidated, Notes = t.Notes, TimeRecordTrade = t.TimeRecordTrade ?? a?.TSTrade, ChangeOrder = t.ChangeOrder,
            Locked = t.Locked, Adjustment = t.Adjustment, DefaultTrade = a?.TSTrade, TSPERDIEM = a?.TSPerDiem, PerDiem = t.PerDiem, PerDiemBool = t.PerDiemBool, Layoff = e.Layoff,
            EMPEMAIL = e.EmpEmail, EmployeePhone = e.EmpMobilePhone,
            DoesQualifyForTimeEntry = PrinoZa.Shared.Models.FieldTime.Helpers.PayPeriodHelpers.DateWorkedQualifiesForTimeEntry(DateTime.Now, t.DateWorked, t.Adjustment),
            HoursWorkedAllJobs = TimeRecords.Where(x => x.EmployeeID == t.EmployeeID && x.DateWorked.Date == t.DateWorked.Date).Sum(x => x.Total)
        };
    }

    // Inserts (IDTime 0) or updates one time record; refuses a locked record and a date outside the open pay period.
    public UpdateTimeResult UpsertTime(AddEditTimeGridViewModel m, DateTime now)
    {
        var at = m.IDTime == 0 ? -1 : TimeRecords.FindIndex(t => t.IDTime == m.IDTime);
        var error = m.IDTime != 0 && at < 0 ? "Time record not found."
            : at >= 0 && TimeRecords[at].Locked ? "This time record is locked and cannot be changed."
            : m.DateWorked < PrinoZa.Shared.Models.FieldTime.Helpers.PayPeriodHelpers.GetMinDateForTimeEntry(now, m.Adjustment) || m.DateWorked > PrinoZa.Shared.Models.FieldTime.Helpers.PayPeriodHelpers.GetMaxDateForTimeEntry(now) ? "The date worked is outside the pay period open for time entry."
            : null;
        if (error != null) return new() { Id = m.IDTime, ErrorMessage = error };
        if (at < 0)
        {
            m.IDTime = TimeRecords.Select(t => t.IDTime).DefaultIfEmpty().Max() + 1;
            TimeRecords.Add(m);
        }
        else TimeRecords[at] = m;
        return new() { Id = m.IDTime, IsSuccessful = true };
    }

    // Adds the employee to the job, or re-activates an unassigned assignment; false when already active or the job is unknown.
    public bool AddToJob(AddEmployeeToJobRequestModel m)
    {
        var job = Jobs.FirstOrDefault(j => j.JobNumber == m.JobNumber);
        var a = JobAssignments.FirstOrDefault(x => x.EmployeeID == m.EmployeeId && x.JobNumber == m.JobNumber);
        if (job == null || a?.UnassignedDate == null && a != null) return false;
        if (a == null) JobAssignments.Add(a = new() { EmployeeID = m.EmployeeId, JobNumber = job.JobNumber, JobTitle = job.JobTitle, TSPerDiem = "No",
            FieldSuper = JobAssignments.FirstOrDefault(x => x.JobNumber == job.JobNumber)?.FieldSuper, CostCode = CostCodes.FirstOrDefault()?.Code ?? 0 });
        a.UnassignedDate = null;
        a.SelectedShift = m.TSShift ?? PrinoZa.Shared.Models.Shifts.Day;
        a.TSShift = PrinoZa.Shared.Utils.EnumExtensions.GetDescription(a.SelectedShift);
        a.TSTrade = m.TimeRecordTrade ?? a.TSTrade;
        return true;
    }

    // Employee lookup: the field employees' details, the hiring applications and their HR records.
    public List<FieldEmployee> FieldEmployees { get; set; } = [];
    public List<FieldHiring_Applications> Applications { get; set; } = [];
    public List<HiringHR> HiringHR { get; set; } = [];

    // Safety incidents
    public List<SafetyIncidentReport> Incidents { get; set; } = [];
    public List<IncidentEvidence> Evidence { get; set; } = [];
}

// A file in a packing list's Documents or Photos folder; Source is the seed file under files/.
public record PackingFile(int Job, string PackNo, string Folder, string File, string Source);
