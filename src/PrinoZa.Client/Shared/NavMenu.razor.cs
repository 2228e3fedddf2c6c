/*
 * Builds a two-level navigation drawer from the menu categories the server returns for the
 * signed-in employee. RefreshMenu reads the employee's user name from local storage under
 * "thisEmployee" and requests that user's categories. It then rebuilds the item list in place,
 * with one parent per category holding one child per menu item. The list is created empty at
 * initialization, so RefreshMenu must run afterwards before anything appears.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Services;

namespace PrinoZa.Client.Shared
{
    public partial class NavMenu : ComponentBase
    {
        [Inject] private HttpSafe Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private ISyncLocalStorageService localStorage { get; set; }
        private List<DrawerItem> items { get; set; }

        protected override async Task OnInitializedAsync()
        {
            items = new List<DrawerItem>();
        }

        public async Task RefreshMenu()
        {           
            // The user name is appended to the request path unencoded; for example, user name x01
            // requests /api/Login/GetUserAppCategories/x01.
            var name = localStorage.GetItem<Employee>("thisEmployee").EmpUserName.ToString();            
            System.Console.WriteLine(name + " in NavMenu");
            var categories = await Http.GetJsonAsync<List<AppCategories>>("/api/Login/GetUserAppCategories/" + name);
            // Earlier entries are dropped so repeated refreshes do not duplicate categories.
            items.Clear();
            // GetJsonAsync answers null for a failed request; the menu is then left empty.
            foreach (var cat in categories ?? new List<AppCategories>())
            {
                var allItem = new List<DrawerItem>();
                foreach (var item in cat.ItemList)
                {
                    var nav_children = new DrawerItem
                    {
                        Text = item.MenuItemTitle,
                        Icon = item.MenuItemIcon,
                        Description = item.MenuItemDescription,
                        URL = item.MenuItemURL,
                        URLTarget = item.MenuItemURLTarget
                    };
                    allItem.Add(nav_children);
                }
                // Each parent gets the fixed "menu" icon and uses its title as both text and
                // description.
                var entry = new DrawerItem
                {
                    Text = cat.MenuCategoryTitle,
                    Icon = "menu",
                    Description = cat.MenuCategoryTitle,
                    Children = allItem
                };

                items.Add(entry);
            }
            
        }
    }
}
