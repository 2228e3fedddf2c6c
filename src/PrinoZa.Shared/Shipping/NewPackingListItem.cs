/*
 * Describes one line offered for a new packing list; apart from QuantityToShip_Packing, each
 * member matches a ShippingItem member in name and type, so values copy across directly.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class NewPackingListItem
    {
        public int ID { get; set; }
        public string Description { get; set; }
        public int QuantityToShip { get; set; }
        public int QuantityToShip_Packing { get; set; }
        public decimal? TotAvail { get; set; }
        public decimal BOMSHIPPEDQTY { get; set; }
        public string MKno { get; set; }
        public string BOM { get; set; }
        public string HTS { get; set; }
        public string COO { get; set; }
        public int? IDSHIP { get; set; }
        public string BOMDWNO { get; set; }
    }
}
