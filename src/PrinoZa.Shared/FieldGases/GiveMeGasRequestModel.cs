namespace PrinoZa.Shared.Models.FieldGases
{
    public class GiveMeGasRequestModel
    {
        /// <summary>
        /// RequestType chooses which request list the caller wants.
        /// </summary>
        public enum RequestTypes
        {
            Requests,
            Orders,
            Fulfilled,
            GetAllForJob,
            ALL
        }

        public int JobNumber { get; set; }
        public RequestTypes RequestType { get; set; }
    }
}
