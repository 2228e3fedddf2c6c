/*
 * Holds a job's number, title and state for display.
 */
namespace PrinoZa.Shared.Models.SpecialAgreements;

public record SpecialAgreementJobViewModel
{
    public int JobNumber { get; set; }

    public string JobTitle { get; set; } = null!;

    /// <summary>
    /// Recomputed on each read: JobNumber 42 and JobTitle "Roof" give "42 - Roof".
    /// </summary>
    public string JobTitleAndNumber
    {
        get
        {
            return $"{JobNumber} - {JobTitle}";
        }
    }

    public string JobState { get; set; } = null!;
}
