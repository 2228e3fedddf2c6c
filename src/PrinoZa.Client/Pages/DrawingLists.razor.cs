/*
 * Shows the drawings of one chosen job in a Telerik grid, with a job picker, a search box and a
 * status radio filter in the grid toolbar. On start it loads the active jobs, reads the last
 * chosen job number from local storage and, if that job is still in the list, calls JobSelected
 * for it. JobSelected records the choice and calls FilterRequests, which fetches the job's
 * drawings into both listDWFull and listDW. StatusChange later rebuilds listDW from listDWFull, so
 * a job's drawings must be loaded before the status filter can show anything. Six media queries
 * keep size flags current, and the toolbar uses the two phone flags to choose between a drop-down
 * list and a combo box.
 */
using Blazored.LocalStorage;
using PrinoZa.Client.Components;
using PrinoZa.Client.Shared;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using MatBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Pages
{
    [Authorize]
    [Route("/DrawingLists")]
    public class DrawingLists : ComponentBase
    {
        /// <summary>
        /// The six size flags are set only by the media query callbacks in BuildRenderTree; the
        /// toolbar reads sizePhone and sizeSmallPhone.
        /// </summary>
        private bool sizeSmallPhone { get; set; }
        private bool sizePhone { get; set; }
        private bool sizeLargePhone { get; set; }
        private bool sizeTablet { get; set; }
        private bool sizePC { get; set; }
        private bool sizeLargePC { get; set; }

        /// <summary>
        /// Passed to GLoadingPanel on each render; it is set true around the fetches in
        /// OnInitializedAsync and FilterRequests.
        /// </summary>
        public bool isLoadingData { get; set; }
        //----------------------------------------
        [Inject]
        private ISyncLocalStorageService localStorage { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private NavigationManager nav { get; set; }

        [Inject]
        private IMatToaster toast { get; set; }

        /// <summary>
        /// Both server reads, the active jobs and a job's drawings, go through this client's
        /// GetJsonAsync.
        /// </summary>
        [Inject]
        private HttpSafe Http { get; set; }

        /// <summary>
        /// Filled once in OnInitializedAsync; it backs both job pickers, the stored-job check at
        /// start and the lookup in JobSelected.
        /// </summary>
        private List<Job_Model> listJobs;
        private List<Job_Model> newJobs;
        /// <summary>
        /// The grid's data source. It starts empty so the grid can render before anything is
        /// fetched. FilterRequests points it at the same list object as listDWFull, while
        /// StatusChange always gives it a new list, and nothing in this class adds to or removes
        /// from it.
        /// </summary>
        private List<DrawingListsModel> listDW = new();

        public int Page { get; set; } = 3;
        public int PageSize { get; set; } = 1;

        //-----------------------------------------------------

        [Parameter]
        public int? selectedJob { get; set; }

        /// <summary>
        /// Set by JobSelected to the first job whose JobNumber matches the pick, or to null when
        /// none matches or the pick is null.
        /// </summary>
        private Job_Model thisJob;

        //-----------------------------------------------------

        private List<DrawingListsModel> listDWFull;
        private DrawingListsModel selectDW { get; set; }
        public Employee thisGuyRightHere { get; set; }

        /// <summary>
        /// Values 0 to 3 are compared with each drawing's DWStatus in StatusChange; 4 is no drawing
        /// status but the "All" choice, which StatusChange treats as no filter.
        /// </summary>
        private List<DrawingStatuses> StatusOptions { get; set; } = new List<DrawingStatuses>()
                {
                    new DrawingStatuses() { StatusValue = 0, StatusText = "New" },
                    new DrawingStatuses() { StatusValue = 1, StatusText = "On Hold" },
                    new DrawingStatuses() { StatusValue = 2, StatusText = "In Process" },
                    new DrawingStatuses() { StatusValue = 3, StatusText = "Released" },
                    new DrawingStatuses() { StatusValue = 4, StatusText = "All" },
                };

        /// <summary>
        /// This holds the radio group's current value. 4 means "All" and is set by FilterRequests on
        /// every job load and again at the end of OnInitializedAsync.
        /// </summary>
        public int selectStatus { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer can match frames between
        /// renders; a new element or attribute needs its own number, unique within this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The style block is plain markup in the page, so while it is shown its rules apply to
            // the whole document, including every img and Telerik classes such as .k-window;
            // .myPagerClass hides the grid pager's info label.
            builder.AddMarkupContent(0, @"<style>
    img {
        border: 1px solid #ddd; /* Gray border */
        border-radius: 4px; /* Rounded border */
        padding: 5px; /* Some padding */
        width: 150px; /* Set a small width */
    }

    .k-button {
    }

    .myPagerClass .k-pager-info.k-label {
        display: none;
    }

    .k-listview-header,
    .k-listview-content {
        padding: 20px;
    }

    .k-listview-footer {
        border-width: 0;
        padding: 5px 5px;
        width: auto;
    }

    .k-listview-content {
        display: grid;
        grid-template-columns: repeat(auto-fill, 200px);
        gap: 10px 10px;
    }

    .k-card {
        border: 2px;
        border-color: black;
        background-color: white;
        border-radius: 10px;
        box-shadow: 2px 2px 2px black;
        cursor: pointer;
    }

    .k-card-green {
        border: 2px;
        border-color: green;
        background-color: palegoldenrod;
        border-radius: 10px;
        box-shadow: 2px 2px 2px green;
        cursor: pointer;
    }

    .k-card-red {
        border: 2px;
        border-color: green;
        background-color: red;
        border-radius: 10px;
        box-shadow: 2px 2px 2px green;
        cursor: pointer;
    }

    .k-card-orange {
        border: 2px;
        border-color: green;
        background-color: darkorange;
        border-radius: 10px;
        box-shadow: 2px 2px 2px green;
        cursor: pointer;
    }

    .k-card-yellow {
        border: 2px;
        border-color: green;
        background-color: yellow;
        border-radius: 10px;
        box-shadow: 2px 2px 2px green;
        cursor: pointer;
    }

    .k-card-silver {
        border: 2px;
        border-color: green;
        background-color: silver;
        border-radius: 10px;
        box-shadow: 2px 2px 2px green;
        cursor: pointer;
    }

    .k-card-body {
        padding: 10px 0;
    }

    .k-card-title {
        padding: 2px;
        font-size: 1em;
        font-weight: bold;
        line-height: normal;
        color: black;
    }

    .k-card-subtitle {
        font-size: 0.85em;
        padding: 5px;
        color: black;
    }

    .footer-note {
        text-align: right;
        font-style: italic;
        font-size: 0.85em;
    }

    .NewRequest { /* targets the entire popup element */
        border: 1px solid black;
    }

        .NewRequest .k-window-content { /* targets the content element */
            background: white;
        }

        .NewRequest .k-window-title { /* targets the title container */
            color: black;
        }

        .NewRequest .k-window-titlebar { /* targets the entire titlebar */
            background: gold;
        }

    .no-group-header .k-grouping-header {
        display: none;
    }

    .k-grid .k-grouping-row td {
        background-color: gold;
    }

    .k-grid .k.editor {
        max-width: 100vw;
    }

    .k-edit-buttons {
        text-align: center;
    }

    .k-grid-pager {
        display: inline-flex;
        font-size: smaller;
    }

    .k-window {
        max-width: 100vw;
    }

    .k-edit-field {
        margin: 0 0 1em 0;
        width: 65%;
        float: left;
        clear: right;
        position: relative;
    }

    .k-dialog-titlebar {
        color: black;
        border-color: inherit;
        color: black;
        background-color: gold;
    }

    .k-button.k-primary {
        border-color: gold;
        color: black;
        background-color: gold;
        background-image: linear-gradient(rgba(255, 138, 88, 0), rgba(255, 138, 88, 0.2));
    }

    .k-edit-label {
        width: 20%;
        line-height: 1.42857;
        text-align: left;
        float: left;
        clear: both;
        margin: 0px 0px 1em;
        padding: 5px 0px;
    }

    .k-textarea {
        width: 100%;
    }

    .k-button.k-bare {
        visibility: hidden;
    }
</style>
");

            // Each query reports whether it matches through OnChange. The two max-width queries
            // overlap: at 450px both sizeSmallPhone and sizePhone are true, at 550px only
            // sizePhone, so the toolbar switches to its phone layout at or below 600px.
            builder.OpenComponent<TelerikMediaQuery>(1);
            builder.AddAttribute(2, "Media", "(max-width: 500px)");
            builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<bool>(this, changed => sizeSmallPhone = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(5);
            builder.AddAttribute(6, "Media", "(max-width: 600px)");
            builder.AddAttribute(7, "OnChange", EventCallback.Factory.Create<bool>(this, changed => sizePhone = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(9);
            builder.AddAttribute(10, "Media", "(max-width: 900px)");
            builder.AddAttribute(11, "OnChange", EventCallback.Factory.Create<bool>(this, changed => sizeLargePhone = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(13);
            builder.AddAttribute(14, "Media", "(min-width: 1025px)");
            builder.AddAttribute(15, "OnChange", EventCallback.Factory.Create<bool>(this, changed => sizeTablet = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(17);
            builder.AddAttribute(18, "Media", "(min-width: 1280px)");
            builder.AddAttribute(19, "OnChange", EventCallback.Factory.Create<bool>(this, changed => sizePC = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(21);
            builder.AddAttribute(22, "Media", "(min-width: 2500px)");
            builder.AddAttribute(23, "OnChange", EventCallback.Factory.Create<bool>(this, changed => sizeLargePC = changed));
            builder.CloseComponent();

            // The panel gets the flag's value at render time, so it only changes when the page
            // renders again.
            builder.OpenComponent<GLoadingPanel>(25);
            builder.AddAttribute(26, "IsLoadingData", isLoadingData);
            builder.CloseComponent();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "g-header");
            builder.OpenComponent<GPageTitle>(30);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "style", "width:100%");
            // Bound to listDW, so giving listDW a new list is how a job change or status filter
            // reaches the grid; it shows 20 rows per page.
            builder.OpenComponent<TelerikGrid<DrawingListsModel>>(34);
            builder.AddAttribute(35, "Data", listDW);
            builder.AddAttribute(36, "Width", "100%");
            builder.AddAttribute(37, "Pageable", true);
            builder.AddAttribute(38, "PageSize", 20);
            builder.AddAttribute(39, "Height", "80vh");
            builder.AddAttribute(40, "RowHeight", 4m);
            builder.AddAttribute(41, "Class", "myPagerClass");
            // The toolbar fragment is rebuilt on every render, so changes to the phone flags or to
            // selectedJob switch its content.
            builder.AddAttribute(42, "GridToolBar", (RenderFragment)(toolbar =>
            {
                toolbar.OpenElement(43, "div");
                toolbar.AddAttribute(44, "style", "width:100%;display: inline-table;");
                toolbar.OpenElement(45, "div");
                toolbar.AddAttribute(46, "title", "Select JobNumber");
                toolbar.AddAttribute(47, "style", "color: black; padding-right: 8px; cursor:pointer;");
                // Narrow screens get a plain drop-down list; wider ones get a filterable combo box
                // that matches with Contains, so typing "12" keeps every job whose JobHeader
                // contains "12". Both send the chosen JobNumber to JobSelected.
                if (sizePhone || sizeSmallPhone)
                {
                    toolbar.OpenElement(48, "div");
                    toolbar.AddAttribute(49, "style", "display:grid;");
                    toolbar.AddMarkupContent(50, "Job:");
                    toolbar.OpenComponent<TelerikDropDownList<Job_Model, int?>>(51);
                    toolbar.AddAttribute(52, "TextField", "JobHeader");
                    toolbar.AddAttribute(53, "ValueField", "JobNumber");
                    toolbar.AddAttribute(54, "Value", selectedJob);
                    toolbar.AddAttribute(55, "Data", listJobs);
                    // No two-way binding is used, so selectedJob changes only when JobSelected
                    // runs.
                    toolbar.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<int?>(this, i => JobSelected(i)));
                    toolbar.AddAttribute(57, "Width", "300px");
                    toolbar.AddAttribute(58, "DropDownListSettings", (RenderFragment)(settings =>
                    {
                        settings.OpenComponent<DropDownListPopupSettings>(59);
                        settings.AddAttribute(60, "Height", "400px");
                        settings.AddAttribute(61, "Width", "auto");
                        settings.CloseComponent();
                    }));
                    toolbar.CloseComponent();
                    toolbar.CloseElement();
                }
                else
                {
                    toolbar.OpenComponent<TelerikComboBox<Job_Model, int?>>(62);
                    toolbar.AddAttribute(63, "Data", listJobs);
                    toolbar.AddAttribute(64, "Placeholder", "Select Job");
                    toolbar.AddAttribute(65, "TextField", "JobHeader");
                    toolbar.AddAttribute(66, "FilterOperator", StringFilterOperator.Contains);
                    toolbar.AddAttribute(67, "ValueField", "JobNumber");
                    toolbar.AddAttribute(68, "Value", selectedJob);
                    toolbar.AddAttribute(69, "Filterable", true);
                    // Clearing the combo box sends null: JobSelected sets selectedJob and thisJob
                    // to null, leaves the stored job as it was, and FilterRequests empties both
                    // lists.
                    toolbar.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<int?>(this, s => JobSelected(s)));
                    toolbar.AddAttribute(71, "Width", "300px");
                    toolbar.CloseComponent();
                }
                toolbar.CloseElement();

                // The search box and status filter appear only once a job is chosen, which is also
                // when listDWFull has been loaded.
                if (selectedJob.HasValue)
                {
                    toolbar.OpenElement(72, "div");
                    toolbar.AddAttribute(73, "style");
                    toolbar.OpenElement(74, "span");
                    toolbar.OpenComponent<GridSearchBox>(75);
                    // With no debounce delay the grid is searched on each keystroke.
                    toolbar.AddAttribute(76, "DebounceDelay", 0);
                    toolbar.AddAttribute(77, "Width", "200px");
                    toolbar.CloseComponent();
                    toolbar.CloseElement();
                    toolbar.OpenElement(79, "span");
                    toolbar.AddAttribute(80, "style");
                    toolbar.OpenComponent<TelerikRadioGroup<DrawingStatuses, int>>(81);
                    toolbar.AddAttribute(82, "Data", StatusOptions);
                    toolbar.AddAttribute(83, "ValueField", "StatusValue");
                    toolbar.AddAttribute(84, "TextField", "StatusText");
                    // StatusChange ignores its argument and reads selectStatus, so it relies on
                    // ValueChanged having stored the new value first.
                    toolbar.AddAttribute(85, "OnChange", EventCallback.Factory.Create<object>(this, StatusChange));
                    toolbar.AddAttribute(86, "Layout", RadioGroupLayout.Vertical);
                    toolbar.AddAttribute(87, "Value", selectStatus);
                    toolbar.AddAttribute(88, "ValueChanged", EventCallback.Factory.Create<int>(this, value => selectStatus = value));
                    // Names the bound field for the component alongside Value and ValueChanged,
                    // since no two-way binding supplies it.
                    toolbar.AddAttribute(89, "ValueExpression", (Expression<Func<int>>)(() => selectStatus));
                    toolbar.CloseComponent();
                    toolbar.CloseElement();
                    toolbar.CloseElement();
                }
                toolbar.CloseElement();
            }));
            builder.AddAttribute(90, "GridColumns", (RenderFragment)(columns =>
            {
                // With a width of 0px the DWID column stays in the grid but takes no visible
                // space.
                columns.OpenComponent<GridColumn>(91);
                columns.AddAttribute(92, "Field", "DWID");
                columns.AddAttribute(93, "Editable", false);
                columns.AddAttribute(94, "Width", "0px");
                columns.AddAttribute(95, "Title", "DWID");
                columns.AddAttribute(96, "ShowColumnMenu", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(98);
                columns.AddAttribute(99, "Field", "DWNo");
                columns.AddAttribute(100, "Editable", false);
                columns.AddAttribute(101, "Width", "150px");
                columns.AddAttribute(102, "Title", "DWNo");
                columns.AddAttribute(103, "ShowColumnMenu", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(105);
                // Field strings must match DrawingListsModel property names exactly, in their own
                // spelling and case; only the Title header differs from the field.
                columns.AddAttribute(106, "Field", "EXTRAFIELD8");
                columns.AddAttribute(107, "Editable", false);
                columns.AddAttribute(108, "Width", "auto");
                columns.AddAttribute(109, "Title", "Title");
                columns.AddAttribute(110, "ShowColumnMenu", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(112);
                columns.AddAttribute(113, "Field", "DWRev");
                columns.AddAttribute(114, "Editable", false);
                columns.AddAttribute(115, "Width", "50px");
                columns.AddAttribute(116, "Title", "Rev");
                columns.AddAttribute(117, "ShowColumnMenu", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(119);
                columns.AddAttribute(120, "Field", "DWRevDate");
                columns.AddAttribute(121, "Editable", false);
                columns.AddAttribute(122, "Width", "90px");
                columns.AddAttribute(123, "Title", "Rev Date");
                columns.AddAttribute(124, "ShowColumnMenu", false);
                columns.AddAttribute(125, "Template", (RenderFragment<object>)(context => cell =>
                {
                    // The grid hands each row in as object, so it is cast back to the model before
                    // its date is read.
                    var drawing = context as DrawingListsModel;
                    // A drawing without a revision date gets an empty cell; otherwise the date is
                    // shown in the current culture's short date pattern, without its time.
                    if (drawing.DWRevDate.HasValue)
                    {
                        cell.OpenElement(126, "div");
                        cell.AddAttribute(127, "style", "text-align:center; word-wrap:normal");
                        cell.AddContent(128, drawing.DWRevDate.Value.ToShortDateString());
                        cell.CloseElement();
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(130);
                columns.AddAttribute(131, "Field", "Engineer");
                columns.AddAttribute(132, "Editable", false);
                columns.AddAttribute(133, "Width", "150px");
                columns.AddAttribute(134, "Title", "Engineer");
                columns.AddAttribute(135, "ShowColumnMenu", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(137);
                columns.AddAttribute(138, "Field", "ExtraField5");
                columns.AddAttribute(139, "Editable", false);
                columns.AddAttribute(140, "Width", "auto");
                columns.AddAttribute(141, "Title", "Unit");
                columns.AddAttribute(142, "ShowColumnMenu", false);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(144);
                columns.AddAttribute(145, "Field", "CONO");
                columns.AddAttribute(146, "Editable", false);
                columns.AddAttribute(147, "Width", "75px");
                columns.AddAttribute(148, "Title", "CONO");
                columns.AddAttribute(149, "ShowColumnMenu", false);
                columns.CloseComponent();

                // The grid shows the text status sDWStatus, while the status filter compares the
                // numeric DWStatus.
                columns.OpenComponent<GridColumn>(151);
                columns.AddAttribute(152, "Field", "sDWStatus");
                columns.AddAttribute(153, "Editable", false);
                columns.AddAttribute(154, "Width", "90px");
                columns.AddAttribute(155, "Title", "Status");
                columns.AddAttribute(156, "ShowColumnMenu", false);
                columns.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Loads the job list first, because the stored job number is only used if it is found in
        /// that list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            isLoadingData = true;

            listJobs = await Http.GetJsonAsync<List<Job_Model>>("/api/FieldBudgets/GetActiveFieldJobs");
            thisGuyRightHere = localStorage.GetItem<Employee>("thisEmployee");
            var job = localStorage.GetItem<int>("selectedJob");

            // When the stored number is not an active job, no drawings are loaded and the page
            // opens with no job chosen and no search box or status filter.
            if (listJobs.Find(x => x.JobNumber == job) != null)
            {
                await JobSelected(job);
            }
            isLoadingData = false;
            // FilterRequests already sets 4 when a job is loaded; setting it here also covers the
            // start where no job was loaded, so the filter always opens on "All".
            selectStatus = 4;
        }

        /// <summary>
        /// Rebuilds listDW from listDWFull: with selectStatus 2 only drawings whose DWStatus is 2
        /// remain, and with 4 it gets a copy of the whole list. Each call makes a new list object,
        /// so the grid gets a new Data reference.
        /// </summary>
        private async Task StatusChange(object newValue)
        {
            if (selectStatus == 4)
            {
                listDW = new List<DrawingListsModel>(listDWFull);
            }
            else
            {
                listDW = new(listDWFull.Where(p => p.DWStatus == selectStatus));
            }
        }

        /// <summary>
        /// A 0 argument skips the update and just reloads drawings for the job already chosen; any
        /// other value, null included, replaces selectedJob and thisJob first.
        /// </summary>
        private async Task JobSelected(int? sJob = 0)
        {
            if (sJob != 0)
            {
                selectedJob = sJob;
                if (sJob != null)
                {
                    // Only a real job number is stored, so the next visit reopens the last job
                    // actually chosen.
                    localStorage.SetItem("selectedJob", sJob);
                }
                thisJob = listJobs.Where(p => p.JobNumber == sJob).FirstOrDefault();
            }

            //--------------------------------------------
            await FilterRequests();
        }

        /// <summary>
        /// This replaces both lists for the current job. It does not reapply the status filter, so
        /// listDW always ends up as the whole job list, and the radio group goes back to "All".
        /// </summary>
        private async Task FilterRequests()
        {
            // Any reload resets the radio group to "All", since listDW is set to the whole job
            // list below.
            selectStatus = 4;
            // With no job chosen both lists become one new empty list, and StateHasChanged asks
            // for a render so the grid clears.
            if (selectedJob == null)
            {
                listDWFull = new List<DrawingListsModel>();
                listDW = listDWFull;
                StateHasChanged();
            }
            else
            {
                isLoadingData = true;
                // The job number is appended to the path, so job 1234 is fetched from
                // "/api/DWList/GetDrawingList/1234".
                listDWFull = await Http.GetJsonAsync<List<DrawingListsModel>>("/api/DWList/GetDrawingList/" + selectedJob.ToString());
                // Both fields now hold the same list object until StatusChange gives listDW a new
                // one.
                listDW = listDWFull;
                isLoadingData = false;
            }


        }
    }
}
