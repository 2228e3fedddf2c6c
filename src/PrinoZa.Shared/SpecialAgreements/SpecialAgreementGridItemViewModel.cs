/*
 * Holds one special agreement row for display in a grid: applicant identity, job, pay flags, per
 * diem amount, union locals, type, active flag and date range. Computed getters derive display
 * text from the stored fields, and DisplayName attributes supply column captions.
 */
using System.ComponentModel;

namespace PrinoZa.Shared.Models.SpecialAgreements;

/// <summary>
/// Being a record, two items compare equal when all stored property values match.
/// </summary>
public record SpecialAgreementGridItemViewModel
{
    public int Id { get; set; }

    public int ApplicantId { get; set; }

    public int EmployeeNumber { get; set; }

    public string EmployeeNumberFormatted
    {
        get
        {
            // Zero or negative numbers show as "New"; e.g. 0 gives "New", 1234 gives "1234".
            return EmployeeNumber > 0 ? EmployeeNumber.ToString() : "New";
        }
    }

    /// <summary>
    /// The null! initializer only silences nullable warnings, so this stays null until assigned.
    /// </summary>
    public string ApplicantFirstName { get; set; } = null!;

    public string ApplicantMiddleName { get; set; } = null!;

    public string ApplicantLastName { get; set; } = null!;

    public string FullName
    {
        get
        {
            // The trims keep single spaces when a part is empty: "Ann", "", "Lee" gives "Ann Lee".
            // A null part concatenates as empty.
            return ((ApplicantFirstName + " " + ApplicantMiddleName).Trim() + " " + ApplicantLastName).Trim();
        }
    }

    [DisplayName("Job Number")]
    public int JobNumber { get; set; }

    [DisplayName("Job Title")]
    public string JobTitle { get; set; } = null!;

    [DisplayName("Job")]
    public string JobNameNumber
    {
        get
        {
            // For example, 42 and "Welder" give "42 - Welder", and a null title gives "42 - ".
            return $"{JobNumber} - {JobTitle}";
        }
    }

    [DisplayName("Is Per Diem")]
    public bool PerDiem { get; set; }

    [DisplayName("Is Hotel Paid")]
    public bool HotelPaid { get; set; }

    [DisplayName("Is Mileage Paid")]
    public bool MileagePaid { get; set; }

    [DisplayName("Per Diem Amount")]
    public decimal PerDiemAmount { get; set; }

    [DisplayName("Union Local")]
    public string UnionLocal { get; set; } = null!;

    [DisplayName("Benefit Local")]
    public string BenefitLocal { get; set; } = null!;

    public SpecialAgreementTypes Type { get; set; }

    public bool IsActive { get; set; }

    [DisplayName("Start")]
    public DateTime StartDate { get; set; } = DateTime.Now.Date;

    [DisplayName("End")]
    public DateTime EndDate { get; set; } = DateTime.Now.Date.AddMonths(1);

    public string Notes { get; set; } = null!;
}
