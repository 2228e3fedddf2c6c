/*
 * Checks the special-agreement create validator's Errors rule set one rule at a time. A helper
 * builds a model that passes, and each theory row changes one field or flag. The test then expects
 * exactly the one matching message, or none. The Errors helper runs only that rule set and returns
 * the messages in the order the validator reports them.
 */
using FluentValidation;
using PrinoZa.Shared.Models.Applicants;
using PrinoZa.Shared.Models.FieldTime.Validation;
using PrinoZa.Shared.Models.SpecialAgreements;

namespace PrinoZa.Tests.Shared;

public class CreateSpecialAgreementGridItemViewModelValidatorTests
{
    // Flags off with a blank local number and zero per diem: the conditional rules must not fire.
    static CreateSpecialAgreementGridItemViewModel Valid() => new()
    {
        AvailableApplicants = new List<ApplicantViewModel> { new() { Id = 5, FullName = "Ann Lee", EmployeeNumber = 1042 } },
        ChosenApplicant = "Ann Lee - 1042",
        JobNumber = "1234",
        Type = SpecialAgreementTypes.Traveler,
        Notes = "n",
        HasPayRateLocal = false, PayRateLocalNumber = null,
        PerDiem = false, PerDiemAmount = 0m,
    };

    /// <summary>
    /// IncludeRuleSets limits the run to rules in the Errors set, so rules outside that set cannot
    /// add messages to the compared array.
    /// </summary>
    static string[] Errors(CreateSpecialAgreementGridItemViewModel m) =>
        new CreateSpecialAgreementGridItemViewModelValidator()
            .Validate(m, o => o.IncludeRuleSets("Errors")).Errors.Select(e => e.ErrorMessage).ToArray();

    [Theory]
    [InlineData("", "")]
    [InlineData("applicant", "Applicant is required.")]
    [InlineData("job", "Job is required.")]
    [InlineData("type", "Type is required.")]
    [InlineData("start", "Start date is required.")]
    [InlineData("end", "End date is required.")]
    [InlineData("notes", "Notes are required")]
    [InlineData("localOn", "Pay rate local # is required.")]
    [InlineData("localOnFilled", "")]
    [InlineData("perDiemOn", "Per Diem Amount is required.")]
    [InlineData("perDiemOnFilled", "")]
    public void Errors_EachRequiredFieldAndConditionalRuleFailsAlone(string change, string expected)
    {
        var m = Valid();
        // The two-year floor is read from the clock when the validator is built.
        var floor = DateTime.Now.AddYears(-2);
        switch (change)
        {
            // The chosen text no longer matches the one available applicant's name-and-number
            // text, and the test expects this to report as a missing applicant.
            case "applicant": m.ChosenApplicant = "Bob Roe - New"; break;
            case "job": m.JobNumber = ""; break;
            case "type": m.Type = SpecialAgreementTypes.None; break;
            // One day before the two-year floor; the test expects this out-of-range start to give
            // the required message.
            case "start": m.StartDate = floor.AddDays(-1); break;
            case "end": m.EndDate = default; break;
            // Whitespace-only notes count as missing.
            case "notes": m.Notes = " "; break;
            case "localOn": m.HasPayRateLocal = true; break;
            // A flag turned on with its value filled must leave no errors, so each conditional
            // rule is checked both ways.
            case "localOnFilled": m.HasPayRateLocal = true; m.PayRateLocalNumber = "46"; break;
            case "perDiemOn": m.PerDiem = true; break;
            // 0.01 is enough to satisfy the per-diem rule once the flag is on.
            case "perDiemOnFilled": m.PerDiem = true; m.PerDiemAmount = 0.01m; break;
        }
        Assert.Equal(expected == "" ? Array.Empty<string>() : new[] { expected }, Errors(m));
    }
}
