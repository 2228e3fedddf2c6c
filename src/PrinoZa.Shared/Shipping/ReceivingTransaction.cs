/*
 * Records a receipt quantity against a purchasing line; ReceivedBy_Adjusted reformats ReceivedBy
 * for display.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class ReceivingTransaction
    {
        public int RP_ID { get; set; }
        public int PurchasingId { get; set; }
        public int Qty { get; set; }
        public DateTime ReceivedDate { get; set; }
        public int TotalQty { get; set; }
        public string ReceivedBy { get; set; }
        public string? ReceivedBy_Adjusted
        {
            get
            {
                // Drops an 8-character "EXAMPLE\" prefix, then puts a space before the upper-cased
                // last character: "EXAMPLE\abcd" becomes "abc D"; results under two characters
                // return unchanged.
                var adjUser = ReceivedBy.StartsWith(@"EXAMPLE\") && ReceivedBy.Length > 8 ? ReceivedBy[8..] : ReceivedBy;
                if (adjUser.Length < 2)
                    return adjUser;

                return adjUser[..^1] + " " + adjUser[(adjUser.Length - 1)..].ToUpperInvariant();
            }
        }
    }
}
