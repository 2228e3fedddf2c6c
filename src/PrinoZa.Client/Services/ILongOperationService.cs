/*
 * Contract for signalling the start of long operations, with an optional message, and their end,
 * through events.
 */
namespace PrinoZa.Client.Services
{
    public interface ILongOperationService
    {
        event Action<string> StartLongOperation;
        event Action StopLongOperation;
        void Start(string message = null);
        void Stop();
    }


}
