/*
 * Holds one trade name with shop, field and super flags, plus union description and level text.
 */
namespace PrinoZa.Shared.Models
{
    public class Trades
    {
        public string EMPTRADE { get; set; }
        public bool Shop { get; set; }
        public bool Field { get; set; }
        public bool Super { get; set; }
        public string UnionDesc { get; set; }
        public string UnionLevel { get; set; }
    }
}
