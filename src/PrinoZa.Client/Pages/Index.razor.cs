/*
 * Blazor home page for the signed-in employee. On initialization it reads the preferred_username
 * claim, loads the employee record through HttpSafe, and then fetches today's hours, pay-period
 * hours, PTO, favorites, training records, expenses and expenses awaiting approval, reducing each
 * into fields. BuildRenderTree draws the page from those fields. Media queries set Small, and
 * Small and isDark feed the style helpers that GetPageStyle interpolates into an inline style
 * element. Adding or removing a favorite posts to the API, reloads Favorites and rebinds the list
 * through favRef, which only exists once the authorized view has rendered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using Telerik.SvgIcons;
using System.Net.Http.Json;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using System.Data;

namespace PrinoZa.Client.Pages
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree, so each sequence number there must stay a
    /// fixed literal per call site for Blazor's diffing to match frames between renders.
    /// </summary>
    [Route("/")]
    public class Index : ComponentBase
    {
    
        /// <summary>
        /// Cascaded from higher in the tree and awaited once in OnInitializedAsync to get the
        /// signed-in user's claims.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState>? authenticationStateTask { get; set; }
        /// <summary>
        /// Wrapper that every server call on this page goes through: GetJsonAsync for reads,
        /// PostAsJsonAsync for favorite changes and SendEmail to report a missing employee.
        /// </summary>
        [Inject]
        private HttpSafe Http { get; set; }
        /// <summary>
        /// Cascaded dialog service; removeFavorite uses it for the yes/no confirm and addFavorite
        /// for the invalid-link alert.
        /// </summary>
        [CascadingParameter]
        public DialogFactory Dialog { get; set; }
        #region Response Sizing Variables

        /// <summary>
        /// Set by the media query for widths up to 960px, and read by getMediaSize, getMediaWidth
        /// and getMediaFloat to switch the card layout.
        /// </summary>
        private bool Small { get; set; }
        /// <summary>
        /// Set by the media query for widths of 1281px and up.
        /// </summary>
        private bool Large { get; set; }
        /// <summary>
        /// Set by the media query for widths up to 1280px.
        /// </summary>
        private bool Medium { get; set; }

        #endregion
 
        #region Fields

        private Employee dbUSER { get; set; } = new();
        public int expensesToSubmit { get; set; }
        public List<Expenses> ExpensesList { get; set; } = new List<Expenses>();
        /// <summary>
        /// Sum of todayTime over today's records for this employee; RenderTimeHeader compares it
        /// with 8.
        /// </summary>
        public double hoursCount { get; set; }
        public List<Favorites> Favorites { get; set; } = new List<Favorites>();        
        /// <summary>
        /// Bound as Data of the time list view, which only has a header template, so the card shows
        /// the header totals and no rows.
        /// </summary>
        public List<TimeRecord> officeTime { get; set; } = new();
        /// <summary>
        /// Today's time records, narrowed to meEmpNumber after loading.
        /// </summary>
        public List<TimeRecord> hoursToSubmit { get; set; } = new();
        /// <summary>
        /// Pay-period time records, narrowed to meEmpNumber after loading.
        /// </summary>
        public List<TimeRecord> weeksHours { get; set; } = new();
        /// <summary>
        /// Straight, overtime, double and vacation hours summed over weeksHours, then shown in the
        /// time card header.
        /// </summary>
        public double weeksHoursTotal { get; set; }
        public List<string> Training { get; set; } = new(); 
        /// <summary>
        /// Drives the Visible attribute of the add-favorite window; toggleFav and addFavorite flip
        /// it.
        /// </summary>
        public bool favoriteView { get; set; }
        /// <summary>
        /// Bound to the Link input of the favorite form; cleared whenever the window is toggled and
        /// after a successful add.
        /// </summary>
        public string enterLink { get; set; } = "";
        /// <summary>
        /// Copied from the loaded employee. It filters the time records and is appended to the
        /// favorites, PTO and expense URLs.
        /// </summary>
        public int meEmpNumber { get; set; }
        /// <summary>
        /// Captured each time the favorites list view renders, so it stays null until the
        /// authorized view has drawn; Rebind uses it after Favorites is replaced.
        /// </summary>
        public TelerikListView<Favorites> ? favRef { get; set; }
        /// <summary>
        /// Bound to the Link Title input; addFavorite falls back to the link when it is empty.
        /// </summary>
        public string enterLinkTitle { get; set; } = "";
        /// <summary>
        /// PTO hours from the server. Zero and positive values pick different messages in
        /// RenderTimeHeader and CalcBenefitTime.
        /// </summary>
        public double PTORemain { get; set; }
        /// <summary>
        /// Hire date, or the load time when the record has none; CalcBenefitTime adds 365 days to
        /// it.
        /// </summary>
        public System.DateTime meEmHireDate { get; set; }
        /// <summary>
        /// Makes the modal Not Authorized window visible; OnInitializedAsync sets it when the
        /// employee record is flagged as laid off.
        /// </summary>
        public bool notAuthFlag { get; set; } = false;
        /// <summary>
        /// Every training record returned by the server, unfiltered; RenderTrainingHeader inspects
        /// its first entry and its count.
        /// </summary>
        public List<KnowBe4TrainingData> trainingData { get; set; } = new();
        /// <summary>
        /// Training records not yet passed whose user name matches this employee; these are the
        /// rows of the training card.
        /// </summary>
        public List<KnowBe4TrainingData> filteredTraining { get; set; } = new();
        /// <summary>
        /// Text built by CalcBenefitTime from PTORemain and meEmHireDate.
        /// </summary>
        public string BenefitNote { get; set; } = "";
        public List<Employee> employeeList { get; set; } = new();
        /// <summary>
        /// Expenses waiting for this employee's approval; each becomes a row in the expenses card.
        /// </summary>
        public List<ExpIndex> expApprove { get; set; } = new();
        /// <summary>
        /// Chooses between the dark and light values returned by the IsDark helpers that
        /// GetPageStyle interpolates.
        /// </summary>
        public bool isDark { get; set; }
        #endregion

        #region Data And Functions

        /// <summary>
        /// Runs once before the first full render. Every list stays empty when the user is not
        /// authenticated or no employee record is found. A laid-off employee still loads
        /// everything, and only the modal window is added on top.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            {
                var authState = await authenticationStateTask;
                ClaimsPrincipal user = authState.User;
                if (user.Identity.IsAuthenticated)
                {
                  
                    string username = "";
                    // Scans every claim and keeps the last preferred_username value; with no such
                    // claim, username stays empty and the lookup is sent with an empty path
                    // segment.
                    foreach (var claim in user.Claims.ToList())
                    {
                        if(claim.Type == "preferred_username")
                        {
                            username = claim.Value;
                        }
                    }
                // The employee lookup is keyed by the username claim; the employee number it
                // returns keys every later request.
                var dbUser = await Http.GetJsonAsync<Employee>($"/api/Login/GetCurrentEmployee/" + username);
                if (dbUser == null)
                    {
                        // A missing employee is reported through SendEmail with the username in
                        // the message, and the method returns before any other data is loaded.
                        await Http.SendEmail(new Exception("User with email " + username + " not found"));
                        return;
                    } else
                    {
                        // Being laid off does not stop loading; it only opens the Not Authorized
                        // modal.
                        if(dbUser.Layoff == true)
                        {
                            notAuthFlag = true;
                        }                        
                    }
                    meEmpNumber = dbUser.EmpNumber;
                    // Formatting the current time as a date string and parsing it back with the
                    // same format drops the time of day, so a call at 15:45 yields the same day at
                    // 00:00.
                    var date1 = DateTime.Now.ToString("MM/dd/yyyy");
                    DateTime startDate = DateTime.ParseExact(date1, "MM/dd/yyyy", null);
                    
                    // The endpoint returns today's hours for everyone, and the next line keeps
                    // only rows whose Number matches this employee.
                    hoursToSubmit = await Http.GetJsonAsync<List<TimeRecord>>("/api/FieldTime/GetTodaysHours");
                    hoursToSubmit = hoursToSubmit.Where(x => x.Number == meEmpNumber).ToList();
                    foreach (var parseTime in hoursToSubmit)
                    {
                        // For example, two records of 3.5 and 4 give 7.5, which is under 8, so the
                        // time card shows the "You only have" message.
                        hoursCount += parseTime.todayTime;
					}
                    // Snaps today back to the Tuesday that starts the current week.
                    DateTime ftStart = fTimeStart(startDate);
                    ftStart.AddDays(6);
                    weeksHours = await Http.GetJsonAsync<List<TimeRecord>>("/api/FieldTime/GetPayPeriodTime");
                    // The pay-period rows are filtered to this employee the same way as today's
                    // rows.
                    weeksHours = weeksHours.Where(x => x.Number == meEmpNumber).ToList();
                    foreach (var hour in weeksHours)
                    {
                        // Four hour kinds are added per record; 32 straight, 4 overtime, 0 double
                        // and 8 vacation contribute 44.
                        weeksHoursTotal += hour.STRAIGHTTIME;
                        weeksHoursTotal += hour.OVERTIME;
                        weeksHoursTotal += hour.DOUBLETIME;
                        weeksHoursTotal += hour.VACATIONTIME;
                    }
                    // Without a hire date, the BenefitNote end date becomes one year from now.
                    meEmHireDate = dbUser.EMHireDate ?? System.DateTime.Now;
                    // This must run after meEmpNumber and meEmHireDate are set, because the PTO
                    // request uses the number and the end date in BenefitNote the hire date.
                    await CalcBenefitTime();

                    // Favorites are fetched by employee number and then normalized in place so
                    // each link can open as an absolute URL.
                    Favorites = await Http.GetJsonAsync<List<Favorites>>("api/Index/GetFavorites/" + dbUser.EmpNumber);
                    string firstHTTPcharacters;
                    string parseFavTest;
                    foreach (var fav in Favorites)
                    {
                        firstHTTPcharacters = "";
                        parseFavTest = fav.Link;
                        for (int i = 0; i < 7 && i < parseFavTest.Length; i++)
                        {
                            firstHTTPcharacters += parseFavTest[i];
                        }
                        if (firstHTTPcharacters != "http://" && firstHTTPcharacters != "https:/")
                        {
                            fav.Link = "https://" + fav.Link;
                        }
                    }
                    // Training, own expenses and expenses to approve are fetched one after
                    // another. Nothing before this point depends on them.
                    trainingData = await Http.GetJsonAsync<List<KnowBe4TrainingData>>("api/Index/GetTrainingData");
                    ExpensesList = await Http.GetJsonAsync<List<Expenses>>("api/Index/GetEmpExpenses/"+meEmpNumber);
                    expApprove = await Http.GetJsonAsync<List<ExpIndex>>("api/Index/GetExpToApprove/" + meEmpNumber);
                    
                    foreach (var item in trainingData)
                    {
                        // Keeps records whose status is anything other than exactly "Passed".
                        if (item.status != "Passed")
                        {
                            // A record belongs to this employee when first_name, one space and
                            // last_name together equal EmpNickName exactly; any spelling or case
                            // difference drops it.
                            if (item.user.first_name +" "+ item.user.last_name == dbUser.EmpNickName)
                            {
                                filteredTraining.Add(item);
                            }
                        }
                    }

                }
               
            }

        }

        #region Style    

        //automiter media width change
        public string getMediaSize()
        {
            // Small screens stack the cards vertically; the value fills flex-direction in
            // .card-container.
            string temp = "row";
            if(Small == true)
            {
                temp = "column";
            }          

            return temp;
        }

        /// <summary>
        /// At 23vw plus 0.75vw margins on each side, four cards take 4 × 24.5 = 98vw and fit in one
        /// row; small screens give each card 90vw instead.
        /// </summary>
        public string getMediaWidth()
        {
            string temp = "23vw";
            if(Small == true)
            {
                temp = "90vw";
            }
            return temp;
        }

        /// <summary>
        /// Hover zoom factor for cards; small screens, where cards fill the width, get 1 so
        /// hovering does not enlarge them.
        /// </summary>
        public float getMediaFloat()
        {
            float temp = (float)1.1;
            if (Small == true)
            {
                temp = 1;
            }
            return temp;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Opens or closes the add-favorite window and always clears both inputs, so reopening
        /// never shows stale text. The plus button, the Cancel button and the invalid-link path of
        /// addFavorite all use it.
        /// </summary>
        public void toggleFav()
        {
            favoriteView = !favoriteView;
            enterLink = "";
            enterLinkTitle = "";
            StateHasChanged();
        }
        /// <summary>
        /// Runs from a row's trash button with that row's Favorites in the command arguments; a
        /// declined confirm changes nothing.
        /// </summary>
        public async Task removeFavorite(ListViewCommandEventArgs args)
        {           
            var favorite = args.Item as Favorites;
            if (await Dialog.ConfirmAsync($"Are you sure you want to remove this website?", "Remove Favorite"))
            {
                
                // Only the ID is sent, which is enough to identify the favorite to remove.
                await Http.PostAsJsonAsync("/api/Index/RemoveFavoriteSite", new Favorites() { ID = favorite.ID});
                Favorites = await Http.GetJsonAsync<List<Favorites>>("api/Index/GetFavorites/" + meEmpNumber);
                // Favorites now points to a new list, so the list view is rebound to pick it up
                // before re-rendering.
                favRef.Rebind();
                StateHasChanged();
            }

        }
        /// <summary>
        /// Runs from the Add button. It closes the window first. A link without a dot shows an
        /// alert and reopens the window empty. Otherwise it adds a scheme if needed, defaults the
        /// title, posts the favorite and reloads the list.
        /// </summary>
        public async Task addFavorite()
        {
            favoriteView = !favoriteView;
            string firstHTTPcharacters = "";
            string parseFavTest = enterLink;
            //to allow for badly inputed links
            for (int i = 0; i < parseFavTest.Count(); i++)
            {
                firstHTTPcharacters += parseFavTest[i];
            }
                // A link with no dot at all, such as a bare word, is rejected; toggleFav then
                // flips the window back open with both inputs cleared.
                if (firstHTTPcharacters.Contains(".") == false)
                {
                await Dialog.AlertAsync("Please enter a valid link", "Invalid Link");
                toggleFav();
                    return;
                }
            
            if( firstHTTPcharacters.Contains("http") == false)
            {
                enterLink = "https://" + enterLink;
            }
            // With no title entered, the (possibly prefixed) link is used as its own title.
            if (string.IsNullOrEmpty(enterLinkTitle))
            {
                enterLinkTitle = enterLink;
            }
            // On this request the ID field carries the employee number, while removeFavorite uses
            // the same field for the favorite's own ID.
            await Http.PostAsJsonAsync("api/Index/AddFavorite", new Favorites() { ID = meEmpNumber, Link = enterLink, LinkTitle = enterLinkTitle });
            enterLink = "";
            enterLinkTitle = "";
            favoriteView = false;
            Favorites = await Http.GetJsonAsync<List<Favorites>>("api/Index/GetFavorites/" + meEmpNumber);
            favRef.Rebind();
            StateHasChanged();
        }        
        /// <summary>
        /// Returns the Tuesday on or before inDate and keeps inDate's time of day;
        /// OnInitializedAsync passes it today at midnight.
        /// </summary>
        public DateTime fTimeStart(DateTime inDate)
        {
            DateTime calcDate = inDate;
            // DayOfWeek is cast to an int, so Sunday is 0 and Saturday is 6. The cases map Tuesday
            // (2) to itself and the other days back to the most recent Tuesday: Wednesday (3) goes
            // back 1 day, Sunday (0) goes back 5 and Monday (1) goes back 6.
            switch (Convert.ToInt32(inDate.DayOfWeek))
            {
                case 3:
                    calcDate = inDate.AddDays(-1);
                    break;
                case 4:
                    calcDate = inDate.AddDays(-2);
                    break;
                // Friday (5) minus 3 days lands on Tuesday.
                case 5:
                    calcDate = inDate.AddDays(-3);
                    break;
                case 6:
                    calcDate = inDate.AddDays(-4);
                    break;
                case 0:
                    calcDate = inDate.AddDays(-5);
                    break;
                case 1:
                    calcDate = inDate.AddDays(-6);
                    break;
                case 2:
                    calcDate = inDate.AddDays(0);
                    break;
            }
            return calcDate;
        }
        /// <summary>
        /// Needs meEmpNumber for the request and meEmHireDate for the end date. A zero balance
        /// gives the fixed message, and any other value, including a negative one, gives the
        /// balance and an end date 365 days after hire.
        /// </summary>
        public async Task CalcBenefitTime()
        {
            PTORemain = await Http.GetJsonAsync<double>("api/FieldTime/GetPTO/" + meEmpNumber);
              
                if (PTORemain == 0)
                {
                    BenefitNote = "No PTO Allowed / Remaining";
                }
                else
                {
                    // With 24 hours left, the note reads "PTO: 24 hours available until" followed
                    // by the hire date plus 365 days in the current culture's short date format.
                    BenefitNote = "PTO: " + Convert.ToString(PTORemain) + " hours available until " + meEmHireDate.AddDays(365).ToShortDateString();
                }
          
        }
        /// <summary>
        /// Background color for buttons, dialogs and the add window; the .button hover rules swap
        /// it with IsDarkText so text and background invert.
        /// </summary>
        public string IsDarkBG()
        {
            if (isDark == true)
            {
                return "#1e1e1e";
            }
            else
            {
                return "#ffffff";
            }
        }
        /// <summary>
        /// Text and border color used throughout GetPageStyle; it always contrasts with IsDarkBG
        /// for the same isDark.
        /// </summary>
        public string IsDarkText()
        {
            if (isDark == true)
            {
                return "#ffffff";
            }
            else
            {
                return "#000000";
            }
        }
        /// <summary>
        /// Card color pair for dark and light modes.
        /// </summary>
        public string IsDarkCard()
        {
            if (isDark == true)
            {
                return "#2b2b2b";
            }
            else
            {
                return "#ffffff";
            }
        }
        /// <summary>
        /// Cards get a darker, translucent shadow in dark mode and a light grey one otherwise.
        /// </summary>
        public string IsDarkCardShadow()
        {
            if (isDark == true)
            {
                return "0px 2px 10px rgba(0, 0, 0, 0.3)";
            }
            else
            {
                return "0px 2px 10px #cccccc";
            }
        }
        /// <summary>
        /// Header shadow pair; the negative spread keeps the shadow under the bottom edge only.
        /// </summary>
        public string IsDarkHeaderShadow()
        {
            if (isDark == true)
            {
                return "0px 6px 10px -3px rgba(0, 0, 0, 0.3)";
            }
            else
            {
                return "0px 6px 10px -3px #cccccc";
            }
        }
        #endregion

        #endregion

        #region Layout

        /// <summary>
        /// Shared by both branches of RenderTimeHeader, so the add-time prompt and button appear
        /// whether or not today's hours reach 8.
        /// </summary>
        private const string AddTimeMarkup =
            "<div class=\"line-2\"></div>\r\n" +
            "<h4 style=\"margin-top: 8px\">In order to record your hours, please click the button below.</h4>\r\n" +
            "<button class=\"button\" onclick=\"window.location.href='https://field.company.example/FieldTime'\">Add Time</button>";

        /// <summary>
        /// Renders three media-query listeners, the generated style element, the main card, and two
        /// modal windows whose visibility follows favoriteView and notAuthFlag.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMediaQuery>(0);
            builder.AddAttribute(1, "Media", "(max-width: 960px)");
            // The callback has this component as receiver, so a breakpoint change re-renders the
            // page and GetPageStyle runs again with the new Small value.
            builder.AddAttribute(2, "OnChange", EventCallback.Factory.Create<bool>(this, changed => Small = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(3);
            builder.AddAttribute(4, "Media", "(max-width: 1280px)");
            builder.AddAttribute(5, "OnChange", EventCallback.Factory.Create<bool>(this, changed => Medium = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(6);
            builder.AddAttribute(7, "Media", "(min-width: 1281px)");
            builder.AddAttribute(8, "OnChange", EventCallback.Factory.Create<bool>(this, changed => Large = changed));
            builder.CloseComponent();

            // The style text is rebuilt on every render, so changes to Small or isDark reach the
            // CSS without extra wiring.
            builder.OpenElement(9, "style");
            builder.AddContent(10, GetPageStyle());
            builder.CloseElement();

            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "FIELDCORP");
            builder.OpenComponent<TelerikCard>(13);
            builder.AddAttribute(14, "Class", "GENCARD");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<TelerikWindow>(16);
            // Bound to favoriteView, so flipping that field and re-rendering opens or closes the
            // window.
            builder.AddAttribute(17, "Visible", favoriteView);
            builder.AddAttribute(18, "Class", "addWindow");
            builder.AddAttribute(19, "Draggable", false);
            builder.AddAttribute(20, "Modal", true);
            builder.AddAttribute(21, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(0, "<strong><h3>Add Favorite Link</h3></strong>")));
            builder.AddAttribute(22, "WindowContent", (RenderFragment)RenderFavoriteForm);
            builder.CloseComponent();

            builder.OpenComponent<TelerikWindow>(23);
            builder.AddAttribute(24, "Modal", true);
            builder.AddAttribute(25, "Draggable", false);
            // Stays visible while notAuthFlag is true.
            builder.AddAttribute(26, "Visible", notAuthFlag);
            builder.AddAttribute(27, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(0, "<strong><h3>Not Authorized</h3></strong>")));
            builder.AddAttribute(28, "WindowContent", (RenderFragment)(content => content.AddMarkupContent(0, "<strong><h6>Employee record is not active. Please see your supervisor for assistance.</h6></strong>")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the banner markup and then lets AuthorizeView choose between the authorized
        /// dashboard and the warning text, based on the cascaded authentication state.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0,
                "<div class=\"gen-line\"></div>\r\n" +
                "<div class=\"gen-line2\"></div>\r\n" +
                "<h1 style=\"font-size: 2.35rem; margin-top:0; margin-bottom:0; text-align:center\"><strong>FIELDCORP</strong></h1>\r\n" +
                "<div class=\"gen-line\"></div>\r\n" +
                "<div class=\"gen-line\"></div>");
            builder.OpenComponent<AuthorizeView>(1);
            // AuthorizeView supplies the authentication state as the fragment context, and it is
            // passed on so the welcome line can show the user's name.
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized => RenderAuthorized(authorized, context)));
            builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized => notAuthorized.AddMarkupContent(0,
                "<h1 class=\"header\">\r\n" +
                "This system is for authorized users only. Individual use of this computer, system and/or network without authority, is strictly prohibited. Please login to see any authorized FIELDCORP content.\r\n" +
                "</h1>")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the welcome line and four list-view cards inside .card-container, whose flex
        /// direction comes from getMediaSize.
        /// </summary>
        private void RenderAuthorized(RenderTreeBuilder builder, AuthenticationState context)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "welcomeHead");
            builder.OpenElement(2, "h1");
            builder.AddAttribute(3, "style", "margin-right: auto; margin-left: 1rem;");
            builder.AddContent(4, "Welcome to Sydatra, ");
            builder.AddContent(5, context.User.Identity.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-container");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "telCard");
            builder.OpenComponent<TelerikListView<ExpIndex>>(10);
            // Expenses to approve are the rows; the header template adds counts taken from
            // ExpensesList.
            builder.AddAttribute(11, "Data", expApprove);
            builder.AddAttribute(12, "Class", "list");
            builder.AddAttribute(13, "HeaderTemplate", (RenderFragment)RenderExpensesHeader);
            // Each ExpIndex row is drawn by RenderExpenseItem.
            builder.AddAttribute(14, "Template", (RenderFragment<ExpIndex>)(expense => item => RenderExpenseItem(item, expense)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "telCard");
            builder.OpenComponent<TelerikListView<Favorites>>(17);
            builder.AddAttribute(18, "Data", Favorites);
            builder.AddAttribute(19, "Class", "list");
            builder.AddAttribute(20, "HeaderTemplate", (RenderFragment)RenderFavoritesHeader);
            builder.AddAttribute(21, "Template", (RenderFragment<Favorites>)(favorite => item => RenderFavoriteItem(item, favorite)));
            // The capture runs on each render, so favRef follows the current list view instance
            // used by Rebind.
            builder.AddComponentReferenceCapture(22, reference => favRef = (TelerikListView<Favorites>)reference);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "telCard");
            builder.OpenComponent<TelerikListView<TimeRecord>>(25);
            builder.AddAttribute(26, "Data", officeTime);
            builder.AddAttribute(27, "Class", "list");
            builder.AddAttribute(28, "HeaderTemplate", (RenderFragment)RenderTimeHeader);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "telCard");
            builder.OpenComponent<TelerikListView<KnowBe4TrainingData>>(31);
            // Only the filtered training records become rows; the header looks at the unfiltered
            // list.
            builder.AddAttribute(32, "Data", filteredTraining);
            builder.AddAttribute(33, "Class", "list");
            builder.AddAttribute(34, "HeaderTemplate", (RenderFragment)RenderTrainingHeader);
            builder.AddAttribute(35, "Template", (RenderFragment<KnowBe4TrainingData>)(training => item => RenderTrainingItem(item, training)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Always shows the expenses heading. It adds the approval link when anything waits for
        /// approval, the "No expenses" line when nothing is unsubmitted, and separate cash and card
        /// counts.
        /// </summary>
        private void RenderExpensesHeader(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3 style=\"text-align: center\"><a href=\"https://expense.company.example\" target=\"_blank\">Expenses</a></h3>\r\n<div class=\"line-1\"></div>");
            if (expApprove.Count() > 0)
            {
                builder.AddMarkupContent(1, "<h3 style=\"text-align: center\"><a href=\"https://teams.microsoft.com/l/entity/00000000-0000-0000-0000-000000000000/approvals\" target=\"_blank\">Expenses to be Approved</a></h3>");
            }
            // An empty ExpensesList also counts as nothing to submit.
            if (ExpensesList.Count(x => !x.ExpSubmit) == 0)
            {
                builder.AddMarkupContent(2, "<h4 style=\"text-align: center\">No expenses to submit</h4>");
            }
            // Unsubmitted expenses are split by pay method: exactly "Cash" on one side and every
            // other value on the other, so 2 Cash and 3 Card out of 5 unsubmitted show as "2 cash"
            // and "3 card".
            int cashCount = ExpensesList.Count(x => !x.ExpSubmit && x.ExpPayMethod == "Cash");
            if (cashCount > 0)
            {
                builder.OpenElement(3, "h3");
                builder.AddAttribute(4, "style", "text-align: center; font-weight: normal");
                builder.OpenElement(5, "b");
                builder.AddContent(6, cashCount);
                builder.CloseElement();
                builder.AddContent(7, " cash expenses to submit");
                builder.CloseElement();
            }
            int cardCount = ExpensesList.Count(x => !x.ExpSubmit && x.ExpPayMethod != "Cash");
            if (cardCount > 0)
            {
                builder.OpenElement(8, "h3");
                builder.AddAttribute(9, "style", "text-align: center; font-weight: normal");
                builder.OpenElement(10, "b");
                builder.AddContent(11, cardCount);
                builder.CloseElement();
                builder.AddContent(12, " card expenses to submit");
                builder.CloseElement();
            }
        }

        private void RenderExpenseItem(RenderTreeBuilder builder, ExpIndex expense)
        {
            // A request becomes overdue, and is drawn in bold red, once today's date is past the
            // request date plus 7 days; one made on day d turns red from day d+8.
            bool overdue = DateTime.Now.Date > expense.DateRequested.AddDays(7);
            builder.OpenElement(0, "h6");
            builder.AddAttribute(1, "style", overdue
                ? "text-align: left; margin-right: auto; vertical-align:central; color:red; font-weight:bold"
                : "text-align: left; margin-right: auto; vertical-align:central");
            builder.AddContent(2, expense.DateRequested.ToString("MM/dd/yyyy"));
            builder.AddContent(3, " - ");
            builder.AddContent(4, expense.FullName);
            builder.CloseElement();
            builder.AddMarkupContent(5, "<div class=\"line-2\"></div>");
        }

        /// <summary>
        /// Heading row with a plus button that opens the add-favorite window through toggleFav.
        /// </summary>
        private void RenderFavoritesHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: flex; flex-direction: row; width: 100%; justify-content: center");
            builder.AddMarkupContent(2, "<h3 style=\"text-align: center\"><b>Favorites</b></h3>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "align-content:center; margin-left:2vw");
            builder.OpenComponent<ListViewCommandButton>(5);
            builder.AddAttribute(6, "Icon", SvgIcon.Plus);
            builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, toggleFav));
            builder.AddAttribute(8, "Class", "button");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "<div class=\"line-1\"></div>");
        }

        /// <summary>
        /// Each favorite renders as a link opening in a new tab, plus a trash button whose command
        /// event hands this row's item to removeFavorite.
        /// </summary>
        private void RenderFavoriteItem(RenderTreeBuilder builder, Favorites favorite)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: inline-flex; width: 100%");
            builder.OpenElement(2, "h4");
            builder.AddAttribute(3, "style", "text-align: left; margin-right: auto; vertical-align:central");
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "href", favorite.Link);
            builder.AddAttribute(6, "target", "_blank");
            builder.AddContent(7, favorite.LinkTitle);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<ListViewCommandButton>(9);
            builder.AddAttribute(10, "Icon", SvgIcon.Trash);
            builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, removeFavorite));
            builder.AddAttribute(12, "Class", "removeButton");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(13, "<div class=\"line-2\"></div>");
        }

        private void RenderTimeHeader(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3 style=\"text-align: center\">Time Submitted</h3>\r\n<div class=\"line-1\"></div>");
            builder.OpenElement(1, "h4");
            builder.AddContent(2, "You have entered ");
            builder.OpenElement(3, "strong");
            builder.AddContent(4, weeksHoursTotal);
            builder.CloseElement();
            builder.AddContent(5, " hours this pay period.");
            builder.CloseElement();
            builder.AddMarkupContent(6, "<div class=\"line-2\"></div>");

            // Fewer than 8 hours today shows the count with the add-time prompt; 8 or more shows
            // the fixed message with the same prompt.
            if (hoursCount < 8)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "style", "text-align: center");
                builder.OpenElement(9, "h4");
                builder.AddContent(10, "You only have ");
                builder.OpenElement(11, "strong");
                builder.AddContent(12, hoursCount);
                builder.CloseElement();
                // Exactly 1 gets the singular "hour"; 0 and fractions such as 0.5 get "hours".
                builder.AddContent(13, hoursCount == 1 ? " hour recorded for today." : " hours recorded for today.");
                builder.CloseElement();
                builder.AddMarkupContent(14, AddTimeMarkup);
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(15, "<div style=\"text-align: center\"><h4>8 or more hours have been recorded for today.</h4>\r\n" + AddTimeMarkup + "</div>");
            }

            builder.AddMarkupContent(16, "<div style=\"height: 8px\"></div>\r\n<div class=\"line-2\"></div>\r\n<div style=\"height: 8px\"></div>");
            // Zero and positive balances each get their own line; a negative balance shows
            // neither.
            if (PTORemain == 0)
            {
                builder.AddMarkupContent(17, "<h4>You have no hours of PTO remaining.</h4>");
            }
            if (PTORemain > 0)
            {
                builder.OpenElement(18, "h4");
                builder.AddContent(19, "You have ");
                builder.OpenElement(20, "strong");
                builder.AddContent(21, PTORemain);
                builder.CloseElement();
                builder.AddContent(22, " hours of PTO remaining.");
                builder.CloseElement();
            }
            builder.AddMarkupContent(23, "<div class=\"line-2\"></div>\r\n<h4 style=\"text-align: center; margin-top: 8px\"><a href=\"https://reports.company.example/reports/report/MyPTO\" target=\"_blank\">Click here to see PTO used</a></h4>");
        }

        /// <summary>
        /// Always shows the heading. It shows nothing more when the training list is empty, a
        /// no-data message when the first record's first_name equals the literal checked below, and
        /// a congratulation when records exist but none are pending for this employee.
        /// </summary>
        private void RenderTrainingHeader(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3 style=\"text-align:center\"><a href=\"https://training.knowbe4.com/learner/index.html#/dashboard\" target=\"_blank\">Past Due Training</a></h3>\r\n<div class=\"line-1\"></div>");
            int pendingCount = filteredTraining.Count();
            if (trainingData.Count() > 0)
            {
                // This check returns early, so the congratulation line is not drawn in that case.
                if (trainingData[0].user.first_name == "123")
                {
                    builder.AddMarkupContent(1, "<h4>No data to currently show...</h4>");
                    return;
                }
                if (pendingCount == 0)
                {
                    builder.AddMarkupContent(2, "<h4>Good Job! You have no training to complete!</h4>");
                }
            }
        }

        /// <summary>
        /// One row per pending training item, showing its module name.
        /// </summary>
        private void RenderTrainingItem(RenderTreeBuilder builder, KnowBe4TrainingData training)
        {
            builder.OpenElement(0, "h4");
            builder.AddAttribute(1, "style", "text-align:left");
            builder.AddContent(2, training.module_name);
            builder.CloseElement();
            builder.AddMarkupContent(3, "<div class=\"line-2\"></div>");
        }

        /// <summary>
        /// Two text inputs bound to enterLink and enterLinkTitle, plus Add and Cancel buttons. The
        /// binders update the fields on change rather than on each keystroke.
        /// </summary>
        private void RenderFavoriteForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-6");
            builder.AddMarkupContent(4, "<label for=\"enterLink\">Link</label>");
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "text");
            builder.AddAttribute(7, "class", "form-control");
            builder.AddAttribute(8, "id", "enterLink");
            builder.AddAttribute(9, "placeholder", "Enter Link");
            builder.AddAttribute(10, "value", BindConverter.FormatValue(enterLink));
            // Assigns the typed text to enterLink when the input's change event fires.
            builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, value => enterLink = value, enterLink));
            // Tells the renderer the change event updates the value attribute, so the next diff
            // does not overwrite the text just typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-md-6");
            builder.AddMarkupContent(14, "<label for=\"enterLinkName\">Link Title</label>");
            builder.OpenElement(15, "input");
            builder.AddAttribute(16, "type", "text");
            builder.AddAttribute(17, "class", "form-control");
            builder.AddAttribute(18, "id", "enterLinkName");
            builder.AddAttribute(19, "placeholder", "Enter Link Title");
            builder.AddAttribute(20, "value", BindConverter.FormatValue(enterLinkTitle));
            builder.AddAttribute(21, "onchange", EventCallback.Factory.CreateBinder(this, value => enterLinkTitle = value, enterLinkTitle));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "type", "button");
            builder.AddAttribute(26, "style", "margin-left: 15px; margin-top: 10px");
            builder.AddAttribute(27, "class", "btn btn-primary");
            // Add starts addFavorite, which validates, posts and reloads the list.
            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addFavorite));
            builder.AddContent(29, "Add");
            builder.CloseElement();
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "style", "margin-left: 10px; margin-top: 10px");
            builder.AddAttribute(33, "class", "btn btn-secondary");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, toggleFav));
            builder.AddContent(35, "Cancel");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the page CSS from an interpolated verbatim string. Doubled braces emit literal
        /// CSS braces, and each hole calls a media or dark-mode helper, so the output depends on
        /// Small and isDark at render time. Several backgrounds stay white in either mode.
        /// </summary>
        private string GetPageStyle()
        {
            return $@"
    h1 {{
        font-size: 2.2rem;
        font-weight: 600;
    }}

    h2 {{
        font-size: 1.7rem;
        font-weight: 600;
    }}

    h3 {{
        font-size: 1.55rem;
        font-weight: 600;
    }}

    h4 {{
        font-size: 1.3rem;
    }}

    body {{
        font-family: Arial, sans-serif;
        background-color: white;
        color: black;
        margin: 0;
        padding: 0;
    }}

    .cardstyleimage {{
        width: 100%;
        height: 10vh;
    }}

    .telCard {{
        background-color: white;
        color: {IsDarkText()};
        border-radius: 7px;
        margin: auto;
        margin-top: .1vw;
        margin-bottom: 1vw;
        margin-right: .75vw;
        margin-left: .75vw;
        padding: 15px;
        width: {getMediaWidth()};
        box-shadow: {IsDarkCardShadow()};
        margin-top: 2vw;
        transition: all 0.2s ease-in-out;
        min-height: 30vw;
    }}

        .telCard:hover {{
            transform: scale({getMediaFloat()});
        }}

    .header {{
        padding: .8vw;
        display: flex;
        width: 100vw;
        text-align: center;
        display: flex;
        box-shadow: 0px 6px 10px -3px #cccccc;
        margin: 0;
        font-size: 2.2rem;
        font-weight: 500;
        text-align: center;
        background-color: white;
    }}

    .welcomeHead {{
        width: 100%;
        margin: 0;
        padding-top: .8vw;
        padding-bottom: .8vw;
        font-size: 2.2rem;
        font-weight: bold;
        text-align: left;
        background-color: white; /* Ensure consistent background */
        position: relative; /* Required for the pseudo-element */
    }}

        .welcomeHead::before {{
            content: '';
            position: absolute;
            bottom: 0;
            left: 0;
            width: 100%;
            height: 10px; /* Adjust the height as needed */
            box-shadow: 0 6px 10px -3px rgba(0, 0, 0, 0.3); /* Only apply shadow at the bottom */
            pointer-events: none; /* Ensure it doesn't interfere with other elements */
        }}

    .card-container {{
        text-align: center;
        display: flex;
        align-content: center;
        flex-direction: {getMediaSize()};
        margin-left: auto;
        margin-right: auto;
        background-color: white;
    }}

    .line-1 {{
        height: 1px;
        background: black;
        margin-top: 1px;
        margin-bottom: 5px;
    }}

    .line-2 {{
        height: .25px;
        background: darkgrey;
        margin-top: 1px;
        margin-bottom: 5px;
    }}

    .gen-line {{
        height: 5px;
        margin-bottom: 3px;
        margin-top: 0;
        background: #088000;
    }}

    .gen-line2 {{
        height: 5px;
        margin: 0;
        background: #088000;
    }}

    .button {{
        background-color: {IsDarkBG()};
        font-weight: bold;
        border-color: {IsDarkText()};
        height: auto;
        width: auto;
        padding: 7px;
        border-radius: 5px;
        border-style: solid;
        box-shadow: rgba(255, 255, 255, 0.26) 0 1px 2px inset;
        color: {IsDarkText()};
        transition: all 0.2s ease-in-out;
    }}

        .button:hover {{
            background-color: {IsDarkText()};
            color: {IsDarkBG()};
        }}

    .removeButton {{
        background-color: {IsDarkBG()};
        font-weight: bold;
        border-color: {IsDarkText()};
        height: 1.8rem;
        width: 1.8rem;
        padding: 7px;
        border-radius: 5px;
        border-style: solid;
        box-shadow: rgba(255, 255, 255, 0.26) 0 1px 2px inset;
        color: {IsDarkText()};
        transition: all 0.2s ease-in-out;
    }}

        .removeButton:hover {{
            background-color: {IsDarkText()};
            color: {IsDarkBG()};
        }}

    ol {{
        list-style-type: upper-roman;
        font-size: 1.7rem;
    }}

    div.k-window.addWindow {{
        border-radius: 5px;
        background-color: {IsDarkBG()};
        color: {IsDarkText()};
    }}

        /* titlebar */
        div.k-window.addWindow .k-window-titlebar {{
            background: green;
            font-weight: bold;
            color: white;
            border-radius: 5px;
        }}

    .k-dialog-titlebar {{
        background-color: red
    }}

    .k-dialog{{
        background-color: {IsDarkBG()};
        color: {IsDarkText()};
    }}

    .dark-switch.k-switch-on .k-switch-track,
    .dark-switch.k-switch-on:focus .k-switch-track {{
        background-color: darkslateblue;
        color: white;
        border-color: darkslateblue;
        margin-right: 1vw;
    }}

    .dark-switch.k-switch-off .k-switch-track{{
        background-color: white;
        color: black;
    }}

    .GENCARD{{
        background-color: white;
        color: {IsDarkText()};
    }}

    .list{{
        background-color: white;
        color: {IsDarkText()};
    }}

    .form-control{{
        background-color: white;
        color: {IsDarkText()};
    }}

        .form-control:active{{
            background-color: white;
            color: {IsDarkText()};
        }}
";
        }

        #endregion
    }
}
