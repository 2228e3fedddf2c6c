/*
 * Holds one flattened shipping row that joins job, BOM line, ship-to, quantity and scheduling
 * columns; it has no logic, so every value comes from whoever fills it. Quantities mix int, int?,
 * decimal and decimal? types, so moving a value between fields such as TotAvail and AvailToShip
 * needs an explicit conversion and a null check.
 */
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.Shipping
{
    public class ShippingItem
    {
        /// <summary>
        /// OSD shows as two-digit month, day and year, as do DateRequired, DateRequested and
        /// ShipDateSchedule; ShipComplete and Expr2 carry no format.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? OSD { get; set; }
        public int JobNumber { get; set; }
        public string? BOMTYPE { get; set; }
        public int QuantityToShip { get; set; }
        /// <summary>
        /// Nullable here, unlike BOMSHIPPEDQTY, so a missing available quantity stays distinct from
        /// zero.
        /// </summary>
        public decimal? TotAvail { get; set; }
        public bool BOMISS { get; set; }
        public DateTime? ShipComplete { get; set; }
        public bool? ShipToPacking { get; set; }
        public decimal? BOMLEVEL { get; set; }
        public int ID { get; set; }
        public string Description { get; set; }
        public string MKno { get; set; }
        public int? Quantity { get; set; }
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? DateRequired { get; set; }
        public string Notes { get; set; }
        public decimal? BOMSHIPAV { get; set; }
        public decimal BOMSHIPPEDQTY { get; set; }
        public string BOM { get; set; }
        public bool? BOMPRODCOMPLETE { get; set; }
        public bool QSHCHECK { get; set; }
        public bool ShipExpand { get; set; }
        public int? ShipExpandID { get; set; }
        public int? ReceivedQuantiy { get; set; }
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? DateRequested { get; set; }
        public DateTime? Expr2 { get; set; }
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? ShipDateSchedule { get; set; }
        public string? JobTitle { get; set; }
        public string? Location { get; set; }
        public string? PM { get; set; }
        public string BOMUNIT { get; set; }
        public decimal? BOMPURLINK { get; set; }
        public string Shipto { get; set; }
        public string ShiptoAddres { get; set; }
        public string ShiptoCity { get; set; }
        public string ShiptoPhone { get; set; }
        public string ShiptoFax { get; set; }
        public string? SA { get; set; }
        public bool? PRODCOMPLETE { get; set; }
        public string? LEADENG { get; set; }
        public string? Customer1 { get; set; }
        public string BOMTYPEM { get; set; }
        public int? SHIPLQTY { get; set; }
        public int? OSDID { get; set; }
        /// <summary>
        /// IDSHIP, BOMDWNO, HTS, COO, MKno, BOM, Description, ID, QuantityToShip, TotAvail and
        /// BOMSHIPPEDQTY share name and type with NewPackingListItem.
        /// </summary>
        public int? IDSHIP { get; set; }
        public string ShipArea { get; set; }
        public string ShipUnit { get; set; }
        public int? SHIPLSHIPPED { get; set; }
        public int? AvailToShip { get; set; }
        public bool? QSHSelect { get; set; }
        public string BOMDWNO { get; set; }
        public string PO { get; set; }
        /// <summary>
        /// A byte, so it holds only 0 to 255.
        /// </summary>
        public byte ShipWhere { get; set; }
        public string HTS { get; set; }
        public string COO { get; set; }
        public string CONO { get; set; }
        public bool ShipDirect { get; set; }
    }
}
