/*
 * A search page that loads every employee and the job list once, then narrows the employee list in
 * memory as the user types a name or ID, picks a job, or ticks the active and key-employee boxes.
 * Typed text goes into raw fields, and a one-second timer copies it into the fields the filters
 * read, then re-renders. The filter properties form a chain: the job stage reads the ID stage,
 * which reads the name stage, and a final stage applies the active and key flags. Clicking a card
 * fetches that employee's full record and ratings and swaps the list for a detail view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PrinoZa.Shared.Models;
using Telerik.Blazor.Components;
using Blazored.LocalStorage;
using System.Timers;
using MatBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using PrinoZa.Client.Components;
using PrinoZa.Client.Utils;

namespace PrinoZa.Client.Pages;

[Authorize]
[Route("/EmployeeLookup")]

public class EmployeeLookup : ComponentBase, IDisposable
{
    [Inject] private ISyncLocalStorageService localStorage { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private NavigationManager nav { get; set; } = null!;
    [Inject] private IMatToaster toast { get; set; } = null!;
    [Inject] private HttpSafe Http { get; set; } = null!;

    /// <summary>
    /// Set through the callback handed to each Utils.Loader and passed to GLoadingPanel on each
    /// render.
    /// </summary>
    private bool isLoadingData;
    private bool bShowLegend = false;
    /// <summary>
    /// When true, the render shows the detail view of SelectedEmployee instead of the search bar
    /// and list; the view's ShowMe callback writes it back.
    /// </summary>
    private bool ShowView = false;

    /// <summary>
    /// Ticks every 1000 ms once initialisation has loaded the data; each tick pushes the raw text
    /// into the applied filters.
    /// </summary>
    private System.Timers.Timer timer = new System.Timers.Timer(1000);
    private List<Job_Model> Jobs;
    /// <summary>
    /// Null means no job filter; JobSelected sets it before fetching that job's employee IDs.
    /// </summary>
    private int? SelectedJob;

    /// <summary>
    /// Applied filter values, copied from EmployeeNameRaw and EmployeeIDRaw on each tick, so the
    /// list lags typing by up to a second.
    /// </summary>
    private string EmployeeName;
    private string EmployeeID;

    /// <summary>
    /// Starts empty so filters and the list work before loading ends; replaced with the server list
    /// sorted by FullName.
    /// </summary>
    private List<EmployeeLookupInfo> Employees = new();
    private bool ShowActive = true;
    private bool ShowKey = false;

    /// <summary>
    /// IDs returned for SelectedJob; reset to an empty list when the job is cleared.
    /// </summary>
    private List<int> JobEmployees = new();

    /// <summary>
    /// Stricter minimums apply only when inactive employees are included and no job narrows the
    /// list: for example, with the active box unchecked and no job, "d" filters nothing but "da"
    /// does; otherwise one character is enough.
    /// </summary>
    private int EmployeeNameMinLength => !ShowActive && !SelectedJob.HasValue ? 2 : 1;
    private int EmployeeIDMinLength => !ShowActive && !SelectedJob.HasValue ? 3 : 1;

    /// <summary>
    /// True only when the name has the minimum length and, if it splits into a single token, that
    /// token also does: "a ," passes the length check at 3 characters but splits to "a" and fails
    /// at minimum 2. Two or more tokens pass whatever their lengths.
    /// </summary>
    private bool FilterByName
    {
        get
        {
            if (string.IsNullOrEmpty(EmployeeName) || EmployeeName.Length < EmployeeNameMinLength) return false;

            var split = EmployeeName.Split(new[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length == 0 || (split.Length == 1 && split[0].Length < EmployeeNameMinLength)) return false;

            return true;
        }
    }
    /// <summary>
    /// Returned when no name filter applies, so the chain yields an empty list rather than every
    /// employee.
    /// </summary>
    private IEnumerable<EmployeeLookupInfo> Empty = new List<EmployeeLookupInfo>();
    private IEnumerable<EmployeeLookupInfo> EmployeesFilteredByName
    {
        get
        {
            // Each active stage narrows the previous stage's result. With no name, ID or job set,
            // this returns Empty and the list shows nothing. An ID without a name, a selected job
            // or the key-employee box starts from the full Employees list instead.
            if (!FilterByName) return Empty;

            // FilterByName has already ruled out zero tokens, so a count other than one means at
            // least two; only the first two are used, matched as prefixes in either order. "d m"
            // keeps Daniel Morgan through the first pairing and "m d" through the second.
            string[] split = EmployeeName.Split(new[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
            // sometimes have one, sometimes have multiple
            return split.Length != 1 ?
                Employees.Where(x => (x.FirstName.StartsWith(split[0], StringComparison.InvariantCultureIgnoreCase) &&
                                x.LastName.StartsWith(split[1], StringComparison.InvariantCultureIgnoreCase)) ||
                                (x.FirstName.StartsWith(split[1], StringComparison.InvariantCultureIgnoreCase) &&
                                x.LastName.StartsWith(split[0], StringComparison.InvariantCultureIgnoreCase))) :
                Employees.Where(x => x.FirstName.StartsWith(split[0], StringComparison.InvariantCultureIgnoreCase) ||
                                x.LastName.StartsWith(split[0], StringComparison.InvariantCultureIgnoreCase));
        }
    }

    /// <summary>
    /// Same minimum rule as the name: with the active box unchecked and no job, "12" does not
    /// filter but "123" does.
    /// </summary>
    private bool FilterById => !string.IsNullOrEmpty(EmployeeID) && EmployeeID.Length >= EmployeeIDMinLength;
    private IEnumerable<EmployeeLookupInfo> EmployeesFilteredById
    {
        get
        {
            // A prefix match on the ID's text: "12" keeps 123 and 1205. It narrows the name result
            // when a name filter is active, and otherwise starts from every employee.
            if (!FilterById) return EmployeesFilteredByName;
            else return (FilterByName ? EmployeesFilteredByName : Employees).Where(x => x.EmployeeID.ToString().StartsWith(EmployeeID));
        }
    }

    public List<Ratings> empRatings { get; set; }

    private IEnumerable<EmployeeLookupInfo> EmployeesFilteredByJob
    {
        get
        {
            if (!SelectedJob.HasValue) return EmployeesFilteredById;
            else
            {

                // Membership is checked against JobEmployees for each candidate. With no text
                // filters the job alone selects from the full list.
                return (FilterById || FilterByName ? EmployeesFilteredById : Employees).Where(x => JobEmployees.Contains(x.EmployeeID));
            }
        }
    }

    private IEnumerable<EmployeeLookupInfo> EmployeesFiltered
    {
        get
        {
            // The "Do Not Use" check is case-sensitive and runs only in this branch; with the key
            // box ticked, names, ID and job are ignored and all key employees are listed, minus
            // laid-off ones when the active box is ticked.
            if (!ShowKey) return EmployeesFilteredByJob
                        .Where(x => (!ShowActive || !x.Layoff) &&
                            (!ShowKey || x.KeyFieldEmployee) &&
                            !x.FullName.Contains("Do Not Use"));
            else return Employees.Where(x => x.KeyFieldEmployee &&
                            (!ShowActive || !x.Layoff));
        }
    }

    /// <summary>
    /// Jobs are loaded before employees, and the timer starts only after both requests return, so
    /// if either throws the timer never starts.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        using (ShowLoader())
        {
            Jobs = await Http.GetJsonAsync<List<Job_Model>>("api/FieldTime/GetJobs");

            var emp = await Http.GetJsonAsync<List<EmployeeLookupInfo>>("api/EmployeeLookup/GetAllEmployees");
            Employees = emp.OrderBy(x => x.FullName).ToList();

            // The handler runs on the timer's own callback, so each tick re-renders the page even
            // when nothing changed.
            timer.Elapsed += (sender, e) => OnTimerTick();
            timer.Start();
        }
    }

    /// <summary>
    /// The loader gets this component and a setter for isLoadingData; the using blocks that hold it
    /// end when their awaits finish.
    /// </summary>
    protected Utils.Loader ShowLoader(bool refreshOnDispose = false)
    {
        return new Utils.Loader(this, state => isLoadingData = state, refreshOnDispose);
    }

    /// <summary>
    /// Called from the combo box; the EventCallback re-renders after the returned task completes,
    /// so the list reflects the fetched IDs.
    /// </summary>
    private async Task JobSelected(int? jobNumber)
    {
        // Stored before the request, so a render during the await already uses the stricter
        // one-character minimums with the previous JobEmployees.
        SelectedJob = jobNumber;
        if (jobNumber.HasValue)
        {
            using (ShowLoader())
            {
                JobEmployees = await Http.GetJsonAsync<List<int>>($"/api/EmployeeLookup/GetJobEmployees/{jobNumber.Value}");
            }
        }
        else JobEmployees = new List<int>();
    }

    private EmployeeFullInfo SelectedEmployee { get; set; } = null!;

    /// <summary>
    /// Invoked from a card's click; the view is shown only after both requests succeed.
    /// </summary>
    private async Task OpenEmployee(int employeeID)
    {
        using (ShowLoader())
        {
            SelectedEmployee = await Http.GetJsonAsync<EmployeeFullInfo>($"/api/EmployeeLookup/GetEmployeeFullInfo/{employeeID}");
            // Uses the ID from the returned record rather than the clicked one.
            empRatings = await Http.GetJsonAsync<List<Ratings>>($"/api/FieldHiring/GetEmployeeRatings/{SelectedEmployee.EmployeeID}");
            ShowView = true;
        }
    }

    /// <summary>
    /// Bound directly to the text boxes; only OnTimerTick moves them into the fields the filters
    /// read.
    /// </summary>
    private string EmployeeNameRaw, EmployeeIDRaw;

    private void OnTimerTick()
    {
        EmployeeName = EmployeeNameRaw;
        EmployeeID = EmployeeIDRaw;
        StateHasChanged();
    }

    /// <summary>
    /// Stops further ticks so the page stops asking to re-render after it is removed.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (timer.Enabled) timer.Stop();
    }

    /// <summary>
    /// Hand-built render tree; each sequence number marks a fixed source position, so new nodes
    /// need their own numbers rather than reusing or renumbering by branch.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<link href=\"css/FieldTime.css\" rel=\"stylesheet\">\r\n<link href=\"css/EmployeeLookup.css\" rel=\"stylesheet\">\r\n\r\n");
        builder.OpenComponent<GLoadingPanel>(1);
        builder.AddAttribute(2, "IsLoadingData", isLoadingData);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "g-header");
        builder.OpenComponent<GPageTitle>(5);
        builder.CloseComponent();
        builder.OpenComponent<GMenu>(6);
        // The single Info item opens the legend window by setting bShowLegend.
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(menu =>
        {
            menu.OpenComponent<GMenuItem>(8);
            menu.AddAttribute(9, "Title", "Info");
            menu.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => bShowLegend = true));
            menu.AddAttribute(11, "Icon", GMenuItem.IconName.Info);
            menu.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Search bar and list, or the detail view; the filter fields are not reset, so returning
        // from the view restores the previous search.
        if (!ShowView)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "style", "margin:5px 5px");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "g-searchbar");

            builder.OpenComponent<TelerikTextBox>(16);
            builder.AddAttribute(17, "PlaceHolder", "Employee Name");
            builder.AddAttribute(18, "Class", "g-searchbox");
            builder.AddAttribute(19, "Width", "200px");
            builder.AddAttribute(20, "Value", EmployeeNameRaw);
            // Only the raw field changes here; the list updates on the next tick.
            builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EmployeeNameRaw = value));
            builder.AddAttribute(22, "ValueExpression", (Expression<Func<string>>)(() => EmployeeNameRaw));
            builder.CloseComponent();

            builder.OpenComponent<TelerikTextBox>(23);
            builder.AddAttribute(24, "PlaceHolder", "Employee ID");
            builder.AddAttribute(25, "Class", "g-searchbox");
            builder.AddAttribute(26, "Width", "200px");
            builder.AddAttribute(27, "Value", EmployeeIDRaw);
            builder.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EmployeeIDRaw = value));
            builder.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => EmployeeIDRaw));
            builder.CloseComponent();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "g-searchbox");
            builder.OpenComponent<TelerikComboBox<Job_Model, int?>>(32);
            builder.AddAttribute(33, "Filterable", true);
            builder.AddAttribute(34, "ShowClearButton", false);
            builder.AddAttribute(35, "Data", Jobs);
            builder.AddAttribute(36, "TextField", "JobHeader");
            builder.AddAttribute(37, "ValueField", "JobNumber");
            builder.AddAttribute(38, "Value", SelectedJob);
            // Delegates to JobSelected so the job's employee IDs load before the filter applies.
            builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<int?>(this, i => JobSelected(i)));
            builder.AddAttribute(40, "Placeholder", "Job Number");
            builder.AddAttribute(41, "Width", "300px");
            builder.AddAttribute(42, "ComboBoxSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<ComboBoxPopupSettings>(43);
                settings.AddAttribute(44, "Height", "400px");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(45, "label");
            builder.AddAttribute(46, "class", "g-searchbox");
            builder.AddContent(47, " Only active employees: ");
            builder.OpenComponent<TelerikCheckBox<bool>>(48);
            builder.AddAttribute(49, "Value", ShowActive);
            // Checkbox changes apply at once, and also change the minimum name and ID lengths.
            builder.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowActive = value));
            builder.AddAttribute(51, "ValueExpression", (Expression<Func<bool>>)(() => ShowActive));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(52, "label");
            builder.AddAttribute(53, "class", "g-searchbox");
            builder.AddContent(54, " Show key employees: ");
            builder.OpenComponent<TelerikCheckBox<bool>>(55);
            builder.AddAttribute(56, "Value", ShowKey);
            builder.AddAttribute(57, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowKey = value));
            builder.AddAttribute(58, "ValueExpression", (Expression<Func<bool>>)(() => ShowKey));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<TelerikListView<EmployeeLookupInfo>>(59);
            // The whole filter chain is evaluated on each render, including every timer tick.
            builder.AddAttribute(60, "Data", EmployeesFiltered);
            builder.AddAttribute(61, "Width", "auto");
            builder.AddAttribute(62, "Height", "auto");
            builder.AddAttribute(63, "Class", "visMain");
            builder.AddAttribute(64, "Template", (RenderFragment<EmployeeLookupInfo>)(employee => card =>
            {
                card.OpenElement(65, "div");
                // Laid-off employees get separate card and title classes.
                card.AddAttribute(66, "class", !employee.Layoff ? "k-card" : "k-cardLayoff");
                card.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEmployee(employee.EmployeeID)));
                card.OpenElement(68, "div");
                card.AddAttribute(69, "class", "k-card-header");
                card.OpenElement(70, "h4");
                card.AddAttribute(71, "class", !employee.Layoff ? "k-card-title" : "k-card-titleLayoff");
                card.OpenElement(72, "span");
                card.OpenElement(73, "b");
                card.AddAttribute(74, "style", "font-weight: bold; font-size:large;");
                // The rating is cast to int, so any fractional part is dropped before comparing:
                // -1 or a no-hire flag gives a red asterisk, and something like 0.4 becomes 0 and
                // shows "- 0", while other values print unrounded.
                if (employee.NoHireList || (int)employee.AverageRating == -1)
                {
                    card.AddContent(75, $"{employee.FullName} - {employee.EmployeeID}");
                    card.AddContent(76, " ");
                    card.AddMarkupContent(77, "<span style=\"color: red\">*</span>");
                }
                else if ((int)employee.AverageRating == 0)
                {
                    card.AddContent(78, $"{employee.FullName} - {employee.EmployeeID} - 0");
                }
                else
                {
                    card.AddContent(79, $"{employee.FullName} - {employee.EmployeeID} - {employee.AverageRating}");
                }
                card.CloseElement();
                card.CloseElement();
                card.AddMarkupContent(80, "<br>");
                card.CloseElement();
                card.CloseElement();
                card.CloseElement();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<EmployeeLookup_View>(81);
            builder.AddAttribute(82, "Employee", SelectedEmployee);
            builder.AddAttribute(83, "empRatings", empRatings);
            // The view calls ShowMe to change ShowView, for example false to return to the list.
            builder.AddAttribute(84, "ShowMe", EventCallback.Factory.Create<bool>(this, visible => ShowView = visible));
            builder.CloseComponent();
        }

        // Modal legend bound both ways to bShowLegend, so its Close action hides it.
        builder.OpenComponent<TelerikWindow>(85);
        builder.AddAttribute(86, "Top", "5vh");
        builder.AddAttribute(87, "Width", "20em");
        builder.AddAttribute(88, "Centered", true);
        builder.AddAttribute(89, "Modal", true);
        builder.AddAttribute(90, "Draggable", true);
        builder.AddAttribute(91, "Visible", bShowLegend);
        builder.AddAttribute(92, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => bShowLegend = value));
        builder.AddAttribute(93, "WindowTitle", (RenderFragment)(title => title.AddContent(94, "Information")));
        // The examples follow the name filter: a single token matches the start of either name,
        // and two tokens match first and last names in either order.
        builder.AddAttribute(95, "WindowContent", (RenderFragment)(content => content.AddMarkupContent(96,
            "\r\n        Examples of search strings that search for Daniel Morgan:<br><br>\r\n        da<br>\r\n        mo<br>\r\n        daniel<br>\r\n        morgan<br>\r\n        d m<br>\r\n        m d<br>\r\n        da morgan<br>\r\n        mo daniel<br>")));
        builder.AddAttribute(97, "WindowActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<WindowAction>(98);
            actions.AddAttribute(99, "Name", "Close");
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
