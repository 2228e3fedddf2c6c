/*
 * Shows a job's gas inventory in a Telerik grid and lets the user file an exchange or return
 * request for one row through a modal form. A parent passes in a job number, the current employee
 * and two callbacks, then calls LoadData to fetch rows from the FieldGases API. Each row has two
 * icons that copy the row and employee details into a request model and switch the private mode,
 * so the next render adds the matching window after the grid. Submit posts that model, shows a
 * success or error notification, goes back to grid mode, resets the model and fires the matching
 * callback; Cancel just goes back and resets both models.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldGases;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Components.FieldGases
{
    /// <summary>
    /// The grid is always rendered first, and at most one confirmation window follows it, chosen by
    /// the current mode.
    /// </summary>
    public class GasInventoryGrid : ComponentBase
    {
        [Inject]
        private INotificationService notificationService { get; set; }
        [Inject]
        private ILongOperationService longOperationService { get; set; }
        [Inject]
        private HttpSafe httpClient { get; set; }
        
        /// <summary>
        /// Only read once, when the component initializes; later job changes arrive through
        /// LoadData instead.
        /// </summary>
        [Parameter]
        public int SelectedJobNumber { get; set; }

        /// <summary>
        /// Its EmpNickName and EmpMobilePhone prefill the requester and contact fields, so it must
        /// be set before any row icon is clicked.
        /// </summary>
        [Parameter]
        public Employee ThisGuyRightHere { get; set; }

        /// <summary>
        /// Invoked after every exchange post, whether it succeeded or failed, so the parent can
        /// react once the request has been submitted.
        /// </summary>
        [Parameter]
        public EventCallback SwapGasRequested { get; set; }

        /// <summary>
        /// Invoked after every return post, whether it succeeded or failed, in the same way as
        /// SwapGasRequested.
        /// </summary>
        [Parameter]
        public EventCallback ReturnGasRequested { get; set; }

        /// <summary>
        /// Filled in by the reference capture during render, so it stays null until the grid has
        /// rendered once.
        /// </summary>
        private TelerikGrid<GasInventoryGridItemViewModel> gridRef { get; set; }

         /// <summary>
         /// Starts as an empty list, so the grid renders with no rows until LoadData swaps in the
         /// fetched list.
         /// </summary>
         private IList<GasInventoryGridItemViewModel> data { get; set; } = new List<GasInventoryGridItemViewModel>();


        /// <summary>
        /// A private copy of the job number: set from the parameter on init, then updated by
        /// LoadData.
        /// </summary>
        private int selectedJobNumber { get; set; }

        /// <summary>
        /// Sequence numbers mark fixed source positions for Blazor's render diff, so keep each one
        /// unique and unchanged when editing, and never compute them at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<GasInventoryGridItemViewModel>>(0);
            // The grid is given the current list reference; LoadData replaces that reference
            // rather than changing the list in place.
            builder.AddAttribute(1, "Data", data);
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Groupable", false);
            builder.AddAttribute(4, "Class", "no-group-header");
            builder.AddAttribute(5, "Reorderable", false);
            builder.AddAttribute(6, "EditMode", GridEditMode.Inline);
            builder.AddAttribute(7, "Height", "auto");
            builder.AddAttribute(8, "RowHeight", 3m);
            builder.AddAttribute(9, "Sortable", true);
            builder.AddAttribute(10, "FilterMode", GridFilterMode.FilterMenu);
            // Supplies the starting sort before the grid first shows its rows; see
            // OnStateInitHandler.
            builder.AddAttribute(11, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<GasInventoryGridItemViewModel>>(this, OnStateInitHandler));
            builder.AddAttribute(12, "GridColumns", (RenderFragment)(columns =>
            {
                // The nameof fields tie each column to a view-model property, so renaming a
                // property also updates the column binding.
                columns.OpenComponent<GridColumn>(13);
                columns.AddAttribute(14, "Field", nameof(GasInventoryGridItemViewModel.Gas));
                columns.CloseComponent();
                columns.AddMarkupContent(15, "\r\n        ");
                columns.OpenComponent<GridColumn>(16);
                columns.AddAttribute(17, "Field", nameof(GasInventoryGridItemViewModel.ItemAddress));
                columns.CloseComponent();
                columns.AddMarkupContent(18, "\r\n        ");
                columns.OpenComponent<GridColumn>(19);
                columns.AddAttribute(20, "Field", nameof(GasInventoryGridItemViewModel.Quantity));
                columns.CloseComponent();
                columns.AddMarkupContent(21, "\r\n        ");
                // An unbound action column with a fixed width, and no column menu because it has
                // nothing to sort or filter.
                columns.OpenComponent<GridColumn>(22);
                columns.AddAttribute(23, "Width", "7em");
                columns.AddAttribute(24, "ShowColumnMenu", false);
                columns.AddAttribute(25, "Template", (RenderFragment<object>)(context => cell =>
                {
                    // The grid hands the row over as object, so it is cast back to get the item
                    // that the click handlers below need.
                    var item = context as GasInventoryGridItemViewModel;

                    cell.OpenElement(26, "div");
                    cell.AddAttribute(27, "style", "float:right; cursor:pointer;color: green;  padding-right: 8px");
                    cell.AddAttribute(28, "title", "Exchange Gas");
                    // The lambda captures this row's item, so each icon opens the dialog for its
                    // own row; being created with this component as receiver, the click also
                    // re-renders this component, which is how the window appears.
                    cell.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenExchangeGasConfirm(item)));
                    cell.AddMarkupContent(30, "<ic class=\"fa-sharp fa-solid fa-exchange fa-2x\"></ic>");
                    cell.CloseElement();
                    cell.AddMarkupContent(31, "\r\n                    ");
                    cell.OpenElement(32, "div");
                    cell.AddAttribute(33, "style", "float:right; cursor:pointer;color: green;  padding-right: 8px");
                    cell.AddAttribute(34, "title", "Return Gas");
                    cell.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenReturnGasConfirm(item)));
                    cell.AddMarkupContent(36, "<ic class=\"fa-sharp fa-solid fa-undo fa-2x\"></ic>");
                    cell.CloseElement();
                }));
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(37, component => gridRef = (TelerikGrid<GasInventoryGridItemViewModel>)component);
            builder.CloseComponent();

            // Grid mode has no case here, so in that mode only the grid renders.
            switch (mode)
            {
                case Mode.ExchangeConfirmation:
                    // Always visible and modal while this mode is set; it goes away by changing
                    // mode, not by toggling Visible.
                    builder.OpenComponent<TelerikWindow>(38);
                    builder.AddAttribute(39, "Visible", true);
                    builder.AddAttribute(40, "Modal", true);
                    builder.AddAttribute(41, "Centered", true);
                    builder.AddAttribute(42, "Draggable", false);
                    builder.AddAttribute(43, "WindowTitle", (RenderFragment)(title => title.AddContent(44, "How much would you like to exchange?")));
                    builder.AddAttribute(45, "WindowContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(46, "div");
                        content.AddAttribute(47, "class", "form-row mb-1");
                        content.OpenElement(48, "div");
                        content.AddAttribute(49, "class", "col");
                        // These ids repeat those in the return window. This is allowed because the
                        // enclosing switch never renders both windows together.
                        content.AddMarkupContent(50, "<label for=\"quantityInput\" class=\"label form-label\">Quantity:</label>\r\n                        ");
                        content.OpenElement(51, "input");
                        content.AddAttribute(52, "id", "quantityInput");
                        content.AddAttribute(53, "class", "form-control");
                        content.AddAttribute(54, "type", "number");
                        // Together with the onchange binder and SetUpdatesAttributeName below,
                        // this is the usual two-way binding: render the model value, write it back
                        // on change, and let the renderer know the event updates value.
                        content.AddAttribute(55, "value", BindConverter.FormatValue(swapGasRequest.Quantity, CultureInfo.InvariantCulture));
                        content.AddAttribute(56, "onchange", EventCallback.Factory.CreateBinder(this, value => swapGasRequest.Quantity = value, swapGasRequest.Quantity, CultureInfo.InvariantCulture));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(57, "\r\n                ");

                        content.OpenElement(58, "div");
                        content.AddAttribute(59, "class", "form-row mb-1");
                        content.OpenElement(60, "div");
                        content.AddAttribute(61, "class", "col");
                        content.AddMarkupContent(62, "<label for=\"dateInput\" class=\"label form-label\">Date Need By:</label>\r\n                        ");
                        content.OpenElement(63, "input");
                        content.AddAttribute(64, "id", "dateInput");
                        content.AddAttribute(65, "class", "form-control");
                        content.AddAttribute(66, "type", "date");
                        // The yyyy-MM-dd format is the value format HTML date inputs use, both for
                        // showing the date and for parsing the user's choice.
                        content.AddAttribute(67, "value", BindConverter.FormatValue(swapGasRequest.NeededDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        content.AddAttribute(68, "onchange", EventCallback.Factory.CreateBinder(this, value => swapGasRequest.NeededDate = value, swapGasRequest.NeededDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(69, "\r\n                ");

                        content.OpenElement(70, "div");
                        content.AddAttribute(71, "class", "form-row mb-2");
                        content.OpenElement(72, "div");
                        content.AddAttribute(73, "class", "col");
                        content.AddMarkupContent(74, "<label for=\"contactInput\" class=\"label form-label\">Contact:</label>\r\n                        ");
                        content.OpenElement(75, "input");
                        content.AddAttribute(76, "id", "contactInput");
                        content.AddAttribute(77, "class", "form-control");
                        content.AddAttribute(78, "type", "text");
                        // The text fields are bound without a culture because strings need no
                        // conversion.
                        content.AddAttribute(79, "value", BindConverter.FormatValue(swapGasRequest.Contact));
                        content.AddAttribute(80, "onchange", EventCallback.Factory.CreateBinder(this, value => swapGasRequest.Contact = value, swapGasRequest.Contact));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(81, "\r\n                ");

                        content.OpenElement(82, "div");
                        content.AddAttribute(83, "class", "form-row mb-2");
                        content.OpenElement(84, "div");
                        content.AddAttribute(85, "class", "col");
                        content.AddMarkupContent(86, "<label for=\"contactPhoneInput\" class=\"label form-label\">Contact Phone:</label>\r\n                        ");
                        content.OpenElement(87, "input");
                        content.AddAttribute(88, "id", "contactPhoneInput");
                        content.AddAttribute(89, "class", "form-control");
                        content.AddAttribute(90, "type", "tel");
                        content.AddAttribute(91, "value", BindConverter.FormatValue(swapGasRequest.ContactPhone));
                        content.AddAttribute(92, "onchange", EventCallback.Factory.CreateBinder(this, value => swapGasRequest.ContactPhone = value, swapGasRequest.ContactPhone));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(93, "\r\n                ");

                        content.OpenElement(94, "div");
                        content.AddAttribute(95, "class", "row");
                        content.OpenElement(96, "div");
                        content.AddAttribute(97, "class", "col");
                        content.OpenComponent<TelerikButton>(98);
                        content.AddAttribute(99, "Class", "tbSubmit");
                        // Submit posts the exchange request; Cancel below uses CancelConfirm, the
                        // handler shared with the return window.
                        content.AddAttribute(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnExchangeGas));
                        content.AddAttribute(101, "ChildContent", (RenderFragment)(button => button.AddContent(102, "SUBMIT")));
                        content.CloseComponent();
                        content.AddMarkupContent(103, "\r\n                        ");
                        content.OpenComponent<TelerikButton>(104);
                        content.AddAttribute(105, "Class", "tbCancel");
                        content.AddAttribute(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelConfirm));
                        content.AddAttribute(107, "ChildContent", (RenderFragment)(button => button.AddContent(108, "CANCEL")));
                        content.CloseComponent();
                        content.CloseElement();
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                    break;

                case Mode.ReturnConfirmation:
                    builder.OpenComponent<TelerikWindow>(109);
                    builder.AddAttribute(110, "Visible", true);
                    builder.AddAttribute(111, "Modal", true);
                    builder.AddAttribute(112, "Centered", true);
                    builder.AddAttribute(113, "Draggable", false);
                    builder.AddAttribute(114, "WindowTitle", (RenderFragment)(title => title.AddContent(115, "How much would you like to return?")));
                    builder.AddAttribute(116, "WindowContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(117, "div");
                        content.AddAttribute(118, "class", "form-row mb-1");
                        content.OpenElement(119, "div");
                        content.AddAttribute(120, "class", "col");
                        content.AddMarkupContent(121, "<label for=\"quantityInput\" class=\"label form-label\">Quantity:</label>\r\n                        ");
                        content.OpenElement(122, "input");
                        content.AddAttribute(123, "id", "quantityInput");
                        content.AddAttribute(124, "class", "form-control");
                        content.AddAttribute(125, "type", "number");
                        // Same binding pattern as the exchange window, but it writes to
                        // returnGasRequest, so the two forms never share values.
                        content.AddAttribute(126, "value", BindConverter.FormatValue(returnGasRequest.Quantity, CultureInfo.InvariantCulture));
                        content.AddAttribute(127, "onchange", EventCallback.Factory.CreateBinder(this, value => returnGasRequest.Quantity = value, returnGasRequest.Quantity, CultureInfo.InvariantCulture));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(128, "\r\n                ");

                        content.OpenElement(129, "div");
                        content.AddAttribute(130, "class", "form-row mb-1");
                        content.OpenElement(131, "div");
                        content.AddAttribute(132, "class", "col");
                        // Only the label changes: the return-by date is stored in the same
                        // NeededDate field name on the return model.
                        content.AddMarkupContent(133, "<label for=\"dateInput\" class=\"label form-label\">Date Return By:</label>\r\n                        ");
                        content.OpenElement(134, "input");
                        content.AddAttribute(135, "id", "dateInput");
                        content.AddAttribute(136, "class", "form-control");
                        content.AddAttribute(137, "type", "date");
                        content.AddAttribute(138, "value", BindConverter.FormatValue(returnGasRequest.NeededDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        content.AddAttribute(139, "onchange", EventCallback.Factory.CreateBinder(this, value => returnGasRequest.NeededDate = value, returnGasRequest.NeededDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(140, "\r\n                ");

                        content.OpenElement(141, "div");
                        content.AddAttribute(142, "class", "form-row mb-2");
                        content.OpenElement(143, "div");
                        content.AddAttribute(144, "class", "col");
                        content.AddMarkupContent(145, "<label for=\"contactInput\" class=\"label form-label\">Contact:</label>\r\n                        ");
                        content.OpenElement(146, "input");
                        content.AddAttribute(147, "id", "contactInput");
                        content.AddAttribute(148, "class", "form-control");
                        content.AddAttribute(149, "type", "text");
                        content.AddAttribute(150, "value", BindConverter.FormatValue(returnGasRequest.Contact));
                        content.AddAttribute(151, "onchange", EventCallback.Factory.CreateBinder(this, value => returnGasRequest.Contact = value, returnGasRequest.Contact));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(152, "\r\n                ");

                        content.OpenElement(153, "div");
                        content.AddAttribute(154, "class", "form-row mb-2");
                        content.OpenElement(155, "div");
                        content.AddAttribute(156, "class", "col");
                        content.AddMarkupContent(157, "<label for=\"contactPhoneInput\" class=\"label form-label\">Contact Phone:</label>\r\n                        ");
                        content.OpenElement(158, "input");
                        content.AddAttribute(159, "id", "contactPhoneInput");
                        content.AddAttribute(160, "class", "form-control");
                        content.AddAttribute(161, "type", "tel");
                        content.AddAttribute(162, "value", BindConverter.FormatValue(returnGasRequest.ContactPhone));
                        content.AddAttribute(163, "onchange", EventCallback.Factory.CreateBinder(this, value => returnGasRequest.ContactPhone = value, returnGasRequest.ContactPhone));
                        content.SetUpdatesAttributeName("value");
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                        content.AddMarkupContent(164, "\r\n                ");

                        content.OpenElement(165, "div");
                        content.AddAttribute(166, "class", "row");
                        content.OpenElement(167, "div");
                        content.AddAttribute(168, "class", "col");
                        content.OpenComponent<TelerikButton>(169);
                        content.AddAttribute(170, "Class", "tbSubmit");
                        // Submit here calls OnReturnGas, which posts to the return endpoint
                        // instead of the swap endpoint.
                        content.AddAttribute(171, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnReturnGas));
                        content.AddAttribute(172, "ChildContent", (RenderFragment)(button => button.AddContent(173, "SUBMIT")));
                        content.CloseComponent();
                        content.AddMarkupContent(174, "\r\n                        ");
                        content.OpenComponent<TelerikButton>(175);
                        content.AddAttribute(176, "Class", "tbCancel");
                        content.AddAttribute(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelConfirm));
                        content.AddAttribute(178, "ChildContent", (RenderFragment)(button => button.AddContent(179, "CANCEL")));
                        content.CloseComponent();
                        content.CloseElement();
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                    break;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Copies the parameter before the base initialization runs, so the private job number
            // is set from the first render on.
            selectedJobNumber = SelectedJobNumber;
           await base.OnInitializedAsync();
        }

        /// <summary>
        /// Called from outside with the job to show; it must run after the first render, because
        /// gridRef is only assigned then and is used here.
        /// </summary>
        public async Task LoadData(int jobNumber)
        {
            // Keeps the private job number matched to the job whose rows are being loaded.
            if(selectedJobNumber != jobNumber)
            {
                selectedJobNumber = jobNumber;
            }

            // The job number goes into the URL path; for example job 1234 requests
            // api/FieldGases/WhosGotGas/1234, and the list that comes back replaces data.
            data = await httpClient.GetFromJsonAsync<IList<GasInventoryGridItemViewModel>>($"api/FieldGases/WhosGotGas/{jobNumber}");

            // Tells the grid to re-read its Data, since the new list is a different object from
            // the one it was rendered with.
            gridRef.Rebind();
            // Running StateHasChanged through InvokeAsync puts it on the renderer's dispatcher, so
            // LoadData can be called from code that is not on that context.
            await InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        /// <summary>
        /// Sets the grid's starting state to sort by ItemAddress and then by Gas, both ascending;
        /// users can still change the sort because the grid is Sortable.
        /// </summary>
        private void OnStateInitHandler(GridStateEventArgs<GasInventoryGridItemViewModel> args)
        {
            var gridState = new GridState<GasInventoryGridItemViewModel>
            {
                SortDescriptors = new List<Telerik.DataSource.SortDescriptor>
                {
                    new()
                    {
                        // ItemAddress is the primary key of the sort; for rows (A, N2), (B, Ar),
                        // (A, Ar) the order becomes (A, Ar), (A, N2), (B, Ar), with Gas breaking
                        // the tie.
                        Member = nameof(GasInventoryGridItemViewModel.ItemAddress),
                        SortDirection = Telerik.DataSource.ListSortDirection.Ascending
                    },
                    new()
                    {
                        Member = nameof(GasInventoryGridItemViewModel.Gas),
                        SortDirection = Telerik.DataSource.ListSortDirection.Ascending
                    }
                }
            };
            // Assigning the state to the event args is what applies it to the grid.
            args.GridState = gridState;
        }

        /// <summary>
        /// Chooses what renders after the grid.
        /// </summary>
        protected enum Mode
        {
            /// <summary>
            /// The first member, so it is the default value and the component starts with no window
            /// open.
            /// </summary>
            Grid,
            ExchangeConfirmation,
            ReturnConfirmation
        }

        /// <summary>
        /// Set by the open, cancel and submit handlers; BuildRenderTree reads it on each render.
        /// </summary>
        private Mode mode { get; set; }

        /// <summary>
        /// Kept only so the submit handlers can put the gas name in their notification; cleared
        /// after each submit.
        /// </summary>
        private GasInventoryGridItemViewModel selectedItem { get; set; }

        /// <summary>
        /// Prefills the exchange model with the row's id and its whole quantity, and uses the
        /// current employee as both requester and contact, so the form opens with working defaults
        /// the user can edit.
        /// </summary>
        private void OpenExchangeGasConfirm(GasInventoryGridItemViewModel newSelectedItem)
        {
            selectedItem = newSelectedItem;

            swapGasRequest.InventoryId = newSelectedItem.Id;
            swapGasRequest.RequestedBy = ThisGuyRightHere.EmpNickName;
            swapGasRequest.Quantity = newSelectedItem.Quantity;
            swapGasRequest.Contact = ThisGuyRightHere.EmpNickName;
            swapGasRequest.ContactPhone = ThisGuyRightHere.EmpMobilePhone;

            // The mode change shows up on the render that follows the click callback.
            mode = Mode.ExchangeConfirmation;
        }

        /// <summary>
        /// Replacing both models drops anything typed in a cancelled dialog, such as a chosen date,
        /// so the next dialog starts from a fresh model plus the prefilled fields.
        /// </summary>
        private void CancelConfirm()
        {
            mode = Mode.Grid;

            swapGasRequest = new SwapGasRequestModel();
            returnGasRequest = new ReturnGasRequestModel();
        }

        /// <summary>
        /// Runs the whole exchange submit: show progress, post, close the window, stop progress,
        /// notify, reset state and tell the parent.
        /// </summary>
        private async void OnExchangeGas()
        {
            // Start and Stop bracket the post, so the progress indicator stays up only while the
            // request is in flight.
            longOperationService.Start("Creating gas exchange request");

            // The endpoint's boolean reply decides which notification appears below.
            var result = await httpClient.PostJsonAsync<bool, SwapGasRequestModel>($"api/FieldGases/SwapGas", swapGasRequest);

            // Goes back to grid mode whatever the result, so the window closes after success and
            // after failure alike.
            mode = Mode.Grid;

            longOperationService.Stop();

            if (result)
            {
                // selectedItem is read here, before it is set to null below; changing that order
                // would dereference null.
                notificationService.Success($"Created gas exchange request for {selectedItem.Gas}", 5000);
            }
            else
            {
                notificationService.Error($"Error when creating gas exchange request for  {selectedItem.Gas}", 5000);
            }
            selectedItem = null;
            // A new model means the next exchange dialog does not carry over values from this one.
            swapGasRequest = new SwapGasRequestModel();

            // Raised after the local reset, so a parent that reloads the grid sees this component
            // already back in grid mode.
            await SwapGasRequested.InvokeAsync();

        }

        /// <summary>
        /// Both models start out set, so the form bindings never read from a null model, even
        /// before any row is chosen.
        /// </summary>
        private ReturnGasRequestModel returnGasRequest { get; set; } = new ReturnGasRequestModel();
        private SwapGasRequestModel swapGasRequest { get; set; } = new SwapGasRequestModel();

        /// <summary>
        /// Works like OpenExchangeGasConfirm but fills the return model and opens the return
        /// window.
        /// </summary>
        private void OpenReturnGasConfirm(GasInventoryGridItemViewModel newSelectedItem)
        {
            selectedItem = newSelectedItem;

            returnGasRequest.InventoryId = newSelectedItem.Id;
            returnGasRequest.RequestedBy = ThisGuyRightHere.EmpNickName;
            // The return quantity defaults to the row's whole quantity, for example a row holding
            // 6 opens with 6 in the form.
            returnGasRequest.Quantity = newSelectedItem.Quantity;
            returnGasRequest.Contact = ThisGuyRightHere.EmpNickName;
            returnGasRequest.ContactPhone = ThisGuyRightHere.EmpMobilePhone;

            mode = Mode.ReturnConfirmation;
        }

        /// <summary>
        /// The return counterpart of OnExchangeGas, with the same order of steps.
        /// </summary>
        private async void OnReturnGas()
        {
            longOperationService.Start("Creating gas return request");

            // Posts the return model to its own endpoint; the boolean reply picks the
            // notification.
            var result = await httpClient.PostJsonAsync<bool, ReturnGasRequestModel>($"api/FieldGases/ReturnGas", returnGasRequest);

            mode = Mode.Grid;

            longOperationService.Stop();

            if (result)
            {
                // As in the exchange handler, the gas name is read before selectedItem is cleared.
                notificationService.Success($"Created gas return request for {selectedItem.Gas}", 5000);
            }
            else
            {
                notificationService.Error($"Failed to create gas return request for {selectedItem.Gas}", 5000);
            }
            // Clears the chosen row and replaces the return model so the next return dialog starts
            // fresh.
            selectedItem = null;
            returnGasRequest = new ReturnGasRequestModel();

            // Raised whether the post succeeded or failed, after local state is reset.
            await ReturnGasRequested.InvokeAsync();
        }
    }
}
