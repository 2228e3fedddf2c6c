/*
 * Query input naming a job, a group of job numbers and a single date for time records.
 */
using System;
using System.Collections.Generic;

namespace PrinoZa.Shared.Models
{
    public class GetTimeRecordsParam
    {
        public int JobID { get; set; }
        public List<int> JobGroup { get; set; }
        public DateTime Date { get; set; }
    }
}
