/*
 * Carries the fields of one gas request for a job, together with its status. Data annotations make
 * the gas description and the required-by date mandatory, each with its own error message.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models.FieldGases
{
    public class UpsertFieldGasViewModel
    {
        public int Id { get; set; }
        public int JobNumber { get; set; }
        public int GRBatch { get; set; }
        [Required(ErrorMessage = "You must select a gas.")]
        public string GRDescription { get; set; }
        public int GRQuantity { get; set; }
        public string GRSpecial { get; set; }
        public string GRNotes { get; set; }
        /// <summary>
        /// The default is today's date at midnight, taken when the object is built, so a new form
        /// starts with a date; Required still rejects an explicit null.
        /// </summary>
        [DataType(DataType.Date)]
        [Required(ErrorMessage = "You must enter a Required By date.")]
        public DateTime? GRDate { get; set; } = DateTime.Now.Date;
        public string GRReqBy { get; set; }
        public string GRDeliveryAddress { get; set; }
        public bool ToPurchasing { get; set; }
        public string GRContact { get; set; }
        public string GRContactPhone { get; set; }
        public GasRequestStatuses Status { get; set; }
    }
}
