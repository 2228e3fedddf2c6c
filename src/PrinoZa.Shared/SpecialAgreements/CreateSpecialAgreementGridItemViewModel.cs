/*
 * A mutable record that holds one row of a grid for creating special agreements: the chosen
 * applicant and job, local numbers, per diem, hotel and mileage flags, amount, type, active flag,
 * date range and notes. Each property reads and writes a private backing field. ApplicantId and
 * EmployeeNumber are recomputed on every read by matching ChosenApplicant against the DisplayName
 * of AvailableApplicants, so that list must be filled before they are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using PrinoZa.Shared.Models.Applicants;
using PrinoZa.Shared.Models.Abstractions;

namespace PrinoZa.Shared.Models.SpecialAgreements;

/// <summary>
/// Record equality compares every backing field, and the two lists compare by reference, not by
/// content.
/// </summary>
public record CreateSpecialAgreementGridItemViewModel : IHasValidation
{
    /// <summary>
    /// Holds whatever the caller sets; nothing in this record computes it.
    /// </summary>
    public bool IsValid
    {
        get => _isValid;
        set => _isValid = value;
    }

    public string? ChosenApplicant
    {
        get => _chosenApplicant;
        set => _chosenApplicant = value;
    }

    /// <summary>
    /// Yields 0 when the list is empty, ChosenApplicant is null or whitespace, or no DisplayName
    /// matches. On duplicate display names the first match wins, so if ChosenApplicant is "A" and
    /// the first "A" has Id 7, the result is 7.
    /// </summary>
    public int ApplicantId =>
        AvailableApplicants.Any() && !String.IsNullOrWhiteSpace(ChosenApplicant)
            ? AvailableApplicants.FirstOrDefault(a => a.DisplayName == ChosenApplicant)
                ?.Id ?? 0
            : 0;
    
    /// <summary>
    /// Uses the same lookup as ApplicantId, so both read the same applicant and both fall back to
    /// 0.
    /// </summary>
    public int EmployeeNumber =>
        AvailableApplicants.Any() && !String.IsNullOrWhiteSpace(ChosenApplicant)
            ? AvailableApplicants.FirstOrDefault(a => a.DisplayName == ChosenApplicant)
                ?.EmployeeNumber ?? 0
            : 0;

    public string? ChosenJob
    {
        get => _chosenJob;
        set => _chosenJob = value;
    }

    public IList<SpecialAgreementJobViewModel> AvailableJobs
    {
        get => _availableJobs;
        set => _availableJobs = value;
    }

    /// <summary>
    /// Stored separately from ChosenJob; nothing here keeps the two in step.
    /// </summary>
    [DisplayName("Job Number")]
    public string? JobNumber
    {
        get => _jobNumber;
        set => _jobNumber = value;
    }

    public bool HasHomeLocalForBenefit
    {
        get => _hasHomeLocalForBenefit;
        set => _hasHomeLocalForBenefit = value;
    }

    public string? HomeLocalNumberForBenefit
    {
        get => _homeLocalNumberForBenefit;
        set => _homeLocalNumberForBenefit = value;
    }

    public bool HasPayRateLocal
    {
        get => _hasPayRateLocal;
        set => _hasPayRateLocal = value;
    }

    public string? PayRateLocalNumber
    {
        get => _payRateLocalNumber;
        set => _payRateLocalNumber = value;
    }

    [DisplayName("Is Per Diem")]
    public bool PerDiem
    {
        get => _perDiem;
        set => _perDiem = value;
    }

    [DisplayName("Is Hotel Paid")]
    public bool HotelPaid
    {
        get => _hotelPaid;
        set => _hotelPaid = value;
    }

    [DisplayName("Is Mileage Paid")]
    public bool MileagePaid
    {
        get => _mileagePaid;
        set => _mileagePaid = value;
    }

    /// <summary>
    /// Shown as currency with two decimals wherever DisplayFormat is honoured.
    /// </summary>
    [DisplayName("Per Diem Amount")]
    [DisplayFormat(DataFormatString = "{0:C2}")]
    public decimal PerDiemAmount
    {
        get => _perDiemAmount;
        set => _perDiemAmount = value;
    }

    public SpecialAgreementTypes Type
    {
        get => _type;
        set => _type = value;
    }

    public bool IsActive
    {
        get => _isActive;
        set => _isActive = value;
    }

    [DisplayName("Start")]
    [DataType(DataType.Date)]
    public DateTime StartDate
    {
        get => _startDate;
        set => _startDate = value;
    }

    [DisplayName("End")]
    [DataType(DataType.Date)]
    public DateTime EndDate
    {
        get => _endDate;
        set => _endDate = value;
    }

    public string? Notes
    {
        get => _notes;
        set => _notes = value;
    }

    public IList<ApplicantViewModel> AvailableApplicants
    {
        get => _availableApplicants;
        set => _availableApplicants = value;
    }

    private bool _isValid;
    private string? _chosenApplicant;
    private string? _chosenJob;
    /// <summary>
    /// Starts empty so the Any() calls in ApplicantId and EmployeeNumber work on a new instance.
    /// </summary>
    private IList<SpecialAgreementJobViewModel> _availableJobs = new List<SpecialAgreementJobViewModel>();
    private string? _jobNumber;
    private bool _hasHomeLocalForBenefit;
    private string? _homeLocalNumberForBenefit;
    private bool _hasPayRateLocal;
    private string? _payRateLocalNumber;
    private bool _perDiem;
    private bool _hotelPaid;
    private bool _mileagePaid;
    private decimal _perDiemAmount;
    private SpecialAgreementTypes _type;
    private bool _isActive;
    /// <summary>
    /// Both defaults come from the local clock at construction, with the time removed. AddMonths
    /// clamps to the last day of the month, so a row built on the 31st before a 30-day month ends
    /// on the 30th.
    /// </summary>
    private DateTime _startDate = DateTime.Now.Date;
    private DateTime _endDate = DateTime.Now.Date.AddMonths(1);
    private string? _notes;
    private IList<ApplicantViewModel> _availableApplicants = new List<ApplicantViewModel>();
}
