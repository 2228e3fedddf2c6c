/*
 * Names a gas request by id, together with the person who requested it.
 */
namespace PrinoZa.Shared.Models.FieldGases
{
    public class ReturnedGasRequestModel
    {
        public int RequestId { get; set; }

        public string RequestedBy { get; set; }
    }
}
