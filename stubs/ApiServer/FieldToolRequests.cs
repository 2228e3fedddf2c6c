// Part of the stand-in for the API server (not the real one): /api/FieldToolRequests, the tool request headers.
using PrinoZa.Shared.Models;

namespace ApiServer;

public static class FieldToolRequestsEndpoints
{
    public static void MapFieldToolRequests(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldToolRequests");
        g.MapGet("/GetFieldToolHeader/{reqNo}", (string reqNo, Store s) => { lock (s.Lock) return s.ToolHeaders.FirstOrDefault(h => h.TRREQNO == reqNo); });
        // Stores the date required and the notes of the header with that request number.
        g.MapPost("/UpdateToolHeader", (FieldToolHeader h, Store s) =>
        {
            lock (s.Lock)
            {
                var stored = s.ToolHeaders.FirstOrDefault(t => t.TRREQNO == h.TRREQNO);
                if (stored == null) return false;
                stored.TRDATEREQUUIRED = h.TRDATEREQUUIRED;
                stored.TRNOTES = h.TRNOTES;
                return true;
            }
        });
    }
}
