/*
 * Pairs an FESIZE value with an FESIZELINK string, one per row.
 */
namespace PrinoZa.Shared.Models
{
    public class RFESizes
    {
        public string FESIZELINK { get; set; }
        public string FESIZE { get; set; }
    }
}
