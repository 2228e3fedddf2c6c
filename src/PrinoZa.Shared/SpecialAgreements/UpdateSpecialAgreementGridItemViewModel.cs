/*
 * Carries the editable fields of one special agreement grid row; the DisplayName attributes supply
 * readable labels that UI code can show in place of the property names.
 */
using System.ComponentModel;

namespace PrinoZa.Shared.Models.SpecialAgreements;

public record UpdateSpecialAgreementGridItemViewModel
{
    public int Id { get; set; }

    [DisplayName("Is Per Diem")]
    public bool PerDiem { get; set; }

    [DisplayName("Is Hotel Paid")]
    public bool HotelPaid { get; set; }

    [DisplayName("Is Mileage Paid")]
    public bool MileagePaid { get; set; }

    [DisplayName("Per Diem Amount")]
    public decimal PerDiemAmount { get; set; }

    [DisplayName("Benefit Local")]
    public string BenefitLocal { get; set; } = null!;

    [DisplayName("Union Local")]
    public string UnionLocal { get; set; } = null!;

    [DisplayName("Start")]
    public DateTime StartDate { get; set; }

    [DisplayName("End")]
    public DateTime EndDate { get; set; }

    public string Notes { get; set; } = null!;

    public SpecialAgreementTypes Type { get; set; }
}
