// Part of the stand-in for the API server (not the real one): /api/FieldReceivingShop, packing lists with their items, shipping lines and receiving logs.
namespace ApiServer;

public static class FieldReceivingShopEndpoints
{
    public static void MapFieldReceivingShop(this WebApplication app)
    {
        var g = app.MapGroup("/api/FieldReceivingShop");
        g.MapGet("/GetPackingList/{job:int}/{packNo}", (int job, string packNo, Store s) => { lock (s.Lock) return s.PackingLists.FirstOrDefault(p => p.PACKJOBNO == job && p.PACKNO == packNo); });
        g.MapGet("/GetPackingListItems/{job:int}/{packNo}", (int job, string packNo, Store s) => { lock (s.Lock) return s.PackingListItems.Where(i => i.QASHJob == job && i.SHPackingListNo == packNo).ToList(); });
        // QASLINK is the BOM line, the shipping lines' ID.
        g.MapGet("/GetShippingItems/{qaslink:int}", (int qaslink, Store s) => { lock (s.Lock) return s.ShippingItems.Where(i => i.ID == qaslink).ToList(); });
        g.MapGet("/GetReceivingLogs/{qashid:int}", (int qashid, Store s) => { lock (s.Lock) return s.ReceivingLogs.Where(l => l.QASHID == qashid).OrderBy(l => l.ReceivedDate).ToList(); });
    }
}
