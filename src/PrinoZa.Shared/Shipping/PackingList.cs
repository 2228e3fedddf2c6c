/*
 * Maps a packing list header to the [PACKINGNOTABLE] table through Dapper.Contrib, and builds the
 * report name and parameters used to print it. Members marked Write(false) are left out of inserts
 * and updates, so Address and Destination are rebuilt from the stored columns on each read.
 * PackingConstants holds the pay-method choices and a "New Packing List" label.
 */
using Dapper.Contrib.Extensions;
using PrinoZa.Shared.Utils;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.Shipping
{
    [Table("[PACKINGNOTABLE]")]
    public class PackingList
    {
        /// <summary>
        /// PACKNO is an explicit key, not database-generated: the caller sets it and the insert
        /// writes it.
        /// </summary>
        [Dapper.Contrib.Extensions.ExplicitKey]
        public string? PACKNO { get; set; }
        public int PACKJOBNO { get; set; }
        public string? PACKTO { get; set; }
        public string? PACKADDRESS { get; set; }
        public string? PACKADDRESS2 { get; set; }
        public string? PACKADDRESS3 { get; set; }
        public string? PACKCITY { get; set; }
        public string? PACKSTATE { get; set; }
        public string? PACKZIP { get; set; }
        [DisplayFormat(DataFormatString = "{0:d}")]
        public DateTime? PACKDATE { get; set; }
        public string? PACKVIA { get; set; }
        public string? PACKPAY { get; set; }
        public int? PACKBY { get; set; }
        /// <summary>
        /// Filled when reading; Dapper.Contrib never writes it back.
        /// </summary>
        [Write(false)]
        public string? PACKCREATEDBY_NICKNAME { get; set; }
        public int? PACKCHECK { get; set; }
        public decimal? PACKCOPIES { get; set; }
        public string PACKCONTACT { get; set; }
        public bool PACKEMAILED { get; set; }
        public DateTime? PACKEMAILEDDATE { get; set; }
        public string? PACKPHONE { get; set; }
        public string? PACKCO { get; set; }
        public string PACKCOUNTRY { get; set; }
        [Write(false)]
        public bool PACK_RECEIVED { get; set; }
        /// <summary>
        /// City, state and zip are first joined with ", " into one part, which then joins the three
        /// address lines with newlines.
        /// </summary>
        [Write(false)]
        public string Address { get { return Environment.NewLine.JoinNonEmpty(PACKADDRESS, PACKADDRESS2, PACKADDRESS3, ", ".JoinNonEmpty(PACKCITY, PACKSTATE, PACKZIP)); } }
        /// <summary>
        /// Same layout as Address, with PACKTO first and PACKCOUNTRY last.
        /// </summary>
        [Write(false)]
        public string Destination { get { return Environment.NewLine.JoinNonEmpty(PACKTO, PACKADDRESS, PACKADDRESS2, PACKADDRESS3, ", ".JoinNonEmpty(PACKCITY, PACKSTATE, PACKZIP), PACKCOUNTRY); } }
    }

    public static class PackingListExtensions
    {
        /// <summary>
        /// ReportName reuses GetReportName, so the parameter and the name stay identical; a null
        /// PACKNO is stored as a null value.
        /// </summary>
        public static Dictionary<string, object> GetReportParams(this PackingList pack)
        {
            return new Dictionary<string, object>
            {
                ["ShPackingListNo"] = pack.PACKNO,
                ["JobNumber"] = pack.PACKJOBNO,
                ["ReportName"] = pack.GetReportName()
            };
        }

        /// <summary>
        /// A PACKNO of "1042" gives "PackingList1042"; a null PACKNO gives just "PackingList".
        /// </summary>
        public static string GetReportName(this PackingList pack)
        {
            return "PackingList" + pack.PACKNO;
        }
    }

    public static class PackingConstants
    {
        /// <summary>
        /// Each entry is padded with spaces to ten characters, so an unpadded "Collect" does not
        /// equal it.
        /// </summary>
        public static readonly List<string?> PayMethods = new() { "Collect   ", "Prepaid   " };
        public const string NewPackingList = "New Packing List";
    }
}
