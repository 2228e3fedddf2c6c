/*
 * Carries a job number with an expected arrival date and a period label for a receiving report.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class ReceivingReportParams
    {
        public int JobNumber { get; set; }
        public DateTime ExpectedToArriveDate { get; set; }
        public string ExpectedPeriodString { get; set; }
    }
}
