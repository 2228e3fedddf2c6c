/*
 * Lists a packing-list line with ship quantities; unlike NewPackingListItem, it carries
 * availability as int TOTALSHIPAV rather than decimal TotAvail.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class PackingLists_NewPackingListItem
    {
        public int ID { get; set; }
        public string Description { get; set; }
        public string BOM { get; set; }
        public string MKno { get; set; }
        public int QuantityToShip { get; set; }
        public int QuantityToShip_Packing { get; set; }
        public int TOTALSHIPAV { get; set; }
    }
}
