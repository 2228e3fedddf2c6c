/*
 * Summarizes a purchase order for receiving: number, vendor, ship-to and a fasteners flag.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class PO_Receiving
    {
        public string? PONO { get; set; }
        public string VendorName { get; set; }
        public string ShipTo { get; set; }
        public bool HasFasteners { get; set; }
    }
}
