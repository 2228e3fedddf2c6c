/*
 * Holds one employee rating on a job: the rating ID, rate text, notes, date, who rated it and one
 * more text field.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class Ratings
    {
        public int EmployeeID { get; set; }
        public int JobNumber { get; set; }
        public int EMPRATINGID { get; set; }
        public string EmpRate { get; set; }
        public string Notes { get; set; }
        public string ThisGuyRightHere { get; set; }
        public DateTime EmpRatingDate { get; set; }
        public string RatedBy { get; set; }
    }
}
