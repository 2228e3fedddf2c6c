/*
 * Holds one expense entry for a job: type, amount, payment method, description, submit flag and,
 * for mileage, start and end readings, start and end locations and a rate.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class Expenses
    {
        public int ExpenseID { get; set; }
        public string ExpType { get; set; }
        /// <summary>
        /// ExpDate and ExpReceiptDate are nullable, so an entry may lack either date.
        /// </summary>
        public DateTime? ExpDate { get; set; }
        public float ExpAmount { get; set; }
        public string ExpDescription { get; set; }
        public string ExpPayMethod { get; set; }
        public int JobNumber { get; set; }
        public int MileageStart { get; set; }
        public int MileageEnd { get; set; }
        public int Number { get; set; }
        public float MileRate { get; set; }
        public string LocationStart { get; set; }
        public string LocationEnd { get; set; }
        public Boolean ExpSubmit { get; set; }
        public DateTime? ExpReceiptDate { get; set; }
        public float TotExpAmnt { get; set; }
    }
}
