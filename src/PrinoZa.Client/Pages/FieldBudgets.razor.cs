/*
 * Shows a signed-in user the budget of one active field job, chosen from a filterable combo box,
 * as a totals block plus a table of change orders. On initialization it loads the job list, then
 * reloads the job number saved in local storage if that job is still in the list. Picking a job
 * saves it and calls ReloadGrid, which fetches the budget rows and splits them into one total row
 * (pkID 0) and detail rows. ShowBudget chooses which branch the render tree draws, and
 * isLoadingData is passed to the loading panel while each fetch runs.
 */
using BlazorInputFile;
using Blazored.LocalStorage;
using PrinoZa.Client.Components;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using MatBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using System.Net.Http.Json;
using System.Security.Claims;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using GLoadingPanel = PrinoZa.Client.Components.GLoadingPanel;

namespace PrinoZa.Client.Pages
{
    [Authorize]
    [Route("/FieldBudgets")]
    public class FieldBudgets : ComponentBase
    {
        /// <summary>
        /// Feeds the combo box; it is null until the request in OnInitializedAsync returns.
        /// </summary>
        private List<Job_Model> allJobs;
        /// <summary>
        /// Every row returned for the selected job, including the total row.
        /// </summary>
        private List<FieldBudgetModel> allBudgets;

        /// <summary>
        /// Rows with a nonzero pkID; each one renders as one table row.
        /// </summary>
        private List<FieldBudgetModel> listBudgets;

        /// <summary>
        /// The row with pkID 0, which fills the totals block above the table.
        /// </summary>
        private FieldBudgetModel budgetTotal;
        [Inject] private ISyncLocalStorageService localStorage { get; set; }
        [Inject] private IMatToaster toast { get; set; }
        public bool isLoadingData { get; set; } = false;
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        [Inject] private HttpSafe Http { get; set; }

        /// <summary>
        /// Set to true only after a load returns at least one row; an empty or failed load and a
        /// cleared selection set it back to false.
        /// </summary>
        private bool ShowBudget = false;

        private const string PageStyle =
            "<style>\r\n    table {\r\n        border-collapse: collapse;\r\n        width: 100%;\r\n    }\r\n\r\n" +
            "    th, td {\r\n        text-align: left;\r\n        padding: 8px;\r\n    }\r\n\r\n" +
            "    tr:nth-child(even) {\r\n        background-color: gold;\r\n    }\r\n\r\n" +
            "    .header {\r\n        position: sticky;\r\n        top: 40px;\r\n        height: 80px;\r\n        z-index: 9999;\r\n        background-color: lightgray;\r\n    }\r\n</style>\r\n";

        /// <summary>
        /// The third header cell lists Bid, Incurred and Variance on separate lines, matching the
        /// three stacked values in each row's last cell; the sticky offset of 40px matches the
        /// .header rule in PageStyle.
        /// </summary>
        private const string BudgetTableHeader =
            "<tr><th width=\"10%\" style=\"vertical-align:top;position:sticky;top:40px;background-color:lightgrey;\">Change<br>Order</th>\r\n" +
            "                    <th width=\"75%\" style=\"vertical-align: top;position: sticky;top: 40px;background-color: lightgrey;\">Change<br>Order<br>Title</th>\r\n" +
            "                    <th width=\"15%\" style=\" text-align: end; vertical-align: top; position: sticky; top: 40px;background-color:lightgrey;\">\r\n" +
            "                        Bid<br>\r\n                        Incurred<br>\r\n                        Variance\r\n                    </th></tr>";

        /// <summary>
        /// Sequence numbers are fixed constants so Blazor's diff can match the same elements across
        /// renders; the row loop reuses 43–56 for every iteration.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyle);

            builder.OpenComponent<GLoadingPanel>(1);
            builder.AddAttribute(2, "IsLoadingData", isLoadingData);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "g-header");
            builder.OpenComponent<GPageTitle>(6);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "style", "margin:5px 5px;");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "margin-left:1em;");
            // Shows each job's JobHeader, binds JobNumber as a nullable int, and filters on
            // substring matches.
            builder.OpenComponent<TelerikComboBox<Job_Model, int?>>(12);
            builder.AddAttribute(13, "Width", "300px");
            builder.AddAttribute(14, "Data", allJobs);
            builder.AddAttribute(15, "Placeholder", "Select Job");
            builder.AddAttribute(16, "TextField", "JobHeader");
            builder.AddAttribute(17, "FilterOperator", StringFilterOperator.Contains);
            builder.AddAttribute(18, "ValueField", "JobNumber");
            builder.AddAttribute(19, "Value", selectJob);
            builder.AddAttribute(20, "Filterable", true);
            // Clearing the box sends null, which JobSelected treats as no selection.
            builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, s => JobSelected(s)));
            builder.AddAttribute(22, "ComboBoxSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<ComboBoxPopupSettings>(23);
                settings.AddAttribute(24, "Width", "auto");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Shown before any job is picked and after a load finds no budget.
            if (!ShowBudget)
            {
                builder.AddMarkupContent(25, "<p style=\"margin-left:1em;\">Please select a job above to see its budget.</p>");
            }
            else
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "style", "font-size: small; margin-left: 1em; margin-right: 1em;");

                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "style", "padding:8px; z-index:9800; background-color:lightgray; ");
                // Comp rates use the format "$0.00", so 12.5 renders as $12.50; the other totals
                // use N0, so 1234.6 renders as 1,235 under an en-US culture.
                RenderTotalLine(builder, 30, "As Bid Comp Rate:", budgetTotal.ABCR550557.ToString("$0.00"), true);
                builder.AddMarkupContent(31, "\r\n                ");
                RenderTotalLine(builder, 32, "Actual Comp Rate:", budgetTotal.ACRC550557.ToString("$0.00"), true);
                builder.AddMarkupContent(33, "\r\n                ");
                RenderTotalLine(builder, 34, "Total Bid:", budgetTotal.FIERC.ToString("N0"), true);
                builder.AddMarkupContent(35, "\r\n                ");
                RenderTotalLine(builder, 36, "Total Incurred:", budgetTotal.TotWorkTime.ToString("N0"), true);
                builder.AddMarkupContent(37, "\r\n                ");
                // The last line gets no bottom border and no trailing break.
                RenderTotalLine(builder, 38, "Total Variance:", budgetTotal.Variance.ToString("N0"), false);
                builder.CloseElement();

                builder.AddMarkupContent(39, "\r\n            <hr>\r\n\r\n            ");

                builder.OpenElement(40, "table");
                builder.AddAttribute(41, "style", "z-index: 9700; padding-top:5px; margin-top:5px;position:sticky;");
                builder.AddMarkupContent(42, BudgetTableHeader);
                foreach (FieldBudgetModel f in listBudgets)
                {
                    builder.OpenElement(43, "tr");

                    builder.OpenElement(44, "td");
                    builder.AddContent(45, f.ChangeOrder);
                    builder.CloseElement();
                    builder.AddMarkupContent(46, "\r\n                        ");

                    builder.OpenElement(47, "td");
                    builder.AddContent(48, f.COTitle);
                    builder.CloseElement();
                    builder.AddMarkupContent(49, "\r\n                        ");

                    builder.OpenElement(50, "td");
                    builder.AddAttribute(51, "style", "text-align:end");
                    // Bid, incurred and variance are stacked with breaks under the single
                    // three-line header.
                    builder.AddContent(52, f.FIERC.ToString("N0"));
                    builder.AddMarkupContent(53, "<br>\r\n                            ");
                    builder.AddContent(54, f.TotWorkTime.ToString("N0"));
                    builder.AddMarkupContent(55, "<br>\r\n                            ");
                    builder.AddContent(56, f.Variance.ToString("N0"));
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The region gives the helper its own sequence numbering (0–6), so several calls with
        /// different outer sequence numbers do not clash. The label is concatenated into raw
        /// markup, while the amount is added as text content.
        /// </summary>
        private static void RenderTotalLine(RenderTreeBuilder builder, int sequence, string label, string amount, bool underline)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            if (underline)
                builder.AddAttribute(1, "style", "border-bottom:ridge");
            builder.AddMarkupContent(2, "<span style=\"float:left; font-weight:bold\">" + label + "</span>");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "style", "float:right; font-weight:bold");
            builder.AddContent(5, amount);
            builder.CloseElement();
            if (underline)
                builder.AddMarkupContent(6, "<br>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The finally block clears the loading flag even if the job fetch throws; the exception
        /// still propagates.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                isLoadingData = true;

                allJobs = await Http.GetJsonAsync<List<Job_Model>>("/api/FieldBudgets/GetActiveFieldJobs");

                int job = localStorage.GetItem<int>("selectedJob");

                // A saved job number is reused only if it appears in the freshly fetched active
                // list, so a job that is no longer listed is not loaded.
                if (allJobs.Find(x => x.JobNumber == job) is not null)
                    await JobSelected(job);
            }
            finally
            {
                isLoadingData = false;
            }
        }

        /// <summary>
        /// Two-way state for the combo box Value; null means nothing is selected.
        /// </summary>
        public int? selectJob { get; set; }

        /// <summary>
        /// For a null int?, sJob != 0 is true, so null takes the first branch and skips storage.
        /// Choosing 1042 saves 1042; 0 and null both clear the selection before ReloadGrid runs.
        /// </summary>
        private async Task JobSelected(int? sJob=0)
        {
            if (sJob != 0)
            {
                selectJob = sJob;
                if (sJob != null)
                    localStorage.SetItem("selectedJob", sJob);
            }
            else
                selectJob = null;
            await ReloadGrid();
        }

        private async Task ReloadGrid()
        {
            if (selectJob != null)
            {
                isLoadingData = true;
                try
                {
                    // The job number is appended directly to the route, e.g.
                    // /api/FieldBudgets/GetFieldBudgetJob/1042.
                    allBudgets = await Http.GetJsonAsync<List<FieldBudgetModel>>("/api/FieldBudgets/GetFieldBudgetJob/" + selectJob); ;
                    // An empty result clears the selection and hides the budget, so the combo box
                    // and the prompt reset together.
                    if (allBudgets.Count() == 0)
                    {
                        toast.Add("No budget for job " + selectJob + ".", MatToastType.Warning, null, null);
                        selectJob = null;
                        ShowBudget = false;
                    }
                    else
                    {
                        // Both queries also filter on the selected job number. The pkID 0 row is
                        // treated as the job total, and every other row as a change-order detail.
                        budgetTotal = allBudgets.Where(p => p.JobNumber.Equals(selectJob) && p.pkID.Equals(0)).FirstOrDefault();
                        listBudgets = allBudgets.Where(p => p.JobNumber.Equals(selectJob) && !p.pkID.Equals(0)).ToList();
                        ShowBudget = true;
                    }
                }
                catch (Exception)
                {
                    toast.Add("No budget for job " + selectJob + ".", MatToastType.Warning, null, null); ;
                    selectJob = null;
                    ShowBudget = false;
                }
                finally
                {
                    // Runs on success, on the empty case and on an exception, so the loading panel
                    // never stays up.
                    isLoadingData = false;
                }
            }
            else
            {
                // With no job selected, only the prompt is rendered.
                ShowBudget = false;
            }
        }
    }
}
