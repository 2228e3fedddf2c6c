/*
 * Carries an inventory id, a quantity, the requester, contact details and a needed-by date for
 * returning gas from inventory.
 */
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.FieldGases
{
    public class ReturnGasRequestModel
    {
        public int InventoryId { get; set; }
        public int Quantity { get; set; }
        public string RequestedBy { get; set; }
        public string Contact { get; set; }
        public string ContactPhone { get; set; }

        /// <summary>
        /// NeededDate starts as today's date, so the Required check fails only when the value is
        /// set back to null.
        /// </summary>
        [DataType(DataType.Date)]
        [Required(ErrorMessage = "You must enter a Required By date.")]
        public DateTime? NeededDate { get; set; } = DateTime.Now.Date;
    }
}
