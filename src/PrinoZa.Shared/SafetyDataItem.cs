/*
 * Holds one safety entry keyed by SDSID, with item, description, reference, company, phone, file
 * location, an optional category ID and an int Inactive marker.
 */
namespace PrinoZa.Shared.Models
{
    public class SafetyDataItem
    {
        public int SDSID { get; set; }
        public string Item { get; set; }
        public string Description { get; set; }
        public string ItemReference { get; set; }
        public string Company { get; set; }
        public string PhoneNumber { get; set; }
        public int? lkpSDSCategoryID { get; set; }
        public string FileLocation { get; set; }
        public int Inactive { get; set; }
    }
}
