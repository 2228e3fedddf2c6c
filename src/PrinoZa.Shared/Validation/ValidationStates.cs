/*
 * Ranks validation outcomes; Error is zero, so it is the default value.
 */
namespace PrinoZa.Shared.Models.Validation
{
    public enum ValidationStates
    {
        Error = 0,
        Warning = 1,
        Normal = 2
    }
}
