/*
 * Holds a field hire's application: job, trade, agreement dates, address, pay options and per
 * diem. It also exposes its two phone numbers formatted for display, both through one helper.
 */
namespace PrinoZa.Shared.Models
{
    /// <summary>
    /// A field hire's application, with the traveler or key employee agreement it carries.
    /// </summary>
    public class FieldHiring_Applications
    {
        public int ApplicantID { get; set; }
        public int JobID { get; set; }
        public int EmployeeID { get; set; }
        public string DayNight { get; set; }
        public string TradeClass { get; set; }
        public string Trade { get; set; }
        public string LocalNumber { get; set; }
        public string JobSiteLocal { get; set; }
        public string ApprenticePercent { get; set; }
        public DateTime? DateEmployeeStart { get; set; }
        public string AgreementType { get; set; }
        public DateTime? DateStartAgreement { get; set; }
        public DateTime? DateEndAgreement { get; set; }
        public string AgreementNotes { get; set; }
        public bool DirectDeposit { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string MainPhone { get; set; }
        public string EmergencyPhone { get; set; }
        public string EmailAddress { get; set; }
        public string EmergencyContact { get; set; }
        public bool PerDiem { get; set; }
        public bool HotelPaid { get; set; }
        public bool MileagePaid { get; set; }
        public decimal PerDiemAmount { get; set; }
        /// <summary>
        /// Read-only and computed on each read. Because they have no setter, ObjectExtensions
        /// leaves them out of copies, comparisons and clones.
        /// </summary>
        public string FormatMainPhone => FormatPhone(MainPhone);
        public string FormatEmergPhone => FormatPhone(EmergencyPhone);

        /// <summary>
        /// Ten digits are shown as 999.999.9999; anything else is shown as it was entered.
        /// </summary>
        private static string FormatPhone(string phone)
        {
            // Keeps only the digits, so "(555) 123-4567" gives 5551234567 and prints as
            // 555.123.4567. A null phone gives empty digits, and the null itself is returned.
            var digits = new string((phone ?? "").Where(char.IsDigit).ToArray());
            // Eleven digits, such as a number with a leading 1, are not reformatted and come back
            // as typed.
            return digits.Length == 10 ? $"{digits[..3]}.{digits[3..6]}.{digits[6..]}" : phone;
        }
    }
}
