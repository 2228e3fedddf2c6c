/*
 * Runs the Blazored FluentValidation component's Validate call with options that choose which
 * rules run: every rule set, only named properties, or only named rule sets. Each method returns
 * the validator's result, except the generic overload, which writes it to the model's IsValid
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using Blazored.FluentValidation;
using PrinoZa.Shared.Models.Abstractions;

namespace PrinoZa.Client.Extensions
{
	/// <summary>
	/// Convenient validation methods.
	/// </summary>
	public static class ModelValidationExtensions
	{
		/// <summary>
		/// The model is not passed to the validator; only the result is stored on it, so the
		/// validator must already be bound to the same model.
		/// </summary>
		public static void ValidateModel<T>(this FluentValidationValidator fluentValidator, T model) where T : IHasValidation
		{
			model.IsValid = fluentValidator.Validate(options =>
			{
				options.IncludeAllRuleSets();
			});
		}

		public static bool ValidateModel(this FluentValidationValidator fluentValidator)
		{
			return fluentValidator.Validate(options =>
			{
				options.IncludeAllRuleSets();
			});
		}

		/// <summary>
		/// Only the listed property names are validated; the list is copied to an array inside the
		/// options delegate.
		/// </summary>
		public static bool ValidatePartial(this FluentValidationValidator fluentValidator, IList<string> fieldNames)
		{
			return fluentValidator.Validate(options =>
			{
				options.IncludeProperties(fieldNames.ToArray());
			});
		}

		public static bool ValidateRuleSets(this FluentValidationValidator fluentValidator, IList<string> ruleSets)
		{
			return fluentValidator.Validate(options =>
			{
				options.IncludeRuleSets(ruleSets.ToArray());
			});
		}
	}
}
