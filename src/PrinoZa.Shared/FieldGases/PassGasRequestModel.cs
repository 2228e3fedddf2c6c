/*
 * Pairs a job number with the requesting employee's email for a gas request.
 */
namespace PrinoZa.Shared.Models.FieldGases
{
    public class PassGasRequestModel
    {
        public int JobNumber { get; set; }

        public string RequestingEmployeeEmail { get; set; }
    }
}
