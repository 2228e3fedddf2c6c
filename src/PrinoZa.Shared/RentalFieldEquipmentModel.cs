/*
 * Describes one rental equipment item for a job: description, size, dates in and out, delivery
 * details, vendor, PO, status, and day, week and month rates. Validation attributes require a
 * description, a date required and an estimated return date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PrinoZa.Shared.Models
{
    public class RentalFieldEquipmentModel
    {
        public int FEID { get; set; }

        [Required(ErrorMessage = "You must select a piece of equipment.")]
        public string FEDESC { get; set; }
        public string FESIZE { get; set; }
        public string FESP { get; set; }
        /// <summary>
        /// Converts the nullable FEDAYIN on each read. A null value is passed as a null object, for
        /// which Convert.ToDateTime returns DateTime.MinValue rather than throwing.
        /// </summary>
        public DateTime MinReturnDate => Convert.ToDateTime(FEDAYIN);
        /// <summary>
        /// Recomputed on each read as today's date plus 24 months, so it moves forward day by day.
        /// </summary>
        public DateTime MaxReturnDate => DateTime.Today.AddMonths(24);


        [Required(ErrorMessage = "You must select a date required.")]
        [DataType(DataType.Date)]
        public DateTime? FEDAYIN { get; set; }

        [DataType(DataType.Date)]
        public DateTime? FEDAYOUT { get; set; }

        [Required(ErrorMessage = "You must select an estimated return date.")]
        [DataType(DataType.Date)]
        public DateTime? FEESTDAYOUT { get; set; }

        [DataType(DataType.Date)]
        public DateTime? FEFINALDAYOUT { get; set; }
        public string FENOTES { get; set; }
        public int JobNumber { get; set; }
        public string FEBRAND { get; set; }
        public string FEREQBY { get; set; }
        public bool FERET { get; set; }
        public string FEPONO { get; set; }
        public int FEVENDORNO { get; set; }
        public string FERETURNNO { get; set; }
        public string FEDELADDRESS { get; set; }
        public string FEDELSPECS { get; set; }
        public string FEDELCONTACT { get; set; }

        [DataType(DataType.PhoneNumber)]
        public string FEDELPHONE { get; set; }
        public string FESERIALNO { get; set; }
        public string FESTATUS { get; set; }

        /// <summary>
        /// Currency marks these rates for money display. All three rates are decimals and hold zero
        /// when unset.
        /// </summary>
        [DataType(DataType.Currency)]
        public decimal FEDAYRATE { get; set; }

        [DataType(DataType.Currency)]
        public decimal FEWEEKRATE { get; set; }

        [DataType(DataType.Currency)]
        public decimal FEMONTHRATE { get; set; }
        public string FECO { get; set; }
        public string VendorName { get; set; }
        public int DaysRemain { get; set; }
    }
}
