// Part of the stand-in for the API server (not the real one): /api/Index, the home page's favourites, training and expenses.
using PrinoZa.Shared.Models;

namespace ApiServer;

public static class IndexEndpoints
{
    public static void MapIndex(this WebApplication app)
    {
        var g = app.MapGroup("/api/Index");
        g.MapGet("/GetFavorites/{emp:int}", (int emp, Store s) => { lock (s.Lock) return s.Favorites.Where(f => f.Number == emp).ToList(); });
        // The home page sends the employee number in ID, and reads the first 7 characters of every stored link.
        g.MapPost("/AddFavorite", (Favorites f, Store s) =>
        {
            if (f?.Link == null || f.Link.Length < 7) return false;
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
    }
}
