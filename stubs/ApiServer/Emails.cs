// Part of the stand-in for the API server (not the real one): /api/Emails keeps each message in memory and logs it.
using PrinoZa.Shared.Models;

namespace ApiServer;

public static class EmailsEndpoints
{
    public static void MapEmails(this WebApplication app)
    {
        var g = app.MapGroup("/api/Emails");
        g.MapPost("/SendErrorEmail", (EmailModel m, Store s, ILoggerFactory l) => Keep("error e-mail", m, s, l));
        g.MapPost("/SendHTMLMail", (EmailModel m, Store s, ILoggerFactory l) => Keep("HTML e-mail", m, s, l));
    }

    static bool Keep(string kind, EmailModel m, Store s, ILoggerFactory l)
    {
        if (m == null) return false;
        lock (s.Lock) s.Emails.Add(m);
        l.CreateLogger("ApiServer.Emails").LogInformation("{Kind} from {User} (cc {CC}, group {Group}): {Subject}\n{Message}\n{Stack}\nUA: {UA}",
            kind, m.sUser, m.sCC, m.AutoEmailGroupClassId, m.sSubject, m.sMessage, m.sStackTrack, m.sUA);
        return true;
    }
}
