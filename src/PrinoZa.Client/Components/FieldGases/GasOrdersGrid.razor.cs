/*
 * Shows a job's gas requests in a sortable Telerik grid and lets the user confirm that gas was
 * received or is being returned, through a modal window. The render tree is built by hand:
 * BuildRenderTree draws the grid, then adds a confirm window only while mode is ConfirmReceipt or
 * ConfirmReturn. A row's action icon stores that row in selectedItem, presets receivedQuantity and
 * switches mode. The submit handlers post to the FieldGases API, show a notification, raise GotGas
 * on success and then reset the shared state. LoadData fetches every request for a job number and
 * replaces the grid's list.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldGases;
using PrinoZa.Shared.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Components.FieldGases
{
    /// <summary>
    /// Renders entirely from code: every element and Telerik component below is added through
    /// RenderTreeBuilder calls.
    /// </summary>
    public class GasOrdersGrid : ComponentBase
    {

        [Inject]        public HttpSafe httpClient { get; set; }
        [Inject] private INotificationService notificationService { get; set; }
        [Inject] private ILongOperationService longOperationService { get; set; }

        public Job_Model selectedJob { get; set; } = new Job_Model();
        /// <summary>
        /// Read in OnInitializedAsync to make the first load; a value of zero leaves the grid
        /// empty.
        /// </summary>
        [Parameter] public int SelectedJobNumber { get; set; }
        /// <summary>
        /// Copy of the parameter, taken at initialization.
        /// </summary>
        public int selectedJobNumber { get; set; }

        /// <summary>
        /// Set by AddComponentReferenceCapture in BuildRenderTree, so it exists only after the grid
        /// has rendered; LoadData calls Rebind on it.
        /// </summary>
        private TelerikGrid<GasRequestGridItemViewModel> gridRef { get; set; }

        /// <summary>
        /// Supplies EmpNickName, which is sent as RequestedBy in both the receipt request and the
        /// return request.
        /// </summary>
        [Parameter] public Employee ThisGuyRightHere { get; set; }


        /// <summary>
        /// Grid data source. LoadData swaps in a new list from the API, and a job number of zero
        /// empties the list in place.
        /// </summary>
        private IList<GasRequestGridItemViewModel> data { get; set; } = new List<GasRequestGridItemViewModel>();
        /// <summary>
        /// Row whose action icon was clicked. The confirm content and the submit handlers read it,
        /// and it becomes null again after submit or cancel.
        /// </summary>
        private GasRequestGridItemViewModel selectedItem { get; set; }
        /// <summary>
        /// Quantity shown and edited in the receipt window. It is preset to the row's
        /// RemainingQuantity when a dialog opens and reset to 0 afterwards.
        /// </summary>
        private int receivedQuantity { get; set; }
        /// <summary>
        /// Chooses which confirm window, if any, BuildRenderTree adds; the default, Grid, adds
        /// none.
        /// </summary>
        private Mode mode { get; set; }

        /// <summary>
        /// Raised only after the server reports success for a receipt or a return, never on
        /// failure.
        /// </summary>
        [Parameter] public EventCallback GotGas { get; set; }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<GasRequestGridItemViewModel>>(0);
            builder.AddAttribute(1, "Data", data);
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Groupable", false);
            builder.AddAttribute(4, "Class", "no-group-header");
            builder.AddAttribute(5, "Sortable", true);
            builder.AddAttribute(6, "EditMode", GridEditMode.None);
            builder.AddAttribute(7, "Height", "auto");
            builder.AddAttribute(8, "RowHeight", 3m);
            builder.AddAttribute(9, "Resizable", true);
            // Supplies the initial sort state when the grid initializes.
            builder.AddAttribute(10, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<GasRequestGridItemViewModel>>(this, OnStateInitHandler));
            builder.AddAttribute(11, "GridColumns", (RenderFragment)BuildGridColumns);
            // Keeps the live grid instance so that LoadData can call Rebind after it replaces
            // data.
            builder.AddComponentReferenceCapture(12, component => gridRef = component as TelerikGrid<GasRequestGridItemViewModel>);
            builder.CloseComponent();

            // The modal is rendered as a sibling after the grid. Grid mode matches no case, so
            // nothing is added.
            switch (mode)
            {
                case Mode.ConfirmReceipt:
                    BuildConfirmWindow(builder, "Received Gas", BuildReceiptContent, ReceivedGas);
                    break;
                case Mode.ConfirmReturn:
                    BuildConfirmWindow(builder, "Returning Gas", BuildReturnContent, ReturnedGas);
                    break;
            }
        }

        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "GRDescription");
            builder.AddAttribute(2, "Title", "Gas");
            builder.AddAttribute(3, "ShowColumnMenu", false);
            builder.AddAttribute(4, "Width", "auto");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(5);
            builder.AddAttribute(6, "Field", "GRDeliveryAddress");
            builder.AddAttribute(7, "Title", "Address");
            builder.AddAttribute(8, "Width", "auto");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(9);
            builder.AddAttribute(10, "Field", "Status");
            builder.AddAttribute(11, "ShowColumnMenu", false);
            builder.AddAttribute(12, "Width", "200px");
            // Shows the status enum as the text from EnumExtensions.GetDescription rather than as
            // its raw name.
            builder.AddAttribute(13, "Template", (RenderFragment<object>)(context => statusBuilder =>
            {
                var item = context as GasRequestGridItemViewModel;
                statusBuilder.OpenElement(0, "span");
                statusBuilder.AddContent(1, EnumExtensions.GetDescription(item.Status));
                statusBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(14);
            builder.AddAttribute(15, "Field", "GRQuantity");
            builder.AddAttribute(16, "Title", "Qty");
            builder.AddAttribute(17, "ShowColumnMenu", false);
            builder.AddAttribute(18, "Width", "4em");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(19);
            builder.AddAttribute(20, "Field", "GRDate");
            builder.AddAttribute(21, "Title", "Date");
            builder.AddAttribute(22, "ShowColumnMenu", false);
            builder.AddAttribute(23, "Width", "7em");
            builder.AddAttribute(24, "Template", (RenderFragment<object>)(context => dateBuilder =>
            {
                var item = context as GasRequestGridItemViewModel;
                dateBuilder.OpenElement(0, "div");
                dateBuilder.AddAttribute(1, "style", "text-align:center; word-wrap:normal");
                // ToShortDateString follows the current culture's short date format.
                dateBuilder.AddContent(2, item.GRDate.ToShortDateString());
                dateBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(25);
            builder.AddAttribute(26, "Width", "7em");
            builder.AddAttribute(27, "ShowColumnMenu", false);
            builder.AddAttribute(28, "Template", (RenderFragment<object>)(context => actionBuilder =>
            {
                var item = context as GasRequestGridItemViewModel;
                // Rows that are Ordered or PartiallyReceived get the receipt icon, Received rows
                // get the return icon, and any other status leaves the cell empty.
                if (item.Status == GasRequestStatuses.PartiallyReceived || item.Status == GasRequestStatuses.Ordered)
                {
                    actionBuilder.OpenElement(0, "div");
                    actionBuilder.AddAttribute(1, "style", "float:right; cursor:pointer;color: green;  padding-right: 8px");
                    actionBuilder.AddAttribute(2, "title", "Received Gas");
                    // The callback targets this component, so the component re-renders after the
                    // click handler runs and the confirm window for the new mode appears.
                    actionBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnReceivedGasClicked(item)));
                    actionBuilder.AddMarkupContent(4, "<ic class=\"fa-sharp fa-solid fa-receipt fa-2x\"></ic>");
                    actionBuilder.CloseElement();
                }
                if (item.Status == GasRequestStatuses.Received)
                {
                    actionBuilder.OpenElement(5, "div");
                    actionBuilder.AddAttribute(6, "style", "float:right; cursor:pointer;color: green;  padding-right: 8px");
                    actionBuilder.AddAttribute(7, "title", "Returning Gas");
                    actionBuilder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnReturnGasClicked(item)));
                    actionBuilder.AddMarkupContent(9, "<ic class=\"fa-sharp fa-solid fa-undo fa-2x\"></ic>");
                    actionBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The window is always marked Visible. It closes because BuildRenderTree stops calling
        /// this method once mode is back to Grid.
        /// </summary>
        private void BuildConfirmWindow(RenderTreeBuilder builder, string title, RenderFragment content, Func<Task> onSubmit)
        {
            builder.OpenComponent<TelerikWindow>(0);
            builder.AddAttribute(1, "Visible", true);
            builder.AddAttribute(2, "Centered", true);
            builder.AddAttribute(3, "Draggable", false);
            builder.AddAttribute(4, "Modal", true);
            builder.AddAttribute(5, "WindowTitle", (RenderFragment)(titleBuilder => titleBuilder.AddContent(0, title)));
            builder.AddAttribute(6, "WindowContent", (RenderFragment)(contentBuilder =>
            {
                // The caller's fragment, either the quantity input or the return question, goes
                // above the submit and cancel buttons.
                contentBuilder.AddContent(0, content);

                contentBuilder.OpenElement(1, "div");
                contentBuilder.AddAttribute(2, "class", "row");
                contentBuilder.OpenElement(3, "div");
                contentBuilder.AddAttribute(4, "class", "col");

                contentBuilder.OpenComponent<TelerikButton>(5);
                contentBuilder.AddAttribute(6, "Class", "tbSubmit");
                // Submit runs the caller's async handler, which is ReceivedGas or ReturnedGas.
                contentBuilder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onSubmit));
                contentBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, "SUBMIT")));
                contentBuilder.CloseComponent();

                contentBuilder.OpenComponent<TelerikButton>(9);
                contentBuilder.AddAttribute(10, "Class", "tbCancel");
                contentBuilder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelConfirm));
                contentBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, "CANCEL")));
                contentBuilder.CloseComponent();

                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void BuildReceiptContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-row mb-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col");
            builder.AddMarkupContent(4, "<label for=\"expenseQuantityInput\" class=\"label form-label\">How many were received?</label>");
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "id", "expenseQuantityInput");
            builder.AddAttribute(7, "class", "form-control");
            builder.AddAttribute(8, "type", "number");
            // Formatting and parsing use the invariant culture, so the number input gets a plain
            // integer whatever the user's locale.
            builder.AddAttribute(9, "value", BindConverter.FormatValue(receivedQuantity, CultureInfo.InvariantCulture));
            // Hand-written two-way binding: the change event parses the text into
            // receivedQuantity. For example, a row with RemainingQuantity 3 opens showing 3, and
            // typing 2 makes the receipt request send Quantity 2.
            builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => receivedQuantity = value, receivedQuantity, CultureInfo.InvariantCulture));
            // Tells the renderer that the onchange handler updates the value attribute, as a
            // compiled @bind does.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildReturnContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-row mb-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col");
            builder.OpenElement(4, "span");
            builder.AddContent(5, "Are you sure ");
            // Depends on selectedItem, which OnReturnGasClicked sets before it switches into
            // ConfirmReturn mode.
            builder.AddContent(6, selectedItem.GRQuantity.ToString());
            builder.AddContent(7, " - ");
            builder.AddContent(8, selectedItem.GRDescription);
            builder.AddContent(9, " is being returned?");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }


        protected override async Task OnInitializedAsync()
        {
            selectedJobNumber = SelectedJobNumber;
            // Initial load for the job number the parent passed in.
            await LoadData(SelectedJobNumber);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Public, so a caller holding a reference can load another job. The parameter shadows the
        /// property of the same name, so only the argument is used here.
        /// </summary>
        public async Task LoadData(int selectedJobNumber)
        {
            // Zero means no job: the list is emptied in place and no request is made.
            if (selectedJobNumber == 0)
            {
                data.Clear();
            }
            else
            {
                longOperationService.Start();

                var uri = "/api/FieldGases/GiveMeGas";
                var model = new GiveMeGasRequestModel()
                {
                    JobNumber = selectedJobNumber,
                    RequestType = GiveMeGasRequestModel.RequestTypes.ALL,
                };
                // Posts the job number with RequestType ALL; the returned list replaces data as a
                // whole instead of being merged into it.
                this.data = await httpClient.PostJsonAsync<IList<GasRequestGridItemViewModel>, GiveMeGasRequestModel>(uri, model);

                // Rebind makes the grid read its Data again now that the list reference has
                // changed.
                gridRef.Rebind();

                // InvokeAsync runs the re-render on the renderer's synchronization context.
                await InvokeAsync(() => { StateHasChanged(); });
                longOperationService.Stop();
            }

        }
        /// <summary>
        /// The default sort is GRDate descending, so the newest requests come first; the grid is
        /// Sortable, so users can still sort another way.
        /// </summary>
        private void OnStateInitHandler(GridStateEventArgs<GasRequestGridItemViewModel> args)
        {
            var state = new GridState<GasRequestGridItemViewModel>
            {
                SortDescriptors = new List<Telerik.DataSource.SortDescriptor>
                {
                    new Telerik.DataSource.SortDescriptor {Member = "GRDate", SortDirection = Telerik.DataSource.ListSortDirection.Descending}
                },
            };
            args.GridState = state;
        }


        private void OnReceivedGasClicked(GasRequestGridItemViewModel newSelectedItem)
        {
            this.selectedItem = newSelectedItem;
            // Prefills the input with the quantity still outstanding.
            this.receivedQuantity = newSelectedItem.RemainingQuantity;
            this.mode = Mode.ConfirmReceipt;
        }

        /// <summary>
        /// Bound to the CANCEL button. It restores the state of a fresh grid, and the window closes
        /// on the re-render that follows.
        /// </summary>
        private void CancelConfirm()
        {
            this.selectedItem = null;
            this.receivedQuantity = 0;
            this.mode = Mode.Grid;
        }


        private async Task ReceivedGas()
        {
            // Switching back to Grid before the await lets the window close on the render that
            // happens while the request is in flight.
            this.mode = Mode.Grid;

            longOperationService.Start($"Updating request with gas receipt");

            var uri = "/api/FieldGases/GotGas";
            // Quantity is whatever the user left in the input, which may differ from
            // RemainingQuantity.
            var model = new GotGasRequestModel()
            {
                RequestId = this.selectedItem.Id,
                RequestedBy = ThisGuyRightHere.EmpNickName,
                Quantity = this.receivedQuantity,
            };

            var result = await httpClient.PostJsonAsync<int, GotGasRequestModel>(uri, model);
            longOperationService.Stop();

            // A positive integer from the server counts as success; zero or a negative value shows
            // the error notification.
            if (result > 0)
            {
                notificationService.Success($"Marked gas request as received for " + this.selectedItem.GRDescription, 5000);
                // The parent is told only on success, and this method does not refetch the grid's
                // data.
                await GotGas.InvokeAsync();
            }
            else
            {
                notificationService.Error($"Error when setting gas request as received for " + this.selectedItem.GRDescription, 5000);
            }

            // Cleared last, because the notification messages above still read
            // selectedItem.GRDescription.
            this.selectedItem = null;
            this.receivedQuantity = 0;
        }


        private void OnReturnGasClicked(GasRequestGridItemViewModel newSelectedItem)
        {
            this.selectedItem = newSelectedItem;
            this.receivedQuantity = newSelectedItem.RemainingQuantity;
            this.mode = Mode.ConfirmReturn;
        }

        private async Task ReturnedGas()
        {
            // Closes the window before the request is sent, as ReceivedGas does.
            this.mode = Mode.Grid;

            longOperationService.Start("");

            var uri = "/api/FieldGases/ReturnedGas";
            // The return request carries only the request id and the requester's nickname, with no
            // quantity.
            var model = new ReturnedGasRequestModel()
            {
                RequestId = this.selectedItem.Id,
                RequestedBy = ThisGuyRightHere.EmpNickName,
            };

            var result = await httpClient.PostJsonAsync<int, ReturnedGasRequestModel>(uri, model);
            longOperationService.Stop();

            // Uses the same success rule as the receipt: a positive result.
            if (result > 0)
            {
                notificationService.Success($"Marked gas request as returned", 5000);
                await GotGas.InvokeAsync();
            }
            else
            {
                notificationService.Error($"Error when setting gas request as returned", 5000);
            }

            this.selectedItem = null;
            this.receivedQuantity = 0;
        }


        /// <summary>
        /// Grid shows only the grid, while each of the other two values adds its own confirm
        /// window.
        /// </summary>
        protected enum Mode
        {
            Grid,
            ConfirmReceipt,
            ConfirmReturn
        }
    }
}
