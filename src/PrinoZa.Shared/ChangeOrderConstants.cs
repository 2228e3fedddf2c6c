/*
 * Holds a single change-order string constant so the literal lives in one place.
 */
namespace PrinoZa.Shared.Models
{
    public static class ChangeOrderConstants
    {
        public const string Base = "Base";
    }
}
