/*
 * Header for a job's tool request, with the requester, required date, notes, submit and complete
 * flags, kit sizing inputs and a list total.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class FieldToolHeader
    {
        public int TRJOBNUMBER { get; set; }
        public string TRREQNO { get; set; }
        public int TREMPNUMB { get; set; }
        public string EmpNickName { get; set; }

        /// <summary>
        /// DataType.Date marks this value for date-only display and input. The property stays
        /// nullable, so a header may have no required date.
        /// </summary>
        [DataType(DataType.Date)]
        public DateTime? TRDATEREQUUIRED { get; set; }
        public string TRNOTES { get; set; }
        public bool TRSUBMIT { get; set; }
        public bool TRComplete { get; set; }
        public int KitManCount { get; set; }
        public double KitJobDurationWeeks { get; set; }
        public int KitClarQuest { get; set; }
        [DataType(DataType.Date)]
        public DateTime KitDateRun { get; set; }
        public double ListTotal { get; set; }
    }
}
