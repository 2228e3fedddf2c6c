/*
 * Shows a modal window with a grid of jobs fetched for the page model's selected employee, each
 * row carrying an ADD button. Pressing ADD posts a request built from the shared page model,
 * reports the returned boolean as a notification, then refetches the job list and the employee
 * list. The refreshed page model is handed back to the parent through PageModelChanged. The
 * window's Close action only raises CloseWindow, so the parent decides when the component goes
 * away.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using Telerik.Blazor.Components;
using PrinoZa.Client.Utils;
using PrinoZa.Client.Services;

namespace PrinoZa.Client.Components.FieldTime
{
	public class AddEmployeeToJob : ComponentBase
	{
        [Inject]
        private HttpSafe httpClient { get; set; }

        [Inject]
        private ILongOperationService longOperationService { get; set; }

        [Inject]
        private INotificationService notificationService { get; set; }

        #region Parameters

        [Parameter]
        public FieldTimePageModel PageModel { get; set; }
        [Parameter]
        public EventCallback<FieldTimePageModel> PageModelChanged { get; set; }

        [Parameter]
        public EventCallback CloseWindow { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Set once from the PageModel parameter in OnInitializedAsync; later handlers read and
        /// change this same object, then send it back through PageModelChanged.
        /// </summary>
        private FieldTimePageModel pageModel { get; set; }
        /// <summary>
        /// Starts as an empty list so the grid has non-null Data before the first fetch finishes.
        /// </summary>
        private IList<Job_Model> model { get; set; } = new List<Job_Model>();
        /// <summary>
        /// Assigned by the reference capture in BuildWindowContent; Rebind tells the grid to
        /// re-read Data after model is replaced.
        /// </summary>
        private TelerikGrid<Job_Model> gridRef { get; set; }

        #endregion

        protected override async Task OnInitializedAsync()
        {
            pageModel = PageModel;
            await ReloadModel();
        }
        /// <summary>
        /// Replaces model with the jobs returned for pageModel.SelectedEmployeeId, then rebinds the
        /// grid so the new list is shown.
        /// </summary>
        private async Task ReloadModel()
        {
            model = await httpClient.GetJsonAsync<List<Job_Model>>(
                        $"/api/FieldTime/GetNotEmpJobs/{pageModel.SelectedEmployeeId}");

            gridRef.Rebind();
        }
        /// <summary>
        /// Refreshes EveryEmployee for the current FilterValueJobId and raises PageModelChanged so
        /// the parent re-renders with the new list.
        /// </summary>
        private async Task ReloadEmployees()
        {
            pageModel.EveryEmployee = await httpClient.GetJsonAsync<List<FieldTimeEmployeeViewModel>>(
                        $"/api/FieldTime/GetUnassignedEmployees/{pageModel.FilterValueJobId}");
            await PageModelChanged.InvokeAsync(pageModel);
        }
        #region Grid

        /// <summary>
        /// Called by a row's ADD button with that row's job number; the busy indicator runs from
        /// the post until both reloads finish.
        /// </summary>
        private async Task OnAddToJob(int jobNumber)
        {
            longOperationService.Start();
            // If the selected id is not in FilteredEmployees, employee is null and the request
            // still goes out with a null Team and TimeRecordTrade.
            var employee = pageModel.FilteredEmployees.FirstOrDefault(emp => emp.EmployeeID == pageModel.SelectedEmployeeId);
            AddEmployeeToJobRequestModel request = new AddEmployeeToJobRequestModel()
            {
                EmployeeId = pageModel.SelectedEmployeeId,
                JobNumber = jobNumber,
                Team = employee?.Team,
                TimeRecordTrade = employee?.TimeRecordTrade,
                TSShift = pageModel.FilterValueShift
            };
            var response = await httpClient.PostAsJsonAsync("/api/FieldTime/AddEmployeeToJob", request);
            // The body is read as a boolean: true shows a success toast and false an error toast,
            // each for 5000 ms, while a non-success status shows no message; both reloads run in
            // every case.
            if (response.IsSuccessStatusCode)
            {
                if (await response.Content.ReadFromJsonAsync<bool>())
                {
                    notificationService.Success("Successfully Added!", 5000);
                }
                else
                {
                    notificationService.Error("Failed to Add!", 5000);
                }
            }
            await ReloadModel();
            await ReloadEmployees();
            longOperationService.Stop();
        }
        #endregion

        private async Task OnCloseWindow()
		{
            await CloseWindow.InvokeAsync();
        }

        #region Layout

        /// <summary>
        /// Visible is always true, so hiding the window depends on the parent removing this
        /// component when CloseWindow fires. Sequence numbers are fixed literals, unique across the
        /// nested fragments, so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikWindow>(0);
            builder.AddAttribute(1, "Centered", true);
            builder.AddAttribute(2, "Height", "90vh");
            builder.AddAttribute(3, "Width", "50vw");
            builder.AddAttribute(4, "Class", "twAddEmployees");
            builder.AddAttribute(5, "Visible", true);
            builder.AddAttribute(6, "Modal", true);
            builder.AddAttribute(7, "WindowTitle", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddMarkupContent(8, "<div style=\"width:90vw;\"><h4>Add Job</h4></div>");
            }));
            builder.AddAttribute(9, "WindowContent", (RenderFragment)BuildWindowContent);
            // The Close button in the title bar is routed to OnCloseWindow.
            builder.AddAttribute(33, "WindowActions", (RenderFragment)(actionsBuilder =>
            {
                actionsBuilder.OpenComponent<WindowAction>(34);
                actionsBuilder.AddAttribute(35, "Name", "Close");
                actionsBuilder.AddAttribute(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCloseWindow));
                actionsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the grid bound to model inside a card body; paging is turned off, so every
        /// returned job appears in a single list.
        /// </summary>
        private void BuildWindowContent(RenderTreeBuilder contentBuilder)
        {
            contentBuilder.OpenElement(10, "div");
            contentBuilder.AddAttribute(11, "class", "k-card-body");
            contentBuilder.OpenComponent<TelerikGrid<Job_Model>>(12);
            contentBuilder.AddAttribute(13, "Data", model);
            contentBuilder.AddAttribute(14, "Pageable", false);
            contentBuilder.AddAttribute(15, "Class", "tgListEmployees");
            contentBuilder.AddAttribute(16, "GridColumns", (RenderFragment)BuildGridColumns);
            contentBuilder.AddComponentReferenceCapture(32, reference => gridRef = (TelerikGrid<Job_Model>)reference);
            contentBuilder.CloseComponent();
            contentBuilder.CloseElement();
        }

        private void BuildGridColumns(RenderTreeBuilder columnsBuilder)
        {
            columnsBuilder.OpenComponent<GridColumn>(17);
            columnsBuilder.AddAttribute(18, "Width", "75px");
            columnsBuilder.AddAttribute(19, "Template", (RenderFragment<object>)(context => templateBuilder =>
            {
                // Grid rows come from model, so each context is a Job_Model.
                var job = context as Job_Model;
                templateBuilder.OpenComponent<TelerikButton>(20);
                templateBuilder.AddAttribute(21, "ThemeColor", "primary");
                templateBuilder.AddAttribute(22, "Class", "tbSubmit");
                // The lambda captures this row's job, so each button adds its own job number.
                templateBuilder.AddAttribute(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAddToJob(job.JobNumber)));
                templateBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(25, "ADD");
                }));
                templateBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();

            // Read-only column that displays JobHeader under the heading "Job Number".
            columnsBuilder.OpenComponent<GridColumn>(27);
            columnsBuilder.AddAttribute(28, "Field", "JobHeader");
            columnsBuilder.AddAttribute(29, "Width", "auto");
            columnsBuilder.AddAttribute(30, "Title", "Job Number");
            columnsBuilder.AddAttribute(31, "Editable", false);
            columnsBuilder.CloseComponent();
        }

        #endregion
    }
}
