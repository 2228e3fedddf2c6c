/*
 * Names auto-email groups by fixed numeric identifiers; the values are not consecutive.
 */
namespace PrinoZa.Shared.Models
{
    public enum AutoEmailGroupClass
    {
        PayrollTradeChanged = 1,
        PayrollKeymanTraveler = 2,
        ToolCribManagers = 27
    }
}
