/*
 * Relays toast notifications and confirmation dialogs from callers to a subscribed UI component
 * through events. The four severity methods differ only in the theme color and icon they put in
 * the model. ShowConfirmation raises the show event, then awaits a TaskCompletionSource. That task
 * stays pending until SetConfirmDecision completes it with the user's choice and raises the close
 * event, so the two calls must come in that order for each dialog.
 */
using System;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Services
{
    public class NotificationService : INotificationService
    {
        public event Action<NotificationModel> OnShowNotification;
        public event Action<string, string[], bool, bool> OnShowConfirmation;
        public event Action OnCloseConfirmation;

        /// <summary>
        /// Holds the outcome of the pending dialog; each ShowConfirmation call replaces it with a
        /// fresh source.
        /// </summary>
        private TaskCompletionSource<bool> _tcs { get; set; }
        private string _confirmTitle { get; set; } = string.Empty;

        /// <summary>
        /// closeAfter goes straight into the model's CloseAfter, defaulting to 5000.
        /// </summary>
        public void Info(string msg, int closeAfter = 5000)
        {
            OnShowNotification?.Invoke(new NotificationModel
            {
                Text = msg,
                ThemeColor = "info",
                Icon = "info-circle",
                CloseAfter = closeAfter
            });
        }

        public void Success(string msg, int closeAfter = 5000)
        {
            OnShowNotification?.Invoke(new NotificationModel
            {
                Text = msg,
                ThemeColor = "success",
                Icon = "check-outline",
                CloseAfter = closeAfter
            });
        }

        public void Warning(string msg, int closeAfter = 5000)
        {
            OnShowNotification?.Invoke(new NotificationModel
            {
                Text = msg,
                ThemeColor = "warning",
                Icon = "exclamation-circle",
                CloseAfter = closeAfter
            });
        }

        public void Error(string msg, int closeAfter = 5000)
        {
            OnShowNotification?.Invoke(new NotificationModel
            {
                Text = msg,
                ThemeColor = "error",
                Icon = "x-outline",
                CloseAfter = closeAfter
            });
        }

        public async Task<bool> ShowConfirmation(string title, string[] messages, bool isError = false, bool isConfirm = true)
        {
            _confirmTitle = title;
            OnShowConfirmation.Invoke(title, messages, isError, isConfirm);

            _tcs = new TaskCompletionSource<bool>();
            return await _tcs.Task;
        }

        public void SetConfirmDecision(bool decision)
        {
            // Completing the source resumes the caller awaiting ShowConfirmation and hands it this
            // decision.
            _tcs.SetResult(decision);
            OnCloseConfirmation.Invoke();
        }
    }
}
