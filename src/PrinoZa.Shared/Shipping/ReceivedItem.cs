/*
 * Holds one purchasing line as shown on receiving screens, joining job, vendor, PO, ship-to and
 * receipt data in one flat row. Only POQty and TotalLeft compute anything, both from Quantity,
 * EXTRAQTY and ReceivedQuantiy, while the DisplayFormat attributes set how dates and price render.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.Shipping
{
    public class ReceivedItem
    {
        public int JobNumber { get; set; }
        public string BOM { get; set; }
        public string? PO { get; set; }
        public string INVNOTES { get; set; }
        public string BOMPURFUEMAIL { get; set; }
        /// <summary>
        /// Non-nullable, so on its own it never makes POQty or TotalLeft null.
        /// </summary>
        public int EXTRAQTY { get; set; }
        public string BOMTYPE { get; set; }
        public bool BOMPURCHECK { get; set; }
        public bool QCCHEK { get; set; }
        public int QuantityToShip { get; set; }
        public string Revision { get; set; }
        public bool POIssued { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Renders as two-digit month, day and year; DateRequired, DateRequested and PODate use the
        /// same format.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? DateReceived { get; set; }
        public bool PartialShip { get; set; }
        public string MKno { get; set; }
        public double VendorCode { get; set; }
        public string Vendor { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? DateRequired { get; set; }
        public string InventoryLocation { get; set; }
        public string? NAME { get; set; }
        public string? PHONE { get; set; }
        public string? JobTitle { get; set; }
        public string? Location { get; set; }
        public string? Customer { get; set; }
        public int? Quantity { get; set; }
        public int? ReceivedQuantiy { get; set; }
        /// <summary>
        /// Rendered as currency in the current culture.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:C}")]
        public decimal? Price { get; set; }
        public string VendorContact { get; set; }
        public double CostCode { get; set; }
        public string DeliveryBy { get; set; }
        public string Notes { get; set; }
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? DateRequested { get; set; }
        public string? SpecialInstructions { get; set; }
        [DisplayFormat(DataFormatString = "{0:MM/dd/yy}")]
        public DateTime? PODate { get; set; }
        public bool MSDS { get; set; }
        public string FOB { get; set; }
        public string VendorType { get; set; }
        public string? Shipto { get; set; }
        public string? ShiptoAddres { get; set; }
        public string? ShiptoCity { get; set; }
        public string? ADDRESS { get; set; }
        public string CITY { get; set; }
        public string FAX { get; set; }
        public string FirstName { get; set; }
        public int? Number { get; set; }
        public string PurchasingAgent { get; set; }
        public int? Expr1 { get; set; }
        public bool Receiver { get; set; }
        public int? CompID { get; set; }
        public int? FRQty { get; set; }
        public string FRUser { get; set; }
        public string PartNo { get; set; }
        public string Manufacturer { get; set; }
        public bool NoPackList { get; set; }
        /// <summary>
        /// Lifted nullable addition: Quantity 10 and EXTRAQTY 2 give 12, and a null Quantity gives
        /// null.
        /// </summary>
        public int? POQty
        {
            get
            {
                return Quantity + EXTRAQTY;
            }
        }
        /// <summary>
        /// Quantity 10, EXTRAQTY 2 and ReceivedQuantiy 5 give 7; receiving 15 gives -3, and a null
        /// Quantity or ReceivedQuantiy gives null.
        /// </summary>
        public int? TotalLeft
        {
            get
            {
                return Quantity + EXTRAQTY - ReceivedQuantiy;
            }
        }
    }
}
