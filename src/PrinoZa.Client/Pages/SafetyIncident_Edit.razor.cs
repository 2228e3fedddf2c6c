/*
 * Renders and drives an editing page for one safety incident report, with the whole page built by
 * hand in BuildRenderTree. OnInitializedAsync fetches the full report from the server by its key,
 * loads its evidence files and decides isLocked. Every editor on the page reads isLocked and
 * becomes read-only or disabled when it is true. A side bar of seven tabs sets WhichTab; every
 * panel is rendered on each pass, but CSS hides all except the one whose number matches. Edits
 * write straight into thisReport through bound callbacks, SaveReport posts the whole report,
 * DeleteReport removes it, and Dispose posts it unsent if NeedSave is still true. Evidence photos
 * and PDFs are read into base64 data URLs, posted one at a time and kept in the evidence list.
 */
using Blazored.LocalStorage;
using PrinoZa.Client.Components;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Upload;
using Telerik.SvgIcons;

namespace PrinoZa.Client.Pages
{
    /// <summary>
    /// Besides the route, initialization and the first render read pkID, EmailedOn, EnteredBy and
    /// other members of thisReport, so a report must be supplied as a parameter for the page to
    /// work.
    /// </summary>
    [Microsoft.AspNetCore.Components.RouteAttribute("/SafetyIncident_Edit")]
    public class SafetyIncident_Edit : ComponentBase, IDisposable
    {
        /// <summary>
        /// Read synchronously during initialization to get the signed-in employee stored under
        /// "thisEmployee", whose e-mail decides the lock.
        /// </summary>
        [Inject] ISyncLocalStorageService localStorage { get; set; }
        /// <summary>
        /// Shows the success, failure and warning toasts raised by saving, deleting and
        /// SaveApplication.
        /// </summary>
        [Inject] IMatToaster toast { get; set; }
        /// <summary>
        /// Carries every server call on the page: the report fetch, the evidence fetch, insert and
        /// delete, and the report submit and delete posts.
        /// </summary>
        [Inject] private HttpSafe Http { get; set; }

        /// <summary>
        /// The report to edit. OnInitializedAsync reads its pkID, EmailedOn, EnteredBy and
        /// IncidentType, then replaces it with the copy fetched from the server, so bindings in
        /// later renders write into the fetched object.
        /// </summary>
        [Parameter]   public PrinoZa.Shared.Models.SafetyIncidentReport thisReport { get; set; }
        /// <summary>
        /// Invoked with false by CancelEdit, SaveApplication and a successful save or delete; the
        /// parent supplies what happens next.
        /// </summary>
        [Parameter]   public EventCallback<bool> ShowMe { get; set; }
        /// <summary>
        /// Passed unchanged to the child component on the employees tab.
        /// </summary>
        [Parameter]   public List<Employee> employees { get; set; }

        /// <summary>
        /// Supplies the alert used by SaveEvidenceFiles and the confirm prompt used by DeletePhoto.
        /// </summary>
        [CascadingParameter] public DialogFactory Dialogs { get; set; }

        public string styled;
        /// <summary>
        /// Style of the submit button's wrapper, rewritten from the phone flags on every render.
        /// </summary>
        public string styled1;
        /// <summary>
        /// Filled by the component reference capture on the evidence list view each time that view
        /// is created.
        /// </summary>
        private TelerikListView<IncidentEvidence> evList;
        /// <summary>
        /// The last file chosen in the picker; the upload window uses its extension to choose
        /// between a PDF icon and an image preview.
        /// </summary>
        private FileSelectFileInfo file;
        /// <summary>
        /// Set by the phone number validator in the Others edit card and passed as that card's Save
        /// Enabled value, so an invalid number disables saving. There is one flag for the whole
        /// page, not one per card.
        /// </summary>
        private bool isOthersInvolvedCardValid = true;
        /// <summary>
        /// Drives the loading panel; it is true while the report is fetched and while a save or
        /// delete post runs.
        /// </summary>
        private bool isLoadingData;

        public PrinoZa.Shared.Models.SafetyIncidentReport? sir { get; set; }
        /// <summary>
        /// Each tab class holds "active" for the selected tab and an empty string for the others.
        /// WhichSection rewrites all seven together, and the .active rule in PageStyle paints the
        /// selected tab gold.
        /// </summary>
        public string Tab0Class { get; set; } = "active";
        public string Tab1Class { get; set; } = "";
        public string Tab2Class { get; set; } = "";
        public string Tab3Class { get; set; } = "";
        public string Tab4Class { get; set; } = "";
        public string Tab5Class { get; set; } = "";
        public string Tab6Class { get; set; } = "";

        /// <summary>
        /// SaveApplication goes on only when both superID and superCode are non-empty.
        /// </summary>
        string superID { get; set; } = "";
        string superCode { get; set; } = "";
        string sEmpName { get; set; } = "";
        int? iEmpNum { get; set; } = 0;

        /// <summary>
        /// Each size flag is kept in step with one media query by the TelerikMediaQuery components
        /// at the top of the render. Only the two phone flags change the layout here.
        /// </summary>
        bool sizeSmallPhone { get; set; }
        bool sizePhone { get; set; }
        bool sizeLargePhone { get; set; }
        bool sizeTablet { get; set; }
        bool sizePC { get; set; }
        bool sizeLargePC { get; set; }

        /// <summary>
        /// Header background, set once from the parameter passed in: gold for a report that has
        /// been e-mailed and grey for one that has not.
        /// </summary>
        public string cardColor { get; set; } 
        /// <summary>
        /// Index, from 0 to 6, of the visible panel; TabDisplay compares each panel's number
        /// against it.
        /// </summary>
        public int WhichTab { get; set; } = 0;

        /// <summary>
        /// Created empty during initialization.
        /// </summary>
        List<IEditorTool> Tools { get; set; }
        /// <summary>
        /// Evidence rows for this report, loaded by GetThePics. SaveEvidenceFiles and DeletePhoto
        /// replace it with a new list instead of changing it in place.
        /// </summary>
        IEnumerable<IncidentEvidence> evidence { get; set; }

        /// <summary>
        /// Font Awesome classes chosen from IncidentType 1 to 4. Any other type leaves this null,
        /// and the header icon then has no class.
        /// </summary>
        public string IncidentIcon { get; set; }
        /// <summary>
        /// When true, every editor turns read-only or disabled, Delete disappears from the menu and
        /// the report is not auto-saved on dispose. Set in OnInitializedAsync.
        /// </summary>
        public bool isLocked { get; set; } = false;
        /// <summary>
        /// Shows the modal confirm window. The menu's Delete sets it, and both buttons in the
        /// window clear it.
        /// </summary>
        public bool showConfirmDeleteDialog { get; set; } = false;

        /// <summary>
        /// Data URL of the file picked in the upload window, in the form
        /// data:&lt;mime&gt;;base64,&lt;data&gt;. Null or empty means nothing is ready to save.
        /// </summary>
        public string? tempImage { get; set; }
        public string? tempNote { get; set; }
        /// <summary>
        /// The signed-in employee from local storage. Its EmpEmail is compared with the report's
        /// author and with the super admin list.
        /// </summary>
        public Employee? thisGuyRightHere { get; set; }
        /// <summary>
        /// Options for the customer-notified radio group; the group binds YNValue as the value and
        /// shows YNText as the label.
        /// </summary>
        private List<YesNoModel> YesNo { get; set; } = new List<YesNoModel> { new YesNoModel { YNValue = true, YNText = "Yes" }, new YesNoModel { YNValue = false, YNText = "No" } };
        /// <summary>
        /// ShowGetPicture opens the upload window; ShowPhoto swaps the evidence list for a viewer
        /// of the single file in thisEvidence.
        /// </summary>
        public bool ShowGetPicture { get; set; } = false;
        public bool CameraWindowShown { get; set; } = false;
        public bool ShowPhoto { get; set; } = false;
        public IncidentEvidence thisEvidence { get; set; }

        /// <summary>
        /// Shared with the employees tab. SaveReport copies it into thisReport.Employees before
        /// posting, so its contents at that moment are what the server receives.
        /// </summary>
        public ObservableCollection<IncidentEmployee> theseEmployees { get; set; }

        /// <summary>
        /// Fixed options for the Loss Potential and Recurrence drop-downs; the chosen string itself
        /// is stored on the report detail.
        /// </summary>
        protected List<string> LossList = new List<string> { "None", "Low", "Medium", "High", "Severe" };
        protected List<string> RecurrenceList = new List<string> { "Low Probability", "High Probability" };

        public string FormatMainPhone { get; set; }

        /// <summary>
        /// True while the report may still be edited and has not been saved or deleted; Dispose
        /// posts an unsent save when it is true.
        /// </summary>
        public bool NeedSave { get; set; } = false;
        /// <summary>
        /// Users whose e-mail matches one of these entries, ignoring case, can always edit; see
        /// IsSuperAdmin.
        /// </summary>
        private List<string> SuperAdmins = new() { "AdminUserOne@company.example", "AdminUserTwo@COMPANY.example" };

        /// <summary>
        /// Emitted as raw markup at the top of every render. It styles the custom tab and articleX
        /// elements that the render tree creates and splits the side bar and the content area 1 to
        /// 3 by flex. It also lays out list view items in a grid of 330px columns and hides the
        /// editor toolbar.
        /// </summary>
        private const string PageStyle = @"<style>
    body {
        margin: 0
    }

    section {
        display: -webkit-flex;
        display: flex;
    }

    .icon-bar {
        width: 40px;
        max-width: 40px;
        background-color: #555;
        -webkit-flex: 1;
        -ms-flex: 1;
        flex: 1;
    }

        .icon-bar tab {
            display: block;
            text-align: center;
            vertical-align: bottom;
            padding: 5px;
            transition: all 0.3s ease;
            height: 8vh;
            color: white;
            border-bottom: groove;
            border-bottom-color: white;
        }

    .active {
        background-color: gold;
        color: black;
    }

    .icon-bar tab:hover {
        cursor: pointer;
    }

    articleX {
        -webkit-flex: 3;
        -ms-flex: 3;
        flex: 3;
        background-color: #fff;
        padding: 2px;
    }

    .demo-mat-card {
        max-width: 150px;
    }

    img {
        border: 1px solid #ddd;
        border-radius: 4px;
        padding: 5px;
        width: 150px;
    }

    .k-listview-header,
    .k-listview-content {
        padding: 3px;
    }

    .k-listview-footer {
        border-width: 0;
        padding: 5px 5px;
        width: auto;
    }

    .k-listview-content {
        display: grid;
        grid-template-columns: repeat(auto-fill, 330px);
        gap: 5px 5px;
        column-width: 350px;
    }

    .k-card {
        border: 2px;
        border-color: black;
        background-color: white;
        border-radius: 10px;
        box-shadow: 2px 2px 2px black;
        cursor: pointer;
        max-width: 300px;
        min-width: 300px;
    }

    .k-card-green {
        border: 2px;
        border-color: green;
        background-color: palegoldenrod;
        border-radius: 10px;
        box-shadow: 2px 2px 2px green;
        cursor: pointer;
        max-width: 150px;
        min-width: 150px;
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

    .k-editor-toolbar {
        display: none !important;
    }

    .footer-note {
        text-align: right;
        font-style: italic;
        font-size: 0.85em;
    }

    .sirMemo {
        width: 100%;
        height: auto;
        min-height: 25px;
        font-size: small;
    }
</style>
";

        /// <summary>
        /// Sequence numbers here are fixed constants. Each helper takes a base number and adds
        /// fixed offsets, so every call gets a base that leaves room for all its offsets.
        /// AddMediaQuery uses three numbers, so its calls sit at 1, 4, 7 and so on; AddTab uses
        /// five, so tabs sit at 51, 56, 61. The numbers must stay stable between renders for
        /// Blazor's diff, so keep ranges from overlapping when adding fields.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyle);
            // Each query's OnChange reports whether the query now matches and sets one size flag.
            // The callback re-renders the page, so WideTabStyle and styled1 pick up the change.
            AddMediaQuery(builder, 1, "(max-width: 500px)", changed => sizeSmallPhone = changed);
            AddMediaQuery(builder, 4, "(max-width: 600px)", changed => sizePhone = changed);
            AddMediaQuery(builder, 7, "(max-width: 900px)", changed => sizeLargePhone = changed);
            // The phone queries nest (500, 600, 900px maximums), and so do the wide ones (1025,
            // 1280, 2500px minimums), so several flags can be true at once.
            AddMediaQuery(builder, 10, "(min-width: 1025px)", changed => sizeTablet = changed);
            AddMediaQuery(builder, 13, "(min-width: 1280px)", changed => sizePC = changed);
            AddMediaQuery(builder, 16, "(min-width: 2500px)", changed => sizeLargePC = changed);

            builder.OpenElement(20, "div");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "card");
            builder.AddAttribute(23, "style", "width:99vw; margin: auto; justify-content: center");

            // The panel is given isLoadingData on each render, so it follows the flag only when
            // the page renders.
            builder.OpenComponent<GLoadingPanel>(24);
            builder.AddAttribute(25, "IsLoadingData", isLoadingData);
            builder.CloseComponent();

            // Modal delete confirmation. Its Delete button runs DeleteReport, which closes the
            // window itself; Cancel only clears the flag.
            builder.OpenComponent<TelerikWindow>(26);
            builder.AddAttribute(27, "Visible", showConfirmDeleteDialog);
            builder.AddAttribute(28, "Modal", true);
            builder.AddAttribute(29, "Class", "NewIncident");
            builder.AddAttribute(30, "WindowTitle", (RenderFragment)(title => title.AddContent(0, "CONFIRM DELETION")));
            builder.AddAttribute(31, "WindowContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(0, "<div><p>Are you sure you want to delete this report? </p></div>");
                content.OpenElement(1, "div");
                content.AddAttribute(2, "class", "g-button-container");
                content.OpenElement(3, "button");
                content.AddAttribute(4, "type", "button");
                content.AddAttribute(5, "class", "btn btn-primary");
                // DeleteReport is async void; the factory accepts it as a plain action, so the
                // page re-renders as soon as DeleteReport reaches its first await.
                content.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteReport));
                content.AddContent(7, "Delete");
                content.CloseElement();
                content.OpenElement(8, "button");
                content.AddAttribute(9, "type", "button");
                content.AddAttribute(10, "class", "btn btn-secondary");
                content.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showConfirmDeleteDialog = false));
                content.AddContent(12, "Cancel");
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();

            // Header bar, coloured by cardColor: the incident type icon and name, the incident
            // number, and the menu.
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "card-header");
            builder.AddAttribute(34, "style", "background-color:" + cardColor + "; display: flex; justify-content: space-between; padding-right:0px");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "style", "display:flex; flex-wrap: wrap");
            builder.OpenElement(37, "span");
            builder.AddAttribute(38, "style", "font-size: large; font-weight:bold; padding-right: 20px");
            builder.OpenElement(39, "ic");
            builder.AddAttribute(40, "class", IncidentIcon);
            builder.CloseElement();
            builder.AddContent(41, " \u00A0 ");
            builder.AddContent(42, thisReport.itName);
            builder.CloseElement();
            builder.OpenElement(43, "span");
            builder.AddContent(44, thisReport.IncNum);
            builder.CloseElement();
            builder.CloseElement();

            // The menu has a dark class only while the report is editable; Close is always
            // available and hands false back through ShowMe.
            builder.OpenComponent<GMenu>(45);
            builder.AddAttribute(46, "Class", !isLocked ? "g-menu-dark" : "");
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<GMenuItem>(0);
                menu.AddAttribute(1, "Title", "Delete");
                menu.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showConfirmDeleteDialog = true));
                menu.AddAttribute(3, "Icon", GMenuItem.IconName.Delete);
                // Visibility follows isLocked on each render.
                menu.AddAttribute(4, "Visible", !isLocked);
                menu.CloseComponent();
                menu.OpenComponent<GMenuItem>(5);
                menu.AddAttribute(6, "Title", "Close");
                menu.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
                menu.AddAttribute(8, "Icon", GMenuItem.IconName.Close);
                menu.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Side bar of seven tabs, then the content area. Each AddTab call uses five sequence
            // numbers, which is why the bases step by five from 51.
            builder.OpenElement(48, "section");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "icon-bar float-left");
            AddTab(builder, 51, Tab0Class, 0, "Incident Header", "fas fa-file-medical fa-lg");
            AddTab(builder, 56, Tab1Class, 1, "Employees Involved", "fas fa-user-tag fa-lg");
            AddTab(builder, 61, Tab2Class, 2, "Others Involved", "fas fa-user-ninja fa-lg");
            AddTab(builder, 66, Tab3Class, 3, "Report Details", "fas fa-clipboard-list fa-lg");
            AddTab(builder, 71, Tab4Class, 4, "Witnesses", "fas fa-eye fa-lg");
            AddTab(builder, 76, Tab5Class, 5, "Evidence Photos", "fas fa-camera fa-lg");
            AddTab(builder, 81, Tab6Class, 6, "Submit Incident", "fas fa-save fa-lg");
            builder.CloseElement();

            builder.OpenElement(90, "articleX");

            // Incident header panel. A locked report gets plain paragraphs, with dates and times
            // in the current culture's short formats. An unlocked report gets text boxes and
            // pickers bound straight to thisReport.
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "style", TabDisplay(0));
            AddSectionHeader(builder, 93, "Incident Header");
            if (isLocked)
            {
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "style", "margin-left:5px;");
                AddFieldLabel(builder, 102, "Where did the incident occur:");
                AddParagraph(builder, 103, thisReport.Location);
                builder.AddMarkupContent(105, "<br>");
                AddFieldLabel(builder, 106, "SELREBEX Supervisors at the time:");
                AddParagraph(builder, 107, thisReport.GENESYS_Sup);
                builder.AddMarkupContent(109, "<br>");
                AddFieldLabel(builder, 110, "What work shift:");
                AddParagraph(builder, 111, thisReport.WorkShift);
                builder.AddMarkupContent(113, "<br>");
                AddFieldLabel(builder, 114, "What day did the incident occur:");
                AddParagraph(builder, 115, thisReport.IncidentDate?.ToShortDateString());
                builder.AddMarkupContent(117, "<br><br>");
                AddFieldLabel(builder, 118, "What time did the incident occur:");
                AddParagraph(builder, 119, thisReport.IncidentTime?.ToShortTimeString());
                builder.AddMarkupContent(121, "<br><br>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(130, "div");
                builder.AddAttribute(131, "style", "margin-left:5px;");
                AddFieldLabel(builder, 132, "Where did the incident occur:");
                // Each setter writes into thisReport directly, so there is no separate form model
                // to copy back before saving.
                AddTextBox(builder, 133, thisReport.Location, value => thisReport.Location = value, () => thisReport.Location);
                builder.AddMarkupContent(139, "<br>");
                AddFieldLabel(builder, 140, "SELREBEX Supervisors at the time:");
                AddTextBox(builder, 141, thisReport.GENESYS_Sup, value => thisReport.GENESYS_Sup = value, () => thisReport.GENESYS_Sup);
                builder.AddMarkupContent(147, "<br>");
                AddFieldLabel(builder, 148, "What work shift:");
                AddTextBox(builder, 149, thisReport.WorkShift, value => thisReport.WorkShift = value, () => thisReport.WorkShift);
                builder.AddMarkupContent(155, "<br>");
                AddFieldLabel(builder, 156, "What day did the incident occur:");
                AddTelerikPicker<TelerikDatePicker<DateTime?>>(builder, 157, thisReport.IncidentDate, value => thisReport.IncidentDate = value, () => thisReport.IncidentDate);
                builder.AddMarkupContent(163, "<br><br>");
                AddFieldLabel(builder, 164, "What time did the incident occur:");
                AddTelerikPicker<TelerikTimePicker<DateTime?>>(builder, 165, thisReport.IncidentTime, value => thisReport.IncidentTime = value, () => thisReport.IncidentTime);
                builder.AddMarkupContent(171, "<br><br>");
                builder.CloseElement();
            }
            builder.CloseElement();

            // The employees panel is handled by a child component, which receives the report key,
            // the lock and the shared theseEmployees collection.
            builder.OpenElement(175, "div");
            builder.AddAttribute(176, "style", WideTabStyle(1));
            builder.OpenComponent<SafetyIncident_Edit_Employees>(177);
            builder.AddAttribute(178, "ReportID", thisReport.pkID);
            builder.AddAttribute(179, "isLocked", isLocked);
            builder.AddAttribute(180, "theseEmployees", theseEmployees);
            builder.AddAttribute(181, "employees", employees);
            builder.AddAttribute(182, "cardColor", cardColor);
            builder.CloseComponent();
            builder.CloseElement();

            // Others Involved is a Telerik list view over thisReport.OtherIndividuals. Its Add,
            // Edit, Delete and Save command buttons raise the create, update and delete events
            // that the Ind handlers below handle.
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "style", WideTabStyle(2));
            AddSectionHeader(builder, 192, "Others Involved");
            // The list uses the ten numbers 196 to 205; the next panel starts at 230.
            AddEditableList<IncidentOther>(builder, 196, thisReport.OtherIndividuals, IndCreateHandler, IndDeleteHandler, IndUpdateHandler, "Add Other", OtherEditTemplate, OtherTemplate);
            builder.CloseElement();

            // Report Details panel: ten memos bound to thisReport.Detail. Each memo takes eight
            // sequence numbers, so the bases are eight apart; the rows argument is 1 or 2.
            builder.OpenElement(230, "div");
            builder.AddAttribute(231, "style", TabDisplay(3));
            AddSectionHeader(builder, 232, "Report Details");
            builder.OpenElement(236, "div");
            builder.AddAttribute(237, "style", "margin:5px;");
            AddDetailMemo(builder, 238, "Incident Summary: ", 2, thisReport.Detail.IncSummary, value => thisReport.Detail.IncSummary = value, () => thisReport.Detail.IncSummary);
            AddDetailMemo(builder, 246, "Work Performed at time of Incident: ", 2, thisReport.Detail.WorkPerformed, value => thisReport.Detail.WorkPerformed = value, () => thisReport.Detail.WorkPerformed);
            AddDetailMemo(builder, 254, "Weather Details (only if they contributed to incident): ", 1, thisReport.Detail.WeatherDetails, value => thisReport.Detail.WeatherDetails = value, () => thisReport.Detail.WeatherDetails);
            AddDetailMemo(builder, 262, "Personal or physical hazards present: ", 1, thisReport.Detail.Hazard, value => thisReport.Detail.Hazard = value, () => thisReport.Detail.Hazard);
            AddDetailMemo(builder, 270, "Why did this happen: ", 1, thisReport.Detail.WhyHappened, value => thisReport.Detail.WhyHappened = value, () => thisReport.Detail.WhyHappened);
            AddDetailMemo(builder, 278, "What was the Root Cause of the Incident: ", 1, thisReport.Detail.RootCause, value => thisReport.Detail.RootCause = value, () => thisReport.Detail.RootCause);
            AddDetailMemo(builder, 286, "Prevention: ", 2, thisReport.Detail.Prevention, value => thisReport.Detail.Prevention = value, () => thisReport.Detail.Prevention);
            AddDetailMemo(builder, 294, "Care Given: ", 1, thisReport.Detail.CareGiven, value => thisReport.Detail.CareGiven = value, () => thisReport.Detail.CareGiven);
            AddDetailMemo(builder, 302, "Any follow-up required: ", 1, thisReport.Detail.Followup, value => thisReport.Detail.Followup = value, () => thisReport.Detail.Followup);
            AddDetailMemo(builder, 310, "Restrictions: ", 1, thisReport.Detail.Restrictions, value => thisReport.Detail.Restrictions = value, () => thisReport.Detail.Restrictions);
            // The two labels float side by side at half width each, so they line up over the two
            // drop-downs below.
            builder.AddMarkupContent(318, "<div style=\"padding: 3px 0px\"><span style=\"float: left; font-weight: bold; font-size: small;width:50%\">Loss Potential:</span>"
                + "<span style=\"float: left; font-weight: bold; font-size: small;width:50%\">Recurrence:</span></div>");
            builder.OpenElement(319, "div");
            builder.AddAttribute(320, "style", "padding: 3px 0px");
            // Each drop-down takes ten sequence numbers, hence 321 and 331.
            AddDropDown(builder, 321, LossList, thisReport.Detail.LossPotential, value => thisReport.Detail.LossPotential = value, () => thisReport.Detail.LossPotential);
            AddDropDown(builder, 331, RecurrenceList, thisReport.Detail.Recurrence, value => thisReport.Detail.Recurrence = value, () => thisReport.Detail.Recurrence);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Witnesses panel, built the same way as Others Involved and handled by the Wit
            // handlers.
            builder.OpenElement(350, "div");
            builder.AddAttribute(351, "style", WideTabStyle(4));
            AddSectionHeader(builder, 352, "Witnesses");
            AddEditableList<IncidentWitness>(builder, 356, thisReport.Witnesses, WitCreateHandler, WitDeleteHandler, WitUpdateHandler, "Add Witness", WitnessEditTemplate, WitnessTemplate);
            builder.CloseElement();

            // Evidence panel: it shows either the viewer for one clicked file, or the upload
            // window together with the paged list of evidence cards.
            builder.OpenElement(400, "div");
            builder.AddAttribute(401, "style", WideTabStyle(5));
            AddSectionHeader(builder, 402, "Evidence Photos");
            // ShowPhoto is cleared by HidePhoto, DeletePhoto and initialization.
            if (ShowPhoto)
            {
                builder.OpenElement(406, "div");
                builder.AddAttribute(407, "style", "width:80vw; height:80vh");
                // The viewer is chosen by the data URL's "application/pdf" MIME prefix written when
                // the file was read, not by "pdf" anywhere in the base64 data. Anything else is
                // shown as an image.
                if (thisEvidence.EvidenceImageString.StartsWith("data:application/pdf", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The PDF viewer takes the raw bytes, while the image branch uses the data URL
                    // string directly as its src.
                    builder.OpenComponent<TelerikPdfViewer>(408);
                    builder.AddAttribute(409, "Data", thisEvidence.EvidenceImage);
                    builder.AddAttribute(410, "Height", "70vh");
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(411, "img");
                    builder.AddAttribute(412, "src", thisEvidence.EvidenceImageString);
                    builder.AddAttribute(413, "style", "max-width:100%; height:300px; width:500px; max-height:100%;object-fit: contain;");
                    builder.CloseElement();
                }
                builder.OpenElement(414, "div");
                builder.AddAttribute(415, "style", "max-width:100%");
                builder.OpenElement(416, "span");
                builder.AddAttribute(417, "style", "text-align:center");
                builder.AddContent(418, thisEvidence.EvidenceNote);
                builder.CloseElement();
                builder.CloseElement();
                // Close hides the viewer; Delete goes through the confirmation in DeletePhoto
                // before posting.
                builder.OpenElement(419, "div");
                builder.AddAttribute(420, "style", "max-width:100%");
                AddButton(builder, 421, EventCallback.Factory.Create<MouseEventArgs>(this, HidePhoto), "Close");
                builder.AddMarkupContent(424, "<span style=\"margin-right:30px\"></span>");
                AddButton(builder, 425, EventCallback.Factory.Create<MouseEventArgs>(this, DeletePhoto), "Delete");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Upload window: the picker reads the chosen file into tempImage, a preview
                // appears below it, and the memo fills tempNote. The custom MySave action stores
                // both through SaveEvidenceFiles.
                builder.OpenComponent<TelerikWindow>(430);
                // VisibleChanged lets the window's own Close action clear ShowGetPicture.
                builder.AddAttribute(431, "Visible", ShowGetPicture);
                builder.AddAttribute(432, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowGetPicture = value));
                builder.AddAttribute(433, "WindowTitle", (RenderFragment)(title => title.AddContent(0, "Select Photo")));
                builder.AddAttribute(434, "WindowContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TelerikFileSelect>(0);
                    content.AddAttribute(1, "AllowedExtensions", new List<string> { ".jpg", ".jpeg", ".pdf" });
                    // MaxFileSize is in bytes, so 20,480,000 bytes is 20,000 KiB. Only one file is
                    // taken per selection.
                    content.AddAttribute(2, "MaxFileSize", 20480000);
                    content.AddAttribute(3, "OnSelect", EventCallback.Factory.Create<FileSelectEventArgs>(this, GetPictureUpload));
                    content.AddAttribute(4, "Multiple", false);
                    content.CloseComponent();
                    // The preview follows the last selected file: a PDF icon for .pdf, otherwise
                    // the data URL shown as an image.
                    if (file != null)
                    {
                        if (file.Extension.EndsWith("pdf", StringComparison.InvariantCultureIgnoreCase))
                        {
                            content.AddMarkupContent(5, "<i class=\"bi bi-filetype-pdf\"></i>");
                        }
                        else
                        {
                            content.OpenElement(6, "img");
                            content.AddAttribute(7, "src", tempImage);
                            content.CloseElement();
                        }
                    }
                    content.AddMarkupContent(8, "<br>");
                    content.OpenComponent<Blazorise.MemoEdit>(9);
                    content.AddAttribute(10, "Rows", 6);
                    content.AddAttribute(11, "Placeholder", "Evidence Note:");
                    content.AddAttribute(12, "Text", tempNote);
                    content.AddAttribute(13, "TextChanged", EventCallback.Factory.Create<string>(this, value => tempNote = value));
                    content.AddAttribute(14, "TextExpression", (Expression<Func<string>>)(() => tempNote));
                    content.CloseComponent();
                }));
                // Close is the window's built-in action; MySave is custom and saves only through
                // its click handler.
                builder.AddAttribute(435, "WindowActions", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<WindowAction>(0);
                    actions.AddAttribute(1, "Name", "Close");
                    actions.CloseComponent();
                    actions.OpenComponent<WindowAction>(2);
                    actions.AddAttribute(3, "Name", "MySave");
                    actions.AddAttribute(4, "Icon", SvgIcon.Save);
                    actions.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveEvidenceFiles));
                    actions.CloseComponent();
                }));
                builder.CloseComponent();

                // Paged evidence list with five cards per page. Clicking a card calls PhotoClick,
                // which switches this panel to the viewer.
                builder.OpenComponent<TelerikListView<IncidentEvidence>>(436);
                builder.AddAttribute(437, "Data", evidence);
                builder.AddAttribute(438, "Width", "80%");
                builder.AddAttribute(439, "Height", "auto");
                builder.AddAttribute(440, "Pageable", true);
                builder.AddAttribute(441, "PageSize", 5);
                builder.AddAttribute(442, "HeaderTemplate", (RenderFragment)(header => AddButton(header, 0, EventCallback.Factory.Create<MouseEventArgs>(this, OpenGetPicture), "Get Picture")));
                builder.AddAttribute(443, "Template", new RenderFragment<IncidentEvidence>(EvidenceTemplate));
                builder.AddComponentReferenceCapture(444, component => evList = (TelerikListView<IncidentEvidence>)component);
                builder.CloseComponent();
            }
            builder.CloseElement();

            // Submit panel: the customer-notified choice, signature, job title and the submit
            // button, all disabled when locked.
            builder.OpenElement(450, "div");
            builder.AddAttribute(451, "style", TabDisplay(6));
            AddSectionHeader(builder, 452, "Submit Incident");
            builder.OpenElement(456, "div");
            builder.AddAttribute(457, "style", "margin:5px;");
            builder.AddMarkupContent(458, "<span style=\"font-weight: bold; font-size: small; color:red;\">Was the Customer Notified:</span><br>");
            builder.OpenComponent<TelerikRadioGroup<YesNoModel, bool>>(459);
            builder.AddAttribute(460, "Data", YesNo);
            builder.AddAttribute(461, "Layout", RadioGroupLayout.Horizontal);
            builder.AddAttribute(462, "ValueField", "YNValue");
            builder.AddAttribute(463, "TextField", "YNText");
            builder.AddAttribute(464, "Enabled", !isLocked);
            builder.AddAttribute(465, "Value", thisReport.SentToCust);
            builder.AddAttribute(466, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => thisReport.SentToCust = value));
            builder.AddAttribute(467, "ValueExpression", (Expression<Func<bool>>)(() => thisReport.SentToCust));
            builder.CloseComponent();
            builder.AddMarkupContent(468, "<br>");
            AddFieldLabel(builder, 469, "Electronic Signature:");
            // Only these two text boxes pass an Enabled value; when locked, the header fields are
            // replaced by paragraphs instead.
            AddTextBox(builder, 470, thisReport.PrepBy, value => thisReport.PrepBy = value, () => thisReport.PrepBy, !isLocked);
            builder.AddMarkupContent(476, "<br>");
            AddFieldLabel(builder, 477, "Job Title:");
            AddTextBox(builder, 478, thisReport.PrepByTitle, value => thisReport.PrepByTitle = value, () => thisReport.PrepByTitle, !isLocked);
            builder.AddMarkupContent(484, "<br>");
            builder.CloseElement();
            builder.AddMarkupContent(485, "<br>");
            // Phones put the submit button on the right and wider screens on the left. The field
            // is written during rendering, so the change shows on the same pass.
            if (sizePhone || sizeSmallPhone)
                styled1 = "display: inherit; float: right;margin-right:5px;";
            else
                styled1 = "display: inherit; float: left;margin-left:5px;";
            builder.OpenElement(486, "div");
            builder.AddAttribute(487, "style", styled1);
            builder.OpenComponent<TelerikButton>(488);
            builder.AddAttribute(489, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitReport));
            builder.AddAttribute(490, "Enabled", !isLocked);
            builder.AddAttribute(491, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Submit Incident Report")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Closes articleX, the section, the card and the outer div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns the CSS display for one panel: with WhichTab 3, TabDisplay(3) gives "display:
        /// block" and every other number gives "display: none". Hidden panels stay in the render
        /// tree, so their child components and list views are kept when switching tabs.
        /// </summary>
        private string TabDisplay(int tab)
        {
            return "display: " + (WhichTab == tab ? "block" : "none");
        }

        /// <summary>
        /// Puts a width in front of TabDisplay. On a phone with tab 2 showing, WideTabStyle(2)
        /// gives "width:88vw;display: block"; on wider screens it begins with "width:100%".
        /// </summary>
        private string WideTabStyle(int tab)
        {
            return (sizePhone || sizeSmallPhone ? "width:88vw" : "width:100%") + ";" + TabDisplay(tab);
        }

        /// <summary>
        /// Uses sequence to sequence+2. The callback is created with this page as receiver, so the
        /// page re-renders after each change.
        /// </summary>
        private void AddMediaQuery(RenderTreeBuilder builder, int sequence, string media, Action<bool> onChange)
        {
            builder.OpenComponent<TelerikMediaQuery>(sequence);
            builder.AddAttribute(sequence + 1, "Media", media);
            builder.AddAttribute(sequence + 2, "OnChange", EventCallback.Factory.Create<bool>(this, onChange));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a custom tab element using sequence to sequence+4. Clicking it calls WhichSection
        /// with the tab's index, and the page then re-renders to show that panel.
        /// </summary>
        private void AddTab(RenderTreeBuilder builder, int sequence, string tabClass, int tab, string title, string icon)
        {
            builder.OpenElement(sequence, "tab");
            builder.AddAttribute(sequence + 1, "class", tabClass);
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, args => WhichSection(tab)));
            builder.AddAttribute(sequence + 3, "title", title);
            builder.AddMarkupContent(sequence + 4, $"<ic class=\"{icon}\"></ic>");
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence to sequence+3. The title is inserted as markup, not as text.
        /// </summary>
        private void AddSectionHeader(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "card-header");
            builder.AddAttribute(sequence + 2, "style", "background-color:" + cardColor);
            builder.AddMarkupContent(sequence + 3, $"<span style=\"font-size:small;font-weight:bold\">{title}</span>");
            builder.CloseElement();
        }

        /// <summary>
        /// Writes the label as markup followed by a line break, using one sequence number.
        /// </summary>
        private static void AddFieldLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.AddMarkupContent(sequence, $"<span style=\"font-weight: bold; font-size: small;\">{text}</span><br>");
        }

        /// <summary>
        /// Uses two sequence numbers; a null text renders an empty paragraph.
        /// </summary>
        private static void AddParagraph(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenElement(sequence, "p");
            builder.AddContent(sequence + 1, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Binds a Telerik text box through Value, ValueChanged and ValueExpression, using sequence
        /// to sequence+5. Enabled is set only when a value is given; otherwise the text box keeps
        /// its default, and the skipped number is allowed.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string value, Action<string> setter, Expression<Func<string>> expression, bool? enabled = null)
        {
            builder.OpenComponent<TelerikTextBox>(sequence);
            builder.AddAttribute(sequence + 1, "Width", "auto");
            if (enabled.HasValue)
                builder.AddAttribute(sequence + 2, "Enabled", enabled.Value);
            builder.AddAttribute(sequence + 3, "Value", value);
            builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(sequence + 5, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds any Telerik picker that has these parameter names; used here for the date and time
        /// pickers, with sequence to sequence+5.
        /// </summary>
        private void AddTelerikPicker<TPicker>(RenderTreeBuilder builder, int sequence, DateTime? value, Action<DateTime?> setter, Expression<Func<DateTime?>> expression) where TPicker : IComponent
        {
            builder.OpenComponent<TPicker>(sequence);
            builder.AddAttribute(sequence + 1, "Class", "tCombo-sm");
            builder.AddAttribute(sequence + 2, "Width", "auto");
            builder.AddAttribute(sequence + 3, "Value", value);
            builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setter));
            builder.AddAttribute(sequence + 5, "ValueExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds a Blazorise text editor through Text, TextChanged and TextExpression, using
        /// sequence to sequence+3.
        /// </summary>
        private void AddBlazoriseText<TEdit>(RenderTreeBuilder builder, int sequence, string text, Action<string> setter, Expression<Func<string>> expression) where TEdit : IComponent
        {
            builder.OpenComponent<TEdit>(sequence);
            builder.AddAttribute(sequence + 1, "Text", text);
            builder.AddAttribute(sequence + 2, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(sequence + 3, "TextExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the parameter names from valueName: "Date" binds Date, DateChanged and
        /// DateExpression, and "Time" binds Time, TimeChanged and TimeExpression, matching DateEdit
        /// and TimeEdit.
        /// </summary>
        private void AddBlazoriseDateTime<TEdit>(RenderTreeBuilder builder, int sequence, string valueName, DateTime? value, Action<DateTime?> setter, Expression<Func<DateTime?>> expression) where TEdit : IComponent
        {
            builder.OpenComponent<TEdit>(sequence);
            builder.AddAttribute(sequence + 1, valueName, value);
            builder.AddAttribute(sequence + 2, valueName + "Changed", EventCallback.Factory.Create<DateTime?>(this, setter));
            builder.AddAttribute(sequence + 3, valueName + "Expression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// A bold label followed by a memo bound to one detail field, read-only when locked. Uses
        /// sequence to sequence+7.
        /// </summary>
        private void AddDetailMemo(RenderTreeBuilder builder, int sequence, string label, int rows, string text, Action<string> setter, Expression<Func<string>> expression)
        {
            builder.AddMarkupContent(sequence, $"<span style=\"font-weight: bold; font-size: small;\">{label}</span>");
            builder.OpenComponent<Blazorise.MemoEdit>(sequence + 1);
            builder.AddAttribute(sequence + 2, "Class", "sirMemo");
            builder.AddAttribute(sequence + 3, "Rows", rows);
            builder.AddAttribute(sequence + 4, "ReadOnly", isLocked);
            builder.AddAttribute(sequence + 5, "Text", text);
            builder.AddAttribute(sequence + 6, "TextChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(sequence + 7, "TextExpression", expression);
            builder.CloseComponent();
        }

        /// <summary>
        /// A half-width drop-down of fixed strings, disabled when locked. Uses sequence to
        /// sequence+9, and the popup height is left to fit its items.
        /// </summary>
        private void AddDropDown(RenderTreeBuilder builder, int sequence, List<string> data, string value, Action<string> setter, Expression<Func<string>> expression)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "style", "float: left; font-weight: bold; font-size: small;width:50%");
            builder.OpenComponent<TelerikDropDownList<string, string>>(sequence + 2);
            builder.AddAttribute(sequence + 3, "Data", data);
            builder.AddAttribute(sequence + 4, "Enabled", !isLocked);
            builder.AddAttribute(sequence + 5, "Width", "300px");
            builder.AddAttribute(sequence + 6, "Value", value);
            builder.AddAttribute(sequence + 7, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.AddAttribute(sequence + 8, "ValueExpression", expression);
            builder.AddAttribute(sequence + 9, "DropDownListSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListPopupSettings>(0);
                settings.AddAttribute(1, "Height", "auto");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Telerik button with a click callback and a text, using sequence to sequence+2.
        /// </summary>
        private static void AddButton(RenderTreeBuilder builder, int sequence, EventCallback<MouseEventArgs> onClick, string text)
        {
            builder.OpenComponent<TelerikButton>(sequence);
            builder.AddAttribute(sequence + 1, "onclick", onClick);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// A list view command button; Command names the list view action it triggers. Enabled is
        /// set only when a value is given.
        /// </summary>
        private static void AddCommandButton(RenderTreeBuilder builder, int sequence, string command, string text, bool? enabled)
        {
            builder.OpenComponent<ListViewCommandButton>(sequence);
            builder.AddAttribute(sequence + 1, "Command", command);
            if (enabled.HasValue)
                builder.AddAttribute(sequence + 2, "Enabled", enabled.Value);
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Right-floated Save command. It uses sequence to sequence+5, because the command button
        /// starts at +2.
        /// </summary>
        private static void AddSaveButton(RenderTreeBuilder builder, int sequence, bool? enabled)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "style", "float: right");
            AddCommandButton(builder, sequence + 2, "Save", "Save", enabled);
            builder.CloseElement();
        }

        /// <summary>
        /// Edit and Delete commands for a display card, disabled when locked. They start at +2 and
        /// +6, so their four-number ranges do not overlap.
        /// </summary>
        private void AddEditDeleteButtons(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "style", "float: left");
            AddCommandButton(builder, sequence + 2, "Edit", "Edit", !isLocked);
            AddCommandButton(builder, sequence + 6, "Delete", "Delete", !isLocked);
            builder.CloseElement();
        }

        /// <summary>
        /// Bold card title, using sequence to sequence+5.
        /// </summary>
        private static void AddCardTitle(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenElement(sequence, "h4");
            builder.AddAttribute(sequence + 1, "style", "font-weight: bold; color: black");
            builder.AddAttribute(sequence + 2, "class", "k-card-title");
            builder.OpenElement(sequence + 3, "b");
            builder.AddAttribute(sequence + 4, "style", "font-weight:bold; color:black; background-color:none");
            builder.AddContent(sequence + 5, title);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Italic label, then the value, then a line break: three numbers, so card lines are spaced
        /// three apart. Dates appear in their default string form.
        /// </summary>
        private static void AddCardLine(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.AddMarkupContent(sequence, $"<span style=\"font-weight: bold; font-style: italic;\">{label}</span> ");
            builder.AddContent(sequence + 1, value);
            builder.AddMarkupContent(sequence + 2, "<br>");
        }

        /// <summary>
        /// Label and line break, then the text on the next line; uses two numbers.
        /// </summary>
        private static void AddCardStatement(RenderTreeBuilder builder, int sequence, string label, string text)
        {
            builder.AddMarkupContent(sequence, $"<span style=\"font-weight: bold; font-style: italic;\">{label}</span> <br>");
            builder.AddContent(sequence + 1, text);
        }

        /// <summary>
        /// List header holding the Add command, which puts the list view into insert mode with its
        /// edit template. Disabled when locked.
        /// </summary>
        private RenderFragment ListHeader(string addText) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "float:right; display:inline-block;margin-right:5px;");
            AddCommandButton(builder, 2, "Add", addText, !isLocked);
            builder.CloseElement();
        };

        /// <summary>
        /// Wires one editable Telerik list view over data, using sequence to sequence+9. Paging is
        /// off, so every item is shown.
        /// </summary>
        private void AddEditableList<TItem>(RenderTreeBuilder builder, int sequence, IEnumerable<TItem> data,
            Func<ListViewCommandEventArgs, Task> onCreate, Func<ListViewCommandEventArgs, Task> onDelete, Func<ListViewCommandEventArgs, Task> onUpdate,
            string addText, RenderFragment<TItem> editTemplate, RenderFragment<TItem> template)
        {
            builder.OpenComponent<TelerikListView<TItem>>(sequence);
            builder.AddAttribute(sequence + 1, "Data", data);
            builder.AddAttribute(sequence + 2, "Pageable", false);
            builder.AddAttribute(sequence + 3, "OnCreate", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, onCreate));
            builder.AddAttribute(sequence + 4, "OnDelete", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, onDelete));
            builder.AddAttribute(sequence + 5, "OnUpdate", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, onUpdate));
            builder.AddAttribute(sequence + 6, "Width", "100%");
            builder.AddAttribute(sequence + 7, "HeaderTemplate", ListHeader(addText));
            builder.AddAttribute(sequence + 8, "EditTemplate", editTemplate);
            builder.AddAttribute(sequence + 9, "Template", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Edit card for one other individual, with text fields that write straight into context.
        /// The phone pattern accepts an empty value or three digits, dot, three digits, dot, four
        /// digits, so "555.123.4567" passes and "5551234567" fails. The edit mask limits typing to
        /// digits and dots. A failing status clears isOthersInvolvedCardValid, which disables Save.
        /// </summary>
        private RenderFragment OtherEditTemplate(IncidentOther context) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "k-card-body");
            builder.AddMarkupContent(4, "<u>Name</u>");
            AddBlazoriseText<Blazorise.TextEdit>(builder, 5, context.FullName, value => context.FullName = value, () => context.FullName);
            builder.AddMarkupContent(9, "<u>Company</u>");
            AddBlazoriseText<Blazorise.TextEdit>(builder, 10, context.CompanyName, value => context.CompanyName = value, () => context.CompanyName);
            builder.AddMarkupContent(14, "<u>Phone Number</u>");
            builder.OpenComponent<Blazorise.Validation>(15);
            builder.AddAttribute(16, "UsePattern", true);
            // With this page as receiver, each status change re-renders the page, so the Save
            // button's Enabled value follows the flag.
            builder.AddAttribute(17, "StatusChanged", EventCallback.Factory.Create<Blazorise.ValidationStatus>(this, status => isOthersInvolvedCardValid = status != Blazorise.ValidationStatus.Error));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(validation =>
            {
                validation.OpenComponent<Blazorise.TextEdit>(0);
                validation.AddAttribute(1, "Pattern", @"^(\d{3}\.\d{3}\.\d{4})?$");
                validation.AddAttribute(2, "MaskType", Blazorise.MaskType.RegEx);
                validation.AddAttribute(3, "EditMask", @"^[\d.]*$");
                validation.AddAttribute(4, "Text", context.PhoneNumber);
                validation.AddAttribute(5, "TextChanged", EventCallback.Factory.Create<string>(this, value => context.PhoneNumber = value));
                validation.AddAttribute(6, "TextExpression", (Expression<Func<string>>)(() => context.PhoneNumber));
                validation.AddAttribute(7, "Feedback", (RenderFragment)(feedback =>
                {
                    feedback.OpenComponent<Blazorise.ValidationError>(0);
                    feedback.AddAttribute(1, "ChildContent", (RenderFragment)(error => error.AddContent(0, "Phone number must be in format 999.999.9999")));
                    feedback.CloseComponent();
                }));
                validation.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(19, "<u>Job Title</u>");
            AddBlazoriseText<Blazorise.TextEdit>(builder, 20, context.JobTitle, value => context.JobTitle = value, () => context.JobTitle);
            builder.AddMarkupContent(24, "<u>DOB</u>");
            AddBlazoriseDateTime<Blazorise.DateEdit<DateTime?>>(builder, 25, "Date", context.DOB, value => context.DOB = value, () => context.DOB);
            builder.OpenComponent<Blazorise.Field>(29);
            builder.AddAttribute(30, "Style", "display: inline-block; vertical-align:top");
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(field =>
            {
                field.AddMarkupContent(0, "<u>Address</u>");
                AddBlazoriseText<Blazorise.MemoEdit>(field, 1, context.Address, value => context.Address = value, () => context.Address);
                field.AddMarkupContent(5, "<u>Involvement</u>");
                AddBlazoriseText<Blazorise.MemoEdit>(field, 6, context.Involvement, value => context.Involvement = value, () => context.Involvement);
                AddSaveButton(field, 10, isOthersInvolvedCardValid);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Display card for one other individual, with Edit and Delete buttons.
        /// </summary>
        private RenderFragment OtherTemplate(IncidentOther context) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "k-card-body");
            AddCardTitle(builder, 4, context.FullName);
            builder.OpenElement(10, "h5");
            builder.AddAttribute(11, "class", "k-card-subtitle");
            AddCardLine(builder, 12, "Company Name: ", context.CompanyName);
            AddCardLine(builder, 15, "Job Title: ", context.JobTitle);
            AddCardLine(builder, 18, "Phone: ", context.PhoneNumber);
            AddCardLine(builder, 21, "DOB: ", context.DOB);
            AddCardLine(builder, 24, "Address: ", context.Address);
            AddCardStatement(builder, 27, "Involvement: ", context.Involvement);
            builder.CloseElement();
            AddEditDeleteButtons(builder, 30);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Edit card for one witness. Its phone field has no pattern check, and its Save button is
        /// given no Enabled value.
        /// </summary>
        private RenderFragment WitnessEditTemplate(IncidentWitness context) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "k-card-body");
            builder.AddMarkupContent(4, "<u>Witness Name</u>");
            AddBlazoriseText<Blazorise.TextEdit>(builder, 5, context.EmployeeName, value => context.EmployeeName = value, () => context.EmployeeName);
            builder.AddMarkupContent(9, "<u>Company</u>");
            AddBlazoriseText<Blazorise.TextEdit>(builder, 10, context.Company, value => context.Company = value, () => context.Company);
            builder.AddMarkupContent(14, "<u>Phone Number</u>");
            AddBlazoriseText<Blazorise.TextEdit>(builder, 15, context.Phone, value => context.Phone = value, () => context.Phone);
            builder.AddMarkupContent(19, "<u>Report Date</u>");
            AddBlazoriseDateTime<Blazorise.DateEdit<DateTime?>>(builder, 20, "Date", context.ReportDate, value => context.ReportDate = value, () => context.ReportDate);
            builder.AddMarkupContent(24, "<u>Report Time</u>");
            AddBlazoriseDateTime<Blazorise.TimeEdit<DateTime?>>(builder, 25, "Time", context.ReportTime, value => context.ReportTime = value, () => context.ReportTime);
            builder.OpenComponent<Blazorise.Field>(29);
            builder.AddAttribute(30, "Style", "display: inline-block; vertical-align:top");
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(field =>
            {
                field.AddMarkupContent(0, "<u>Witness Statement</u>");
                AddBlazoriseText<Blazorise.MemoEdit>(field, 1, context.Description, value => context.Description = value, () => context.Description);
                AddSaveButton(field, 5, null);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Display card for one witness, with Edit and Delete buttons.
        /// </summary>
        private RenderFragment WitnessTemplate(IncidentWitness context) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "k-card-body");
            AddCardTitle(builder, 4, context.EmployeeName);
            builder.OpenElement(10, "h5");
            builder.AddAttribute(11, "class", "k-card-subtitle");
            AddCardLine(builder, 12, "Company: ", context.Company);
            AddCardLine(builder, 15, "Phone: ", context.Phone);
            AddCardLine(builder, 18, "Date: ", context.ReportDate);
            AddCardLine(builder, 21, "Time: ", context.ReportTime);
            AddCardStatement(builder, 24, "Statement: ", context.Description);
            builder.CloseElement();
            AddEditDeleteButtons(builder, 30);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Evidence card: the data URL becomes the card image and the note becomes the headline.
        /// Clicking the card opens it in the viewer through PhotoClick.
        /// </summary>
        private RenderFragment EvidenceTemplate(IncidentEvidence context) => builder =>
        {
            builder.OpenComponent<MatCard>(0);
            builder.AddAttribute(1, "class", "demo-mat-card");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => PhotoClick(context)));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MatCardContent>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(cardContent =>
                {
                    cardContent.OpenComponent<MatCardMedia>(0);
                    cardContent.AddAttribute(1, "Wide", true);
                    cardContent.AddAttribute(2, "ImageUrl", context.EvidenceImageString);
                    cardContent.AddAttribute(3, "ChildContent", (RenderFragment)(media =>
                    {
                        media.OpenElement(0, "div");
                        media.AddAttribute(1, "class", "demo-mat-card-content");
                        media.AddAttribute(2, "style", "color: white;");
                        media.OpenComponent<MatHeadline6>(3);
                        media.AddAttribute(4, "class", "demo-mat-card-clean-margin textShadow-black");
                        media.AddAttribute(5, "ChildContent", (RenderFragment)(headline => headline.AddContent(0, context.EvidenceNote)));
                        media.CloseComponent();
                        media.CloseElement();
                    }));
                    cardContent.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Case-insensitive membership test against SuperAdmins.
        /// </summary>
        private bool IsSuperAdmin(string email) 
        {
            return SuperAdmins.Contains(email, StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Runs in a fixed order: select the starting tab, colour the header and work out the lock
        /// from the report passed in, then fetch the full report and work out the lock again. A
        /// report is locked once EmailedOn is set. Its author can still edit for 24 hours after it
        /// was e-mailed, and a super admin always can. A null EmailedOn makes the 24-hour
        /// comparison false, but such a report is already unlocked.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            WhichSection(WhichTab);
            Tools = new List<IEditorTool>();
            if (thisReport.EmailedOn != null)
                cardColor = "gold";
            else
                cardColor = "#888";
            isLocked = thisReport.EmailedOn != null;
            // The stored employee is read before either lock check, since both checks use its
            // EmpEmail.
            thisGuyRightHere = localStorage.GetItem<Employee>("thisEmployee");
            string EnteredByEmail = thisReport.EnteredBy;
            // Builds the author's address to compare: EnteredBy "A B" becomes "AB", and the fixed
            // mail domain is appended. The comparison below ignores case.
            EnteredByEmail = EnteredByEmail.Replace(" ", string.Empty);
            EnteredByEmail += "@company.example";
            if (thisGuyRightHere.EmpEmail.ToLower() == EnteredByEmail.ToLower())
            {
                // Example: EmailedOn 10 hours ago is later than now minus 24 hours, so the author
                // may edit; EmailedOn 30 hours ago is earlier, so the report stays locked.
                if (thisReport.EmailedOn > DateTime.Now.AddHours(-24))
                    isLocked = false;
            }
            if (IsSuperAdmin(thisGuyRightHere.EmpEmail))
            {
                isLocked = false;
            }
            // Icon classes for the four known incident types.
            switch (thisReport.IncidentType)
            {
                case 1:
                    IncidentIcon = "fas fa-people-carry fa-lg";
                    break;
                case 2:
                    IncidentIcon = "fas fa-band-aid fa-lg";
                    break;
                case 3:
                    IncidentIcon = "fas fa-user-injured fa-lg";
                    break;
                case 4:
                    IncidentIcon = "fas fa-car-crash fa-lg";
                    break;
            }
            // The await below lets a render happen, so the loading panel shows while the full
            // report arrives.
            isLoadingData = true;
            // Replaces the parameter object with the server copy fetched by pkID; bindings in
            // later renders write into this copy.
            thisReport = await Http.GetJsonAsync<PrinoZa.Shared.Models.SafetyIncidentReport>("/api/SafetyIncidents/GetIncident/" + thisReport.pkID);
            // An empty employee list is replaced by a fresh collection, which is handed to the
            // employees tab.
            if (thisReport.Employees.Count() > 0)
            {
                theseEmployees = thisReport.Employees;
            }
            else
            {
                theseEmployees = new ObservableCollection<IncidentEmployee>();
            }
            // The lock is worked out again for the fetched copy by the same rule; EnteredByEmail
            // still comes from the report passed in.
            if (thisReport.EmailedOn != null)
                isLocked = true;
            else
                isLocked = false;
            if (thisGuyRightHere.EmpEmail.ToLower() == EnteredByEmail.ToLower())
            {
                if (thisReport.EmailedOn > DateTime.Now.AddHours(-24))
                    isLocked = false;
            }
            if (IsSuperAdmin(thisGuyRightHere.EmpEmail))
            {
                isLocked = false;
            }
            // An editable report starts out needing a save, so leaving the page triggers the
            // unsent save in Dispose.
            if (isLocked)
                NeedSave = false;
            else
                NeedSave = true;
            // Starts on the evidence list rather than the viewer, and loads the evidence before
            // hiding the loading panel.
            ShowPhoto = false;
            await GetThePics();
            isLoadingData = false;

        }
        /// <summary>
        /// Opens the upload window from the evidence list header.
        /// </summary>
        private void OpenGetPicture()
        {
            ShowGetPicture = true;
        }
        /// <summary>
        /// Reads the first selected file fully into memory and turns it into a data URL in
        /// tempImage. A file with a disallowed extension clears tempImage, so nothing can be saved.
        /// The MIME type follows the extension alone: .pdf gives application/pdf and any other
        /// allowed file gives image/jpeg. StateHasChanged is needed because this is async void, so
        /// the caller's re-render runs before the read finishes.
        /// </summary>
        private async void GetPictureUpload(FileSelectEventArgs args)
        {
            if (args.Files.Any())
            {
                file = args.Files.FirstOrDefault();

                if (file.InvalidExtension)
                {
                    tempImage = null;
                    return;
                }
                // The stream wraps a buffer of exactly file.Size bytes, so ToArray returns that
                // many bytes.
                await using var ms = new MemoryStream(new byte[file.Size]);
                await file.Stream.CopyToAsync(ms);
                var base64 = Convert.ToBase64String(ms.ToArray());
                string mimeType = string.Empty;

                if (file.Extension.EndsWith("pdf", StringComparison.InvariantCultureIgnoreCase))
                {
                    mimeType = "application/pdf";
                }
                else
                {
                    mimeType = "image/jpeg";
                }

                // For a JPEG this gives "data:image/jpeg;base64," followed by the base64 text.
                tempImage = string.IsNullOrWhiteSpace(mimeType) ? string.Empty : $"data:{mimeType};base64,{base64}";
                StateHasChanged();
            }
        }
        /// <summary>
        /// Saves the picked file as a new evidence row: posts it, receives the new
        /// IncidentEvidenceID, adds it to the list shown and closes the upload window. With no file
        /// picked, it shows an alert and stops.
        /// </summary>
        private async void SaveEvidenceFiles()
        {
            if (string.IsNullOrEmpty(tempImage))
            {
                await Dialogs.AlertAsync("No photo uploaded.", "Validation");
                return;
            }
            // Everything after the first comma is the base64 payload:
            // "data:image/jpeg;base64,<data>" leaves only <data> to decode.
            var imageBytes = Convert.FromBase64String(tempImage.Substring(tempImage.IndexOf(',') + 1));
            IncidentEvidence ie = new IncidentEvidence();
            ie.IncidentID = thisReport.pkID;
            ie.EvidenceImageString = tempImage;
            ie.EvidenceImage = imageBytes;
            ie.EvidenceNote = tempNote;
            // The integer the server returns becomes the new row's ID, which DeletePhoto later
            // sends back.
            ie.IncidentEvidenceID = await Http.PostJsonAsync<int, IncidentEvidence>("/api/SafetyIncidents/InsertEvidence", ie);
            // A new list is assigned, so the list view gets a new Data reference and shows the
            // added card.
            evidence = evidence.Concat(new[] { ie }).ToList();
            tempImage = null;
            tempNote = null;
            ShowGetPicture = false;
            StateHasChanged();
        }
   
        /// <summary>
        /// Records whether the camera window is shown, and reloads the evidence list when the
        /// window is hidden.
        /// </summary>
        private void ShowCams(bool ShowIt)
        {
            CameraWindowShown = ShowIt;
            if (!ShowIt)
            {
                // we result the cam window, so get the pictures
                GetThePics();
            }
        }
        /// <summary>
        /// Loads every evidence row for this report and replaces the evidence list with them.
        /// </summary>
        private async Task GetThePics()
        {


            evidence = await Http.GetJsonAsync<List<IncidentEvidence>>("/api/SafetyIncidents/GetEvidence/" + thisReport.pkID);
        }
        /// <summary>
        /// Selects one evidence row and switches the evidence panel to the viewer.
        /// </summary>
        private void PhotoClick(IncidentEvidence evidence)
        {
            ShowPhoto = true;
            thisEvidence = evidence;
        }

        private void HidePhoto()
        {
            ShowPhoto = false;
        }

        /// <summary>
        /// Asks for confirmation, posts the evidence ID for deletion, drops that row from the local
        /// list by ID and returns to the list.
        /// </summary>
        private async Task DeletePhoto()
        {
            bool confirmed = await Dialogs.ConfirmAsync("Do you want to delete this photo?", "Confirmation");
            if (!confirmed)
                return;
            await Http.PostAsJsonAsync<int>("/api/SafetyIncidents/DeleteEvidence", thisEvidence.IncidentEvidenceID);
            evidence = evidence.Where(x => x.IncidentEvidenceID != thisEvidence.IncidentEvidenceID).ToList();
            ShowPhoto = false;
            StateHasChanged();
        }
        /// <summary>
        /// Hands false to the parent without saving; Dispose still saves later if NeedSave is true.
        /// </summary>
        private void CancelEdit()
        {
            ShowMe.InvokeAsync(false);
        }
        /// <summary>
        /// Makes ShowTab the visible panel and the only active tab: all seven classes are cleared,
        /// then one is set. A number outside 0 to 6 leaves no tab active and, through TabDisplay,
        /// every panel hidden.
        /// </summary>
        async void WhichSection(int ShowTab)
        {
            WhichTab = ShowTab;
            Tab0Class = "";
            Tab1Class = "";
            Tab2Class = "";
            Tab3Class = "";
            Tab4Class = "";
            Tab5Class = "";
            Tab6Class = "";

            switch (ShowTab)
            {
                case 0:
                    Tab0Class = "active";
                    break;
                case 1:
                    Tab1Class = "active";
                    break;
                case 2:
                    Tab2Class = "active";
                    break;
                case 3:
                    Tab3Class = "active";
                    break;
                case 4:
                    Tab4Class = "active";
                    break;
                case 5:
                    Tab5Class = "active";
                    break;
                case 6:
                    Tab6Class = "active";
                    break;
            }




        }
        /// <summary>
        /// Returns true for any state; SaveApplication stops only when this returns false.
        /// </summary>
        public bool ValidateEntries()
        {
            return true;
        }
        /// <summary>
        /// Requires non-empty superCode and superID and shows a warning toast for the first one
        /// that is empty. After that it clears NeedSave and hands false to the parent.
        /// </summary>
        public async void SaveApplication()
        {
            if (superCode == "")
            {
                toast.Add("Please enter a valid Employee Code", MatToastType.Warning);
                return;
            }
            if (superID == "")
            {
                toast.Add("Please enter a valid Employee ID", MatToastType.Warning);
                return;
            }

            if (!ValidateEntries()) return;
            NeedSave = false;

            await ShowMe.InvokeAsync(false);
        }

        /// <summary>
        /// Puts a newly added individual at the top of the list.
        /// </summary>
        async Task IndCreateHandler(ListViewCommandEventArgs e)
        {
            var item = e.Item as IncidentOther;
            thisReport.OtherIndividuals.Insert(0, item);
        }

        /// <summary>
        /// Removes the first entry equal to the deleted item.
        /// </summary>
        async Task IndDeleteHandler(ListViewCommandEventArgs e)
        {
            var item = e.Item as IncidentOther;
            thisReport.OtherIndividuals.Remove(item);
        }

        /// <summary>
        /// Finds the entry by IndivID and replaces it; an ID not in the list changes nothing.
        /// </summary>
        async Task IndUpdateHandler(ListViewCommandEventArgs e)
        {
            var updatedItem = e.Item as IncidentOther;
            var index = thisReport.OtherIndividuals.FindIndex(itm => itm.IndivID == updatedItem.IndivID);
            if (index > -1)
            {
                thisReport.OtherIndividuals[index] = updatedItem;
            }
        }
        /// <summary>
        /// Puts a newly added witness at the top of the list.
        /// </summary>
        async Task WitCreateHandler(ListViewCommandEventArgs e)
        {
            var item = e.Item as IncidentWitness;
            thisReport.Witnesses.Insert(0, item);
        }

        /// <summary>
        /// Removes the first entry equal to the deleted witness.
        /// </summary>
        async Task WitDeleteHandler(ListViewCommandEventArgs e)
        {
            var item = e.Item as IncidentWitness;
            thisReport.Witnesses.Remove(item);
        }

        /// <summary>
        /// Finds the entry by WitnessReportID and replaces it; an ID not in the list changes
        /// nothing.
        /// </summary>
        async Task WitUpdateHandler(ListViewCommandEventArgs e)
        {
            var updatedItem = e.Item as IncidentWitness;
            var index = thisReport.Witnesses.FindIndex(itm => itm.WitnessReportID == updatedItem.WitnessReportID);
            if (index > -1)
            {
                thisReport.Witnesses[index] = updatedItem;
            }
        }
        /// <summary>
        /// Submits with the send flag set to true.
        /// </summary>
        public async void SubmitReport()
        {
            SaveReport(true);
        }
        /// <summary>
        /// Posts the whole report to the submit endpoint, with the flag in the path as "True" or
        /// "False". On success it shows a toast, clears NeedSave and hands false to the parent. On
        /// a failed status it only shows a toast, leaving the page open for another try.
        /// </summary>
        public async void SaveReport(bool booSendIt)
        {
            try
            {
                isLoadingData = true;
                // When the fetched list was empty, theseEmployees is a separate collection, so
                // this copy is what carries its entries into the post.
                thisReport.Employees = theseEmployees;
                var result = await Http.PostAsJsonAsync<SafetyIncidentReport>("/api/SafetyIncidents/SubmitReport/" + booSendIt.ToString(), thisReport);
                isLoadingData = false;
                // isLoadingData is cleared before the status is checked, so the panel is hidden
                // after either outcome.
                if (result.IsSuccessStatusCode)
                {
                    toast.Add("Successfully saved report.", MatToastType.Success);
                    NeedSave = false;
                    await ShowMe.InvokeAsync(false);
                }
                else
                {
                    toast.Add("Failure saving report. Make sure all dates are current.", MatToastType.Danger);
                    StateHasChanged();
                }

            }
            // HttpSafe has already e-mailed the error; this async void method has no caller to
            // rethrow to, so the failure is shown here.
            catch (Exception)
            {
                isLoadingData = false;
                toast.Add("Failure saving report. Make sure all dates are current.", MatToastType.Danger);
                StateHasChanged();
            }

        }
        /// <summary>
        /// Closes the confirm window, posts the report to the delete endpoint and reports the
        /// result. NeedSave is cleared first, so Dispose does not post the report again after it
        /// has been deleted.
        /// </summary>
        public async void DeleteReport()
        {
            showConfirmDeleteDialog = false;
            isLoadingData = true;
            NeedSave = false;
            HttpResponseMessage? result = null;
            try
            {
                result = await Http.PostAsJsonAsync<SafetyIncidentReport>("/api/SafetyIncidents/DeleteIncident/", thisReport);
            }
            // HttpSafe has already e-mailed the error; result stays null, so the failure toast
            // below shows instead of the exception leaving this async void method.
            catch (Exception) { }
            finally
            {
                // This runs even when the post throws, so the loading panel is always cleared.
                isLoadingData = false;
                StateHasChanged();
            }
            // A null result means the post threw.
            if (result != null && result.IsSuccessStatusCode)
            {
                toast.Add("Successfully deleted report.", MatToastType.Success);
                await ShowMe.InvokeAsync(false);
            }
            else
            {
                toast.Add("Failure deleting report. The error has been recorded for the developers.", MatToastType.Danger);
            }
        }
        /// <summary>
        /// If the page is removed while NeedSave is true, the report is posted unsent, with the
        /// flag False. The call is not awaited, since Dispose is synchronous.
        /// </summary>
        public void Dispose()
        {
            if (NeedSave)
                SaveReport(false);
        }

        /// <summary>
        /// Row type for the customer-notified radio group.
        /// </summary>
        public class YesNoModel
        {
            public bool YNValue { get; set; }
            public string YNText { get; set; }
        }
    }
    
}
