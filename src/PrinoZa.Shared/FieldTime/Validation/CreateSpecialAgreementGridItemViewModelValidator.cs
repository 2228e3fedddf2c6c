/*
 * Validates a special agreement entry with FluentValidation. Every rule sits in the "Errors" rule
 * set, so the rules run only when a caller asks for that set. The pay rate local number and the
 * per diem amount are checked only when their flags are on.
 */
using FluentValidation;
using PrinoZa.Shared.Models.SpecialAgreements;

namespace PrinoZa.Shared.Models.FieldTime.Validation;

public class CreateSpecialAgreementGridItemViewModelValidator : AbstractValidator<CreateSpecialAgreementGridItemViewModel>
{
    public CreateSpecialAgreementGridItemViewModelValidator()
    {
        RuleSet("Errors",
            () =>
            {
                RuleFor(x => x.ApplicantId).GreaterThan(0).WithMessage("Applicant is required.");
                RuleFor(x => x.JobNumber).NotEmpty().WithMessage("Job is required.");
                RuleFor(x => x.Type).NotEmpty().WithMessage("Type is required.");
                // The two-year cutoff is computed once, when the validator is built. A default
                // DateTime fails it, which is how an unset start or end date reports as required.
                RuleFor(x => x.StartDate).GreaterThan(DateTime.Now.AddYears(-2)).WithMessage("Start date is required.");
                RuleFor(x => x.EndDate).GreaterThan(DateTime.Now.AddYears(-2)).WithMessage("End date is required.");

                RuleFor(x => x.Notes).NotEmpty().WithMessage("Notes are required");
                
                When(x => x.HasPayRateLocal, () =>
                {
                    RuleFor(x => x.PayRateLocalNumber).NotEmpty().WithMessage("Pay rate local # is required.");
                });

                When(x => x.PerDiem, () =>
                {
                    RuleFor(x => x.PerDiemAmount).GreaterThan(0m).WithMessage("Per Diem Amount is required.");
                });
            });
    }
}
