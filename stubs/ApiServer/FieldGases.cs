// Part of the stand-in for the API server (not the real one): /api/FieldGases, gas requests, orders and gas on hand per job.
using PrinoZa.Shared.Models.FieldGases;
using RequestTypes = PrinoZa.Shared.Models.FieldGases.GiveMeGasRequestModel.RequestTypes;

namespace ApiServer;

public static class FieldGasesEndpoints
{
    public static void MapFieldGases(this WebApplication app)
    {
        var store = app.Services.GetRequiredService<Store>();
        // The seed's request dates move so that seedToday is today.
        store.GasRequests.ForEach(r => r.GRDate += DateTime.Today - store.SeedToday.Date);

        var g = app.MapGroup("/api/FieldGases");
        g.MapGet("/WhatGases", (Store s) => { lock (s.Lock) return s.Gases.ToList(); });
        // The requests grid asks for all of a job's requests, the orders grid for those sent to purchasing.
        g.MapPost("/GiveMeGas", (GiveMeGasRequestModel m, Store s) =>
        {
            lock (s.Lock)
                return s.GasRequests.Where(r => r.JobNumber == m.JobNumber
                    && (m.RequestType == RequestTypes.GetAllForJob || m.RequestType == RequestTypes.ALL && r.ToPurchasing)).ToList();
        });
        g.MapPost("/Upsert", (UpsertFieldGasViewModel m, Store s) =>
        {
            if (string.IsNullOrWhiteSpace(m.GRDescription)) return 0;
            lock (s.Lock)
            {
                var r = m.Id == 0 ? new GasRequestGridItemViewModel { Id = s.GasRequests.Select(x => x.Id).DefaultIfEmpty().Max() + 1 }
                    : s.GasRequests.FirstOrDefault(x => x.Id == m.Id);
                if (r == null) return 0;
                (r.JobNumber, r.GRBatch, r.GRDescription, r.GRQuantity, r.GRSpecial, r.GRNotes, r.GRDate) =
                    (m.JobNumber, m.GRBatch, m.GRDescription, m.GRQuantity, m.GRSpecial, m.GRNotes, m.GRDate ?? DateTime.Today);
                (r.GRReqBy, r.GRDeliveryAddress, r.ToPurchasing, r.GRContact, r.GRContactPhone, r.Status) =
                    (m.GRReqBy, m.GRDeliveryAddress, m.ToPurchasing, m.GRContact, m.GRContactPhone, m.Status);
                if (m.Id == 0) s.GasRequests.Add(r);
                return r.Id;
            }
        });
        g.MapDelete("/{id:int}", (int id, Store s) => { lock (s.Lock) return s.GasRequests.RemoveAll(r => r.Id == id) > 0; });
        // The stand-in plays purchasing: a sent request is ordered at once, a return waits with purchasing.
        g.MapPost("/PassTheGas", (PassGasRequestModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var unsent = s.GasRequests.Where(r => r.JobNumber == m.JobNumber && !r.ToPurchasing).ToList();
                foreach (var r in unsent)
                    (r.ToPurchasing, r.Status) = (true, r.Status == GasRequestStatuses.RequestingReturn ? GasRequestStatuses.WithPurchasingReturn : GasRequestStatuses.Ordered);
                return unsent.Count > 0;
            }
        });
        g.MapPost("/GotGas", (GotGasRequestModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var r = s.GasRequests.FirstOrDefault(x => x.Id == m.RequestId);
                if (r == null || m.Quantity <= 0 || r.Status is not (GasRequestStatuses.Ordered or GasRequestStatuses.PartiallyReceived)) return 0;
                r.FulfilledQuantity += m.Quantity;
                r.Status = r.RemainingQuantity > 0 ? GasRequestStatuses.PartiallyReceived : GasRequestStatuses.Received;
                var inv = OnHand(s, r);
                if (inv == null)
                    s.GasInventory.Add(inv = new GasInventoryGridItemViewModel
                    {
                        Id = s.GasInventory.Select(i => i.Id).DefaultIfEmpty().Max() + 1, JobNumber = r.JobNumber, Gas = r.GRDescription, ItemAddress = r.GRDeliveryAddress
                    });
                (inv.Quantity, inv.LastModifiedBy) = (inv.Quantity + m.Quantity, m.RequestedBy);
                return r.Id;
            }
        });
        // A received order goes back: it leaves the job's gas on hand.
        g.MapPost("/ReturnedGas", (ReturnedGasRequestModel m, Store s) =>
        {
            lock (s.Lock)
            {
                var r = s.GasRequests.FirstOrDefault(x => x.Id == m.RequestId);
                if (r == null || r.Status != GasRequestStatuses.Received) return 0;
                r.Status = GasRequestStatuses.Returned;
                if (OnHand(s, r) is { } inv)
                {
                    (inv.Quantity, inv.LastModifiedBy) = (inv.Quantity - r.FulfilledQuantity, m.RequestedBy);
                    if (inv.Quantity <= 0) s.GasInventory.Remove(inv);
                }
                return r.Id;
            }
        });
        g.MapGet("/WhosGotGas/{job:int}", (int job, Store s) => { lock (s.Lock) return s.GasInventory.Where(i => i.JobNumber == job).ToList(); });
        g.MapPost("/SwapGas", (SwapGasRequestModel m, Store s) =>
            FromInventory(s, m.InventoryId, m.Quantity, m.RequestedBy, m.Contact, m.ContactPhone, m.NeededDate, GasRequestStatuses.RequestingExchange));
        g.MapPost("/ReturnGas", (ReturnGasRequestModel m, Store s) =>
            FromInventory(s, m.InventoryId, m.Quantity, m.RequestedBy, m.Contact, m.ContactPhone, m.NeededDate, GasRequestStatuses.RequestingReturn));
    }

    // The inventory row that holds a request's gas: same job, gas and address.
    private static GasInventoryGridItemViewModel OnHand(Store s, GasRequestGridItemViewModel r) =>
        s.GasInventory.FirstOrDefault(i => i.JobNumber == r.JobNumber && i.Gas == r.GRDescription && i.ItemAddress == r.GRDeliveryAddress);

    // An unsent exchange or return request for some of the gas on hand in one inventory row.
    private static bool FromInventory(Store s, int inventoryId, int quantity, string by, string contact, string phone, DateTime? date, GasRequestStatuses status)
    {
        lock (s.Lock)
        {
            var inv = s.GasInventory.FirstOrDefault(i => i.Id == inventoryId);
            if (inv == null || quantity <= 0 || quantity > inv.Quantity || date == null) return false;
            s.GasRequests.Add(new GasRequestGridItemViewModel
            {
                Id = s.GasRequests.Select(x => x.Id).DefaultIfEmpty().Max() + 1, JobNumber = inv.JobNumber, GRDescription = inv.Gas, GRDeliveryAddress = inv.ItemAddress,
                GRQuantity = quantity, GRDate = date.Value, GRReqBy = by, GRContact = contact, GRContactPhone = phone, Status = status
            });
            return true;
        }
    }
}
