using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.FieldGases
{
    public class GasInventoryGridItemViewModel
    {
        public int Id { get; set; }

        // Inventory that didn't come from a gas request won't be
        // associated with a job, so this DTO is shared between field
        // and office applications.
        public int JobNumber{ get; set; }

        [Display(Name = "Address")]
        public string ItemAddress { get; set; }

        public string Gas { get; set; }

        public int Quantity { get; set; }

        public string LastModifiedBy { get; set; }
    }
}
