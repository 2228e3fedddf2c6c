/*
 * Generic holder of a validation state, a message, the checked value of type T and an acknowledged
 * flag.
 */
namespace PrinoZa.Shared.Models.Validation
{
    public class ValidationResult<T>
    {
        public ValidationStates State;
        public string Message;
        public T Field;
        public bool Acknowledged;
    }
}
