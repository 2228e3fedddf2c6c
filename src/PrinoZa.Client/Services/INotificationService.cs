/*
 * Contract for user feedback: notifications by severity, each with a closeAfter value that
 * defaults to 5000, and a confirmation prompt that returns Task<bool>. Subscribers are told about
 * notifications, confirmations and closing through the events.
 */
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Services
{
    public interface INotificationService
    {
        public event Action<NotificationModel> OnShowNotification;
        public event Action<string, string[], bool, bool> OnShowConfirmation;
        public event Action OnCloseConfirmation;

        /// <summary>
        /// isError defaults to false and isConfirm to true, and SetConfirmDecision takes a bool
        /// decision.
        /// </summary>
        public Task<bool> ShowConfirmation(string title, string[] messages, bool isError = false, bool isConfirm = true);
        public void SetConfirmDecision(bool decision);

        void Error(string msg, int closeAfter = 5000);
        void Info(string msg, int closeAfter = 5000);
        void Success(string msg, int closeAfter = 5000);
        void Warning(string msg, int closeAfter = 5000);
    }
}
