/*
 * Holds one safety data entry keyed by ID, with item, description, item number, company, telephone
 * and category.
 */
namespace PrinoZa.Shared.Models
{
    public class Gen10SafetyDataItem
    {
        public int ID { get; set; }
        public string Item { get; set; }
        public string Description { get; set; }
        public string ItemNumber { get; set; }
        public string Company { get; set; }
        public string Telephone { get; set; }
        public string Category { get; set; }
    }
}
