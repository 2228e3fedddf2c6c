/*
 * Pairs an FESP value with an FESPLINK string, one per row.
 */
namespace PrinoZa.Shared.Models
{
    public class RFESpecOps
    {
        public string FESPLINK { get; set; }
        public string FESP { get; set; }
    }
}
