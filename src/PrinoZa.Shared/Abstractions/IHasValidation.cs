/*
 * Marks a type as carrying a validity flag callers can both read and set.
 */
namespace PrinoZa.Shared.Models.Abstractions
{
    public interface IHasValidation
    {
        bool IsValid { get; set; }
    }
}
