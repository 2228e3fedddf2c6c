/*
 * Registers with dependency injection every FluentValidation validator found in the assembly that
 * defines AddEditTimeGridViewModel, and returns the same collection so registration calls can
 * chain.
 */
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Shared.Models.FieldTime;

namespace PrinoZa.Shared.DependencyInjection
{
    public static class ValidationServiceCollectionExtensions
    {
        public static IServiceCollection AddValidation(this IServiceCollection services)
        {
            services.AddValidatorsFromAssemblyContaining<AddEditTimeGridViewModel>();

            return services;
        }
    }
}
