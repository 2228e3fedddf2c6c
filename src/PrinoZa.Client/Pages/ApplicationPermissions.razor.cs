/*
 * Renders a page for granting and revoking menu applications, either for one chosen employee or
 * for one chosen application across many employees. The UI is built by hand in BuildRenderTree: a
 * style block, a loading overlay shown while isLoadingData is true, a grid of the chosen
 * employee's apps with a toolbar combo box, and two modal windows toggled by ShowAdd and ShowMult.
 * OnInitializedAsync loads the employee list. Picking an employee (EmployeeSelected) loads
 * userApps and allApps, and AddItem, AddCategory and DeleteApp then keep those lists in step with
 * their server calls. Opening the second window (AddMults) loads allAvailable, picking an app
 * there (ApplicationSelected) loads EmpsForApps, and AddUser and DeleteUser update its rows.
 * AddItem, AddCategory, AddUser and DeleteUser take the employee or app from the shared
 * selectEmployee and selectApp values, so those must be set before their buttons are used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PrinoZa.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Blazored.LocalStorage;
using MatBlazor;
using Telerik.Blazor;
using Telerik.Blazor.Components.TabStrip;
using Microsoft.AspNetCore.Components.Authorization;
using Telerik.Blazor.Components;
using PrinoZa.Client.Support;
using System.Net.Http.Json;
using PrinoZa.Client.Utils;

namespace PrinoZa.Client.Pages
{
    /// <summary>
    /// The component builds its markup in code, so each sequence number passed to the builder must
    /// stay fixed for its position; Blazor's diff matches elements across renders by these numbers,
    /// and renumbering or reusing one can make it rebuild or mismatch parts of the tree.
    /// </summary>
    [Route("/ApplicationPermissions")]
    public class ApplicationPermissions : ComponentBase
    {
        [Inject] private ISyncLocalStorageService localStorage { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        /// <summary>
        /// Shows the short confirmation message after each add or delete.
        /// </summary>
        [Inject] IMatToaster toast { get; set; }
        /// <summary>
        /// Every server request on this page goes through this service; only its GetJsonAsync and
        /// PostAsJsonAsync methods are used.
        /// </summary>
        [Inject] private HttpSafe Http { get; set; }


        /// <summary>
        /// While true, BuildRenderTree adds the overlay with a spinner; the loaders set it before
        /// awaiting and clear it afterwards.
        /// </summary>
        public bool isLoadingData { get; set; }
        /// <summary>
        /// Loaded once in OnInitializedAsync; it feeds the employee combo box and is the list
        /// EmployeeSelected searches for thisEmployee.
        /// </summary>
        List<Employee> employees { get; set; }
        /// <summary>
        /// The chosen employee object; the Add Applications window shows its nick name and binds
        /// its role checkboxes to its flags. Null when no employee is selected.
        /// </summary>
        public Employee thisEmployee{ get; set; }
        /// <summary>
        /// User name of the chosen employee, or null when none; it goes into the AddItem and
        /// AddCategory URLs and decides whether the Add Apps icon is rendered.
        /// </summary>
        public string selectEmployee { get; set; }

        List<string> selectedEmployees { get; set; }

        /// <summary>
        /// Created empty so the main grid has data before any employee is chosen; EmployeeSelected
        /// swaps in a new collection, and AddItem, AddCategory and DeleteApp change it in place.
        /// </summary>
        ObservableCollection<Index_Menu> userApps { get; set; } = new ObservableCollection<Index_Menu>();
        public TelerikGrid<Index_Menu> DetailGrid { get; set; }
        /// <summary>
        /// Apps offered by the combo box in the Add Application To Users window; AddMults reloads
        /// it each time that window opens.
        /// </summary>
        List<Index_Menu> allAvailable { get; set; }
        /// <summary>
        /// Apps loaded for the chosen employee, each carrying an MIAssigned flag that the Add
        /// Applications grid reads to pick between an add and a delete icon. AddItem and
        /// AddCategory put these same objects into userApps, so a flag change on one shows in both
        /// grids.
        /// </summary>
        ObservableCollection<Index_Menu> allApps { get; set; } = new ObservableCollection<Index_Menu>();
        /// <summary>
        /// Id of the app picked in the multi-user window; 0 stands for none and is what
        /// ApplicationSelected resets to.
        /// </summary>
        public int selectApp { get; set; }
        /// <summary>
        /// One row per employee for the app in selectApp, carrying EmpUserName, EmpNickName and
        /// MIAssigned; ApplicationSelected replaces it and AddUser and DeleteUser change single
        /// rows.
        /// </summary>
        ObservableCollection<Index_Menu> EmpsForApps { get; set; } = new ObservableCollection<Index_Menu>();

        /// <summary>
        /// Visibility of the two windows; each window writes back through VisibleChanged, and
        /// CancelWindow clears both.
        /// </summary>
        public bool ShowAdd { get; set; }
        public bool ShowMult { get; set; }


        public TelerikNotification NotificationReference { get; set; }

        /// <summary>
        /// Emitted as raw markup at the start of every render; it sizes the loading overlay, styles
        /// the windows that use the NewRequest class, hides the grid grouping header through
        /// no-group-header and colours dialog title bars.
        /// </summary>
        private const string PageStyles =
            "<style>\r\n" +
            "    img {\r\n" +
            "        border: 1px solid #ddd; /* Gray border */\r\n" +
            "        border-radius: 4px; /* Rounded border */\r\n" +
            "        padding: 5px; /* Some padding */\r\n" +
            "        width: 150px; /* Set a small width */\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-listview-header,\r\n" +
            "    .k-listview-content {\r\n" +
            "        padding: 20px;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-listview-footer {\r\n" +
            "        border-width: 0;\r\n" +
            "        padding: 10px 20px;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-listview-content {\r\n" +
            "        display: grid;\r\n" +
            "        grid-template-columns: repeat(auto-fill, 200px);\r\n" +
            "        gap: 10px 10px;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-card {\r\n" +
            "        border: 2px;\r\n" +
            "        border-color: black;\r\n" +
            "        background-color: white;\r\n" +
            "        border-radius: 10px;\r\n" +
            "        box-shadow: 2px 2px 2px black;\r\n" +
            "        cursor: pointer;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-card-green {\r\n" +
            "        border: 2px;\r\n" +
            "        border-color: green;\r\n" +
            "        background-color: palegoldenrod;\r\n" +
            "        border-radius: 10px;\r\n" +
            "        box-shadow: 2px 2px 2px green;\r\n" +
            "        cursor: pointer;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-card-body {\r\n" +
            "        padding: 10px 0;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-card-title {\r\n" +
            "        padding: 2px;\r\n" +
            "        font-size: 1em;\r\n" +
            "        font-weight: bold;\r\n" +
            "        line-height: normal;\r\n" +
            "        color: black;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-card-subtitle {\r\n" +
            "        font-size: 0.85em;\r\n" +
            "        padding: 5px;\r\n" +
            "        color: black;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .footer-note {\r\n" +
            "        text-align: right;\r\n" +
            "        font-style: italic;\r\n" +
            "        font-size: 0.85em;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .NewRequest { /* targets the entire popup element */\r\n" +
            "        border: 1px solid black;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "        .NewRequest .k-window-content { /* targets the content element */\r\n" +
            "            background: white;\r\n" +
            "        }\r\n" +
            "\r\n" +
            "        .NewRequest .k-window-title { /* targets the title container */\r\n" +
            "            color: black;\r\n" +
            "        }\r\n" +
            "\r\n" +
            "        .NewRequest .k-window-titlebar { /* targets the entire titlebar */\r\n" +
            "            background: gold;\r\n" +
            "        }\r\n" +
            "\r\n" +
            "    .loading-panel-wrapper {\r\n" +
            "        /* size and appearance that try to match its container with as little CSS as possible,\r\n" +
            "           you can alter them as necessary for your use case and as per your preferences\r\n" +
            "        */\r\n" +
            "        width: 100%;\r\n" +
            "        height: 100%;\r\n" +
            "        min-height: 200px;\r\n" +
            "        position: absolute;\r\n" +
            "        z-index: 123456;\r\n" +
            "        /* one way center the loading indicator inside */\r\n" +
            "        display: flex;\r\n" +
            "        justify-content: center;\r\n" +
            "        align-items: center;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "        .loading-panel-wrapper .loading-panel-overlay {\r\n" +
            "            background: gray;\r\n" +
            "            position: absolute;\r\n" +
            "            width: 100%;\r\n" +
            "            height: 100%;\r\n" +
            "            opacity: 0.5;\r\n" +
            "        }\r\n" +
            "\r\n" +
            "    .no-group-header .k-grouping-header {\r\n" +
            "        display: none;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-grid .k-grouping-row td {\r\n" +
            "        background-color: gold;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-grid .k.editor {\r\n" +
            "        max-width: 100vw;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-edit-buttons {\r\n" +
            "        text-align: center;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-window {\r\n" +
            "        max-width: 100vw;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-edit-field {\r\n" +
            "        margin: 0 0 1em 0;\r\n" +
            "        width: 65%;\r\n" +
            "        float: left;\r\n" +
            "        clear: right;\r\n" +
            "        position: relative;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-dialog-titlebar {\r\n" +
            "        color: black;\r\n" +
            "        border-color: inherit;\r\n" +
            "        color: black;\r\n" +
            "        background-color: gold;\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-button.k-primary {\r\n" +
            "        border-color: gold;\r\n" +
            "        color: black;\r\n" +
            "        background-color: gold;\r\n" +
            "        background-image: linear-gradient(rgba(255, 138, 88, 0), rgba(255, 138, 88, 0.2));\r\n" +
            "    }\r\n" +
            "\r\n" +
            "    .k-edit-label {\r\n" +
            "        width: 20%;\r\n" +
            "        line-height: 1.42857;\r\n" +
            "        text-align: left;\r\n" +
            "        float: left;\r\n" +
            "        clear: both;\r\n" +
            "        margin: 0px 0px 1em;\r\n" +
            "        padding: 5px 0px;\r\n" +
            "    }\r\n" +
            "</style>";

        /// <summary>
        /// Adds, in order: the styles, the loading overlay when needed, the header, the
        /// notification, the main grid, then the Add Applications and Add Application To Users
        /// windows. Both windows are always part of the tree and only their Visible attribute
        /// follows ShowAdd and ShowMult.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyles);
            // The overlay exists only while a load runs; its wrapper is absolutely positioned with
            // a high z-index and its semi-transparent gray layer covers the page content behind
            // the centred spinner.
            if (isLoadingData)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "loading-panel-wrapper");
                builder.AddMarkupContent(3, "<div class=\"loading-panel-overlay\"></div>\r\n        ");
                builder.OpenComponent<TelerikLoader>(4);
                builder.AddAttribute(5, "Size", "lg");
                builder.AddAttribute(6, "Type", LoaderType.ConvergingSpinner);
                builder.AddAttribute(7, "ThemeColor", "tertiary");
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.AddMarkupContent(8, "<div class=\"modal-header\"><span style=\"float:left\" class=\"GENESYS\">Application Permissions</span></div>\r\n\r\n");
            builder.OpenComponent<TelerikNotification>(9);
            // Stores the rendered notification component in NotificationReference once the
            // component exists.
            builder.AddComponentReferenceCapture(10, r => NotificationReference = (TelerikNotification)r);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n\r\n");

            // The main grid lists userApps, the apps assigned to the chosen employee, and stays
            // empty until an employee is picked.
            builder.OpenComponent<TelerikGrid<Index_Menu>>(12);
            builder.AddAttribute(13, "Data", userApps);
            builder.AddAttribute(14, "Height", "100%");
            builder.AddAttribute(15, "Pageable", false);
            builder.AddAttribute(16, "Class", "no-group-header");
            builder.AddAttribute(17, "ShowColumnMenu", true);
            builder.AddAttribute(18, "EditMode", GridEditMode.Inline);
            builder.AddAttribute(19, "Width", "auto");
            builder.AddAttribute(20, "RowHeight", 3m);
            builder.AddAttribute(21, "GridToolBar", (RenderFragment)(toolbar =>
            {
                toolbar.OpenElement(22, "div");
                toolbar.AddAttribute(23, "style", "width:100%");
                toolbar.OpenElement(24, "div");
                toolbar.AddAttribute(25, "title", "Select Employee");
                toolbar.AddAttribute(26, "style", "float: left; color: black; padding-right: 8px; cursor:pointer;");
                // The combo box shows EmpNickName but its value is EmpUserName, which
                // EmployeeSelected receives and later places into the API URLs. Value is passed
                // one way: selectEmployee changes only because the ValueChanged handler sets it.
                toolbar.OpenComponent<TelerikComboBox<Employee, string>>(27);
                toolbar.AddAttribute(28, "Data", employees);
                toolbar.AddAttribute(29, "Placeholder", "Select Employee");
                toolbar.AddAttribute(30, "TextField", "EmpNickName");
                toolbar.AddAttribute(31, "ValueField", "EmpUserName");
                toolbar.AddAttribute(32, "Value", selectEmployee);
                toolbar.AddAttribute(33, "Filterable", true);
                toolbar.AddAttribute(34, "FilterOperator", StringFilterOperator.Contains);
                // The lambda returns EmployeeSelected's Task, so Blazor renders once when the
                // handler first awaits and again after both loads finish.
                toolbar.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<string>(this, s => EmployeeSelected(s)));
                toolbar.AddAttribute(36, "Width", "300px");
                toolbar.AddAttribute(37, "ComboBoxSettings", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<ComboBoxPopupSettings>(38);
                    settings.AddAttribute(39, "Height", "auto");
                    settings.AddAttribute(40, "Width", "auto");
                    settings.CloseComponent();
                }));
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(41, "\r\n                                <br>");
                toolbar.CloseElement();
                // The Add Apps icon is rendered only after an employee is chosen, which keeps the
                // Add Applications window, whose content reads thisEmployee, from being opened
                // without one.
                if (selectEmployee != null)
                {
                    toolbar.OpenElement(42, "div");
                    toolbar.AddAttribute(43, "title", "Add Apps");
                    toolbar.AddAttribute(44, "style", "float: right; color: forestgreen; padding-right: 8px; cursor:pointer;");
                    toolbar.OpenElement(45, "ic");
                    toolbar.AddAttribute(46, "class", "fad fa-plus-square fa-2x");
                    toolbar.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddApps));
                    toolbar.CloseElement();
                    toolbar.CloseElement();
                }
                // The multi-user icon is always rendered, because that window works on an
                // application rather than on the chosen employee.
                toolbar.OpenElement(48, "div");
                toolbar.AddAttribute(49, "title", "Add App To Multiple");
                toolbar.AddAttribute(50, "style", "float: right; color: dodgerblue; padding-right: 8px; cursor:pointer;");
                toolbar.OpenElement(51, "ic");
                toolbar.AddAttribute(52, "class", "fad fa-users-medical fa-2x");
                toolbar.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddMults));
                toolbar.CloseElement();
                toolbar.CloseElement();
                toolbar.CloseElement();
            }));
            // MenuItemID is given a zero width and PermissionLevel is set invisible; the delete
            // template at the end is the only column with an action.
            builder.AddAttribute(54, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(55);
                columns.AddAttribute(56, "Field", "MenuItemID");
                columns.AddAttribute(57, "Width", "0");
                columns.CloseComponent();
                columns.AddMarkupContent(58, "\r\n        ");
                columns.OpenComponent<GridColumn>(59);
                columns.AddAttribute(60, "Field", "MenuCategoryTitle");
                columns.AddAttribute(61, "Title", "Category");
                columns.CloseComponent();
                columns.AddMarkupContent(62, "\r\n        ");
                columns.OpenComponent<GridColumn>(63);
                columns.AddAttribute(64, "Field", "MenuItemTitle");
                columns.AddAttribute(65, "Title", "App");
                columns.CloseComponent();
                columns.AddMarkupContent(66, "\r\n        ");
                columns.OpenComponent<GridColumn>(67);
                columns.AddAttribute(68, "Field", "PermissionLevel");
                columns.AddAttribute(69, "Visible", false);
                columns.CloseComponent();
                columns.AddMarkupContent(70, "\r\n        ");
                columns.OpenComponent<GridColumn>(71);
                columns.AddAttribute(72, "Width", "4em");
                columns.AddAttribute(73, "ShowColumnMenu", false);
                // Each row's delete icon passes that row's MenuItemID to DeleteApp; context is the
                // row object and is cast to Index_Menu to read it.
                columns.AddAttribute(74, "Template", (RenderFragment<object>)(context => cell =>
                {
                    cell.OpenElement(75, "div");
                    cell.AddAttribute(76, "style", "text-align:center;");
                    cell.OpenElement(77, "div");
                    cell.AddAttribute(78, "style", "float: right;cursor:pointer;color: red;  padding-right: 8px");
                    cell.AddAttribute(79, "title", "Delete App");
                    cell.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteApp((context as Index_Menu).MenuItemID)));
                    cell.AddMarkupContent(81, "<ic class=\"fad fa-trash-alt fa-2x\"></ic>");
                    cell.CloseElement();
                    cell.CloseElement();
                }));
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(82, r => DetailGrid = (TelerikGrid<Index_Menu>)r);
            builder.CloseComponent();
            builder.AddMarkupContent(83, "\r\n");

            // Modal window for editing the chosen employee's apps; VisibleChanged writes into
            // ShowAdd so any visibility change raised by the window keeps the flag in step.
            builder.OpenComponent<TelerikWindow>(84);
            builder.AddAttribute(85, "Modal", true);
            builder.AddAttribute(86, "Class", "NewRequest");
            builder.AddAttribute(87, "Visible", ShowAdd);
            builder.AddAttribute(88, "VisibleChanged", EventCallback.Factory.Create<bool>(this, v => ShowAdd = v));
            builder.AddAttribute(89, "WindowTitle", (RenderFragment)(title => title.AddContent(90, "Add Applications")));
            builder.AddAttribute(91, "WindowContent", (RenderFragment)(content =>
            {
                content.OpenElement(92, "div");
                content.AddAttribute(93, "style", "position: relative; width: 90vw; max-width: 400px; display: grid; ");
                content.OpenElement(94, "span");
                content.AddAttribute(95, "style", "font-size: medium");
                // Reads thisEmployee without a null check, so this content relies on an employee
                // having been selected first.
                content.AddContent(96, thisEmployee.EmpNickName);
                content.CloseElement();
                content.AddMarkupContent(97, "\r\n            ");
                content.OpenElement(98, "div");
                content.AddAttribute(99, "style", "align-content: center; padding: 5px; width: 100%; display:flex; justify-content: center; align-items: center; border: inset");

                // Each role checkbox passes the Value, ValueChanged and ValueExpression triple
                // that two-way binding expands to; the handler writes into the flag on
                // thisEmployee, which is the same object held in employees. The label's for
                // matches the checkbox Id.
                content.OpenElement(100, "div");
                content.AddAttribute(101, "style", "padding: 1px ");
                content.AddMarkupContent(102, "<label for=\"ckDev\">Dev</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(103);
                content.AddAttribute(104, "Id", "ckDev");
                content.AddAttribute(105, "Value", thisEmployee.Developer);
                content.AddAttribute(106, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.Developer = v));
                content.AddAttribute(107, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.Developer));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(108, "\r\n                ");

                content.OpenElement(109, "div");
                content.AddAttribute(110, "style", "padding: 1px ");
                content.AddMarkupContent(111, "<label for=\"ckSales\">Sales</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(112);
                content.AddAttribute(113, "Id", "ckSales");
                content.AddAttribute(114, "Value", thisEmployee.Salesman);
                content.AddAttribute(115, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.Salesman = v));
                content.AddAttribute(116, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.Salesman));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(117, "\r\n                ");

                content.OpenElement(118, "div");
                content.AddAttribute(119, "style", "padding: 1px ");
                content.AddMarkupContent(120, "<label for=\"ckEng\">Eng</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(121);
                content.AddAttribute(122, "Id", "ckEng");
                content.AddAttribute(123, "Value", thisEmployee.Engineer);
                content.AddAttribute(124, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.Engineer = v));
                content.AddAttribute(125, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.Engineer));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(126, "\r\n                ");

                content.OpenElement(127, "div");
                content.AddAttribute(128, "style", "padding: 1px ");
                content.AddMarkupContent(129, "<label for=\"ckPE\">PE</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(130);
                content.AddAttribute(131, "Id", "ckPE");
                content.AddAttribute(132, "Value", thisEmployee.LeadEng);
                content.AddAttribute(133, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.LeadEng = v));
                content.AddAttribute(134, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.LeadEng));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(135, "\r\n                ");

                content.OpenElement(136, "div");
                content.AddAttribute(137, "style", "padding: 1px ");
                content.AddMarkupContent(138, "<label for=\"ckPM\">PM</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(139);
                content.AddAttribute(140, "Id", "ckPM");
                content.AddAttribute(141, "Value", thisEmployee.PM);
                content.AddAttribute(142, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.PM = v));
                content.AddAttribute(143, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.PM));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(144, "\r\n                ");

                content.OpenElement(145, "div");
                content.AddAttribute(146, "style", "padding: 1px ");
                content.AddMarkupContent(147, "<label for=\"ckPurch\">Purch</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(148);
                content.AddAttribute(149, "Id", "ckPurch");
                content.AddAttribute(150, "Value", thisEmployee.Purchasing);
                content.AddAttribute(151, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.Purchasing = v));
                content.AddAttribute(152, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.Purchasing));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(153, "\r\n                ");

                content.OpenElement(154, "div");
                content.AddAttribute(155, "style", "padding: 1px ");
                content.AddMarkupContent(156, "<label for=\"ckSF\">Shop</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(157);
                content.AddAttribute(158, "Id", "ckSF");
                content.AddAttribute(159, "Value", thisEmployee.ShopFore);
                content.AddAttribute(160, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.ShopFore = v));
                content.AddAttribute(161, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.ShopFore));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(162, "\r\n                ");

                content.OpenElement(163, "div");
                content.AddAttribute(164, "style", "padding: 1px ");
                content.AddMarkupContent(165, "<label for=\"ckFS\">Super</label>");
                content.OpenComponent<TelerikCheckBox<bool>>(166);
                content.AddAttribute(167, "Id", "ckFS");
                content.AddAttribute(168, "Value", thisEmployee.FieldSuper);
                content.AddAttribute(169, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => thisEmployee.FieldSuper = v));
                content.AddAttribute(170, "ValueExpression", (Expression<Func<bool>>)(() => thisEmployee.FieldSuper));
                content.CloseComponent();
                content.CloseElement();

                content.CloseElement();
                content.AddMarkupContent(171, "<br>\r\n            ");
                content.OpenElement(172, "div");
                content.AddAttribute(173, "style", "font-size:smaller");
                // Lists allApps with checkbox-list filter menus; the zero-width MenuCategoryID and
                // MenuItemID columns carry the ids that the icon templates pass to the handlers.
                content.OpenComponent<TelerikGrid<Index_Menu>>(174);
                content.AddAttribute(175, "Data", allApps);
                content.AddAttribute(176, "Height", "50vh");
                content.AddAttribute(177, "FilterMode", GridFilterMode.FilterMenu);
                content.AddAttribute(178, "FilterMenuType", FilterMenuType.CheckBoxList);
                content.AddAttribute(179, "GridColumns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(180);
                    columns.AddAttribute(181, "Field", "MenuCategoryTitle");
                    columns.AddAttribute(182, "Title", "Category");
                    columns.CloseComponent();
                    columns.AddMarkupContent(183, "\r\n                        ");
                    columns.OpenComponent<GridColumn>(184);
                    columns.AddAttribute(185, "Field", "MenuCategoryID");
                    columns.AddAttribute(186, "Width", "0");
                    columns.CloseComponent();
                    columns.AddMarkupContent(187, "\r\n                        ");
                    columns.OpenComponent<GridColumn>(188);
                    columns.AddAttribute(189, "Width", "3em");
                    // The category icon passes the row's MenuCategoryID to AddCategory, which
                    // grants every app of that category at once.
                    columns.AddAttribute(190, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        cell.OpenElement(191, "div");
                        cell.AddAttribute(192, "style", "float:left; cursor:pointer; color: forestgreen; padding-right: 8px");
                        cell.AddAttribute(193, "title", "Add Category");
                        cell.AddAttribute(194, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddCategory((context as Index_Menu).MenuCategoryID)));
                        cell.AddMarkupContent(195, "<ic class=\"fad fa-plus-square\"></ic>");
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                    columns.AddMarkupContent(196, "\r\n                        ");
                    columns.OpenComponent<GridColumn>(197);
                    columns.AddAttribute(198, "Field", "MenuItemID");
                    columns.AddAttribute(199, "Width", "0");
                    columns.CloseComponent();
                    columns.AddMarkupContent(200, "\r\n                        ");
                    columns.OpenComponent<GridColumn>(201);
                    columns.AddAttribute(202, "Field", "MenuItemTitle");
                    columns.AddAttribute(203, "Title", "App");
                    columns.CloseComponent();
                    columns.AddMarkupContent(204, "\r\n                        ");
                    columns.OpenComponent<GridColumn>(205);
                    columns.AddAttribute(206, "Width", "3em");
                    // The per-app icon follows MIAssigned: unassigned rows offer AddItem and
                    // assigned rows offer DeleteApp. Both handlers change MIAssigned on the
                    // allApps entry, so the icon flips on the next render.
                    columns.AddAttribute(207, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        if (!(context as Index_Menu).MIAssigned)
                        {
                            cell.OpenElement(208, "div");
                            cell.AddAttribute(209, "style", "float:left; cursor:pointer; color: forestgreen; padding-right: 8px");
                            cell.AddAttribute(210, "title", "Add App");
                            cell.AddAttribute(211, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddItem((context as Index_Menu).MenuItemID)));
                            cell.AddMarkupContent(212, "<ic class=\"fad fa-plus-square\"></ic>");
                            cell.CloseElement();
                        }
                        else
                        {
                            cell.OpenElement(213, "div");
                            cell.AddAttribute(214, "style", "float:left; cursor:pointer; color: red; padding-right: 8px");
                            cell.AddAttribute(215, "title", "Delete App");
                            cell.AddAttribute(216, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteApp((context as Index_Menu).MenuItemID)));
                            cell.AddMarkupContent(217, "<ic class=\"fad fa-trash-alt\"></ic>");
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(218, "\r\n            ");
                content.OpenElement(219, "div");
                content.AddAttribute(220, "style", "align-content:center; padding:5px; width: 100%; display: flex;  justify-content: center;  align-items: center;  ");
                // CLOSE calls CancelWindow, which clears ShowAdd and ShowMult together, so the
                // same handler serves both windows.
                content.OpenComponent<TelerikButton>(221);
                content.AddAttribute(222, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelWindow));
                content.AddAttribute(223, "ChildContent", (RenderFragment)(label => label.AddContent(224, "CLOSE")));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(225, "\r\n");

            // Second modal window, for granting one application to many employees; its visibility
            // follows ShowMult.
            builder.OpenComponent<TelerikWindow>(226);
            builder.AddAttribute(227, "Modal", true);
            builder.AddAttribute(228, "Class", "NewRequest");
            builder.AddAttribute(229, "Visible", ShowMult);
            builder.AddAttribute(230, "VisibleChanged", EventCallback.Factory.Create<bool>(this, v => ShowMult = v));
            builder.AddAttribute(231, "WindowTitle", (RenderFragment)(title => title.AddContent(232, "Add Application To Users")));
            builder.AddAttribute(233, "WindowContent", (RenderFragment)(content =>
            {
                content.OpenElement(234, "div");
                content.AddAttribute(235, "style", "position: relative; width: 90vw; max-width: 400px; display: grid; ");
                content.OpenElement(236, "span");
                content.AddAttribute(237, "style", "font-size: medium");
                // Picks one app by MenuItemID out of allAvailable, showing its MenuItemTitle;
                // ApplicationSelected treats a value of 0 as no app selected.
                content.OpenComponent<TelerikComboBox<Index_Menu, int>>(238);
                content.AddAttribute(239, "Data", allAvailable);
                content.AddAttribute(240, "Placeholder", "Select Application");
                content.AddAttribute(241, "TextField", "MenuItemTitle");
                content.AddAttribute(242, "ValueField", "MenuItemID");
                content.AddAttribute(243, "Value", selectApp);
                content.AddAttribute(244, "Filterable", true);
                content.AddAttribute(245, "FilterOperator", StringFilterOperator.Contains);
                // Returning ApplicationSelected's Task lets Blazor render the overlay at its first
                // await and render again once EmpsForApps is loaded.
                content.AddAttribute(246, "ValueChanged", EventCallback.Factory.Create<int>(this, i => ApplicationSelected(i)));
                content.AddAttribute(247, "Width", "300px");
                content.AddAttribute(248, "ComboBoxSettings", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<ComboBoxPopupSettings>(249);
                    settings.AddAttribute(250, "Width", "auto");
                    settings.AddAttribute(251, "Height", "auto");
                    settings.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(252, "\r\n\r\n            ");
                // EmpsForApps has one Index_Menu row per employee for the selected app, identified
                // by EmpUserName and displayed by EmpNickName.
                content.OpenComponent<TelerikGrid<Index_Menu>>(253);
                content.AddAttribute(254, "Data", EmpsForApps);
                content.AddAttribute(255, "Height", "50vh");
                content.AddAttribute(256, "GridColumns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(257);
                    columns.AddAttribute(258, "Field", "EmpNickName");
                    columns.CloseComponent();
                    columns.AddMarkupContent(259, "\r\n                    ");
                    columns.OpenComponent<GridColumn>(260);
                    columns.AddAttribute(261, "Width", "3em");
                    // The same add or delete toggle as in the Add Applications grid, but keyed by
                    // employee: AddUser and DeleteUser take the row's EmpUserName and apply it to
                    // the app in selectApp.
                    columns.AddAttribute(262, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        if (!(context as Index_Menu).MIAssigned)
                        {
                            cell.OpenElement(263, "div");
                            cell.AddAttribute(264, "style", "float:left; cursor:pointer; color: forestgreen; padding-right: 8px");
                            cell.AddAttribute(265, "title", "Add App");
                            cell.AddAttribute(266, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddUser((context as Index_Menu).EmpUserName)));
                            cell.AddMarkupContent(267, "<ic class=\"fad fa-plus-square\"></ic>");
                            cell.CloseElement();
                        }
                        else
                        {
                            cell.OpenElement(268, "div");
                            cell.AddAttribute(269, "style", "float:left; cursor:pointer; color: red; padding-right: 8px");
                            cell.AddAttribute(270, "title", "Delete App");
                            cell.AddAttribute(271, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteUser((context as Index_Menu).EmpUserName)));
                            cell.AddMarkupContent(272, "<ic class=\"fad fa-trash-alt\"></ic>");
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(273, "\r\n\r\n\r\n\r\n\r\n            ");
                content.OpenElement(274, "div");
                content.AddAttribute(275, "style", "align-content:center; padding:5px; width: 100%; display: flex;  justify-content: center;  align-items: center;  ");
                content.OpenComponent<TelerikButton>(276);
                content.AddAttribute(277, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelWindow));
                content.AddAttribute(278, "ChildContent", (RenderFragment)(label => label.AddContent(279, "CLOSE")));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads the full employee list once. isLoadingData is set before the await so that the
        /// render Blazor performs while the task is pending shows the overlay; the framework
        /// renders again after this method completes, so the overlay goes away without an explicit
        /// StateHasChanged.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            isLoadingData = true;
           

            employees = await Http.GetJsonAsync<List<Employee>>("/api/Index/GetAllEmployees");
            
            isLoadingData = false;

        }
        /// <summary>
        /// Grants one app to the selected employee, then mirrors the change locally instead of
        /// reloading. The allApps entry with that id is marked assigned, tagged with selectEmployee
        /// and added to userApps. Because the same object then sits in both collections,
        /// DeleteApp's later flag change reaches both grids. For example, adding MenuItemID 12 for
        /// user name u1 requests /api/Index/InsertMenuItem/u1/12.
        /// </summary>
        public async Task AddItem(int menuItemID)
        {
           await Http.GetJsonAsync<int>("/api/Index/InsertMenuItem/" + selectEmployee + "/" + menuItemID);

            Index_Menu newM = allApps.FirstOrDefault(p => p.MenuItemID == menuItemID);
            newM.MIAssigned = true;
            newM.EmpUserName = selectEmployee;
            userApps.Add(newM);

            toast.Add("Item: " + newM.MenuItemTitle + " Added", MatToastType.Info, null, null);

        }
        /// <summary>
        /// Grants the app in selectApp to one employee from the multi-user grid, for example
        /// /api/Index/InsertMenuItem/u1/7 when app 7 is selected. Only the matching EmpsForApps row
        /// is changed: it is flagged assigned and given the app id, which switches its icon to
        /// delete. userApps is left as it is, even when that employee is also the one chosen in the
        /// main grid.
        /// </summary>
        public async Task AddUser(string EmpUserName)
        {
            

            await Http.GetJsonAsync<int>("/api/Index/InsertMenuItem/" + EmpUserName +"/" + selectApp);

            Index_Menu newM = EmpsForApps.FirstOrDefault(p => p.EmpUserName == EmpUserName);
            newM.MIAssigned = true;
            newM.MenuItemID = selectApp;

            toast.Add("User: " + newM.EmpNickName + " Added", MatToastType.Info, null, null);
        }

        /// <summary>
        /// Grants a whole category with one server call, then updates the local lists app by app.
        /// CatTitle ends up as the title of the last app visited; when allApps holds no app with
        /// that category id, the loop does nothing and the toast shows an empty title.
        /// </summary>
        public async Task AddCategory(int menuCategoryID)
        {
            await Http.GetJsonAsync<int>("/api/Index/InsertMenuCategory/" + selectEmployee + "/" + menuCategoryID);

            String CatTitle = "";

            foreach (var ap in allApps.Where(p => p.MenuCategoryID == menuCategoryID).ToList())
            {
                // An app is added to userApps only when the lookup by MenuItemID reports -1, so
                // calling this again for the same category does not duplicate rows.
                if (userApps.FindIndex(p => p.MenuItemID == ap.MenuItemID) == -1)
                {
                    userApps.Add(ap);
                }
                // Marks the allApps entry with this id as assigned, which switches its icon in the
                // Add Applications grid to delete.
                Index_Menu nM = allApps.FirstOrDefault(p => p.MenuItemID == ap.MenuItemID);
                nM.MIAssigned = true;
                CatTitle = nM.MenuCategoryTitle;

            }
            toast.Add("Category: " + CatTitle + " Added", MatToastType.Info, null, null);
        }
        /// <summary>
        /// A value of 0 means no app: the selection and the employee rows are reset without a
        /// server call. Any other id is stored in selectApp, which AddUser and DeleteUser read
        /// later, and EmpsForApps is replaced by a new collection from the server instead of being
        /// filled in place, so the grid gets the new reference on the next render.
        /// </summary>
        private async Task ApplicationSelected(int menuItemID)
        {
            if (menuItemID == 0)
            {
                selectApp = 0;
                EmpsForApps.Clear();

            }
            else
            {
                isLoadingData = true;
                selectApp = menuItemID;
                EmpsForApps = await Http.GetJsonAsync<ObservableCollection<Index_Menu>>("/api/Index/GetEmployeesPerApp/" + selectApp);

                isLoadingData = false;
            }
            Console.WriteLine(selectApp);
        }
        /// <summary>
        /// Empty or null means the combo box was cleared: the selected name, the employee object
        /// and both app lists are reset, which also hides the Add Apps icon. Otherwise both app
        /// lists are replaced by two server calls made one after the other, the second starting
        /// only after the first returns. No overlay is shown during these loads.
        /// </summary>
        private async Task EmployeeSelected(string EmpUserName)
        {
            if (EmpUserName == "" || EmpUserName == null)
            {
                selectEmployee = null;
                thisEmployee = null;
                userApps.Clear();
                allApps.Clear();
                StateHasChanged();
            }
            else
            {
                selectEmployee = EmpUserName;
                // FirstOrDefault leaves thisEmployee null if the user name is not found in
                // employees.
                thisEmployee = employees.Where(p=>p.EmpUserName == EmpUserName).FirstOrDefault();
                userApps = await Http.GetJsonAsync<ObservableCollection<Index_Menu>>("/api/Index/GetAllUserMenu/" + EmpUserName);

                


                // allApps is swapped for a new collection here, so entries AddItem placed in
                // userApps earlier are no longer the same objects as the new allApps entries.
                allApps = await Http.GetJsonAsync<ObservableCollection<Index_Menu>>("/api/Index/GetUserCategoryAssignments/" + EmpUserName);

                StateHasChanged();
            }
        }

        /// <summary>
        /// Only opens the Add Applications window; nothing is loaded because allApps was filled by
        /// EmployeeSelected. With no await inside, it runs to the end before the click's automatic
        /// re-render, and that re-render shows the window.
        /// </summary>
        public async void AddApps()
        {
            
            ShowAdd = true;
        }
        /// <summary>
        /// Reloads the app list for the combo box each time the window opens, then shows the
        /// window. Being async void, the click callback treats it as finished at the first await:
        /// the re-render at that point shows the overlay, but nothing renders automatically after
        /// the load, hence the explicit StateHasChanged that hides the overlay and opens the window
        /// together. selectApp and EmpsForApps are not reset, so reopening shows the last chosen
        /// app.
        /// </summary>
        public async void AddMults()
        {
            isLoadingData = true;
            allAvailable = await Http.GetJsonAsync<List<Index_Menu>>("/api/Index/GetAvailableApps");
            isLoadingData = false;

            ShowMult = true;
            StateHasChanged();
        }
        /// <summary>
        /// Shared by the CLOSE buttons of both windows and clears both flags; selections and loaded
        /// lists are left as they are.
        /// </summary>
        public async void CancelWindow()
        {
            ShowAdd = false;
            ShowMult = false;
        }

        /// <summary>
        /// Removes one app from the selected employee and is called from both the main grid and the
        /// Add Applications grid. In both cases the row to send is found in userApps by MenuItemID
        /// and posted whole as JSON. After the post, the allApps entry with that id is marked
        /// unassigned and the row leaves userApps. As an async void handler, its work after the
        /// first await runs after the click's re-render, so it calls StateHasChanged itself to show
        /// the result.
        /// </summary>
        public async void DeleteApp(int appID)
        {
            Index_Menu rem = userApps.Where(p => p.MenuItemID == appID).FirstOrDefault();

            var httpResponseMessage = await Http.PostAsJsonAsync<Index_Menu>("/api/Index/RemoveMenuItem" , rem);
            var returnObject = await httpResponseMessage.Content
                .ReadFromJsonAsync<Index_Menu>();

            allApps.FirstOrDefault(p => p.MenuItemID == appID).MIAssigned = false;

            userApps.Remove(rem);
            StateHasChanged();

            toast.Add("Deleted", MatToastType.Info, null, null);
        }
        /// <summary>
        /// Revokes the app in selectApp from one employee in the multi-user grid. The row's
        /// MenuItemID is set to selectApp before posting, so the body names both the employee and
        /// the app for the same RemoveMenuItem endpoint that DeleteApp uses. Like DeleteApp, it is
        /// async void and calls StateHasChanged itself because it finishes after the click's
        /// re-render.
        /// </summary>
        public async void DeleteUser(string EmpUserName)
        {
            Index_Menu rem = EmpsForApps.Where(p => p.EmpUserName == EmpUserName).FirstOrDefault();
            rem.MenuItemID = selectApp;
            var httpResponseMessage = await Http.PostAsJsonAsync<Index_Menu>("/api/Index/RemoveMenuItem", rem);
            var returnObject = await httpResponseMessage.Content
                .ReadFromJsonAsync<Index_Menu>();

            // The lookup finds the same row as rem; clearing MIAssigned switches its icon back to
            // add, and the row stays in EmpsForApps.
            EmpsForApps.FirstOrDefault(p => p.EmpUserName == EmpUserName).MIAssigned = false;
            StateHasChanged();

            toast.Add("Deleted", MatToastType.Info, null, null);
        }
    }
}
