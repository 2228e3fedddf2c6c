/*
 * Renders the toasts and the confirmation window driven by the notification service's events,
 * subscribing once when the component initializes. Toast requests are forwarded to the
 * notification component. A confirmation request stores its title, messages and error and confirm
 * flags in fields and shows the window. The close event hides the window again. Each state change
 * runs inside InvokeAsync, since the events may be raised outside the render context, and is
 * followed by StateHasChanged to redraw.
 */
using PrinoZa.Client.Services;
using Microsoft.AspNetCore.Components;
using System;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Shared.Containers
{
    partial class NotificationContainer : ComponentBase
    {
        private const string errorClass = "k-validation-summary k-messagebox k-messagebox-error rounded-3";

        [Inject]
        private INotificationService notificationService { get; set; }

        private TelerikNotification notification { get; set; }
        private bool windowVisible { get; set; }

        private string confirmationTitle = string.Empty;
        private string[] confirmMessages = Array.Empty<string>();
        private bool isErrorWindow = false;
        private bool isConfirmWindow = false;

        protected override void OnInitialized()
        {
            notificationService.OnShowNotification += notificationModel =>
            {
                InvokeAsync(()=>
                {
                    // Show receives the model built by the service, which carries the text, theme
                    // color, icon and close delay.
                    notification.Show(notificationModel);
                });
            };

            notificationService.OnShowConfirmation += async (title, messages, isError, isConfirm) =>
            {
                await InvokeAsync(() =>
                    {
                        windowVisible = true;
                        confirmationTitle = title;
                        confirmMessages = messages;
                        isErrorWindow = isError;
                        isConfirmWindow = isConfirm;
                        StateHasChanged();
                    });
            };

            notificationService.OnCloseConfirmation += async () =>
            {
                await InvokeAsync(() =>
                {
                    windowVisible = false;
                    StateHasChanged();
                });
            };

            base.OnInitialized();
        }
    }
}
