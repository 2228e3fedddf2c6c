/*
 * Shows special agreements in a Telerik grid, built in C# rather than markup, lets a row be edited
 * in a popup and posted back, and opens a modal form for creating a new agreement.
 * OnInitializedAsync calls LoadData, which fetches the agreement list and then fills the applicant
 * and job lists on the shared newSpecialAgreement model. In the create form, the applicant and job
 * pickers narrow each other's lists by matching an applicant's applied-for state with a job's
 * state. The agreement types offered by both the create form and the row editor come from the
 * shared agreementTypes list, which LoadSpecialAgreementTypes rebuilds for one employee number at
 * a time. The mode field decides whether the modal window is rendered, and each create or update
 * post is followed by a reload of the grid data.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq.Expressions;
using Blazored.FluentValidation;
using PrinoZa.Client.Extensions;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models.Applicants;
using PrinoZa.Shared.Models.SpecialAgreements;
using PrinoZa.Shared.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.SvgIcons;

namespace PrinoZa.Client.Components.SpecialAgreements;

public partial class SpecialAgreementsGrid : ComponentBase
{
    /// <summary>
    /// Grid renders only the grid; Add also renders the modal create window at the end of
    /// BuildRenderTree.
    /// </summary>
    protected enum Mode
    {
        Grid,
        Add
    }

    /// <summary>
    /// Pairs an agreement type value with the text shown in the drop-down lists.
    /// LoadSpecialAgreementTypes fills Text from GetDescription on the value, and the drop-downs
    /// bind their selected value to Value.
    /// </summary>
    protected readonly record struct SpecialAgreementType(SpecialAgreementTypes Value, string Text);

    /// <summary>
    /// CSS class for labels in the create form and in the form-style switch and text box helpers.
    /// The grid's switch rows render their labels without a class.
    /// </summary>
    private const string FormLabelClass = "label form-label";
    
    [Inject]
    private ILogger<SpecialAgreementsGrid> logger { get; set; } = null!;

    /// <summary>
    /// Every server call in this component, for reads and for posts, goes through this injected
    /// client.
    /// </summary>
    [Inject]
    private HttpSafe httpClient { get; set; } = null!;

    /// <summary>
    /// Set by the component reference capture inside RenderCreateForm, so it stays null until the
    /// create window has rendered. OnCreateSpecialAgreement uses it, and it can only run from the
    /// Create button inside that window.
    /// </summary>
    private FluentValidationValidator? fluentValidator { get; set; }

    /// <summary>
    /// Captured from the create form's validation summary in the same way as fluentValidator.
    /// </summary>
    private TelerikValidationSummary? validationSummary { get; set; }

    /// <summary>
    /// Starts as Grid. The toolbar's Add command switches it to Add, and Cancel or a successful
    /// create switch it back, which removes the window from the render tree.
    /// </summary>
    private Mode mode { get; set; } = Mode.Grid;

    /// <summary>
    /// Bound as the grid's Data. LoadData replaces the whole collection instead of changing it in
    /// place, so after each reload the grid receives a new instance.
    /// </summary>
    private ObservableCollection<SpecialAgreementGridItemViewModel> data { get; set; } = new(){};

    /// <summary>
    /// Shared by the create form's type drop-down and the row editor's. Whichever of
    /// LoadSpecialAgreementTypes, the Add handler or the applicant-changed handler wrote it last
    /// decides what both drop-downs show. An empty list disables the create form's drop-down.
    /// </summary>
    private IList<SpecialAgreementType> agreementTypes { get; set; } = new List<SpecialAgreementType>();

    /// <summary>
    /// The same list instance is handed to the grid state in OnStateInitHandler. That lets
    /// OnUpdateIsActiveFilter change the IsActive filter value through it. Both filter handlers
    /// take its first entry to be the composite IsActive filter.
    /// </summary>
    private IList<IFilterDescriptor> filterDescriptors { get; set; } = new List<IFilterDescriptor>();

    /// <summary>
    /// The create form's model. Besides the fields posted on Create, it carries the applicant and
    /// job lists that the two pickers show and the chosen applicant and job text that the handlers
    /// read.
    /// </summary>
    private CreateSpecialAgreementGridItemViewModel newSpecialAgreement { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        // Loads the grid rows and both picker lists before the base initialization call. Blazor
        // renders again once this method's task completes, so the grid then shows the fetched
        // rows.
        await LoadData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Replaces the grid data, then rebuilds the applicant list, then the job list. The order
    /// matters: LoadJobsData looks up the chosen applicant in AvailableApplicants, which
    /// LoadApplicantsData has just rebuilt, so the job filtering sees the current applicant list.
    /// </summary>
    private async Task LoadData()
    {
        // fetch data
        var specialAgreements = await httpClient.GetFromJsonAsync<IList<SpecialAgreementGridItemViewModel>>("api/SpecialAgreement/List");
        data = new ObservableCollection<SpecialAgreementGridItemViewModel>(specialAgreements!);
        await LoadApplicantsData();
        await LoadJobsData();
    }

    private async Task LoadApplicantsData()
    {
        // With a job chosen, only applicants whose applied-for state matches that job's state are
        // kept. With no job text, every applicant from the server is offered.
        if (!string.IsNullOrWhiteSpace(newSpecialAgreement.ChosenJob))
        {
            // load applicants
            var chosenJob = newSpecialAgreement.AvailableJobs.FirstOrDefault(j => j.JobTitleAndNumber.Equals(newSpecialAgreement.ChosenJob, StringComparison.InvariantCultureIgnoreCase));
            var applicants = await httpClient.GetFromJsonAsync<IList<ApplicantViewModel>>("api/Applicant/List");
            // Both states are trimmed and compared ignoring case. For example, an applicant state
            // of " ca" keeps that applicant for a job whose state is "CA ". The filtered sequence
            // is copied into a new list, so the picker gets a fresh instance.
            newSpecialAgreement.AvailableApplicants = new List<ApplicantViewModel>(applicants!.Where(x => x.AppliedForState.Trim().Equals(chosenJob!.JobState.Trim(), StringComparison.InvariantCultureIgnoreCase)));
        }
        else
        {
            // load all applicants
            var applicants = await httpClient.GetFromJsonAsync<IList<ApplicantViewModel>>("api/Applicant/List");
            newSpecialAgreement.AvailableApplicants = new List<ApplicantViewModel>(applicants!);
        }
    }

    private async Task LoadJobsData()
    {
        // The full job list is fetched on every call, and any narrowing happens here on the
        // client.
        var allJobs = await httpClient.GetFromJsonAsync<IList<SpecialAgreementJobViewModel>>("api/SpecialAgreement/Jobs");

        // An ApplicantId above zero is taken to mean an applicant is chosen. Zero or less leaves
        // every job offered.
        if (newSpecialAgreement.ApplicantId > 0)
        {
            // Only the applicant's state is trimmed, and the job states are then compared with ==,
            // which is exact and case-sensitive. If the id is not in AvailableApplicants, the
            // state is null, and the check below matches only jobs whose state is null.
            var chosenApplicantState = newSpecialAgreement.AvailableApplicants.FirstOrDefault(a => a.Id == newSpecialAgreement.ApplicantId)?.AppliedForState.Trim();
            // Falls back to all jobs when no job shares the applicant's state, so the picker never
            // goes empty just because an applicant is chosen. For example, an applicant whose
            // state has no jobs still sees the whole list.
            if (allJobs!.Any(x => x.JobState == chosenApplicantState))
            {
                var filteredJobs = allJobs.Where(x => x.JobState == chosenApplicantState).ToList();
                newSpecialAgreement.AvailableJobs = new List<SpecialAgreementJobViewModel>(filteredJobs);
            }
            else
            { 
                // set to all jobs if no jobs found for chosen applicant
                newSpecialAgreement.AvailableJobs = new List<SpecialAgreementJobViewModel>(allJobs!);
            }
        }
        else 
        {
            // set to all jobs if no applicant chosen
            newSpecialAgreement.AvailableJobs = new List<SpecialAgreementJobViewModel>(allJobs!);
        }
    }

    /// <summary>
    /// Only key field employees may get a DirectAppointment agreement, and it is listed first.
    /// Everyone else, including an applicant with no employee number (zero or less), gets only
    /// Advancement, and the server is not asked. employeeNumber is the create form's chosen
    /// applicant's, or the edited row's.
    /// </summary>
    private async Task LoadSpecialAgreementTypes(int employeeNumber)
    {
        // Stays false when there is no positive employee number. In that case no request is sent
        // and the list ends up holding Advancement alone.
        var isKeyFieldEmployee = false;
        if (employeeNumber > 0)
        {
            isKeyFieldEmployee = await httpClient.GetJsonAsync<bool>($"/api/FieldHiring/IsKeyFieldEmployee/{employeeNumber}");
        }

        // Built as a new list on each call, so a call never adds to the entries left by an earlier
        // one.
        agreementTypes = new List<SpecialAgreementType>();
        if (isKeyFieldEmployee)
        {
            agreementTypes.Add(new SpecialAgreementType(SpecialAgreementTypes.DirectAppointment, SpecialAgreementTypes.DirectAppointment.GetDescription()));
        }
        agreementTypes.Add(new SpecialAgreementType(SpecialAgreementTypes.Advancement, SpecialAgreementTypes.Advancement.GetDescription()));
    }

    /// <summary>
    /// Runs when the grid initializes its state and sets the starting filter and sort. Each call
    /// adds another composite entry to filterDescriptors, and the IsActive filter handlers only
    /// ever read or write the first one.
    /// </summary>
    private void OnStateInitHandler(GridStateEventArgs<SpecialAgreementGridItemViewModel> args)
    {
        // sets default filter to show only active special agreements initially
        filterDescriptors.Add(new CompositeFilterDescriptor
        {
            LogicalOperator = FilterCompositionLogicalOperator.Or,
            FilterDescriptors = new FilterDescriptorCollection
            {
                new FilterDescriptor { Member = nameof(SpecialAgreementGridItemViewModel.IsActive), Operator = FilterOperator.IsEqualTo, Value = true }
            }
        });

        // Sorts by last name, then first name, then middle name, all ascending. BuildRenderTree
        // enables sorting on several columns through SortMode.Multiple. The filter list handed
        // over here is the same instance the IsActive menu handlers change.
        args.GridState = new GridState<SpecialAgreementGridItemViewModel>
        {
            SortDescriptors = new List<SortDescriptor>()
            {
                new()
                {
                    Member = nameof(SpecialAgreementGridItemViewModel.ApplicantLastName),
                    SortDirection = ListSortDirection.Ascending
                },
                new()
                {
                    Member = nameof(SpecialAgreementGridItemViewModel.ApplicantFirstName),
                    SortDirection = ListSortDirection.Ascending
                },
                new()
                {
                    Member = nameof(SpecialAgreementGridItemViewModel.ApplicantMiddleName),
                    SortDirection = ListSortDirection.Ascending
                }
            },
            FilterDescriptors = filterDescriptors
        };
    }

    /// <summary>
    /// Runs only the validator's "Errors" rule set and stores the result on the model as IsValid.
    /// If any rule in that set fails, nothing is posted and the window stays open showing the
    /// entered values.
    /// </summary>
    private async Task OnCreateSpecialAgreement()
    {
        newSpecialAgreement.IsValid = fluentValidator!.ValidateRuleSets(new List<string> { "Errors" });

        if (!newSpecialAgreement.IsValid)
        {
            return;
        }

        // Send the special agreement to the server
        var isSuccessful = await httpClient.PostJsonAsync<bool, CreateSpecialAgreementGridItemViewModel>("/api/SpecialAgreement/Create", newSpecialAgreement);

        // The grid is reloaded whatever the server answered, so a failed create still refreshes
        // the rows while the window stays open.
        await LoadData();

        // Only a true answer replaces the model and closes the window. On false, the entered
        // values remain so the user can correct them and press Create again.
        if (isSuccessful)
        {
            // A fresh model, as on Cancel, so the next Add starts empty.
            newSpecialAgreement = new CreateSpecialAgreementGridItemViewModel();
            // reload data on successful creation
            await LoadData();
            // back to grid after create successful
            mode = Mode.Grid;
        }
    }



    /// <summary>
    /// Copies the popup's editable fields into an update model, with Id identifying the row. The
    /// applicant, job and active flag are not among the copied fields. After the post, LoadData
    /// replaces the rows with what the server now holds.
    /// </summary>
    private async Task OnRowUpdate(GridCommandEventArgs args)
    {
        // args.Item holds the values edited in the popup, cast back to the grid's item type.
        var specialAgreement = args.Item as SpecialAgreementGridItemViewModel;
        var updateModel = new UpdateSpecialAgreementGridItemViewModel()
        {
            Id = specialAgreement!.Id,
            EndDate = specialAgreement.EndDate,
            HotelPaid = specialAgreement.HotelPaid,
            BenefitLocal = specialAgreement.BenefitLocal,
            UnionLocal = specialAgreement.UnionLocal,
            MileagePaid = specialAgreement.MileagePaid,
            Notes = specialAgreement.Notes,
            PerDiem = specialAgreement.PerDiem,
            PerDiemAmount = specialAgreement.PerDiemAmount,
            StartDate = specialAgreement.StartDate,
            Type = specialAgreement.Type
        };

        // Send the special agreement to the server
        await httpClient.PostAsJsonAsync<UpdateSpecialAgreementGridItemViewModel>("/api/SpecialAgreement/", updateModel);

        // Reloading replaces the whole data collection, so the grid shows the server's copy of the
        // row instead of the edited values.
        await LoadData();
    }

     private void OnCreateSpecialAgreementAddClicked(GridCommandEventArgs args)
     {
         // Cancelling the grid's own Add command keeps it from inserting a blank row. Switching to
         // Add mode shows the modal create window instead.
         args.IsCancelled = true;
         mode = Mode.Add;
         // No applicant is chosen yet, so no types are offered from an earlier form or row.
         agreementTypes = new List<SpecialAgreementType>();
     }

     /// <summary>
     /// Writes the switch value in two places. One is the filter menu context's first descriptor,
     /// which the menu's Filter button applies. The other is the first entry of filterDescriptors,
     /// the list the grid state was built from. Both casts take those first entries to be plain
     /// FilterDescriptors.
     /// </summary>
     private void OnUpdateIsActiveFilter(bool isActive, FilterMenuTemplateContext context)
     {
         ((FilterDescriptor)context.FilterDescriptor.FilterDescriptors.First()).Value = isActive;
         ((FilterDescriptor)((CompositeFilterDescriptor)filterDescriptors.First()).FilterDescriptors.First()).Value = isActive;
     }

     /// <summary>
     /// Reloads the rows from the server first and then applies the menu's filter, so the filter
     /// runs over fresh data.
     /// </summary>
     private async Task ApplyIsActiveFilter(FilterMenuTemplateContext filterContext)
     {
         await LoadData();
         await filterContext.FilterAsync();
     }

     private async Task OnCreateSpecialAgreementApplicantChanged(object? value)
     {
         // A blank picker value or an ApplicantId of zero counts as no applicant: the shown text
         // is cleared and the type list is emptied, which disables the type drop-down.
         if (string.IsNullOrWhiteSpace(value as string) || newSpecialAgreement.ApplicantId == 0)
         {
             newSpecialAgreement.ChosenApplicant = string.Empty;
             agreementTypes = new List<SpecialAgreementType>();
         }
         else
         {
             // Jobs are narrowed to the chosen applicant's state first, then the types are loaded
             // for that applicant's employee number. A key field employee gets DirectAppointment
             // and Advancement; anyone else gets Advancement only.
             await LoadJobsData();
             await LoadSpecialAgreementTypes(newSpecialAgreement.EmployeeNumber);
         }
     }

     private async Task OnCreateSpecialAgreementJobChanged(object? value)
     {
         // Anything other than a string, such as a cleared picker, clears both the job number and
         // the chosen text.
         if (value is string valueString)
         {
             var job = newSpecialAgreement.AvailableJobs.FirstOrDefault(j => j.JobTitleAndNumber.Equals(valueString, StringComparison.InvariantCultureIgnoreCase));

             // Only a job found in AvailableJobs with a positive JobNumber is kept, with its
             // number stored as text. For example, a matched job numbered 1234 sets JobNumber to
             // "1234". Text that matches no job, or a job numbered zero or less, clears both
             // fields.
             if (job?.JobNumber > 0)
             {
                 newSpecialAgreement.JobNumber = job?.JobNumber.ToString() ?? string.Empty;
             }
             else
             {
                 newSpecialAgreement.JobNumber = string.Empty;
                 newSpecialAgreement.ChosenJob = string.Empty;
             }
         }
         else
         {
             newSpecialAgreement.JobNumber = string.Empty;
             newSpecialAgreement.ChosenJob = string.Empty;
         }
         
         // Runs in every case. With a job still chosen, applicants are narrowed to that job's
         // state; with the text cleared, all applicants are offered again.
         await LoadApplicantsData();
     }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals at each call site, so the renderer can match frames
        // between renders.
        builder.OpenComponent<TelerikGrid<SpecialAgreementGridItemViewModel>>(0);
        builder.AddAttribute(1, "Data", data);
        builder.AddAttribute(2, "Height", "90vh");
        builder.AddAttribute(3, "Sortable", true);
        builder.AddAttribute(4, "SortMode", SortMode.Multiple);
        builder.AddAttribute(5, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(6, "Resizable", false);
        builder.AddAttribute(7, "SelectionMode", GridSelectionMode.Multiple);
        builder.AddAttribute(8, "OnAdd", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnCreateSpecialAgreementAddClicked));
        builder.AddAttribute(9, "EditMode", GridEditMode.Popup);
        builder.AddAttribute(10, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<SpecialAgreementGridItemViewModel>>(this, OnStateInitHandler));
        builder.AddAttribute(11, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnRowUpdate));
        builder.AddAttribute(12, "Pageable", true);
        builder.AddAttribute(13, "PageSize", 15);
        // Toolbar and columns are rendered by methods of this class, passed as RenderFragment
        // delegates.
        builder.AddAttribute(14, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        builder.AddAttribute(15, "GridColumns", (RenderFragment)RenderColumns);
        // The row editor offers the types allowed for the edited row's applicant.
        builder.AddAttribute(23, "OnEdit", EventCallback.Factory.Create<GridCommandEventArgs>(this, args => LoadSpecialAgreementTypes(((SpecialAgreementGridItemViewModel)args.Item).EmployeeNumber)));
        builder.CloseComponent();

        // The window is always Visible while it is in the tree. Setting mode back to Grid removes
        // it from the tree, and that is how it closes.
        if (mode == Mode.Add)
        {
            builder.OpenComponent<TelerikWindow>(16);
            builder.AddAttribute(17, "Visible", true);
            builder.AddAttribute(18, "Modal", true);
            builder.AddAttribute(19, "Centered", true);
            builder.AddAttribute(20, "Draggable", false);
            builder.AddAttribute(21, "WindowTitle", (RenderFragment)(titleBuilder => titleBuilder.AddContent(0, "Create Special Agreement")));
            builder.AddAttribute(22, "WindowContent", (RenderFragment)RenderCreateForm);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Static, because it reads no component state. The Add command it issues is handled by
    /// OnCreateSpecialAgreementAddClicked.
    /// </summary>
    private static void RenderToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridCommandButton>(0);
        builder.AddAttribute(1, "Command", "Add");
        builder.AddAttribute(2, "Icon", SvgIcon.Plus);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "Add Special Agreement")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each helper call gets its own outer sequence number. The helpers wrap their frames in a
    /// region, so the numbers inside them can start again at zero without clashing with the numbers
    /// used here.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        RenderReadOnlyColumn(builder, 0, nameof(SpecialAgreementGridItemViewModel.JobNameNumber), "Job", "200px");
        RenderReadOnlyColumn(builder, 1, nameof(SpecialAgreementGridItemViewModel.EmployeeNumberFormatted), "Emp #", "100px");
        RenderReadOnlyColumn(builder, 2, nameof(SpecialAgreementGridItemViewModel.ApplicantLastName), "Last", "120px");
        RenderReadOnlyColumn(builder, 3, nameof(SpecialAgreementGridItemViewModel.ApplicantFirstName), "First", "120px");
        RenderReadOnlyColumn(builder, 4, nameof(SpecialAgreementGridItemViewModel.ApplicantMiddleName), "MI", "100px");

        // agreement type
        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", nameof(SpecialAgreementGridItemViewModel.Type));
        builder.AddAttribute(7, "Editable", true);
        builder.AddAttribute(8, "FilterMenuType", FilterMenuType.CheckBoxList);
        builder.AddAttribute(9, "Width", "170px");
        // The row editor offers the agreementTypes list that OnEdit has LoadSpecialAgreementTypes
        // build for the edited row's applicant.
        builder.AddAttribute(10, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
        {
            // Binds the drop-down to the edited item's Type, with agreementTypes as its options.
            var item = (SpecialAgreementGridItemViewModel)context;
            editorBuilder.OpenComponent<TelerikDropDownList<SpecialAgreementType, SpecialAgreementTypes>>(0);
            editorBuilder.AddAttribute(1, "Data", agreementTypes);
            editorBuilder.AddAttribute(2, "Value", item.Type);
            editorBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<SpecialAgreementTypes>(this, value => item.Type = value));
            editorBuilder.AddAttribute(4, "ValueExpression", (Expression<Func<SpecialAgreementTypes>>)(() => item.Type));
            editorBuilder.CloseComponent();
        }));
        // The cell shows the type's description text instead of its enum name.
        builder.AddAttribute(11, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            templateBuilder.OpenElement(0, "span");
            templateBuilder.AddContent(1, item.Type.GetDescription());
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // active flag with its own filter menu
        builder.OpenComponent<GridColumn>(12);
        builder.AddAttribute(13, "Field", nameof(SpecialAgreementGridItemViewModel.IsActive));
        builder.AddAttribute(14, "Title", "Active");
        builder.AddAttribute(15, "Editable", false);
        builder.AddAttribute(16, "Width", "120px");
        // The switch's starting position is read from the menu context's first descriptor. That
        // value has to be a bool, as OnStateInitHandler sets it.
        builder.AddAttribute(17, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(context => filterBuilder =>
        {
            var isActive = (bool)((FilterDescriptor)context.FilterDescriptor.FilterDescriptors.First()).Value;
            filterBuilder.OpenComponent<TelerikSwitch<bool>>(0);
            filterBuilder.AddAttribute(1, "Id", "IsActiveFilter");
            filterBuilder.AddAttribute(2, "OnLabel", "Active");
            filterBuilder.AddAttribute(3, "OffLabel", "Inactive");
            filterBuilder.AddAttribute(4, "Value", isActive);
            filterBuilder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => OnUpdateIsActiveFilter(value, context)));
            filterBuilder.AddAttribute(6, "Size", "sm");
            filterBuilder.AddAttribute(7, "Width", "90px");
            filterBuilder.CloseComponent();
        }));
        // Replaces the menu's standard buttons with a single Filter button, which reloads the rows
        // and then applies the filter.
        builder.AddAttribute(18, "FilterMenuButtonsTemplate", (RenderFragment<FilterMenuTemplateContext>)(filterContext => buttonsBuilder =>
        {
            buttonsBuilder.OpenComponent<TelerikButton>(0);
            buttonsBuilder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ApplyIsActiveFilter(filterContext)));
            buttonsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "Filter")));
            buttonsBuilder.CloseComponent();
        }));
        builder.AddAttribute(19, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            // Passing false for enabled renders a disabled switch, so the grid cell only displays
            // the flag.
            RenderSwitch(templateBuilder, 0, "IsActive", null, "Active", "Inactive", "90px", false, item.IsActive, value => item.IsActive = value, () => item.IsActive);
        }));
        builder.CloseComponent();

        // With the format M/dd/yyyy, the month has no leading zero but the day does.
        RenderDateColumn(builder, 20, nameof(SpecialAgreementGridItemViewModel.StartDate), "Start");
        RenderDateColumn(builder, 21, nameof(SpecialAgreementGridItemViewModel.EndDate), "End");

        // per diem, hotel and mileage
        builder.OpenComponent<GridColumn>(22);
        builder.AddAttribute(23, "Title", "Benefits");
        builder.AddAttribute(24, "Width", "200px");
        // In the cell, all three switches are disabled, and the amount row appears only while
        // PerDiem is on.
        builder.AddAttribute(25, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            RenderSwitchRow(templateBuilder, 0, "PerDiem", "Per Diem?", false, item.PerDiem, value => item.PerDiem = value, () => item.PerDiem);
            if (item.PerDiem)
            {
                templateBuilder.OpenElement(1, "div");
                templateBuilder.AddAttribute(2, "class", "row mb-1");
                templateBuilder.OpenElement(3, "div");
                templateBuilder.AddAttribute(4, "class", "col");
                templateBuilder.AddContent(5, "Per Diem Amount: ");
                templateBuilder.OpenElement(6, "strong");
                templateBuilder.AddContent(7, "$");
                // The amount is written after a literal "$" with its default text form, while the
                // editor's box uses the C format.
                templateBuilder.AddContent(8, item.PerDiemAmount);
                templateBuilder.CloseElement();
                templateBuilder.CloseElement();
                templateBuilder.CloseElement();
            }
            RenderSwitchRow(templateBuilder, 9, "HotelPaid", "Hotel Paid?", false, item.HotelPaid, value => item.HotelPaid = value, () => item.HotelPaid);
            RenderSwitchRow(templateBuilder, 10, "MileagePaid", "Mileage Paid?", false, item.MileagePaid, value => item.MileagePaid = value, () => item.MileagePaid);
        }));
        // In the popup, the switches are enabled and the amount box appears only while PerDiem is
        // on. Turning PerDiem off hides the box but leaves PerDiemAmount unchanged.
        builder.AddAttribute(26, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            RenderSwitchRow(editorBuilder, 0, "PerDiem", "Per Diem?", true, item.PerDiem, value => item.PerDiem = value, () => item.PerDiem);
            if (item.PerDiem)
            {
                editorBuilder.OpenElement(1, "div");
                editorBuilder.AddAttribute(2, "class", "row mb-1");
                editorBuilder.OpenElement(3, "div");
                editorBuilder.AddAttribute(4, "class", "col");
                RenderLabel(editorBuilder, 5, "PerDiemAmount", "Per Diem Amount");
                editorBuilder.OpenComponent<TelerikNumericTextBox<decimal>>(6);
                editorBuilder.AddAttribute(7, "Id", "PerDiemAmount");
                editorBuilder.AddAttribute(8, "Size", "sm");
                // Format C shows the amount as currency in the current culture.
                editorBuilder.AddAttribute(9, "Format", "C");
                editorBuilder.AddAttribute(10, "Enabled", true);
                editorBuilder.AddAttribute(11, "Value", item.PerDiemAmount);
                editorBuilder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => item.PerDiemAmount = value));
                editorBuilder.AddAttribute(13, "ValueExpression", (Expression<Func<decimal>>)(() => item.PerDiemAmount));
                editorBuilder.CloseComponent();
                editorBuilder.CloseElement();
                editorBuilder.CloseElement();
            }
            RenderSwitchRow(editorBuilder, 14, "HotelPaid", "Hotel Paid?", true, item.HotelPaid, value => item.HotelPaid = value, () => item.HotelPaid);
            RenderSwitchRow(editorBuilder, 15, "MileagePaid", "Mileage Paid?", true, item.MileagePaid, value => item.MileagePaid = value, () => item.MileagePaid);
        }));
        builder.CloseComponent();

        // union locals
        builder.OpenComponent<GridColumn>(27);
        builder.AddAttribute(28, "Field", nameof(SpecialAgreementGridItemViewModel.UnionLocal));
        builder.AddAttribute(29, "Title", "Local #");
        builder.AddAttribute(30, "Width", "120px");
        builder.AddAttribute(31, "Filterable", false);
        // Each local is shown only when it has non-blank text, the benefit local first. A row with
        // neither local shows an empty cell.
        builder.AddAttribute(32, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            if (!string.IsNullOrWhiteSpace(item.BenefitLocal))
            {
                RenderLabeledValueRow(templateBuilder, 0, "Home Local # For Benefit: ", item.BenefitLocal);
            }
            if (!string.IsNullOrWhiteSpace(item.UnionLocal))
            {
                RenderLabeledValueRow(templateBuilder, 1, "Pay Rate Local #: ", item.UnionLocal);
            }
        }));
        builder.AddAttribute(33, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            // The benefit local box is offered only on DirectAppointment rows, checked against the
            // item's current Type. The pay rate local box is always shown.
            if (item.Type == SpecialAgreementTypes.DirectAppointment)
            {
                editorBuilder.OpenElement(0, "div");
                editorBuilder.AddAttribute(1, "class", "row mb-1");
                RenderTextBoxColumn(editorBuilder, 2, "BenefitLocal", "Home Local # For Benefit:", item.BenefitLocal, value => item.BenefitLocal = value, () => item.BenefitLocal);
                editorBuilder.CloseElement();
            }
            editorBuilder.OpenElement(3, "div");
            editorBuilder.AddAttribute(4, "class", "row mb-1");
            RenderTextBoxColumn(editorBuilder, 5, "UnionLocal", "Pay Rate Local #:", item.UnionLocal, value => item.UnionLocal = value, () => item.UnionLocal);
            editorBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // notes
        builder.OpenComponent<GridColumn>(34);
        builder.AddAttribute(35, "Field", nameof(SpecialAgreementGridItemViewModel.Notes));
        builder.AddAttribute(36, "Width", "300px");
        builder.AddAttribute(37, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
        {
            var item = (SpecialAgreementGridItemViewModel)context;
            editorBuilder.OpenComponent<TelerikTextArea>(0);
            // The notes box can only be resized vertically.
            editorBuilder.AddAttribute(1, "ResizeMode", TextAreaResizeMode.Vertical);
            editorBuilder.AddAttribute(2, "Value", item.Notes);
            editorBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.Notes = value));
            editorBuilder.AddAttribute(4, "ValueExpression", (Expression<Func<string>>)(() => item.Notes));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Edit is the only command. It opens the popup editor, and the grid's OnEdit callback
        // loads the agreement types for that row's employee.
        builder.OpenComponent<GridCommandColumn>(38);
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(commandBuilder =>
        {
            commandBuilder.OpenComponent<GridCommandButton>(0);
            commandBuilder.AddAttribute(1, "Command", "Edit");
            commandBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "Edit")));
            commandBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The window leaves the tree in Grid mode, so each Add builds this form again around whatever
    /// newSpecialAgreement holds at that point.
    /// </summary>
    private void RenderCreateForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", newSpecialAgreement);
        builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<FluentValidationValidator>(0);
            // OnCreateSpecialAgreement validates through this captured reference. The validator
            // sits inside the EditForm so it attaches to the form's edit context.
            formBuilder.AddComponentReferenceCapture(1, value => fluentValidator = (FluentValidationValidator)value);
            formBuilder.CloseComponent();

            formBuilder.OpenComponent<TelerikValidationSummary>(2);
            formBuilder.AddAttribute(3, "Class", "rounded-3 mt-2");
            formBuilder.AddComponentReferenceCapture(4, value => validationSummary = (TelerikValidationSummary)value);
            formBuilder.CloseComponent();

            // applicant and job
            formBuilder.OpenElement(5, "div");
            formBuilder.AddAttribute(6, "class", "row mb-1");
            formBuilder.OpenElement(7, "div");
            formBuilder.AddAttribute(8, "class", "col");
            RenderLabel(formBuilder, 9, "ApplicantId", "Applicant:", FormLabelClass);
            // The applicant picker searches AvailableApplicants by DisplayName with a contains
            // filter once typing pauses for 1000 ms. ValueChanged stores the text in
            // ChosenApplicant, and OnChange starts the job and type refresh.
            formBuilder.OpenComponent<TelerikAutoComplete<ApplicantViewModel>>(10);
            formBuilder.AddAttribute(11, "Id", "ApplicantId");
            formBuilder.AddAttribute(12, "Class", "form-control");
            formBuilder.AddAttribute(13, "Data", newSpecialAgreement.AvailableApplicants);
            formBuilder.AddAttribute(14, "ClearButton", true);
            formBuilder.AddAttribute(15, "DebounceDelay", 1000);
            formBuilder.AddAttribute(16, "Placeholder", "search for Applicant");
            formBuilder.AddAttribute(17, "Filterable", true);
            formBuilder.AddAttribute(18, "FilterOperator", StringFilterOperator.Contains);
            formBuilder.AddAttribute(19, "ValueField", nameof(ApplicantViewModel.DisplayName));
            formBuilder.AddAttribute(20, "OnChange", EventCallback.Factory.Create<object>(this, OnCreateSpecialAgreementApplicantChanged));
            formBuilder.AddAttribute(21, "Value", newSpecialAgreement.ChosenApplicant);
            formBuilder.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newSpecialAgreement.ChosenApplicant = value));
            formBuilder.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => newSpecialAgreement.ChosenApplicant));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.OpenElement(24, "div");
            formBuilder.AddAttribute(25, "class", "col");
            RenderLabel(formBuilder, 26, "JobNumber", "Job:", FormLabelClass);
            // The job picker works the same way over AvailableJobs by JobTitleAndNumber. Its
            // OnChange sets JobNumber and narrows the applicant list.
            formBuilder.OpenComponent<TelerikAutoComplete<SpecialAgreementJobViewModel>>(27);
            formBuilder.AddAttribute(28, "Id", "JobNumber");
            formBuilder.AddAttribute(29, "Class", "form-control");
            formBuilder.AddAttribute(30, "ValueField", nameof(SpecialAgreementJobViewModel.JobTitleAndNumber));
            formBuilder.AddAttribute(31, "OnChange", EventCallback.Factory.Create<object>(this, OnCreateSpecialAgreementJobChanged));
            formBuilder.AddAttribute(32, "Data", newSpecialAgreement.AvailableJobs);
            formBuilder.AddAttribute(33, "ClearButton", true);
            formBuilder.AddAttribute(34, "DebounceDelay", 1000);
            formBuilder.AddAttribute(35, "Placeholder", "search for Job Number");
            formBuilder.AddAttribute(36, "Filterable", true);
            formBuilder.AddAttribute(37, "FilterOperator", StringFilterOperator.Contains);
            formBuilder.AddAttribute(38, "Value", newSpecialAgreement.ChosenJob);
            formBuilder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newSpecialAgreement.ChosenJob = value));
            formBuilder.AddAttribute(40, "ValueExpression", (Expression<Func<string>>)(() => newSpecialAgreement.ChosenJob));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.CloseElement();

            // agreement type
            formBuilder.OpenElement(41, "div");
            formBuilder.AddAttribute(42, "class", "row mb-1");
            formBuilder.OpenElement(43, "div");
            formBuilder.AddAttribute(44, "class", "col");
            RenderLabel(formBuilder, 45, "Type", "Type:", FormLabelClass);
            formBuilder.OpenComponent<TelerikDropDownList<SpecialAgreementType, SpecialAgreementTypes>>(46);
            formBuilder.AddAttribute(47, "Data", agreementTypes);
            // Disabled while agreementTypes is empty. The Add handler empties the list, and
            // choosing an applicant fills it.
            formBuilder.AddAttribute(48, "Enabled", agreementTypes.Any());
            formBuilder.AddAttribute(49, "Value", newSpecialAgreement.Type);
            formBuilder.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<SpecialAgreementTypes>(this, value => newSpecialAgreement.Type = value));
            formBuilder.AddAttribute(51, "ValueExpression", (Expression<Func<SpecialAgreementTypes>>)(() => newSpecialAgreement.Type));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.CloseElement();

            // start and end dates
            formBuilder.OpenElement(52, "div");
            formBuilder.AddAttribute(53, "class", "row mb-1");
            formBuilder.OpenElement(54, "div");
            formBuilder.AddAttribute(55, "class", "col");
            RenderLabel(formBuilder, 56, "StartDate", "Start:", FormLabelClass);
            // The dates use the plain HTML date input built by RenderDateInput.
            RenderDateInput(formBuilder, 57, "StartDate", newSpecialAgreement.StartDate, value => newSpecialAgreement.StartDate = value);
            formBuilder.CloseElement();
            formBuilder.OpenElement(58, "div");
            formBuilder.AddAttribute(59, "class", "col");
            RenderLabel(formBuilder, 60, "EndDate", "End:", FormLabelClass);
            RenderDateInput(formBuilder, 61, "EndDate", newSpecialAgreement.EndDate, value => newSpecialAgreement.EndDate = value);
            formBuilder.CloseElement();
            formBuilder.CloseElement();

            // home local for benefit only applies to direct appointments
            if (newSpecialAgreement.Type == SpecialAgreementTypes.DirectAppointment)
            {
                formBuilder.OpenElement(62, "div");
                formBuilder.AddAttribute(63, "class", "row mb-1");
                // The number box appears only while the switch is on. Turning the switch off hides
                // the box but keeps its text in the model.
                RenderFormSwitchColumn(formBuilder, 64, "HasHomeLocalForBenefit", "Has Home Local # For Benefit:", newSpecialAgreement.HasHomeLocalForBenefit, value => newSpecialAgreement.HasHomeLocalForBenefit = value, () => newSpecialAgreement.HasHomeLocalForBenefit);
                if (newSpecialAgreement.HasHomeLocalForBenefit)
                {
                    RenderTextBoxColumn(formBuilder, 65, "HomeLocalNumberForBenefit", "Home Local # For Benefit:", newSpecialAgreement.HomeLocalNumberForBenefit, value => newSpecialAgreement.HomeLocalNumberForBenefit = value, () => newSpecialAgreement.HomeLocalNumberForBenefit);
                }
                formBuilder.CloseElement();
            }

            // pay rate local
            formBuilder.OpenElement(66, "div");
            formBuilder.AddAttribute(67, "class", "row mb-1");
            RenderFormSwitchColumn(formBuilder, 68, "HasPayRateLocal", "Pay Rate Local:", newSpecialAgreement.HasPayRateLocal, value => newSpecialAgreement.HasPayRateLocal = value, () => newSpecialAgreement.HasPayRateLocal);
            // The pay rate local row follows the same pattern: the text box shows only while
            // HasPayRateLocal is on.
            if (newSpecialAgreement.HasPayRateLocal)
            {
                RenderTextBoxColumn(formBuilder, 69, "PayRateLocalNumber", "Pay Rate Local #:", newSpecialAgreement.PayRateLocalNumber, value => newSpecialAgreement.PayRateLocalNumber = value, () => newSpecialAgreement.PayRateLocalNumber);
            }
            formBuilder.CloseElement();

            // per diem
            formBuilder.OpenElement(70, "div");
            formBuilder.AddAttribute(71, "class", "row mb-1");
            RenderFormSwitchColumn(formBuilder, 72, "PerDiem", "Per Diem:", newSpecialAgreement.PerDiem, value => newSpecialAgreement.PerDiem = value, () => newSpecialAgreement.PerDiem);
            // The amount box is added to the same row only while PerDiem is on, and its C format
            // shows currency in the current culture.
            if (newSpecialAgreement.PerDiem)
            {
                formBuilder.OpenElement(73, "div");
                formBuilder.AddAttribute(74, "class", "col");
                RenderLabel(formBuilder, 75, "PerDiemAmount", "Per Diem Amount:", FormLabelClass);
                formBuilder.OpenComponent<TelerikNumericTextBox<decimal>>(76);
                formBuilder.AddAttribute(77, "Id", "PerDiemAmount");
                formBuilder.AddAttribute(78, "Class", "form-control");
                formBuilder.AddAttribute(79, "Format", "C");
                formBuilder.AddAttribute(80, "Value", newSpecialAgreement.PerDiemAmount);
                formBuilder.AddAttribute(81, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => newSpecialAgreement.PerDiemAmount = value));
                formBuilder.AddAttribute(82, "ValueExpression", (Expression<Func<decimal>>)(() => newSpecialAgreement.PerDiemAmount));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }
            formBuilder.CloseElement();

            // hotel and mileage
            formBuilder.OpenElement(83, "div");
            formBuilder.AddAttribute(84, "class", "row mb-1");
            RenderFormSwitchColumn(formBuilder, 85, "HotelPaid", "Hotel Paid:", newSpecialAgreement.HotelPaid, value => newSpecialAgreement.HotelPaid = value, () => newSpecialAgreement.HotelPaid);
            RenderFormSwitchColumn(formBuilder, 86, "MileagePaid", "Mileage Paid:", newSpecialAgreement.MileagePaid, value => newSpecialAgreement.MileagePaid = value, () => newSpecialAgreement.MileagePaid);
            formBuilder.CloseElement();

            // notes
            formBuilder.OpenElement(87, "div");
            formBuilder.AddAttribute(88, "class", "row mb-2");
            formBuilder.OpenElement(89, "div");
            formBuilder.AddAttribute(90, "class", "col");
            RenderLabel(formBuilder, 91, "Notes", "Notes:", FormLabelClass);
            formBuilder.OpenComponent<InputTextArea>(92);
            formBuilder.AddAttribute(93, "id", "Notes");
            formBuilder.AddAttribute(94, "class", "form-control");
            formBuilder.AddAttribute(95, "ValueExpression", (Expression<Func<string>>)(() => newSpecialAgreement.Notes));
            formBuilder.AddAttribute(96, "Value", newSpecialAgreement.Notes);
            formBuilder.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => newSpecialAgreement.Notes = value));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.CloseElement();

            // buttons
            formBuilder.OpenElement(98, "div");
            formBuilder.AddAttribute(99, "class", "row");
            formBuilder.OpenElement(100, "div");
            formBuilder.AddAttribute(101, "class", "col me-1");
            formBuilder.OpenElement(102, "button");
            // As a reset button it also resets the browser form's native fields, while the click
            // handler below replaces the model.
            formBuilder.AddAttribute(103, "type", "reset");
            formBuilder.AddAttribute(104, "class", "btn btn-secondary");
            // Replacing the model, rather than leaving it, means the next Add starts with no
            // applicant, job or flags from the cancelled attempt; its applicant and job lists are
            // then filled again.
            formBuilder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
            {
                mode = Mode.Grid;
                newSpecialAgreement = new CreateSpecialAgreementGridItemViewModel();
                // Applicants are refilled before jobs, in the same order LoadData uses, because
                // LoadJobsData reads AvailableApplicants.
                await LoadApplicantsData();
                await LoadJobsData();
            }));
            formBuilder.AddContent(106, "Cancel");
            formBuilder.CloseElement();
            formBuilder.CloseElement();
            formBuilder.OpenElement(107, "div");
            formBuilder.AddAttribute(108, "class", "col me-1");
            formBuilder.OpenElement(109, "button");
            // Type "button" keeps Create from submitting the EditForm, so validation runs only
            // inside OnCreateSpecialAgreement.
            formBuilder.AddAttribute(110, "type", "button");
            formBuilder.AddAttribute(111, "class", "btn btn-primary");
            formBuilder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCreateSpecialAgreement));
            formBuilder.AddContent(113, "Create");
            formBuilder.CloseElement();
            formBuilder.CloseElement();
            formBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Read-only column helper. The caller supplies one sequence number for the region, and the
    /// frames inside it are numbered from zero.
    /// </summary>
    private static void RenderReadOnlyColumn(RenderTreeBuilder builder, int sequence, string field, string title, string width)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "Title", title);
        builder.AddAttribute(3, "Editable", false);
        builder.AddAttribute(4, "Width", width);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Date column helper with a fixed 100px width. Editable is not set, so the column keeps the
    /// grid's default and can be edited in the popup.
    /// </summary>
    private static void RenderDateColumn(RenderTreeBuilder builder, int sequence, string field, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "Title", title);
        builder.AddAttribute(3, "DisplayFormat", "{0:M/dd/yyyy}");
        builder.AddAttribute(4, "Width", "100px");
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The class attribute is added only when cssClass is given. The grid's switch rows pass none,
    /// so their labels carry no class.
    /// </summary>
    private static void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string text, string? cssClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", forId);
        if (cssClass != null)
        {
            builder.AddAttribute(2, "class", cssClass);
        }
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the caption as plain text followed by the value in bold, in a row of its own.
    /// </summary>
    private static void RenderLabeledValueRow(RenderTreeBuilder builder, int sequence, string caption, string value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col");
        builder.AddContent(4, caption);
        builder.OpenElement(5, "strong");
        builder.AddContent(6, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Optional arguments become attributes only when given. A null cssClass, width or enabled
    /// leaves the switch with its component defaults, while Id, the labels, the value and its
    /// two-way binding are always set.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, string id, string? cssClass, string onLabel, string offLabel, string? width, bool? enabled, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikSwitch<bool>>(0);
        builder.AddAttribute(1, "Id", id);
        if (cssClass != null)
        {
            builder.AddAttribute(2, "Class", cssClass);
        }
        builder.AddAttribute(3, "OnLabel", onLabel);
        builder.AddAttribute(4, "OffLabel", offLabel);
        builder.AddAttribute(5, "Size", "sm");
        if (width != null)
        {
            builder.AddAttribute(6, "Width", width);
        }
        if (enabled.HasValue)
        {
            builder.AddAttribute(7, "Enabled", enabled.Value);
        }
        builder.AddAttribute(8, "Value", value);
        builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddAttribute(10, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Label and switch in one row, with "Yes" and "No" labels. The grid's display templates pass
    /// enabled false for a read-only switch, and the popup editors pass true.
    /// </summary>
    private void RenderSwitchRow(RenderTreeBuilder builder, int sequence, string id, string labelText, bool enabled, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col");
        RenderLabel(builder, 4, id, labelText);
        RenderSwitch(builder, 5, id, null, "Yes", "No", null, enabled, value, setValue, valueExpression);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Form-style switch column for the create form, 60px wide with form-check styling. Enabled is
    /// not passed, so these switches use the component's default.
    /// </summary>
    private void RenderFormSwitchColumn(RenderTreeBuilder builder, int sequence, string id, string labelText, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col");
        RenderLabel(builder, 2, id, labelText, FormLabelClass);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "form-check form-switch");
        RenderSwitch(builder, 5, id, "form-check-input", "Yes", "No", "60px", null, value, setValue, valueExpression);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Labeled text box in its own column, bound two-way through setValue and valueExpression.
    /// </summary>
    private void RenderTextBoxColumn(RenderTreeBuilder builder, int sequence, string id, string labelText, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col");
        RenderLabel(builder, 2, id, labelText, FormLabelClass);
        builder.OpenComponent<TelerikTextBox>(3);
        builder.AddAttribute(4, "Id", id);
        builder.AddAttribute(5, "Class", "form-control");
        builder.AddAttribute(6, "Value", value);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderDateInput(RenderTreeBuilder builder, int sequence, string id, DateTime value, Action<DateTime> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "date");
        builder.AddAttribute(2, "id", id);
        builder.AddAttribute(3, "class", "form-control");
        builder.AddAttribute(4, "value", BindConverter.FormatValue(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }
}
