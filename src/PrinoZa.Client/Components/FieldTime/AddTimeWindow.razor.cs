/*
 * Backs a Blazor dialog that creates one field-time record for the employee and job chosen on the
 * parent page. On initialization it builds `model` from the `PageModel` parameter and shows a
 * long-operation indicator while it loads job assignments, cost codes, trades and change orders
 * from the FieldTime API. The `model` field is the shared state: the date handler, the adjustment
 * toggle and the save path all change it, and saving can replace it with a fresh copy. Saving
 * validates the "Errors" rule set, posts the model, and closes the dialog through `CloseWindow`
 * only when the server reports success.
 */
using Blazored.FluentValidation;

using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Models.FieldTime.Helpers;
using PrinoZa.Shared.Utils;
using PrinoZa.Client.Extensions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

using Newtonsoft.Json;

using System.Net.Http.Json;

using Telerik.Blazor.Components;

namespace PrinoZa.Client.Components.FieldTime
{
    public partial class AddTimeWindow : ComponentBase
    {
        [Inject]
        private ILogger<AddTimeWindow> logger { get; set; }
        [Inject]
        private INotificationService notificationService { get; set; }
        [Inject]
        private ILongOperationService longOperationService { get; set; }
        [Inject]
        private HttpSafe httpClient { get; set; }
        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Parameter]
        public FieldTimePageModel PageModel { get; set; }
        [Parameter]
        public EventCallback<FieldTimePageModel> PageModelChanged { get; set; }
        [Parameter]
        public EventCallback CloseWindow { get; set; }

        /// <summary>
        /// Holds the `PageModel` parameter from initialization onward; the lookups during
        /// initialization go through this field.
        /// </summary>
        FieldTimePageModel pageModel { get; set; } = new FieldTimePageModel();
        FluentValidationValidator fluentValidator { get; set; }
        TelerikValidationSummary validationSummary { get; set; }
        AddEditTimeGridViewModel model { get; set; } = new AddEditTimeGridViewModel();
        IList<ChangeOrders> ddAddTimeCO { get; set; } = new List<ChangeOrders>();
        IList<JobAssignment> jobAssignments { get; set; } = new List<JobAssignment>();
        IList<CostCode> costCodes { get; set; } = new List<CostCode>();
        List<Trades> ddTrade { get; set; } = new List<Trades>();

        /// <summary>
        /// Switches the card title style as soon as `model.Locked` changes, because it is evaluated
        /// on every read.
        /// </summary>
        string timeCardCss => model.Locked ? "k-card-titlelock" : "k-card-titledata";

        /// <summary>
        /// Recomputed on every read, so it follows `model.EmployeeID` without refreshing: only that
        /// employee's assignments, sorted by job number.
        /// </summary>
        IList<JobAssignment> jobsEmployee
        {
            get
            {
                return jobAssignments.Where(x => x.EmployeeID == model.EmployeeID).OrderBy(x => x.JobNumber).ToList();
            }
        }

        /// <summary>
        /// Checks against the current clock on each evaluation, so its value can change while the
        /// dialog stays open.
        /// </summary>
        bool isInTimeEntryAdjustmentRequiredPeriod => PayPeriodHelpers.IsInTimeEntryAdjustmentRequiredPeriod(DateTime.Now);

        protected override async Task OnInitializedAsync()
        {
            // Stop runs in the finally, so a request in LoadDropDowns that throws still releases
            // the indicator.
            longOperationService.Start();

            pageModel = PageModel;

            var employee = pageModel.FilteredEmployees.FirstOrDefault(emp => emp.EmployeeID == pageModel.SelectedEmployeeId);
            // Takes the first change order for the filtered job, but `LoadDropDowns` later
            // replaces `model.ChangeOrder` with the first fetched change order, or null if none
            // are returned.
            var selectedJobChangeOrder = pageModel.ChangeOrders.Where(co => co.JobNumber == pageModel.FilterValueJobId).FirstOrDefault();

            // With no matching employee, the model keeps its defaults, so no employee, job or date
            // from the page is preset.
            if (employee != null)
            {
                // Marks the record as new with `IDTime` 0 and a fresh `Guid`; hours, per diem,
                // shift and trade start from the employee row.
                model = new AddEditTimeGridViewModel
                {
                    IsNew = true,
                    Adjustment = false,
                    ChangeOrder = selectedJobChangeOrder?.ChangeOrder,
                    CostCode = employee?.DefaultCostCode ?? 0,
                    DateWorked = pageModel.DateFilterValue.Date,
                    DefaultTrade = employee?.DefaultTrade,
                    EmployeeID = pageModel.SelectedEmployeeId,
                    FirstName = employee?.FirstName,
                    FullName = employee?.FullName,
                    Guid = Guid.NewGuid(),
                    HoursWorkedAllJobs = employee?.HoursWorkedAllJobs ?? 0,
                    IDTime = 0,
                    JobNumber = pageModel.FilterValueJobId,
                    LastName = employee?.LastName,
                    MI = employee?.MI,
                    Notes = string.Empty,
                    PerDiem = employee?.PerDiem,
                    PerDiemBool = !string.IsNullOrWhiteSpace(employee?.PerDiem) ? YesNoConverter.ToBool(employee?.PerDiem) : false,
                    ShiftWorked = employee?.TSShift,
                    TSPERDIEM = employee?.PerDiem,
                    TimeRecordTrade = employee?.TimeRecordTrade,
                    ZaltanexCheckBox = true
                };
            }
            else
                model = new AddEditTimeGridViewModel();

            try
            {
                // If any request here throws, the exception propagates after the indicator stops,
                // and `base.OnInitializedAsync` is skipped.
                await LoadDropDowns();

                await base.OnInitializedAsync();
            }
            finally
            {
                longOperationService.Stop();
            }
        }

        /// <summary>
        /// Runs the requests one after another; the change-order request comes last and reads
        /// `model.JobNumber`, which initialization has already set.
        /// </summary>
        private async Task LoadDropDowns()
        {
            jobAssignments = await httpClient.PostJsonAsync<IList<JobAssignment>, IList<int>>("/api/FieldTime/GetJobAssignments/", pageModel.JobGroups);
            costCodes = await httpClient.GetJsonAsync<List<CostCode>>("/api/FieldTime/GetCostCodes");
            ddTrade = await httpClient.GetJsonAsync<List<Trades>>("/api/FieldTime/GetTrades");
            await GetADDEmployeeCOList(model.JobNumber);
        }
        /// <summary>
        /// Replaces both the change-order list and the model's selected change order. An empty
        /// response leaves `ChangeOrder` null.
        /// </summary>
        private async Task GetADDEmployeeCOList(int JobID)
        {
            var changeOrders = await httpClient.PostJsonAsync<List<ChangeOrders>, List<int>>("/api/FieldTime/GetChangeOrders/", new List<int> { JobID });
            ddAddTimeCO = changeOrders.ToList();
            model.ChangeOrder = ddAddTimeCO.FirstOrDefault()?.ChangeOrder;
        }

        /// <summary>
        /// Limits trades to the union of the employee's default trade. For example, if
        /// `DefaultTrade` matches a trade whose `UnionDesc` is "A", only trades with `UnionDesc`
        /// "A" are returned. With no match, or a null `UnionDesc`, the full list is returned.
        /// </summary>
        private List<Trades> GetAvailableTrades(AddEditTimeGridViewModel employee)
        {
            var eunion = ddTrade.FirstOrDefault(trade => trade.EMPTRADE == employee.DefaultTrade)?.UnionDesc;

            if (eunion is null)
                return ddTrade;
            else
                return ddTrade.Where(trade => trade.UnionDesc == eunion).ToList();
        }

        /// <summary>
        /// Turning adjustment on needs confirmation. Turning it off always shows a prompt, but
        /// declining only aborts when the model has negative time. Otherwise negatives are reset
        /// regardless of the answer. When `dontSave` is true the flag changes only in memory.
        /// </summary>
        private async Task SetAdjustment(bool newValue, bool dontSave = false)
        {
            if (newValue)
            {
                var setValue = await notificationService.ShowConfirmation("Confirmation", new string[] { "Are you sure you want to mark this record as adjustment?" });
                if (!setValue)
                    return;
            }
            else
            {
                var setValue = await notificationService.ShowConfirmation("Confirmation", new string[] { "Turning off Adjustments will reset negative time to zero. Are you sure?" });

                if (model.HasNegative && !setValue)
                    return;

                model.ResetNegative();
            }

            model.Adjustment = newValue;

            if (dontSave) return;

            await UpsertEmp();
        }
        /// <summary>
        /// Returns true only when validation passes, the record is unlocked and the server reports
        /// success. Each other path returns false without closing anything.
        /// </summary>
        private async Task<bool> UpsertEmp()
        {
            var rules = new List<string>() { "Errors" };

            // Validation runs before the lock check, so `IsValid` is refreshed even for a locked
            // record that is never posted.
            model.IsValid = fluentValidator.ValidateRuleSets(rules);

            // Employee is locked, dont save changes.
            if (model.Locked)
                return false;

            if (model.IsValid)
            {
                var response = await httpClient.PostAsJsonAsync("/api/FieldTime/UpdateEmployeesTime/", model);
                var result = await response.Content.ReadFromJsonAsync<UpdateTimeResult>();

                if (!result.IsSuccessful)
                {
                    // Only a record that already has a server id is reloaded. A new record keeps
                    // the user's entries, so they can correct them and try again.
                    if (model.IDTime > 0)
                    {
                        //var database item to restore what is displayed back to what the database contains
                        var dbemp = await httpClient.GetJsonAsync<FieldTimeEmployeeViewModel>($"/api/FieldTime/GetEmployeeTime/{model.IDTime}");
                        // Swaps the whole model for the stored version and calls `StateHasChanged`
                        // so the form redraws.
                        model = GetAddEditModel(dbemp);
                        this.StateHasChanged();
                    }

                    notificationService.Warning(result.ErrorMessage, 5000);
                    return false;
                }
                else
                {
                    // Storing the returned id makes later failures on this model take the reload
                    // path above.
                    model.IDTime = result.Id;
                    return true;
                }
            }
            else
            {
                fluentValidator.ValidateRuleSets(rules);
                logger.LogInformation("Upsert Cancelled - validation failed");
                return false;
            }
        }
        /// <summary>
        /// Relies on the last stored `IsValid`. If it is false, nothing happens and the dialog
        /// stays open. When it is true, `UpsertEmp` validates again before posting.
        /// </summary>
        private async Task SaveTime()
        {
            if (model.IsValid)
            {
                var saveResult = await UpsertEmp();

                if (!saveResult)
                    return;

                await CloseWindow.InvokeAsync();
            }
        }
        private async Task CancelTime()
        {
            await CloseWindow.InvokeAsync();
        }
        /// <summary>
        /// Looks up hours already recorded for this employee on the new date across all jobs, using
        /// 0 when none exist. It then revalidates, so rules that depend on the daily total see the
        /// new figure.
        /// </summary>
        private void OnDateChanged()
        {
            var employeeAddTimeData = PageModel.AllTimeRecords.FirstOrDefault(x => x.EmployeeID == model.EmployeeID && x.DateWorked == model.DateWorked);

            model.HoursWorkedAllJobs = employeeAddTimeData?.HoursWorkedAllJobs ?? 0;

            var rules = new List<string>() { "Errors" };

            model.IsValid = fluentValidator.ValidateRuleSets(rules);
        }
        /// <summary>
        /// Maps a stored employee-time row back into the form model. `DateWorked` drops its time
        /// part, and the three `_Validated` fields map to their counterparts without the
        /// underscore. `IsNew` is not set here.
        /// </summary>
        private AddEditTimeGridViewModel GetAddEditModel(FieldTimeEmployeeViewModel employee)
        {
            return new AddEditTimeGridViewModel
            {
                Adjustment = employee.Adjustment,
                ChangeOrder = employee.ChangeOrder,
                CostCode = employee.CostCode,
                DateWorked = employee.DateWorked.Date,
                DefaultTrade = employee.DefaultTrade,
                DirectDeposit = employee.DirectDeposit,
                DOUBLETIME = employee.DOUBLETIME,
                DoubletimeValidated = employee.DOUBLETIME_Validated,
                EmergencyContact = employee.EmergencyContact,
                EMPEMAIL = employee.EMPEMAIL,
                EMPHONEMERGENCY = employee.EMPHONEMERGENCY,
                EmployeeAddress = employee.EmployeeAddress,
                EmployeeCity = employee.EmployeeCity,
                EmployeeID = employee.EmployeeID,
                EmployeePhone = employee.EmployeePhone,
                EmployeeState = employee.EmployeeState,
                EmployeeZip = employee.EmployeeZip,
                FirstName = employee.FirstName,
                FullName = employee.FullName,
                JobNumber = employee.JobNumber,
                Guid = employee.Guid,
                IDTime = employee.IDTime,
                LastName = employee.LastName,
                Layoff = employee.Layoff,
                LayoffNotes = employee.LayoffNotes,
                LayoffRating = employee.LayoffRating,
                Locked = employee.Locked,
                MI = employee.MI,
                Notes = employee.Notes,
                OVERTIME = employee.OVERTIME,
                OvertimeValidated = employee.OVERTIME_Validated,
                PayrollNotes = employee.PayrollNotes,
                PayStubEmail = employee.PayStubEmail,
                PerDiem = employee.PerDiem,
                PerDiemBool = employee.PerDiemBool,
                ShiftWorked = employee.ShiftWorked,
                STRAIGHTTIME = employee.STRAIGHTTIME,
                StraightTimeValidated = employee.STRAIGHTTIME_Validated,
                Team = employee.Team,
                TimeRecordTrade = employee.TimeRecordTrade,
                TSPERDIEM = employee.TSPERDIEM,
                TSShift = employee.TSShift
            };
        }
    }
}
