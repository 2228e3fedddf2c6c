/*
 * Validates a time-grid record under two named rule sets, which FluentValidation runs only when
 * the caller asks for them by name. "Errors" rejects a new record when IsHoursMaxedOut is true.
 * "Warnings" checks each hour category against its limit unless that category's validated flag is
 * set, and always checks Total against 16.
 */
using FluentValidation;

namespace PrinoZa.Shared.Models.FieldTime.Validation;

public class AddEditTimeGridViewModelValidator : AbstractValidator<AddEditTimeGridViewModel>
{
	public AddEditTimeGridViewModelValidator()
	{
		RuleSet("Errors", delegate
		{
			When((AddEditTimeGridViewModel x) => !x.Adjustment, delegate
			{
			});
			When((AddEditTimeGridViewModel x) => x.IsNew, delegate
			{
				base.RuleFor((AddEditTimeGridViewModel x) => x.IsHoursMaxedOut).Must((bool x) => !x).WithMessage("Employee has already worked 16 hours today.");
			});
		});
		RuleSet("Warnings", delegate
		{
			When((AddEditTimeGridViewModel x) => !x.StraightTimeValidated, delegate
			{
				// With StraightTimeValidated false, a STRAIGHTTIME of 9 raises this warning; once
				// the flag is true, the check is skipped.
				base.RuleFor((AddEditTimeGridViewModel x) => x.STRAIGHTTIME).LessThanOrEqualTo(8.0).WithMessage("Straight time exceeds 8 hours.");
			});
			When((AddEditTimeGridViewModel x) => !x.DoubletimeValidated, delegate
			{
				base.RuleFor((AddEditTimeGridViewModel x) => x.DOUBLETIME).LessThanOrEqualTo(16.0).WithMessage("Double time exceeds 16 hours");
			});
			When((AddEditTimeGridViewModel x) => !x.OvertimeValidated, delegate
			{
				base.RuleFor((AddEditTimeGridViewModel x) => x.OVERTIME).LessThanOrEqualTo(16.0).WithMessage("Overtime time exceeds 16 hours");
			});
			base.RuleFor((AddEditTimeGridViewModel x) => x.Total).LessThanOrEqualTo(16.0).WithMessage("Employee has already worked 16 hours today.");
		});
	}
}
