// Part of the stand-in for the API server (not the real one): the in-memory store, seeded from seed.json.
using System.Text.Json;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;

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

    // Safety incidents
    public List<SafetyIncidentReport> Incidents { get; set; } = [];
    public List<IncidentEvidence> Evidence { get; set; } = [];
}
