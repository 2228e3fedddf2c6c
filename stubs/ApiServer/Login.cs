// Part of the stand-in for the API server (not the real one): /api/Login, the signed-in employee and the drawer menu.
namespace ApiServer;

public static class LoginEndpoints
{
    public static void MapLogin(this WebApplication app)
    {
        var g = app.MapGroup("/api/Login");
        g.MapGet("/GetCurrentEmployee/{email?}", (string email, Store s) =>
            s.EmployeeByEmail(email) is { } e ? Results.Json(e) : Results.Content("null", "application/json"));
        g.MapGet("/GetUserAppCategories/{user?}", (string user, Store s) => s.UserCategories(user));
    }
}
