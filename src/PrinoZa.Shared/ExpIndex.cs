/*
 * Summary row for an expense request, with who submitted it, who it was sent to and who approved
 * it, plus the amount and description. The IDs are nullable, so any of them may be absent.
 */
using PrinoZa.Shared.Utils;
using System;

namespace PrinoZa.Shared.Models
{
    public class ExpIndex
    {
        public int? ApprovedBy { get; set; }
        public DateTime DateRequested { get; set; }
        public int? ReqSentTo { get; set; }
        public int? SubmitBy { get; set; }
        public string FullName { get; set; }
        public int? EmpNumber { get; set; }
        public int? PRIMKEY { get; set; }
        public float ExpAmount { get; set; }
        public string ExpDescription { get; set; }
    }
}
