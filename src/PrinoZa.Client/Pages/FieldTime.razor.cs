/*
 * Code-behind for a field time-entry page that loads lookup lists once and then derives every grid
 * and card view from the shared pageModel. Initialization wraps sequential HTTP loads of states,
 * jobs, cost codes and trades in the long-operation indicator, then builds shift options locally.
 * The computed properties chain together: the card employee is picked by page number, the grid
 * record is picked from that employee's records, and the job assignments and time rows are derived
 * from that grid record.
 */
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor;

namespace PrinoZa.Client.Pages
{
    [Authorize]
    public partial class FieldTime
    {
        [Inject] ILongOperationService longOperationService { get; set; }
        [Inject] INotificationService notificationService { get; set; }
        [Inject] HttpSafe httpClient { get; set; }
        [CascadingParameter] public DialogFactory dialogs { get; set; }

        FieldTimePageModel pageModel { get; set; } = new FieldTimePageModel();

        bool initialLoad { get; set; } = false;

        /// <summary>
        /// Intpage is 1-based, so page 1 maps to index 0. A page outside FilteredEmployees throws.
        /// </summary>
        AddEditTimeCardViewModel selectedCardViewEmployee
        {
            get
            {
                return pageModel.FilteredEmployees[pageModel.Intpage - 1];
            }
        }

        AddEditTimeGridViewModel selectedGridViewEmployee
        {
            get
            {                
                // Prefers the employee's record for the filtered job and falls back to their first
                // record. First throws if the employee has no records at all.
                var employees = pageModel.AllTimeRecords.Where(x => x.EmployeeID == selectedCardViewEmployee.EmployeeID);                
                var employeeRecord = employees.FirstOrDefault(x => x.JobNumber == pageModel.FilterValueJobId);
                return employeeRecord ?? employees.First();
            }
        }

        List<AddEditTimeGridViewModel> timeRecordsEmployee
        {
            get
            {
                // In AddTime mode, one new unsaved row is built for each filtered employee not
                // marked Layoff. IsNew, IDTime 0 and a fresh Guid tell these rows apart from
                // stored ones.
                if(pageModel.WindowMode == FieldTimePageModel.WindowModes.AddTime)
                {
                    var models = pageModel.FilteredEmployees.Where(emp => !emp.Layoff).Select(emp =>
                    {
                        // The cost code comes from the selected grid employee's assignment to the
                        // filtered job, not from emp's own assignments.
                        float cc = jobsEmployee.FirstOrDefault(r => r.JobNumber.Equals(pageModel.FilterValueJobId)).CostCode;
                        var jobChangeOrders = changeOrders.Where(co => co.JobNumber == pageModel.FilterValueJobId);
                        // Gives the first change order of the filtered job, or null when that job
                        // has none.
                        string changeOrder = jobChangeOrders.Count() == 1 ? jobChangeOrders.First().ChangeOrder : jobChangeOrders.FirstOrDefault()?.ChangeOrder;

                        return new AddEditTimeGridViewModel
                        {
                            IsNew = true,
                            Adjustment = false,
                            ChangeOrder = changeOrder,
                            DateWorked = pageModel.DateFilterValue.Date,
                            DefaultTrade = selectedGridViewEmployee.DefaultTrade,
                            EmployeeID = emp.EmployeeID,
                            FullName = emp.FullName,                        
                            Guid = Guid.NewGuid(),                        
                            IDTime = 0,
                            JobNumber = pageModel.FilterValueJobId,
                            MI = selectedGridViewEmployee.MI,
                            Notes = string.Empty,
                            TimeRecordTrade = selectedGridViewEmployee.DefaultTrade,
                            ShiftWorked = pageModel.FilterValueShift,
                            CostCode = cc
                        };
                    }).ToList();                    

                    return models;
                }

                // Otherwise only stored records (IDTime not 0) of the selected employee are shown,
                // ordered by date and then job number.
                return pageModel.AllTimeRecords.Where(x => x.EmployeeID == selectedGridViewEmployee.EmployeeID && x.IDTime != 0).OrderBy(x => x.DateWorked).ThenBy(x => x.JobNumber).ToList();
            }
        }

        List<JobAssignment> jobsEmployee
        {
            get
            {
                return pageModel.JobAssignments.Where(x => x.EmployeeID == selectedGridViewEmployee.EmployeeID).OrderBy(x => x.JobNumber).ToList();
            }
        }

        /// <summary>
        /// Resolves the job's JobState abbreviation to a States entry. Returns null when the job or
        /// the state is not found.
        /// </summary>
        private States GetStateFromJobId(int jobId) => pageModel.AllStates
            .FirstOrDefault(y => y.stateAbbreviation == pageModel.AllJobs.FirstOrDefault(x => x.JobNumber == jobId)?.JobState);

        /// <summary>
        /// Starts as an empty list rather than null, so the Where in timeRecordsEmployee can run
        /// before any change orders are set.
        /// </summary>
        List<ChangeOrders> changeOrders { get; set; } = new List<ChangeOrders>();

        protected override async Task OnInitializedAsync()
        {
            // GetJsonAsync does not throw, so Stop() is reached even when a load fails and leaves
            // its list null.
            longOperationService.Start();

            // The four loads run one after another, not in parallel.
            pageModel.AllStates = await httpClient.GetJsonAsync<List<States>>("/api/FieldTime/GetStates");
            pageModel.AllJobs = await httpClient.GetJsonAsync<List<Job_Model>>("/api/FieldTime/GetJobs");
            pageModel.CostCodes = await httpClient.GetJsonAsync<List<CostCode>>("/api/FieldTime/GetCostCodes");
            pageModel.TradeOptions = await httpClient.GetJsonAsync<List<Trades>>("/api/FieldTime/GetTrades");

            // Each Shift value is paired with its description text for a dropdown.
            pageModel.ShiftOptions = Shift.AllShifts.Select(x => new DropdownModel<Shifts>
            {
                Value = x,
                Text = x.GetDescription(),
            }).ToList();

            longOperationService.Stop();

            await base.OnInitializedAsync();

            // Set only after the lookups and shift options are assigned.
            initialLoad = true;
        }
    }
}
