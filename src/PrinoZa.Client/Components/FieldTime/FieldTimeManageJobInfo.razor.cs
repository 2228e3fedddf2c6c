/*
 * Shows one employee's job assignments in a collapsible panel with an in-cell editable grid. From
 * the grid the user can change a job's default shift, trade or per diem, unassign the employee
 * from a job, or switch the page into add-job mode. Each edit goes through
 * JobInfo_OnChangeJobAssignment, which asks for confirmation and posts the assignment to the
 * server. ReloadData then fetches the assignment list again, rebinds the grid and hands the page
 * model back to the parent through PageModelChanged. The model is copied from the PageModel
 * parameter once, at initialization, and trade options come from a single fetch at startup.
 */
using Blazored.LocalStorage;
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Utils;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;
using static PrinoZa.Shared.Models.FieldTime.FieldTimePageModel;

namespace PrinoZa.Client.Components.FieldTime;

public class FieldTimeManageJobInfo : ComponentBase
{
    [Inject] ILongOperationService longOperationService { get; set; } = default!;
    [Inject] INotificationService notificationService { get; set; } = default!;
    [Inject] HttpSafe httpClient { get; set; } = default!;
    [Inject] NavigationManager nav { get; set; } = default!;
    [Inject] ISyncLocalStorageService localStorage { get; set; } = default!;

    /// <summary>
    /// Cascaded from an ancestor and used for every alert and confirmation prompt in this
    /// component.
    /// </summary>
    [CascadingParameter] public DialogFactory dialogs { get; set; } = default!;

    /// <summary>
    /// Paired with PageModelChanged as a two-way binding. It is read only in OnInitializedAsync, so
    /// later parameter updates from the parent are not copied into pageModel.
    /// </summary>
    [Parameter] public FieldTimePageModel PageModel { get; set; } = new();
    [Parameter] public EventCallback<FieldTimePageModel> PageModelChanged { get; set; } = default!;
    /// <summary>
    /// The employee card being shown. Its Layoff and DoesQualifyForTimeEntry flags gate the
    /// buttons, DefaultTrade narrows the trade list, and FullName goes into the trade-change email.
    /// </summary>
    [Parameter] public AddEditTimeCardViewModel LISTEMPcontext { get; set; } = new();
    [Parameter] public IList<int> SelectedJobs { get; set; } = new List<int>();
    /// <summary>
    /// Invoked after deleting the assignment for the job the page is currently filtered to, before
    /// this component reloads its own list.
    /// </summary>
    [Parameter] public EventCallback Refresh { get; set; }

    private FieldTimePageModel pageModel { get; set; } = new();

    /// <summary>
    /// Trades offered in the trade editor. It finds the union description of the employee's default
    /// trade. If no trade matches, or its UnionDesc is null, every trade is offered. Otherwise only
    /// trades in the same union are offered. For example, a default trade whose UnionDesc is "A"
    /// limits the list to trades with UnionDesc "A". It is recomputed on every read, so it picks up
    /// ddTrade once the startup fetch fills it.
    /// </summary>
    private IList<string> availableTradeOptions
    {
        get
        {
            var tradeUnionDesc = ddTrade.FirstOrDefault(trade => trade.EMPTRADE == LISTEMPcontext.DefaultTrade)?.UnionDesc;
            return tradeUnionDesc == null
                ? ddTrade.Select(x => x.EMPTRADE).ToList()
                : ddTrade.Where(trade => trade.UnionDesc == tradeUnionDesc).Select(x => x.EMPTRADE).ToList();
        }
    }

    /// <summary>
    /// Starts as a placeholder so Rebind and GetState have a target before the first render. The
    /// reference capture in RenderJobGrid replaces it with the grid that is actually rendered.
    /// </summary>
    TelerikGrid<JobAssignment> jobGrid { get; set; } = new();

    private List<Trades> ddTrade { get; set; } = new();
    /// <summary>
    /// Rows for the selected employee, ordered by job number. Rows with an UnassignedDate are
    /// included and are drawn as "Unassigned on …". A new list is built on each read, and an empty
    /// assignment list gives an empty grid.
    /// </summary>
    private IList<JobAssignment> jobsEmployee
    {
        get
        {
            return pageModel.JobAssignments.Any()
                ? pageModel.JobAssignments
                    .Where(x => x.EmployeeID == pageModel.SelectedEmployeeId)
                    .OrderBy(x => x.JobNumber)
                    .ToList()
                : new();
        }
    }

    /// <summary>
    /// True while a change is being handled, including while the confirmation dialog is open. Any
    /// other change event that arrives in that time returns at once instead of starting a second
    /// update.
    /// </summary>
    private bool inJobChange { get; set; }

    /// <summary>
    /// Toggled by clicking the panel header. It starts false, so the grid begins collapsed.
    /// </summary>
    private bool jobInfoVisible { get; set; }

    /// <summary>
    /// Read from local storage under "thisEmployee". Its EmpNickName is put into the trade-change
    /// email as the person who made the change.
    /// </summary>
    private Employee? thisGuyRightHere { get; set; }

    /// <summary>
    /// Blazor can render once the first incomplete await is reached. The first render may therefore
    /// happen before ddTrade is loaded, and the trade list is empty until then.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        pageModel = PageModel;

        pageModel.ReloadTimeRecordsEmployee();

        thisGuyRightHere = localStorage.GetItem<Employee>("thisEmployee");

        ddTrade = await httpClient.GetJsonAsync<List<Trades>>("/api/FieldTime/GetTrades");

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The parameter hides the property of the same name, and callers pass that property. The
    /// button is disabled for a laid-off employee. It is also disabled when exactly one assignment
    /// has no UnassignedDate, so the last active job cannot be removed here. For example, with two
    /// jobs where one is already unassigned, the count is 1 and the button is disabled.
    /// </summary>
    private bool GetDeleteButtonEnabled(AddEditTimeCardViewModel LISTEMPcontext)
    {
        return !(LISTEMPcontext.Layoff || jobsEmployee.Count(x => !x.UnassignedDate.HasValue) == 1);
    }

    /// <summary>
    /// field must be the name of SelectedShift, TSTrade or TSPerDiem. Any other name throws from
    /// the question switch after inJobChange is set, and the finally block clears it again.
    /// </summary>
    async Task JobInfo_OnChangeJobAssignment(JobAssignment newJobAssignment, string field)
    {
        if (inJobChange)
        {
            return;
        }

        // Unassigned rows are rejected with an alert before the guard is taken, so the guard is
        // not held while the alert is shown.
        if (newJobAssignment.UnassignedDate.HasValue)
        {
            await dialogs.AlertAsync("Cannot change. Employee is not assigned to this job.", "Warning");
            return;
        }

        try
        {
            inJobChange = true;

            // Rows are matched by Guid rather than job number, so the stored row found here is the
            // one being edited.
            var index = pageModel.JobAssignments
                .FindIndex(x => newJobAssignment.Guid == x.Guid);

            if (index == -1)
            {
                return;
            }

            var oldJobAssignment = pageModel.JobAssignments[index];

            // If CompareProperties returns true, the method returns without a prompt, a request or
            // a reload.
            if (oldJobAssignment.CompareProperties(newJobAssignment))
            {
                return;
            }

            string question = field switch
            {
                nameof(newJobAssignment.SelectedShift) => $"Change default shift to {newJobAssignment.SelectedShift}?",
                nameof(newJobAssignment.TSTrade) => $"Change default trade to {newJobAssignment.TSTrade}?",
                nameof(newJobAssignment.TSPerDiem) => $"Change default per diem setting to {newJobAssignment.TSPerDiem}?",
                _ => throw new ArgumentOutOfRangeException(nameof(field)),
            };
            var confirmed = await dialogs.ConfirmAsync(question, "Confirmation");

            // When the user declines, nothing is posted and nothing is reloaded. Only the grid's
            // edit state is cleared, which closes the in-cell editor.
            if (!confirmed)
            {
                await JobInfo_CloseEdit();
                return;
            }

            try
            {
                longOperationService.Start();

                // TSShift holds the shift's description text next to the SelectedShift enum. It is
                // filled before the post so the server receives both.
                if (field == nameof(newJobAssignment.SelectedShift))
                {
                    newJobAssignment.TSShift = newJobAssignment.SelectedShift.GetDescription();
                }

                await httpClient.PostAsJsonAsync("/api/FieldTime/UpdateJobAssignment/", newJobAssignment);

                // Trade changes also send an email. Shift changes on the job the page is filtered
                // to clear that job's shift filter value. Per diem changes need no follow-up
                // beyond the reload.
                switch (field)
                {
                    case nameof(newJobAssignment.SelectedShift):
                        if (newJobAssignment.JobNumber == pageModel.FilterValueJobId)
                        {
                            pageModel.FilterValueShift = null;
                        }
                        break;
                    case nameof(newJobAssignment.TSTrade):

                        // The subject and body name the job whose trade changed, which need not
                        // be the job the page is filtered to.
                        EmailModel emailObj = new()
                        {
                            AutoEmailClassId = 41,
                            AutoEmailGroupClassId = (int)AutoEmailGroupClass.PayrollTradeChanged,
                            sSubject = string.Format(Resources.EmailTradeChanged_Subject, newJobAssignment.JobNumber, LISTEMPcontext.FullName),

                            sMessage = string.Format(
                                Resources.EmailTradeChanged,
                                pageModel.AllJobs.FirstOrDefault(x => x.JobNumber == newJobAssignment.JobNumber)?.JobHeader,
                                LISTEMPcontext.FullName,
                                oldJobAssignment.TSTrade,
                                newJobAssignment.TSTrade,
                                thisGuyRightHere!.EmpNickName),
                            isHTML = true,
                        };

                        // This request is started but not awaited, so ReloadData runs without
                        // waiting for the email to be sent.
                        httpClient.PostAsJsonAsync("/api/Emails/SendHTMLMail", emailObj);

                        break;
                }

                await ReloadData();

                longOperationService.Stop();
            }
            catch (Exception ex)
            {
                // The error text becomes part of the error page's route. The exception is then
                // rethrown so it still reaches the caller after the navigation.
                nav.NavigateTo($"/ErrorPage/{ex.Message}", false, false);
                throw;
            }
        }
        finally
        {
            // Runs on every exit, including the early returns and the declined path. It releases
            // the guard and stops the progress indicator even if Start was never called.
            inJobChange = false;
            longOperationService.Stop();
        }
    }

    /// <summary>
    /// Sends the page's job group ids and replaces JobAssignments completely with the response.
    /// StateHasChanged and Rebind make the grid read the recomputed jobsEmployee. The parent then
    /// receives the updated model.
    /// </summary>
    private async Task ReloadData()
    {
        longOperationService.Start();

        pageModel.JobAssignments = await httpClient.PostJsonAsync<List<JobAssignment>, List<int>>("/api/FieldTime/GetJobAssignments/", pageModel.JobGroups.ToList());
        StateHasChanged();
        jobGrid.Rebind();

        await PageModelChanged.InvokeAsync(pageModel);

        longOperationService.Stop();
    }

    /// <summary>
    /// Clearing both EditItem and OriginalEditItem and applying the state takes the grid out of
    /// in-cell edit mode without saving anything through the grid.
    /// </summary>
    private async Task JobInfo_CloseEdit()
    {
        var state = jobGrid.GetState();
        state.EditItem = null;
        state.OriginalEditItem = null;
        await jobGrid.SetStateAsync(state);
    }

    /// <summary>
    /// The card argument is not used. The method only switches the window mode and passes the model
    /// up, and the parent decides what to show.
    /// </summary>
    private async Task OnAddJobClicked(AddEditTimeCardViewModel selectedCard)
    {
        pageModel.WindowMode = WindowModes.AddJob;

        await PageModelChanged.InvokeAsync(pageModel);
    }

    /// <summary>
    /// The sequence is: confirm, post the delete, refresh the parent if the deleted job is the
    /// filtered job, then stop the indicator. ReloadData starts and stops the indicator again for
    /// its own fetch.
    /// </summary>
    async void DeleteJobAssignment(JobAssignment jobAssignment)
    {
        var confirm = await dialogs.ConfirmAsync($"Are you sure you want to unassign this employee from job {jobAssignment.JobNumber}?",
            "Confirmation");

        if (!confirm)
        {
            return;
        }

        longOperationService.Start();

        await httpClient.PostAsJsonAsync("/api/FieldTime/DeleteJobAssignment/", jobAssignment);

        if (jobAssignment.JobNumber == pageModel.FilterValueJobId)
        {
            await Refresh.InvokeAsync();
        }

        longOperationService.Stop();

        await ReloadData();
    }

    /// <summary>
    /// The markup is built by hand. Each lambda has its own builder, so sequence numbers restart in
    /// each one, and they must stay fixed for Blazor's diffing. The header click flips
    /// jobInfoVisible, and the inner Collapse's Visible attribute follows it on the next render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Blazorise.Collapse>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(collapse =>
        {
            collapse.OpenComponent<Blazorise.CollapseHeader>(2);
            collapse.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { jobInfoVisible = !jobInfoVisible; }));
            collapse.AddAttribute(4, "Style", " background-color: palegoldenrod; border-top-left-radius: .5rem; border-top-right-radius: .5rem;");
            collapse.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
            collapse.CloseComponent();

            collapse.OpenComponent<Blazorise.Collapse>(6);
            collapse.AddAttribute(7, "Visible", jobInfoVisible);
            collapse.AddAttribute(8, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<Blazorise.CollapseBody>(9);
                inner.AddAttribute(10, "Style", "padding:0;");
                inner.AddAttribute(11, "ChildContent", (RenderFragment)RenderJobGrid);
                inner.CloseComponent();
            }));
            collapse.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h4");
        builder.AddAttribute(1, "style", "font-size:large;font-weight:bold;color:black;");
        builder.AddContent(2, "Job Info:");

        // The Add Job button appears only for an employee who is not laid off and qualifies for
        // time entry.
        if (!LISTEMPcontext.Layoff && LISTEMPcontext.DoesQualifyForTimeEntry)
        {
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "k-form-field");
            builder.AddAttribute(5, "style", "float:right;margin:0 1vw 0 0");
            // Stops the click from reaching the header's onclick. Without this, pressing "+" would
            // also collapse or expand the panel.
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.AddContent(7, "Add Job: ");
            builder.OpenComponent<TelerikButton>(8);
            builder.AddAttribute(9, "Class", "btn btn-danger tbAddEmp");
            builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAddJobClicked(LISTEMPcontext)));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, "+")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Incell edit mode opens the EditorTemplate of the clicked cell. Data is jobsEmployee read at
    /// render time, so each render gives the grid a freshly filtered list.
    /// </summary>
    private void RenderJobGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<JobAssignment>>(0);
        builder.AddAttribute(1, "Data", jobsEmployee);
        builder.AddAttribute(2, "Class", "tgCurrPageData");
        builder.AddAttribute(3, "Pageable", false);
        builder.AddAttribute(4, "EditMode", GridEditMode.Incell);
        builder.AddAttribute(5, "GridColumns", (RenderFragment)RenderJobColumns);
        builder.AddComponentReferenceCapture(6, grid => jobGrid = (TelerikGrid<JobAssignment>)grid);
        builder.CloseComponent();
    }

    private void RenderJobColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "JobNumber");
        builder.AddAttribute(2, "Title", "Job");
        builder.AddAttribute(3, "Width", "75px");
        builder.AddAttribute(4, "Editable", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "JobTitle");
        builder.AddAttribute(7, "Width", "Auto");
        builder.AddAttribute(8, "Title", "Job Title");
        builder.AddAttribute(9, "Editable", false);
        // The title and supervisor columns are hidden on phone-sized layouts. Cost code is hidden
        // on large phones.
        builder.AddAttribute(10, "Visible", !pageModel.SizePhone);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(11);
        builder.AddAttribute(12, "Field", "FieldSuper");
        builder.AddAttribute(13, "Width", "Auto");
        builder.AddAttribute(14, "Title", "Super");
        builder.AddAttribute(15, "Editable", false);
        builder.AddAttribute(16, "Visible", !pageModel.SizePhone);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(17);
        builder.AddAttribute(18, "Field", "SelectedShift");
        builder.AddAttribute(19, "Width", "75px");
        builder.AddAttribute(20, "Title", "Shift");
        // ValueChanged writes the selection onto the row. OnChange then passes that row and the
        // field name to JobInfo_OnChangeJobAssignment, which looks up the stored row by Guid.
        builder.AddAttribute(21, "EditorTemplate", (RenderFragment<object>)(context => editor =>
        {
            var jobAssignment = context as JobAssignment;

            editor.OpenComponent<TelerikDropDownList<DropdownModel<Shifts>, Shifts>>(0);
            editor.AddAttribute(1, "Width", "75px");
            editor.AddAttribute(2, "Data", pageModel.ShiftOptions);
            editor.AddAttribute(3, "OnChange", EventCallback.Factory.Create<object>(this, () => JobInfo_OnChangeJobAssignment(jobAssignment, nameof(JobAssignment.SelectedShift))));
            editor.AddAttribute(4, "Value", jobAssignment.SelectedShift);
            editor.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<Shifts>(this, value => { jobAssignment.SelectedShift = value; }));
            editor.AddAttribute(6, "ValueExpression", (Expression<Func<Shifts>>)(() => jobAssignment.SelectedShift));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(22);
        builder.AddAttribute(23, "Field", "TSTrade");
        builder.AddAttribute(24, "Width", "100px");
        builder.AddAttribute(25, "Title", "Trade");
        // Trade choices come from availableTradeOptions, so the list is limited to the default
        // trade's union when that union is known.
        builder.AddAttribute(26, "EditorTemplate", (RenderFragment<object>)(context => editor =>
        {
            var jobAssignment = context as JobAssignment;

            editor.OpenComponent<TelerikDropDownList<string, string>>(0);
            editor.AddAttribute(1, "Data", availableTradeOptions);
            editor.AddAttribute(2, "OnChange", EventCallback.Factory.Create<object>(this, () => JobInfo_OnChangeJobAssignment(jobAssignment, nameof(JobAssignment.TSTrade))));
            editor.AddAttribute(3, "Value", jobAssignment.TSTrade);
            editor.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { jobAssignment.TSTrade = value; }));
            editor.AddAttribute(5, "ValueExpression", (Expression<Func<string>>)(() => jobAssignment.TSTrade));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(27);
        builder.AddAttribute(28, "Field", "CostCode");
        builder.AddAttribute(29, "Width", "115px");
        builder.AddAttribute(30, "Title", "Cost Code");
        builder.AddAttribute(31, "Visible", !pageModel.SizeLargePhone);
        builder.AddAttribute(32, "Editable", false);
        builder.CloseComponent();

        // The column is not editable, so the grid never opens an editor here. The checkbox in the
        // display template handles changes directly. It builds the changed object from Clone, sets
        // the new value on it, and sends it with the TSPerDiem field name, which picks the per
        // diem question in the switch.
        builder.OpenComponent<GridColumn>(33);
        builder.AddAttribute(34, "Field", "TsPerDiemBool");
        builder.AddAttribute(35, "Width", !pageModel.SizeSmallPhone ? "75px" : "Auto");
        builder.AddAttribute(36, "Title", !pageModel.SizeSmallPhone ? "Per Diem" : "PD");
        builder.AddAttribute(37, "Editable", false);
        builder.AddAttribute(38, "Template", (RenderFragment<object>)(context => cell =>
        {
            var jobAssignment = context as JobAssignment;

            cell.OpenComponent<TelerikCheckBox<bool>>(0);
            cell.AddAttribute(1, "Value", jobAssignment.TsPerDiemBool);
            cell.AddAttribute(2, "ValueExpression", (Expression<Func<bool>>)(() => jobAssignment.TsPerDiemBool));
            cell.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, async newValue =>
            {
                var changedAssignment = jobAssignment.Clone();
                changedAssignment.TsPerDiemBool = newValue;
                await JobInfo_OnChangeJobAssignment(changedAssignment, nameof(JobAssignment.TSPerDiem));
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(39);
        builder.AddAttribute(40, "Width", !pageModel.SizeSmallPhone ? "100px" : "Auto");
        builder.AddAttribute(41, "Editable", false);
        // Unassigned rows show only their unassign date. Assigned rows get a trash button only
        // when the employee qualifies for time entry. Its Enabled state comes from
        // GetDeleteButtonEnabled, and the wrapping div stops the click from propagating further.
        builder.AddAttribute(42, "Template", (RenderFragment<object>)(context => cell =>
        {
            var jobAssignment = context as JobAssignment;

            if (jobAssignment.UnassignedDate.HasValue)
            {
                cell.OpenElement(0, "span");
                cell.AddContent(1, "Unassigned on ");
                cell.AddContent(2, jobAssignment.UnassignedDate.Value.ToShortDateString());
                cell.CloseElement();
                return;
            }

            if (LISTEMPcontext.DoesQualifyForTimeEntry)
            {
                cell.OpenElement(3, "div");
                cell.AddEventStopPropagationAttribute(4, "onclick", true);
                cell.OpenComponent<TelerikButton>(5);
                cell.AddAttribute(6, "Icon", SvgIcon.Trash);
                cell.AddAttribute(7, "Enabled", GetDeleteButtonEnabled(LISTEMPcontext));
                cell.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteJobAssignment(jobAssignment)));
                cell.CloseComponent();
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
}
