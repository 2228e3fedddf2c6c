/*
 * Publishes start and stop signals for a long-running operation to any subscribers, passing an
 * optional message when it starts.
 */
using System;

namespace PrinoZa.Client.Services
{
    public class LongOperationService : ILongOperationService
    {
        public event Action<string> StartLongOperation;
        public event Action StopLongOperation;

        public void Start(string message = null)
        {
            StartLongOperation?.Invoke(message);
        }

        public void Stop()
        {
            StopLongOperation?.Invoke();
        }
    }
}
