/*
 * Builds the application shell: a top bar with a drawer toggle and login display, a Telerik drawer
 * listing menu items, and the page body, all inside cascading notification and long-operation
 * services. On initialization it subscribes to authentication changes and caches a placeholder
 * root when the user is anonymous or nothing is cached. For a signed-in user it fetches the
 * employee and their menu categories from the API unless the cached root is authentic. A later
 * sign-out resets the cached employee and menu. Clicking an item either navigates or rebuilds
 * DrawerData to show the chosen category's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using PrinoZa.Client.Services;
using PrinoZa.Client.Shared.Containers;
using PrinoZa.Shared.Models;
using MatBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using DrawerItem = PrinoZa.Shared.Models.DrawerItem;

namespace PrinoZa.Client.Shared
{
    /// <summary>
    /// Layout with the top bar and side drawer. The menu is cached in local storage under
    /// "myDrawer", and the signed-in employee under "thisEmployee". The drawer shows a flat list in
    /// DrawerData, rebuilt as categories are expanded.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        [Inject] private IJSRuntime jsRuntime { get; set; } = null!;
        [Inject] private AuthenticationStateProvider _authenticationStateProvider { get; set; } = null!;
        [Inject] private ISyncLocalStorageService localStorage { get; set; } = null!;
        /// <summary>
        /// CreateAuthenticMenu replaces the injected employee with the one fetched from the API;
        /// the reassignment changes only this component's property.
        /// </summary>
        [Inject] private Employee dbUSER { get; set; } = null!;
        [Inject] private IAuthorizationService AuthorizationService { get; set; } = null!;
        [Inject] private IMatToaster toast { get; set; } = null!;
        /// <summary>
        /// Its HttpClient makes both login API calls, in CreateAuthenticMenu and in LoadMenu.
        /// </summary>
        [Inject] private PublicClient Http { get; set; } = null!;

        /// <summary>
        /// OnItemSelect and the loading and error nodes replace it without caching; only ApplyMenu
        /// both sets it and writes the cache.
        /// </summary>
        public IEnumerable<DrawerItem> DrawerData { get; set; } = new List<DrawerItem>();
        /// <summary>
        /// The component reference capture in BuildPageContent overwrites it when the drawer
        /// renders, so toggling and Expanded checks act on the rendered drawer.
        /// </summary>
        public TelerikDrawer<DrawerItem> Drawer { get; set; } = new TelerikDrawer<DrawerItem>();
        /// <summary>
        /// ApplyMenu resets it to the menu's first item, and BuildDrawerTemplate compares each item
        /// with it using == to add the g-state-selected class.
        /// </summary>
        public DrawerItem SelectedItem { get; set; } = new DrawerItem();

        //The following line fixes no authentication when pasting link to browser.
        [CascadingParameter] public Task<AuthenticationState>? AuthenticationState { get; set; }

        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            //Register Event Handler
            _authenticationStateProvider!.AuthenticationStateChanged += OnAuthenticationStateChanged;

            // An anonymous user always gets the placeholder root written over any cached menu. A
            // signed-in user with nothing cached, or whose cached first item is not authentic,
            // gets the placeholder and then an API load. A signed-in user whose cached root is
            // authentic keeps the cached menu and makes no API call.
            System.Security.Claims.ClaimsPrincipal? user;
            // Requires a cascading AuthenticationState from an enclosing component, because
            // awaiting a null task throws.
            user = (await AuthenticationState!).User;
            //Check menu-state
            if (!user!.Identity.IsAuthenticated || GetMenu() == null)
            {
                //User is not Authenticated and menu is empty
                //Load drawer with placeholder
                SetMenu(new List<DrawerItem> { CreateRootNode(false) });
            }
            //Check Authenticated
            if (user.Identity!.IsAuthenticated)
            {
                //User is authenticated, lets validate memu - is memu empty or first level not autthentic
                if (GetMenu() is null || (GetMenu()?.FirstOrDefault())?.IsAuthentic != true)
                    //Load Drawer Menu Items
                    await LoadAuthenticMenu(user);
            }

            // With no argument, ApplyMenu reads the cache back: the placeholder, the menu
            // LoadAuthenticMenu stored, or one cached earlier. This line is not reached if
            // LoadAuthenticMenu throws.
            ApplyMenu();
        }
        /// <summary>
        /// BuildRenderTree cascades this with IsFixed set, so descendants receive this instance
        /// without change tracking.
        /// </summary>
        [Inject] private PrinoZa.Client.Services.INotificationService NotificationService { get; set; }
        [Inject] private PrinoZa.Client.Services.ILongOperationService LongOperationService { get; set; }

        /// <summary>
        /// Bound to the drawer's Expanded parameter; the drawer's ExpandedChanged callback writes
        /// its state back here.
        /// </summary>
        public bool MainExpanded { get; set; }


        /// <summary>
        /// Used by the menu button, and by OnItemSelect when the drawer is open, so that the
        /// overlay closes before navigation.
        /// </summary>
        async Task ToggleDrawer()
        {
            await Drawer.ToggleAsync();
            StateHasChanged();
        }
        /// <summary>
        /// The loading and error nodes are assigned only to DrawerData and never cached. So a failed
        /// load leaves the previously cached menu untouched. The rethrow lets the caller see the
        /// failure; the authentication-state handler catches it.
        /// </summary>
        private async Task LoadAuthenticMenu(ClaimsPrincipal user)
        {
            //Insert Loading.... Place Holder
            DrawerData = new List<DrawerItem> { CreateLoadingNode() };
            // Renders the loading node before the API awaits begin.
            StateHasChanged();

            try
            {
                // On success, ApplyMenu caches the new menu and selects its root.
                ApplyMenu(await CreateAuthenticMenu(user));
                StateHasChanged();
            }
            catch (Exception)
            {
                DrawerData = new List<DrawerItem> { CreateErrorNode() };
                StateHasChanged();
                throw;
            }
        }
        /// <summary>
        /// Unlike OnInitializedAsync, a signed-in change always reloads from the API without
        /// looking at the cache.
        /// </summary>
        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            //User Authentication State Changed
            var user = (await task).User;
            if (user.Identity.IsAuthenticated)
            {
                // A failed load already shows the error node; this async void handler has no
                // caller to rethrow to.
                try
                {
                    await LoadAuthenticMenu(user);
                }
                catch (Exception) { }
            }
            else
            {
                //Prepare DB User - Not Authenticated
                //Save to LocalStorage 
                localStorage.SetItem("thisEmployee", new Employee());
                //Overwrite any cached drawer menu items
                ApplyMenu(new List<DrawerItem> { CreateRootNode(false) });
                // The re-render is requested explicitly because this runs from a provider event,
                // not from a component event callback.
                StateHasChanged();
            }
        }
        /// <summary>
        /// Every selection flips the item's Expanded flag. An item whose Children is null is a
        /// leaf: an open drawer is closed and the item's URL is opened. Otherwise DrawerData is
        /// rebuilt from the items whose Level is at most the selection's, and the selection's
        /// children are inserted right after it when it is now expanded.
        /// </summary>
        private async void OnItemSelect(DrawerItem selectedItem)
        {
            SelectedItem = selectedItem;
            selectedItem.Expanded = !selectedItem.Expanded;
            if (selectedItem.Children == null)
            {
                if (Drawer.Expanded == true)
                {
                    await ToggleDrawer();
                }
                await NavigateURL(selectedItem.URL, selectedItem.URLTarget);
            }
            else
            {
                List<DrawerItem> newData = new List<DrawerItem>();

                // Children sit at Level 1 and pass this filter only when the selection's Level is
                // at least 1. Example: with categories below Level 1 and a list of root, A, a1,
                // a2, B with A expanded, selecting B keeps root, A and B, collapses A, and inserts
                // B's children after B.
                foreach (DrawerItem menuItem in DrawerData.Where(x => x.Level <= selectedItem.Level))
                {
                    newData.Add(menuItem);
                    if (menuItem.DrawerItemID == selectedItem.DrawerItemID && selectedItem.Expanded)
                    {
                        if (menuItem.Children?.Any() == true)
                        {
                            foreach (DrawerItem child in menuItem.Children)
                            {
                                newData.Add(child);
                            }

                        }
                    }
                    // Collapses every other item except a parent whose Children contains the
                    // selection, so only one branch stays open.
                    if (menuItem != selectedItem)
                    {
                        if (menuItem.Children?.Contains(selectedItem) != true)
                        {
                            menuItem.Expanded = false;
                        }



                    }
                    // For the root (ID 0) or a Level 1 selection, this branch also closes an open
                    // drawer and navigates to the selection's URL.
                    if (selectedItem.Level == 1 || selectedItem.DrawerItemID == 0)
                    {

                        if (selectedItem.URL.ToString() != null)
                        {

                            if (Drawer.Expanded == true)
                            {
                                await ToggleDrawer();
                            }
                            await NavigateURL(selectedItem.URL, selectedItem.URLTarget);
                        }
                        else
                        {
                            navigationManager.NavigateTo("");
                        }
                    }
                }

                // The items' Expanded flags change only in memory; nothing here writes back to
                // local storage, so expansion state is not cached.
                DrawerData = newData;
            }
        }
        /// <summary>
        /// A new tab is opened through the JavaScript function openUrl, which the host page must
        /// define; otherwise the router navigates in place.
        /// </summary>
        async Task NavigateURL(string URL, bool openInNewTab)
        {
            //This method was added to handle new tab option in the menu
            if (openInNewTab)
            {
                await jsRuntime.InvokeVoidAsync("openUrl", URL, "_blank");
            }
            else
            {
                navigationManager.NavigateTo(URL);
            }
        }
        /// <summary>
        /// Callers treat a null result as nothing cached.
        /// </summary>
        private List<DrawerItem> GetMenu()
        {
            return localStorage.GetItem<List<DrawerItem>>("myDrawer");
        }

        /// <summary>
        /// Overwrites the cached menu under the key that GetMenu reads.
        /// </summary>
        private void SetMenu(List<DrawerItem> menu)
        {
            localStorage.SetItem("myDrawer", menu);
        }



        /// <summary>
        /// Requires a non-empty menu, because First() throws on an empty list; every menu passed
        /// here starts with a root node. A null menu with nothing cached leaves DrawerData null and
        /// also throws, which OnInitializedAsync avoids by seeding the cache first.
        /// </summary>
        private void ApplyMenu(List<DrawerItem>? menu = null)
        {
            //If No Menu Passed - Get current menu state from cache
            if (menu is null)
            {
                menu = GetMenu();
            }
            else
            {
                //Overwrite 
                SetMenu(menu);
            }
            DrawerData = menu!;

            SelectedItem = DrawerData.First();
        }
        /// <summary>
        /// OnInitializedAsync treats a cached root whose IsAuthentic is not true as a menu still to
        /// load; only LoadMenu passes true.
        /// </summary>
        private DrawerItem CreateRootNode(bool isAuthentic)
        {
            return new DrawerItem
            {
                DrawerItemID = 0,
                Text = "SELREBEX",
                Icon = "fas fa-house-user",
                Description = "",
                URL = "",
                URLTarget = false,
                IsAuthentic = isAuthentic
            };
        }
        /// <summary>
        /// Shown alone in DrawerData while LoadAuthenticMenu awaits the API; the fa-spin class
        /// animates its spinner icon.
        /// </summary>
        private DrawerItem CreateLoadingNode()
        {
            return new DrawerItem
            {
                DrawerItemID = 0,
                Text = "Loading...",
                Icon = "fad fa-spinner fa-lg fa-spin",
                Description = "",
                URL = "",
                URLTarget = false,
                IsAuthentic = false
            };
        }
        /// <summary>
        /// Shares ID 0 with the root and loading nodes, so the ID alone does not tell these three
        /// apart.
        /// </summary>
        private DrawerItem CreateErrorNode()
        {
            return new DrawerItem
            {
                DrawerItemID = 0,
                Text = "Could not load menu",
                Icon = "far fa-exclamation-triangle",
                Description = "",
                URL = "",
                URLTarget = false,
                IsAuthentic = false
            };
        }

        /// <summary>
        /// If there are several preferred_username claims, the last one is used; with none, the
        /// name stays empty and the request goes to the endpoint path with nothing appended. The
        /// fetched employee is cached under thisEmployee before the menu is built from its
        /// EmpUserName.
        /// </summary>
        private async Task<List<DrawerItem>> CreateAuthenticMenu(ClaimsPrincipal user)
        {
            //Provisioning Admin User
            string employeeUserName = "";
            foreach (var claim in user.Claims.ToList())
            {
                if (claim.Type == "preferred_username")
                {
                    employeeUserName = claim.Value;
                }
            }

            // Any exception here or in LoadMenu propagates to LoadAuthenticMenu, which shows the
            // error node and rethrows.
            dbUSER = await Http.Client.GetJsonAsync<Employee>("/api/Login/GetCurrentEmployee/" + employeeUserName);

            localStorage.SetItem("thisEmployee", dbUSER);

            return await LoadMenu(dbUSER);
        }

        /// <summary>
        /// Builds the root, then one entry per category, with that category's items as Children at
        /// Level 1. Children are not added to the top-level list. They appear in DrawerData only
        /// when OnItemSelect expands their category.
        /// </summary>
        public async Task<List<DrawerItem>> LoadMenu(Employee dbUSER)
        {
            // Marked authentic so that a later initialization for a signed-in user reuses the
            // cached menu instead of calling the API.
            var root = CreateRootNode(true);
            // The API result below replaces this list. Example: two categories with three and two
            // items give a returned list of three entries, the root and two categories, with the
            // five items held in the categories' Children.
            List<AppCategories>? appCategories = new List<AppCategories>();
            //Create list for drawer menu items
            List<DrawerItem> items = new List<DrawerItem>();

            //Get the logged in employees app categories
            appCategories = await Http.Client.GetJsonAsync<List<AppCategories>>("/api/Login/GetUserAppCategories/" + dbUSER.EmpUserName);
            //Load the drawer items collection with the root menu item
            items.Add(root);
            //One foreach per employee menu category
            foreach (var cat in appCategories!)
            {
                //Prepares a collection for loading the drawer menu list collection
                var children = new List<DrawerItem>();

                //Within the category the foreach will build the menu items for the category
                foreach (var jm in cat.ItemList!)
                {
                    //Load menu item with the database values
                    var child = new DrawerItem
                    {
                        DrawerItemID = jm.MenuItemID,
                        Text = jm.MenuItemTitle,
                        Icon = jm.MenuItemIcon,
                        Description = jm.MenuItemDescription,
                        URL = jm.MenuItemURL,
                        Level = 1,
                        URLTarget = jm.MenuItemURLTarget
                    };
                    //Item is loaded with menu item data from the database
                    //Add the item to the menue category
                    children.Add(child);
                }
                //Outside the menu item foreach, now create the category item
                var item = new DrawerItem
                {
                    DrawerItemID = cat.MenuCategoryID,
                    Text = cat.MenuCategoryTitle,
                    Icon = "fas fa-bars",
                    Description = cat.MenuCategoryTitle,
                    Children = children
                };
                //Category is built - Now add it to the collection of menue categories for the drawer list
                items.Add(item);
                //After the last menu category is added, finish the outter enclosing foreach
            }
            //Return the Drawer List Collection
            return items;
        }

        /// <summary>
        /// The nesting runs Telerik root, page div, notification cascade, long-operation cascade,
        /// then BuildPageContent, so the drawer and page body can receive both services. The toast
        /// container and styles sit beside the Telerik root, not inside it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikRootComponent>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(rootContent =>
            {
                rootContent.OpenElement(2, "div");
                rootContent.AddAttribute(3, "class", "page");
                rootContent.OpenComponent<CascadingValue<INotificationService>>(4);
                rootContent.AddAttribute(5, "IsFixed", true);
                rootContent.AddAttribute(6, "Value", NotificationService);
                rootContent.AddAttribute(7, "ChildContent", (RenderFragment)(notificationContent =>
                {
                    notificationContent.OpenComponent<CascadingValue<ILongOperationService>>(8);
                    notificationContent.AddAttribute(9, "IsFixed", true);
                    notificationContent.AddAttribute(10, "Value", LongOperationService);
                    notificationContent.AddAttribute(11, "ChildContent", (RenderFragment)BuildPageContent);
                    notificationContent.CloseComponent();
                }));
                rootContent.CloseComponent();
                rootContent.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MatToastContainer>(12);
            builder.CloseComponent();

            // The g-state-selected rules style the class that BuildDrawerTemplate gives
            // SelectedItem, and drawer item text is kept on one line.
            builder.AddMarkupContent(13, @"<style>
    .k-drawer .k-drawer-item {
        white-space: nowrap;
        overflow: hidden;
    }

    .k-drawer-item.g-state-selected {
        color: #ffffff;
        background-color: #008000;
    }

        .k-drawer-item.g-state-selected:hover {
            color: #ffffff;
            background-color: #007700;
        }
</style>");
        }

        /// <summary>
        /// The drawer wraps the routed Body in MainLayoutContent as its DrawerContent, so pages
        /// render inside the drawer's content area.
        /// </summary>
        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "app-bar");
            builder.AddAttribute(2, "style", "display: grid;justify-items: end;padding-top:10px; height: 40px;");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "position: absolute;justify-self:left;");
            builder.OpenComponent<TelerikButton>(5);
            builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDrawer));
            builder.AddAttribute(7, "Icon", Telerik.SvgIcons.SvgIcon.Menu);
            builder.AddAttribute(8, "Class", "k-flat");
            builder.AddAttribute(9, "Id", "appMenuButton");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "position: absolute;justify-self:right;padding-right:5px");
            builder.OpenComponent<LoginDisplay>(12);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenComponent<LongOperationContainer>(13);
            builder.CloseComponent();

            builder.OpenComponent<TelerikDrawer<DrawerItem>>(15);
            // Because DrawerData is passed as a parameter, reassigning it and re-rendering
            // refreshes the list.
            builder.AddAttribute(16, "Data", DrawerData);
            builder.AddAttribute(17, "MiniMode", false);
            builder.AddAttribute(18, "Mode", DrawerMode.Overlay);
            // OnItemSelect is wired here and also to each item's onclick in BuildDrawerTemplate.
            builder.AddAttribute(19, "SelectedItemChanged", EventCallback.Factory.Create<DrawerItem>(this, OnItemSelect));
            builder.AddAttribute(20, "Expanded", MainExpanded);
            builder.AddAttribute(21, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => MainExpanded = value));
            builder.AddAttribute(22, "Template", (RenderFragment<IEnumerable<DrawerItem>>)BuildDrawerTemplate);
            builder.AddAttribute(23, "DrawerContent", (RenderFragment)(drawerContent =>
            {
                drawerContent.OpenComponent<MainLayoutContent>(24);
                drawerContent.AddAttribute(25, "Body", Body);
                drawerContent.CloseComponent();
            }));
            // Keeps Drawer pointing at the rendered instance that ToggleDrawer and OnItemSelect
            // use.
            builder.AddComponentReferenceCapture(26, value => Drawer = (TelerikDrawer<DrawerItem>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the drawer's items as a vertical list. Each item gets its icon and text and a
        /// k-level class from its Level, and SelectedItem gets the selected style. Items with
        /// children get a chevron pointing down when expanded and right when collapsed.
        /// </summary>
        private RenderFragment BuildDrawerTemplate(IEnumerable<DrawerItem> context) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-drawer-items");
            builder.AddAttribute(2, "role", "menubar");
            builder.AddAttribute(3, "aria-orientation", "vertical");
            builder.OpenElement(4, "ul");
            foreach (var item in context)
            {
                var cssClass = item == SelectedItem ? "g-state-selected" : string.Empty;

                builder.OpenElement(5, "li");
                builder.AddAttribute(6, "class", "k-drawer-item " + cssClass);
                // The foreach variable is captured per iteration, so each click passes its own
                // item.
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnItemSelect(item)));

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "k-level-" + item.Level);
                builder.AddAttribute(10, "style", "display: flex; align-items: center");
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", item.Icon);
                builder.CloseElement();
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "class", "SELREBEX k-item-text");
                // A non-breaking space separates the icon from the text.
                builder.AddContent(15, "\u00A0");
                builder.AddContent(16, item.Text);
                builder.CloseElement();
                builder.CloseElement();

                if (item.Expanded)
                {
                    if (item.Children?.Any() == true)
                    {
                        builder.AddMarkupContent(17, "<span class=\"k-icon k-i-arrow-chevron-down\" style=\"position:absolute; right:0; line-height: inherit; margin: 0 8px\"></span>");
                    }
                }
                else
                {
                    if (item.Children?.Any() == true)
                    {
                        builder.AddMarkupContent(18, "<span class=\"k-icon k-i-arrow-chevron-right\" style=\"position:absolute; right:0; line-height: inherit; margin: 0 8px\"></span>");
                    }
                }

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        };
    }
}
