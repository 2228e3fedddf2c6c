// Part of the stand-in for the API server (not the real one): /api/Index, the home page's favourites, training and expenses, and the application permissions.
using PrinoZa.Shared.Models;

namespace ApiServer;

public static class IndexEndpoints
{
    public static void MapIndex(this WebApplication app)
    {
        var g = app.MapGroup("/api/Index");
        g.MapGet("/GetFavorites/{emp:int}", (int emp, Store s) => { lock (s.Lock) return s.Favorites.Where(f => f.Number == emp).ToList(); });
        // The home page sends the employee number in ID.
        g.MapPost("/AddFavorite", (Favorites f, Store s) =>
        {
            if (f?.Link == null) return false;
            lock (s.Lock)
                s.Favorites.Add(new Favorites { ID = s.Favorites.Select(x => x.ID).DefaultIfEmpty().Max() + 1, Number = f.ID, Link = f.Link, LinkTitle = f.LinkTitle });
            return true;
        });
        g.MapPost("/RemoveFavoriteSite", (Favorites f, Store s) => { lock (s.Lock) return s.Favorites.RemoveAll(x => x.ID == f.ID) > 0; });
        g.MapGet("/GetTrainingData", (Store s) => { lock (s.Lock) return s.TrainingData.ToList(); });
        g.MapGet("/GetEmpExpenses/{emp:int}", (int emp, Store s) => { lock (s.Lock) return s.Expenses.Where(e => e.Number == emp).ToList(); });
        g.MapGet("/GetExpToApprove/{emp:int}", (int emp, Store s) =>
        {
            lock (s.Lock) return s.ExpensesToApprove.Where(e => e.ReqSentTo == emp && e.ApprovedBy == null).OrderBy(e => e.DateRequested).ToList();
        });
        // Application permissions: the grants are the ones the drawer reads (Store.MenuGrants).
        g.MapGet("/GetAllEmployees", (Store s) => { lock (s.Lock) return s.Employees.OrderBy(e => e.EmpNickName).ToList(); });
        g.MapGet("/GetAllUserMenu/{user}", (string user, Store s) =>
        {
            lock (s.Lock) return Menu(s).Where(i => s.IsGranted(user, i.MenuItemID)).Select(i => s.ItemFor(i, user)).ToList();
        });
        g.MapGet("/GetUserCategoryAssignments/{user}", (string user, Store s) => { lock (s.Lock) return Menu(s).Select(i => s.ItemFor(i, user)).ToList(); });
        g.MapGet("/InsertMenuItem/{user}/{item:int}", (string user, int item, Store s) => Grant(s, user, i => i.MenuItemID == item));
        g.MapGet("/InsertMenuCategory/{user}/{category:int}", (string user, int category, Store s) => Grant(s, user, i => i.MenuCategoryID == category));
        g.MapGet("/GetAvailableApps", (Store s) => { lock (s.Lock) return s.MenuItems.OrderBy(i => i.MenuItemTitle).ToList(); });
        g.MapGet("/GetEmployeesPerApp/{item:int}", (int item, Store s) =>
        {
            lock (s.Lock)
                return s.MenuItems.Where(i => i.MenuItemID == item)
                    .SelectMany(i => s.Employees.OrderBy(e => e.EmpNickName).Select(e => s.ItemFor(i, e.EmpUserName))).ToList();
        });
        // Revokes the row's grant and answers the row: the page reads it back.
        g.MapPost("/RemoveMenuItem", (Index_Menu m, Store s) =>
        {
            lock (s.Lock) s.MenuGrants.RemoveAll(x => Store.Same(x.EmpUserName, m?.EmpUserName) && x.MenuItemID == m.MenuItemID);
            return m;
        });
    }

    static IEnumerable<Index_Menu> Menu(Store s) => s.MenuItems.OrderBy(i => i.MenuCategoryID).ThenBy(i => i.MenuItemID);

    // Grants the matching items to the user; answers how many items match, 0 for an unknown user or item.
    static int Grant(Store s, string user, Func<Index_Menu, bool> match)
    {
        lock (s.Lock)
        {
            var e = s.EmployeeByUser(user);
            List<int> ids = e == null ? [] : s.MenuItems.Where(match).Select(i => i.MenuItemID).ToList();
            s.MenuGrants.AddRange(ids.Where(id => !s.IsGranted(user, id)).Select(id => new MenuGrant(e.EmpUserName, id)).ToList());
            return ids.Count;
        }
    }
}
