// Part of the stand-in for the API server (not the real one): hosts the client, the API, the sign-in service and the e-mail sender.
using ApiServer;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.WebHost.UseStaticWebAssets();
var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
if (!File.Exists(seed)) seed = Path.Combine(builder.Environment.ContentRootPath, "seed.json");
builder.Services.AddSingleton(Store.Load(seed));

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
// A path under /api matches with or without a trailing slash.
app.Use((ctx, next) =>
{
    var p = ctx.Request.Path.Value;
    if (p.StartsWith("/api/", StringComparison.OrdinalIgnoreCase) && p.Length > 5 && p.EndsWith('/')) ctx.Request.Path = p.TrimEnd('/');
    return next(ctx);
});
app.UseRouting();

app.MapAuth();
app.MapLogin();
app.MapIndex();
app.MapFieldTime();
app.MapFieldBudgets();
app.MapSharePointFileService();
app.MapFieldReceivingShop();
app.MapFieldToolRequests();
app.MapDWList();
app.MapSpecialAgreement();
app.MapApplicant();
app.MapFieldHiring();
app.MapFieldGases();
app.MapEmployeeLookup();
app.MapSafetyIncidents();
app.MapEmails();
app.MapFallback("/api/{**rest}", () => Results.NotFound());
app.MapFallbackToFile("index.html");

app.Run();

public partial class Program { }
