/*
 * Carries one gas request row for a grid: job, batch, description, quantities, delivery and
 * contact details, status and purchase order number. GRDate starts as today's date at midnight.
 */
namespace PrinoZa.Shared.Models.FieldGases
{
    public class GasRequestGridItemViewModel
    {
        public int Id { get; set; }
        public int JobNumber { get; set; }
        public int GRBatch { get; set; }
        public DateTime GRDate { get; set; } = DateTime.Now.Date;
        public string GRDescription { get; set; }
        public int GRQuantity { get; set; }
        public int FulfilledQuantity { get; set; }
        /// <summary>
        /// RemainingQuantity is worked out on each read and goes negative when more is fulfilled
        /// than requested; for example, 5 requested and 7 fulfilled gives -2.
        /// </summary>
        public int RemainingQuantity { get { return GRQuantity - FulfilledQuantity; } }
        public string GRSpecial { get; set; }
        public string GRNotes { get; set; }
        public string GRReqBy { get; set; }
        public string GRDeliveryAddress { get; set; }
        public bool ToPurchasing { get; set; }
        public string GRContact { get; set; }
        public string GRContactPhone { get; set; }
        public GasRequestStatuses Status { get; set; }
        public string PurchaseOrderNumber { get; set; }
    }
}
