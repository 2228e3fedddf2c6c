/*
 * Unit tests for the FluentValidation validator of the add/edit time-grid row, run directly
 * against the model with no page or server. Messages runs a single named rule set and returns its
 * error messages sorted, so each expectation is a sorted list of texts. The tests cover the
 * "Errors" rule that blocks a new entry once the day's total hours exceed 16, and the "Warnings"
 * rules for the 8-hour and 16-hour limits, which Validated flags on the model silence.
 */
using FluentValidation;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Models.FieldTime.Validation;

namespace PrinoZa.Tests.Shared;

public class AddEditTimeGridViewModelValidatorTests
{
    const string Over16 = "Employee has already worked 16 hours today.";
    static readonly AddEditTimeGridViewModelValidator Validator = new();

    /// <summary>
    /// Only the named rule set runs, and the messages are sorted, so expectations do not depend on
    /// the order in which rules are declared.
    /// </summary>
    static string[] Messages(AddEditTimeGridViewModel m, string ruleSet) =>
        Validator.Validate(m, o => o.IncludeRuleSets(ruleSet)).Errors.Select(e => e.ErrorMessage).OrderBy(s => s).ToArray();

    // Hours on all jobs plus this row may reach 16 but not exceed it, and only new entries are blocked.
    [Theory]
    [InlineData(true, 10, 6, false)]
    [InlineData(true, 10, 6.5, true)]
    [InlineData(false, 10, 6.5, false)]
    public void Errors_BlocksNewEntryOnlyWhenDayExceeds16Hours(bool isNew, double otherJobs, double straight, bool blocked)
    {
        // 10 hours on other jobs plus 6 straight gives exactly 16, which passes; 6.5 gives 16.5,
        // which blocks a new entry; an existing entry is not blocked.
        var m = new AddEditTimeGridViewModel { IsNew = isNew, HoursWorkedAllJobs = otherJobs, STRAIGHTTIME = straight };
        Assert.Equal(blocked ? new[] { Over16 } : Array.Empty<string>(), Messages(m, "Errors"));
    }

    [Fact]
    public void RuleSets_ErrorsAndWarningsDoNotRunEachOthersRules()
    {
        // Over 16 in total with 9 straight: "Errors" gives only the 16-hour message and "Warnings"
        // gives only the 8-hour one, so neither set runs the other's rules.
        var m = new AddEditTimeGridViewModel { IsNew = true, HoursWorkedAllJobs = 10, STRAIGHTTIME = 9 };
        Assert.Equal(new[] { Over16 }, Messages(m, "Errors"));
        Assert.Equal(new[] { "Straight time exceeds 8 hours." }, Messages(m, "Warnings"));
    }

    // Each per-column warning is silenced by its Validated flag; the 16-hour total warning never is.
    [Theory]
    [InlineData(8, 0, 0, "", "")]
    [InlineData(8.5, 0, 0, "st", "Straight time exceeds 8 hours.")]
    [InlineData(8.5, 0, 0, "st+", "")]
    [InlineData(0, 16.5, 0, "ot", "Employee has already worked 16 hours today.|Overtime time exceeds 16 hours")]
    [InlineData(0, 16.5, 0, "ot+", "Employee has already worked 16 hours today.")]
    [InlineData(0, 0, 16.5, "dt", "Double time exceeds 16 hours|Employee has already worked 16 hours today.")]
    [InlineData(0, 0, 16.5, "dt+", "Employee has already worked 16 hours today.")]
    [InlineData(6, 6, 4, "", "")]
    [InlineData(6, 6, 4.5, "", "Employee has already worked 16 hours today.")]
    public void Warnings_8And16HourLimitsRespectAcknowledgement(double st, double ot, double dt, string validated, string expected)
    {
        // The validated column maps to a flag: "st+", "ot+" and "dt+" each set one Validated flag,
        // and any other value leaves all three flags false.
        var m = new AddEditTimeGridViewModel
        {
            STRAIGHTTIME = st, OVERTIME = ot, DOUBLETIME = dt,
            StraightTimeValidated = validated == "st+", OvertimeValidated = validated == "ot+", DoubletimeValidated = validated == "dt+",
        };
        // The "|"-joined expectation is split with empty entries removed, so "" means no warnings.
        Assert.Equal(expected.Split('|', StringSplitOptions.RemoveEmptyEntries), Messages(m, "Warnings"));
    }
}
