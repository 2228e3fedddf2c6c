/*
 * Holds one change order's text and its header for a job number.
 */
namespace PrinoZa.Shared.Models
{
    public class ChangeOrders
    {
        public string ChangeOrder { get; set; }
        public string COHeader { get; set; }
        public int JobNumber { get; set; }
    }
}
