/*
 * Holds field, table, criteria, connection and result strings. sCriteria starts as an empty string
 * rather than null.
 */
namespace PrinoZa.Shared.Models
{
    public class HelperModel
    {
        public string sField { get; set; }
        public string sTable { get; set; }
        public string sResult { get; set; }
        public string sCriteria { get; set; } = "";
        public string sConnection { get; set; }
    }
}
