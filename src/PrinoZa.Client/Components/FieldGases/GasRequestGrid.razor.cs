/*
 * Shows and edits the field gas requests for one job in a Telerik grid, using the FieldGases API
 * endpoints. Initialisation fetches the list of available gases and then loads the job's requests.
 * Adding and editing go through the grid state (InsertedItem and OriginalEditItem). The create and
 * update handlers post to the Upsert endpoint and patch the local collection with the id it
 * returns. The mode field switches between the grid and a confirmation step, which posts the
 * selected job to PassTheGas and then raises PassedToPurchasing.
 */
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldGases;
using Microsoft.AspNetCore.Components;
using System.Collections.ObjectModel;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Components.FieldGases
{
    public partial class GasRequestGrid : ComponentBase
    {

        [Inject]
        public HttpSafe httpClient { get; set; }

        [Inject]
        INotificationService notificationService { get; set; }

        [Inject]
        ILongOperationService longOperationService { get; set; }

        /// <summary>
        /// Each LoadData call replaces this collection with a new one, while the create, update and
        /// delete handlers change it in place.
        /// </summary>
        private ObservableCollection<GasRequestGridItemViewModel> data { get; set; } = new();

        /// <summary>
        /// Filled once during initialisation, and AddGas refuses to open an insert row while it is
        /// empty.
        /// </summary>
        IList<AvailableGasesViewModel> availableGases { get; set; } = new List<AvailableGasesViewModel>();

        [Parameter]
        public int SelectedJobNumber { get; set; } = 0;

        /// <summary>
        /// AddGas reads the nickname and mobile phone as defaults for a new row, and ProcessGases
        /// reads the email, so this must be set before either runs.
        /// </summary>
        [Parameter]
        public Employee ThisGuyRightHere { get; set; }

        [Parameter]
        public EventCallback PassedToPurchasing { get; set; }

        /// <summary>
        /// Copied from SelectedJobNumber only in OnInitializedAsync.
        /// </summary>
        public int selectedJobNumber { get; set; } = 0;

        public bool showErrorWindow {  get; set; } = false;
        public Job_Model selectedJob { get; set; } = new Job_Model();

        /// <summary>
        /// Assigned by the rendered grid, so it is null before the first render; AddGas, EditGas
        /// and GasCreateHandler all call into it.
        /// </summary>
        private TelerikGrid<GasRequestGridItemViewModel>? gridRef;
        private GasRequestGridItemViewModel selectedItem { get; set; } = new GasRequestGridItemViewModel();

        public string WindowErrorMessage { get; set; } = string.Empty;

        private Mode mode { get; set; } = Mode.Grid;

        protected override async Task OnInitializedAsync()
        {
            // The gases are fetched before the requests, so availableGases is already filled when
            // the grid data arrives.
            availableGases = await httpClient.GetJsonAsync<List<AvailableGasesViewModel>>(@"/api/FieldGases/WhatGases");
            selectedJobNumber = SelectedJobNumber;
                await LoadData(SelectedJobNumber);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Checks that a real job is selected and that gases exist, then places a prefilled item
        /// into the grid state's InsertedItem. The requester and contact come from the current
        /// employee, and the delivery address comes from the job's ShippingAddress2.
        /// </summary>
        public async void AddGas(Job_Model newSelectedJob)
        {
            if (newSelectedJob == null || newSelectedJob.JobNumber == 0)
            {
                notificationService.Error("Cannot add gas", 5000);
                return;
            }

            if (availableGases.Count == 0)
            {
                notificationService.Error("No gases available to add", 5000);
                return;
            }

            var state = gridRef.GetState();
            state.InsertedItem = new GasRequestGridItemViewModel
            {
                JobNumber = newSelectedJob.JobNumber,
                GRReqBy = ThisGuyRightHere.EmpNickName,
                GRContact = ThisGuyRightHere.EmpNickName,
                GRContactPhone = ThisGuyRightHere.EmpMobilePhone,
                GRDeliveryAddress = newSelectedJob.ShippingAddress2,
            };
            await gridRef.SetStateAsync(state);
        }

        public void HandleErrorWindow(string errorMessage)
        {
            WindowErrorMessage = errorMessage;
            showErrorWindow = true;
        }
        public void CloseErrorWindow()
        {
            showErrorWindow = false;
            WindowErrorMessage = string.Empty;
        }

        /// <summary>
        /// Only stores the job and switches to the confirmation mode; the request itself is sent
        /// later by ProcessGases, which uses selectedJob.JobNumber.
        /// </summary>
        public void SendToPurchasing(Job_Model newSelectedJob)
        {
            selectedJob = newSelectedJob;
            mode = Mode.ConfirmSendToPurchasing;
        }

        public void SetSelectedJob(Job_Model newSelectedJob)
        {
            selectedJob = newSelectedJob;
        }


        #region GRID

        /// <summary>
        /// Job number 0 clears the grid without a server call. For any other number, the
        /// long-operation indicator runs around a GetAllForJob request, for example job 1234
        /// returns every request row stored for job 1234.
        /// </summary>
        public async Task LoadData(int selectedJobNumber)
        {
            if (selectedJobNumber == 0)
            {
                data.Clear();
                return;
            }
            longOperationService.Start();
            string url = @"/api/FieldGases/GiveMeGas";
            GiveMeGasRequestModel theRequest = new GiveMeGasRequestModel
            {
                JobNumber = selectedJobNumber,
                RequestType = GiveMeGasRequestModel.RequestTypes.GetAllForJob
            };
                
            data = await httpClient.PostJsonAsync<ObservableCollection<GasRequestGridItemViewModel>, GiveMeGasRequestModel>(url, theRequest);
            longOperationService.Stop();
        }

        /// <summary>
        /// Puts the row whose Id matches into OriginalEditItem so the grid opens it for editing; a
        /// missing Id puts null there.
        /// </summary>
        private async void EditGas(int GR_ID)
        {
            var item = data.FirstOrDefault(itm => itm.Id == GR_ID);
            var state = gridRef.GetState();
            state.OriginalEditItem = item;
            await gridRef.SetStateAsync(state);
        }

        /// <summary>
        /// The item is looked up before the delete so its description can appear in either
        /// notification. The row leaves the collection only when the server reports success.
        /// </summary>
        private async Task DeleteGas(int id)
        {
            longOperationService.Start("Deleting request item");
            var item = data.Where(itm => itm.Id == id).FirstOrDefault();
            if (await httpClient.DeleteAsync<int>(@"/api/FieldGases", id))
            {
                data.Remove(data.Single(d => d.Id == id));
                notificationService.Success($"Deleted gas request for {item.GRDescription}", 5000);
            }
            else
            {
                notificationService.Error($"Error when deleting gas request for {item.GRDescription}", 5000);
            }
            longOperationService.Stop();
        }

        /// <summary>
        /// A quantity of 0 or less opens the error window and returns before any request is sent.
        /// Unlike the create handler, the item's current Status is kept.
        /// </summary>
        private async Task GasUpdateHandler(GridCommandEventArgs args)
        {

            GasRequestGridItemViewModel theGridItem = args.Item as GasRequestGridItemViewModel;

            if (theGridItem.GRQuantity <= 0)
            {
                HandleErrorWindow("Quantity must be greater than 0");
                return;
            }

            UpsertFieldGasViewModel request = new UpsertFieldGasViewModel
            {
                GRBatch = theGridItem.GRBatch,
                GRContact = theGridItem.GRContact,
                GRContactPhone = theGridItem.GRContactPhone,
                GRDate = theGridItem.GRDate,
                GRDeliveryAddress = theGridItem.GRDeliveryAddress,
                GRDescription = theGridItem.GRDescription,
                GRNotes = theGridItem.GRNotes,
                GRQuantity = theGridItem.GRQuantity,
                GRReqBy = theGridItem.GRReqBy,
                GRSpecial = theGridItem.GRSpecial,
                Id = theGridItem.Id,
                JobNumber = theGridItem.JobNumber,
                ToPurchasing = theGridItem.ToPurchasing,
                Status = theGridItem.Status
            };

            var url = $"/api/FieldGases/Upsert";

            int result = await httpClient.PostJsonAsync<int, UpsertFieldGasViewModel>(url, request);

            // A positive result is the row id. For example, a result of 42 finds the row with Id
            // 42 and replaces it with the edited item, so the lookup depends on the returned id
            // matching an existing row.
            if (result > 0)
            {
                theGridItem.Id = result;
                data[data.IndexOf(data.Single(d => d.Id == result))] = theGridItem;
                notificationService.Success($"Updated gas request for {theGridItem.GRDescription}", 5000);
            }
            else
            {
                notificationService.Error($"Failed to update gas request for {theGridItem.GRDescription}", 5000);
            }

        }
        /// <summary>
        /// Same quantity rule as the update handler, but the posted Status is always New, whatever
        /// the inserted item held.
        /// </summary>
        private async Task GasCreateHandler(GridCommandEventArgs args)
        {

            GasRequestGridItemViewModel theGridItem = args.Item as GasRequestGridItemViewModel;

            if (theGridItem.GRQuantity <= 0)
            {
                HandleErrorWindow("Quantity must be greater than 0");
                return;
            }


            var url = $"/api/FieldGases/Upsert";
            UpsertFieldGasViewModel request = new UpsertFieldGasViewModel
            {
                GRBatch = theGridItem.GRBatch,
                GRContact = theGridItem.GRContact,
                GRContactPhone = theGridItem.GRContactPhone,
                GRDate = theGridItem.GRDate,
                GRDeliveryAddress = theGridItem.GRDeliveryAddress,
                GRDescription = theGridItem.GRDescription,
                GRNotes = theGridItem.GRNotes,
                GRQuantity = theGridItem.GRQuantity,
                GRReqBy = theGridItem.GRReqBy,
                GRSpecial = theGridItem.GRSpecial,
                Id = theGridItem.Id,
                JobNumber = theGridItem.JobNumber,
                ToPurchasing = theGridItem.ToPurchasing,
                Status = GasRequestStatuses.New
            };
            int result = await httpClient.PostJsonAsync<int, UpsertFieldGasViewModel>(url, request);

            if (result > 0)
            {
                // The new row takes the server id and the New status before it joins the
                // collection. The grid state is then set again.
                theGridItem.Id = result;
                theGridItem.Status = request.Status;
                data.Add(theGridItem);
                var state = gridRef.GetState();
                await gridRef.SetStateAsync(state);
                notificationService.Success($"Added new gas request for {theGridItem.GRDescription}", 5000);
            }
            else
            {
                notificationService.Error($"Error when adding new gas request for {theGridItem.GRDescription}", 5000);
            }

        }

        /// <summary>
        /// Supplies the grid's starting state: sorted by GRDate, newest first.
        /// </summary>
        private void OnStateInitHandler(GridStateEventArgs<GasRequestGridItemViewModel> args)
        {
            var state = new GridState<GasRequestGridItemViewModel>
            {
                SortDescriptors = new List<Telerik.DataSource.SortDescriptor>
                {
                    new Telerik.DataSource.SortDescriptor { Member = "GRDate", SortDirection = Telerik.DataSource.ListSortDirection.Descending }
                }
            };

            args.GridState = state;
        }

        #endregion

        #region Confirm to Purchasing

        /// <summary>
        /// Leaves the confirmation step without sending anything.
        /// </summary>
        private void CancelWindow()
        {
            mode = Mode.Grid;
        }

        /// <summary>
        /// Checks locally for rows with ToPurchasing false. For example, three rows that are all
        /// already sent produce "Nothing to send" and no request. Otherwise only the job number and
        /// the employee email are posted, so the server chooses which rows to pass on. Every path
        /// stops the long-operation indicator.
        /// </summary>
        private async Task ProcessGases()
        {
            longOperationService.Start($"Sending to purchasing");
            mode = Mode.Grid;
            var unsubmitted = data.Where(itm => itm.ToPurchasing == false).ToList();
            if (unsubmitted.Count == 0)
            {
                mode = Mode.Grid;
                notificationService.Info("Nothing to send.", 5000);
                longOperationService.Stop();
                return;
            }
            PassGasRequestModel theRequest = new PassGasRequestModel
            {
                JobNumber = selectedJob.JobNumber,
                RequestingEmployeeEmail = ThisGuyRightHere.EmpEmail,
            };

            string url = @"/api/FieldGases/PassTheGas";
            var resultSuccessful = await httpClient.PostJsonAsync<bool, PassGasRequestModel>(url, theRequest);
            StateHasChanged();
            longOperationService.Stop();
            if (resultSuccessful)
            {
                notificationService.Success("Sent gas requests to Purchasing", 5000);
                // The parent is notified only after the server reports success.
                await PassedToPurchasing.InvokeAsync();

            }
            else
            {
                notificationService.Error("Failed send gas requests to purchasing", 5000);
            }
        }


        #endregion
        /// <summary>
        /// Grid is the normal view; ConfirmSendToPurchasing is set by SendToPurchasing and cleared
        /// by CancelWindow or ProcessGases.
        /// </summary>
        protected enum Mode { Grid, ConfirmSendToPurchasing }

    }
}
