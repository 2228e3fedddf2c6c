/*
 * Holds one gas description string for display as a view model.
 */
namespace PrinoZa.Shared.Models.FieldGases
{
    public class AvailableGasesViewModel
    {
        public string GasDesc { get; set; }
    }
}
