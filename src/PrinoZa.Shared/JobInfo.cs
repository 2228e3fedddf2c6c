/*
 * Holds a job ID paired with one date value.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class JobInfo
    {
        public int JobID { get; set; }
        public DateTime DateVal { get; set; }
    }
}
