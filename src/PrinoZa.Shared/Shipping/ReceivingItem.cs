/*
 * Maps only the receipt-related Purchasing columns; DateReceived is Write(false), so it is read
 * but never written. ReceivedQuantity pairs a row Id with a quantity.
 */
using Dapper.Contrib.Extensions;

namespace PrinoZa.Shared.Models.Shipping
{
    [Table("Purchasing")]
    public class ReceivedPurchasingItem
    {
        [Key]
        public int Id { get; set; }
        public string Notes { get; set; }
        public string? InventoryLocation { get; set; }
        public bool PartialShip { get; set; }
        public bool NoPackList { get; set; }
        public int? ReceivedQuantiy { get; set; }
        public string? FRUser { get; set; }
        [Write(false)]
        public DateTime? DateReceived { get; set; }
    }

    public class ReceivedQuantity
    {
        public int Id { get; set; }
        public int Qty { get; set; }
    }
}
