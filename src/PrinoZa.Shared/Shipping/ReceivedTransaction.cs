/*
 * Maps receipt records to a bracketed table name containing spaces, keyed by a database-generated
 * Id; SetReceivedStatusParams pairs packing list items with the name recording their receipt.
 */
using Dapper.Contrib.Extensions;

namespace PrinoZa.Shared.Models.Shipping
{
    [Table("[Quality Shipping Table Received]")]
    public class QualityShippingTableReceived
    {
        [Key]
        public int Id { get; set; }
        public int QASHID { get; set; }
        public DateTime ReceivedDate { get; set; }
        public string ReceivedBy { get; set; }
        public bool ReceivedStatus { get; set; }
    }

    public class SetReceivedStatusParams
    {
        public List<PackingListItem> Items { get; set; }
        public string ReceivedBy { get; set; }
    }
}
