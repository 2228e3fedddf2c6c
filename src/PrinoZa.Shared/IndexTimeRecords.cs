/*
 * Holds an employee ID with a start date and an optional, nullable end date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class IndexTimeRecords
    {
        public DateTime startDate { get; set; }
        public int EmployeeID { get; set; }
        public DateTime? endDate { get; set; }
    }
}
