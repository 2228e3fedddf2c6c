/*
 * Flat row for one tool line on a job's request. It mixes request fields such as quantity, notes
 * and the submit and complete flags with tool catalog fields such as number, name, type, maker,
 * crib bin and price.
 */
namespace PrinoZa.Shared.Models
{
    public class FieldToolDetail
    {
        public int TR_ID { get; set; }
        public int TLID { get; set; }
        public int JobNumber { get; set; }
        public string TRNumber { get; set; }
        public int Quantity { get; set; }
        public string Notes { get; set; }
        public int TL_ID { get; set; }
        public string TOOLNO { get; set; }
        public string TOOLNAME { get; set; }
        public string TOOLTYPE { get; set; }
        public string TOOLPHOTO { get; set; }
        public string MANUFACTURER { get; set; }
        public string MFGPTNO { get; set; }
        public string TOOLNOTES { get; set; }
        public int EmergQTY { get; set; }
        public string CribBinNo { get; set; }
        public int AssocID { get; set; }
        public int ParentTLID { get; set; }
        public int ChildTLID { get; set; }
        /// <summary>
        /// ToolPrice is a decimal, unlike the double multipliers, so prices keep exact decimal
        /// digits.
        /// </summary>
        public decimal ToolPrice { get; set; }
        public int PCA { get; set; }
        /// <summary>
        /// ManMult, WeekMult and JobMult are nullable, so a row may carry none, some or all of
        /// these multipliers.
        /// </summary>
        public double? ManMult { get; set; }
        public double? WeekMult { get; set; }
        public double? JobMult { get; set; }
        public bool TRSubmit { get; set; }
        public bool TRComplete { get; set; }
    }
}
