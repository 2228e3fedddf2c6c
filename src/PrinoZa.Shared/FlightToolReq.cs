/*
 * Holds one request for a job, with pin pusher and flight puller flags, the requester's number,
 * name, title and email, notes and the request date.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class FlightToolReq
    {
        public int FlightToolID { get; set; }
        public int JobNumber { get; set; }
        public DateTime DateRequested { get; set; }
        public bool IsPinPusher { get; set; }
        public bool IsFlightPuller { get; set; }
        public int EmpNumber { get; set; }
        public string Notes { get; set; }
        public string JobTitle { get; set; }
        public string FullName { get; set; }
        public string EmailAddress { get; set; }
    }
}
