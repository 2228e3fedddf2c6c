/*
 * Models a safety incident report as one object graph: the report header, a single detail record,
 * and collections of involved employees, other individuals and witnesses. A separate evidence type
 * holds image data. Each child type carries a pkID field beside its own ID. The constructor
 * creates the detail and all three collections, so a new report starts with no null children.
 * ObservableCollection raises change notifications as entries are added or removed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class SafetyIncidentReport
    {
        /// <summary>
        /// Creating the children here lets callers add employees, individuals or witnesses and fill
        /// Detail fields right away, without null checks first.
        /// </summary>
        public SafetyIncidentReport()
        {
            Detail = new IncidentDetail();
            Employees = new ObservableCollection<IncidentEmployee>();
            OtherIndividuals = new ObservableCollection<IncidentOther>();
            Witnesses = new ObservableCollection<IncidentWitness>();
        }
        public int pkID { get; set; }
        public int ReportID { get; set; }
        public int IncidentType { get; set; }
        public string itName { get; set; }
        public int IncidentID { get; set; }
        public string IncNum { get; set; }
        public int JobNumber { get; set; }
        public int LocationType { get; set; }
        public string Location { get; set; }
        public string GENESYS_Sup { get; set; }
        public string WorkShift { get; set; }
        public string EnteredBy { get; set; }
        /// <summary>
        /// EnteredOn is non-nullable, so an unset value holds DateTime.MinValue. The other report
        /// dates are nullable.
        /// </summary>
        [DataType(DataType.Date)]
        public DateTime EnteredOn { get; set; }
        [DataType(DataType.Date)]
        public DateTime? EmailedOn { get; set; }
        [DataType(DataType.Date)]
        public DateTime? IncidentDate { get; set; }
        /// <summary>
        /// The time of day is kept in its own DateTime marked DataType.Time, apart from
        /// IncidentDate, so date and time must be read together.
        /// </summary>
        [DataType(DataType.Time)]
        public DateTime? IncidentTime { get; set; }
        public string PrepBy { get; set; }
        public string PrepByTitle { get; set; }
        public bool SentToCust { get; set; }
        public IncidentDetail Detail { get; set; }
        public ObservableCollection<IncidentEmployee> Employees { get; set; }
        public ObservableCollection<IncidentOther> OtherIndividuals { get; set; }
        public ObservableCollection<IncidentWitness> Witnesses { get; set; }
    }

    /// <summary>
    /// Holds the report's free-text fields, such as summary, work performed, prevention, root cause
    /// and hazard, all as strings.
    /// </summary>
    public class IncidentDetail
    {
        public int DetailsID { get; set; }
        public int pkID { get; set; }
        public string IncSummary { get; set; }
        public string WorkPerformed { get; set; }
        public string Prevention { get; set; }
        public string LossPotential { get; set; }
        public string Recurrence { get; set; }
        public string WeatherDetails { get; set; }
        public string CareGiven { get; set; }
        public string Followup { get; set; }
        public string Restrictions { get; set; }
        public string RootCause { get; set; }
        public string WhyHappened { get; set; }
        public string Hazard { get; set; }
    }

    /// <summary>
    /// One employee involved in the incident, with employee number, name, start time, a LastFDOW
    /// date and involvement text.
    /// </summary>
    public class IncidentEmployee
    {
        public int EmpID { get; set; }
        public int pkID { get; set; }
        public int EmpNumber { get; set; }
        public string EmpName { get; set; }
        [DataType(DataType.Time)]
        public DateTime? StartTime { get; set; }
        [DataType(DataType.Date)]
        public DateTime? LastFDOW { get; set; }
        public string Involvement { get; set; }
    }

    public class IncidentOther
    {
        /// <summary>
        /// IndivID is nullable, unlike EmpID, so a row may have no ID.
        /// </summary>
        public int? IndivID { get; set; }
        public int pkID { get; set; }
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string PhoneNumber { get; set; }
        [DataType(DataType.Date)]
        public DateTime? DOB { get; set; }
        public string Address { get; set; }
        public string Involvement { get; set; }
    }

    public class IncidentWitness
    {
        /// <summary>
        /// WitnessReportID is nullable, so a witness row may have no ID.
        /// </summary>
        public int? WitnessReportID { get; set; }
        public int pkID { get; set; }
        public string EmployeeName { get; set; }
        [DataType(DataType.Date)]
        public DateTime? ReportDate { get; set; }
        [DataType(DataType.Time)]
        public DateTime? ReportTime { get; set; }
        public string Company { get; set; }
        public string Phone { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Holds the image both as a byte array and as a separate string property, and each one is set
    /// on its own.
    /// </summary>
    public class IncidentEvidence
    {
        public int IncidentEvidenceID { get; set; }
        public int IncidentID { get; set; }
        public byte[] EvidenceImage { get; set; }
        public string EvidenceImageString { get; set; }
        public DateTime DateUpdated { get; set; }
        public string EvidenceNote { get; set; }
    }
}
