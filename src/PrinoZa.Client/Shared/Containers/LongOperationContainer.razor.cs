/*
 * Shows or hides a loader overlay when the long-operation service raises its start and stop
 * events. Each handler runs its field updates on the component's renderer through InvokeAsync and
 * blocks until they finish. A re-render is then requested so the overlay and its message match the
 * new state.
 */
using PrinoZa.Client.Services;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Shared.Containers
{
    partial class LongOperationContainer : ComponentBase
    {
        [Inject]
        public ILongOperationService LongOperationService { get; set; }

        private TelerikLoaderContainer _longOperationContainer { get; set; }
        /// <summary>
        /// True from a start signal until the next stop signal.
        /// </summary>
        private bool _isLongOperationRunning;
        private string _message = string.Empty;

        protected override void OnInitialized()
        {
            LongOperationService.StartLongOperation += message =>
            {
                InvokeAsync(() =>
                {
                    _message = message;
                    _isLongOperationRunning = true;
                }).GetAwaiter().GetResult();
                StateHasChanged();
            };

            LongOperationService.StopLongOperation += () =>
            {
                InvokeAsync(() =>
                {
                    _message = string.Empty;
                    _isLongOperationRunning = false;
                    StateHasChanged();
                }).GetAwaiter().GetResult();
            };

            base.OnInitialized();
        }
    }
}
