/*
 * Names a gas request by id, with who requested it and a quantity.
 */
namespace PrinoZa.Shared.Models.FieldGases
{
    public class GotGasRequestModel
    {
        public int RequestId { get; set; }

        public string RequestedBy { get; set; }
        public int Quantity { get; set; }
    }
}
