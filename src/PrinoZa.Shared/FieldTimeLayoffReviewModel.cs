/*
 * Records a layoff rating for an employee on a job, with payroll and layoff notes, the rating date
 * and who rated it.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class FieldTimeLayoffReviewModel
    {
        public int EmployeeID { get; set; }
        public int JobNumber { get; set; }
        public string LayoffRating { get; set; }
        public string PayrollNotes { get; set; }
        public string LayoffNotes { get; set; }
        public DateTime EmpRatingDate { get; set; }
        public string RatedBy { get; set; }
    }
}
