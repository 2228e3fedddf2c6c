/*
 * Holds one job's record: identity, title and location, customers and contacts, quote and bid
 * details, required departments, dates, addresses and status flags. Dates marked DataType.Date are
 * shown and edited as dates only. Every date property here is non-nullable, so a date that was
 * never set holds DateTime.MinValue rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PrinoZa.Shared.Models
{
    public class Job_Model
    {
        public int JobNumber { get; set; }
        public string JobTitle { get; set; }
        public string Location { get; set; }
        public string Customer1 { get; set; }
        public string Customer2 { get; set; }
        public string Taxable { get; set; }
        public string Status { get; set; }
        public string JobType { get; set; }
        public string JobDescription { get; set; }
        public string Salesman { get; set; }
        /// <summary>
        /// EngRequired, ShopRequired and FieldRequired are independent flags, so any mix of the
        /// three can be set.
        /// </summary>
        public bool EngRequired { get; set; }
        public bool ShopRequired { get; set; }
        public bool FieldRequired { get; set; }
        [DataType(DataType.Date)]
        public DateTime BidDue { get; set; }
        public int PercentProbable { get; set; }
        /// <summary>
        /// ApproxSellPrice is an int, so any fraction of a unit is lost when stored here.
        /// PercentProbable is also a whole number, and nothing here checks its range.
        /// </summary>
        public int ApproxSellPrice { get; set; }
        public string QuoteRelatedComments { get; set; }
        public string CustomerJobNumber { get; set; }
        public string BidPackageNumber { get; set; }
        [DataType(DataType.Date)]
        public DateTime QuoteBecomeJobDate { get; set; }
        [DataType(DataType.Date)]
        public DateTime JobQuoteDate { get; set; }
        public string TRITECQUOTENO { get; set; }
        public string GALAQUOTENO { get; set; }
        public string TRITECNOTES { get; set; }
        public string Customer { get; set; }
        public string TechnicalContact { get; set; }
        public string Buyer { get; set; }
        /// <summary>
        /// FlexibleDueDate is a bool and FlexibleDueDate2 is a DateTime. They are separate
        /// properties despite the shared name.
        /// </summary>
        public bool FlexibleDueDate { get; set; }
        public string JLNotes { get; set; }
        [DataType(DataType.Date)]
        public DateTime BISSENTDATE { get; set; }
        public string DIBREVISION { get; set; }
        [DataType(DataType.Date)]
        public DateTime FlexibleDueDate2 { get; set; }
        public string Estimator { get; set; }
        public string CMSDESCRIPTION { get; set; }
        public string BidAddress001 { get; set; }
        public string ShippingAddress2 { get; set; }
        public string PROPOSALTYPE { get; set; }
        public string CCFIELD { get; set; }
        [DataType(DataType.Date)]
        public DateTime DEADDATE { get; set; }
        public bool TIMECOONLY { get; set; }
        public string JobCounty { get; set; }
        public string EJOBTITLE { get; set; }
        public string JOBINDUSTRY { get; set; }
        public bool SpendingLock { get; set; }
        public bool OnTracker { get; set; }
        public string JobState { get; set; }
        /// <summary>
        /// JobHeader is stored text here, unlike JobAssignment.JobHeader, which is computed from
        /// number and title.
        /// </summary>
        public string JobHeader { get; set; }
        public bool HasPrimaryShippingAddress { get; set; }
    }
}
