/*
 * Query input naming a job, a group of job numbers and two dates for fetching time records.
 */
using System;
using System.Collections.Generic;

namespace PrinoZa.Shared.Models
{
    public class GetTimeRecordsCustomParam
    {
        public int JobID { get; set; }
        public List<int> JobGroup { get; set; }
        public DateTime Date1 { get; set; }
        public DateTime Date2 { get; set; }
    }
}
