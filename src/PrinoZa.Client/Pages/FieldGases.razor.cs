/*
 * A Blazor page for signed-in users that shows gas requests, orders and inventory for one field
 * job, held in three grid components. On start it fetches the active field jobs, reads the stored
 * employee, restores the last chosen job number from local storage and selects that job. Selecting
 * a job saves its number back to storage and has all three grids reload for it. The remaining
 * handlers reload the same three grids in the same order and then re-render. The job model is
 * looked up from the fetched list by number each time it is read.
 */
using PrinoZa.Client.Components;
using PrinoZa.Client.Components.FieldGases;
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using Blazored.LocalStorage;

namespace PrinoZa.Client.Pages
{
    [Authorize]
    [Microsoft.AspNetCore.Components.Route("/FieldGases")]
    public partial class FieldGases
    {
        #region Local Variables

        [Inject] private ILogger<FieldGases> logger { get; set; } = null!;
        [Inject] HttpSafe Http { get; set; } = null!;
        [Inject] INotificationService notificationService { get; set; } = null!;
        [Inject] ILongOperationService longOperationService { get; set; } = null!;
        [Inject] ISyncLocalStorageService localStorage {  get; set; } = null!;

        private List<Job_Model> availableJobs { get; set; } = new List<Job_Model>();

        /// <summary>
        /// Yields null when no fetched job has this number, for example 0 before any selection or a
        /// stored number missing from the active list; SetSelectedJob and AddGas then receive null.
        /// </summary>
        private Job_Model selectedJob => availableJobs.FirstOrDefault(j => j.JobNumber == selectedJobNumber);
        private int selectedJobNumber { get; set; }
        private Employee thisGuyRightHere { get; set; }

        private GasRequestGrid fieldGasesRequestGridRef { get; set; } = new GasRequestGrid();
        private GasInventoryGrid fieldGasesInventoryGridRef { get; set; } = new GasInventoryGrid();
        private GasOrdersGrid fieldGasesOrdersGridRef { get; set; } = new GasOrdersGrid();

        #endregion

        #region Init
        protected async override Task OnInitializedAsync()
        {
            // Start and Stop bracket the job fetch and the first round of grid loads.
            longOperationService.Start();

            availableJobs = await Http.GetJsonAsync<List<Job_Model>>($"/api/FieldBudgets/GetActiveFieldJobs");

            thisGuyRightHere = localStorage.GetItem<Employee>("thisEmployee");

            InitJobNumber();

            // With no stored job the number is still 0, which JobSelected ignores, so the grids
            // stay unloaded until a job is picked.
            await JobSelected(selectedJobNumber);

            longOperationService.Stop();

            await base.OnInitializedAsync();
        }

        private void InitJobNumber()
        {
            // Storage is read only while no job is chosen, and a stored value of 0 or below leaves
            // the number at 0.
            if (selectedJobNumber == 0)
            {
                int jobNumber = localStorage.GetItem<int>("selectedJob");

                if (jobNumber > 0)
                {
                    selectedJobNumber = jobNumber;
                }
            }

            logger.LogInformation($"Job Number set to {selectedJobNumber}");
        }


        #endregion

        #region Event Handlers

        private async Task JobSelected(int newSelectedJobId)
        {
            logger.LogInformation($"Job {newSelectedJobId} selected");

            if (newSelectedJobId > 0)
            {
                selectedJobNumber = newSelectedJobId;
                // Saving the number lets InitJobNumber restore it on the next visit.
                localStorage.SetItem("selectedJob", newSelectedJobId);

                // selectedJob resolves through selectedJobNumber, so this call must follow the
                // assignment above to pass the newly chosen job.
                fieldGasesRequestGridRef.SetSelectedJob(selectedJob);

                // Each grid is awaited in turn: requests, then orders, then inventory.
                await fieldGasesRequestGridRef.LoadData(selectedJobNumber);
                await fieldGasesOrdersGridRef.LoadData(selectedJobNumber);
                await fieldGasesInventoryGridRef.LoadData(selectedJobNumber);
            }
        }

        private void OnAddGas(MouseEventArgs args)
        {
            fieldGasesRequestGridRef.AddGas(selectedJob);
        }
        private async Task OnPassedToPurchasing()
        {
            await fieldGasesRequestGridRef.LoadData(selectedJobNumber);
            await fieldGasesOrdersGridRef.LoadData(selectedJobNumber);
            await fieldGasesInventoryGridRef.LoadData(selectedJobNumber);
            // Re-renders the page once all three grids have reloaded.
            StateHasChanged();
        }

        private async Task OnGotGas()
        {
            await fieldGasesRequestGridRef.LoadData(selectedJobNumber);
            await fieldGasesOrdersGridRef.LoadData(selectedJobNumber);
            await fieldGasesInventoryGridRef.LoadData(selectedJobNumber);
            StateHasChanged();
        }
        private async Task OnSwapGasRequested()
        {
            await fieldGasesRequestGridRef.LoadData(selectedJobNumber);
            await fieldGasesOrdersGridRef.LoadData(selectedJobNumber);
            await fieldGasesInventoryGridRef.LoadData(selectedJobNumber);
            StateHasChanged();
        }
        private async Task OnReturnGasRequested()
        {
            await fieldGasesRequestGridRef.LoadData(selectedJobNumber);
            await fieldGasesOrdersGridRef.LoadData(selectedJobNumber);
            await fieldGasesInventoryGridRef.LoadData(selectedJobNumber);
            StateHasChanged();
        }
        #endregion
    }
}
