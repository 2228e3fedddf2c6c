/*
 * Tests for the application-permissions page, rendered inside a Telerik root together with a
 * MatBlazor toast container so that confirmation toasts appear in the markup. Open stores the
 * rendered page in a shared field, and every other helper reads that field, so each test calls
 * Open first. Pick, Click and ClickIn pass Fire a lambda that locates the element at the moment
 * the event is raised, so a re-render cannot leave the test holding a stale node. Each test checks
 * the visible grid or window, and some also check the grants recorded in the server's store.
 */
using AngleSharp.Dom;
using Bunit;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using PrinoZa.Client.Pages;
using PrinoZa.Client.Shared;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class PermissionsTests(ApiServerFactory server) : PageTest(server)
{
    /// <summary>
    /// Null until Open runs; a test that calls a helper before Open fails on a null reference.
    /// </summary>
    private IRenderedComponent<TelerikRootComponent> page;

    // The page with the toaster the layout places beside it.
    private void Open() => page = Render<TelerikRootComponent>(p => p.AddChildContent<ApplicationPermissions>().AddChildContent<MatToastContainer>());

    // Waits for the element, then finds it again and raises the event on the renderer's dispatcher, so no render slips in between.
    private async Task Pick(string scope, string text)
    {
        // An empty scope searches the whole page. Typing filters the combobox, and the mouse-down
        // on the first matching list item is what commits the pick.
        await Fire(page, () => page.Find(scope + " .k-combobox input"), e => e.InputAsync(new() { Value = text }));
        await Fire(page, () => page.Find(scope + " li.k-list-item"), e => e.MouseDownAsync(new()));
    }

    /// <summary>
    /// The selector is wrapped in a lambda, so the element is looked up when Fire raises the event,
    /// not when Click is called.
    /// </summary>
    private Task Click(string selector) => Fire(page, () => page.Find(selector), e => e.ClickAsync(new()));

    /// <summary>
    /// Picks the first row under the scope whose text contains the row string, then the div with
    /// that title inside it; a missing div becomes ElementNotFoundException, so it fails the same
    /// way a missing row element does.
    /// </summary>
    private Task ClickIn(string scope, string row, string title) => Fire(page, () =>
        page.FindAll(scope + " tbody tr").First(r => r.TextContent.Contains(row)).QuerySelector($"div[title='{title}']") ?? throw new ElementNotFoundException(title), e => e.ClickAsync(new()));

    // The main grid's rows (Category and App text).
    private string[] Apps() => page.Find(".k-grid").QuerySelectorAll("tbody tr:not(.k-grid-norecords)").Select(r => r.TextContent).ToArray();

    [Fact]
    public async Task Picking_an_employee_lists_their_apps_and_clearing_the_picker_empties_the_grid()
    {
        Open();
        await Pick("", "Tom");
        // Assert.Collection requires exactly two rows in this order, so an extra or reordered app
        // fails the test.
        page.WaitForAssertion(() => Assert.Collection(Apps(), a => Assert.Contains("Field Time", a), a => Assert.Contains("Home", a)));

        // The combobox's clear button empties the picker, and the grid must then hold no app rows.
        await Click(".k-clear-value");
        page.WaitForAssertion(() => Assert.Empty(Apps()));
    }

    [Fact]
    public async Task Trash_icon_revokes_the_app_and_says_so()
    {
        Open();
        await Pick("", "Daniel");
        // The trash icon is the div titled "Delete App" on the row for that app.
        await ClickIn("", "Field Gases", "Delete App");

        page.WaitForAssertion(() =>
        {
            Assert.DoesNotContain(Apps(), a => a.Contains("Field Gases"));
            Assert.Contains("Deleted", page.Markup);
        });
        // Besides the grid and the "Deleted" toast, the server's store must no longer hold this
        // grant for the employee.
        Assert.False(Server.Store.IsGranted("DanielMorgan", 103));
    }

    [Fact]
    public async Task Add_apps_window_grants_one_app_or_a_whole_category()
    {
        Open();
        await Pick("", "Sarah");
        // Opens the window that offers apps to add for the picked employee.
        await Click("div[title='Add Apps'] ic");
        await ClickIn(".k-window", "Under Construction", "Add App");
        page.WaitForAssertion(() => Assert.Contains(Apps(), a => a.Contains("Under Construction")));
        // Uses a row in the category to grant the whole category, after one app of it has already
        // been granted alone.
        await ClickIn(".k-window", "Error Page", "Add Category");

        page.WaitForAssertion(() =>
        {
            // Assert.Single proves that granting the category added no duplicate row for an app
            // that was already granted.
            Assert.Single(Apps(), a => a.Contains("Application Permissions"));
            Assert.Single(Apps(), a => a.Contains("Under Construction"));
            // The window's own row now offers "Delete App", so the window reflects the new grant.
            Assert.NotNull(page.FindAll(".k-window tbody tr").First(r => r.TextContent.Contains("Application Permissions")).QuerySelector("div[title='Delete App']"));
            Assert.Contains("Item: Under Construction Added", page.Markup);
            Assert.Contains("Category: Administration Added", page.Markup);
        });
        // Each of the four ids must now be granted in the store.
        Assert.All(new[] { 301, 302, 303, 304 }, id => Assert.True(Server.Store.IsGranted("SarahChen", id)));
    }

    [Fact]
    public async Task Add_app_to_multiple_window_grants_it_to_one_employee_and_revokes_it_from_another()
    {
        Open();
        // This window is opened with no employee picked; the app is chosen inside the window
        // instead.
        await Click("div[title='Add App To Multiple'] ic");
        await Pick(".k-window", "Drawing");
        await ClickIn(".k-window", "Daniel Morgan", "Add App");
        page.WaitForAssertion(() => Assert.Contains("User: Daniel Morgan Added", page.Markup));
        await ClickIn(".k-window", "Priya Patel", "Delete App");

        page.WaitForAssertion(() =>
        {
            Assert.NotNull(page.FindAll(".k-window tbody tr").First(r => r.TextContent.Contains("Priya Patel")).QuerySelector("div[title='Add App']"));
            Assert.Contains("Deleted", page.Markup);
        });
        Assert.False(Server.Store.IsGranted("PriyaPatel", 105));
        Assert.True(Server.Store.IsGranted("DanielMorgan", 105));
    }

    [Fact]
    public async Task A_grant_shows_in_the_employees_drawer_at_the_next_sign_in()
    {
        // Signs in as the employee who receives the grant, so the layout rendered afterwards shows
        // that employee's drawer.
        SignIn("DanielMorgan@company.example", "Daniel Morgan");
        Open();
        await Pick("", "Daniel");
        await Click("div[title='Add Apps'] ic");
        await ClickIn(".k-window", "Field Budgets", "Add App");
        page.WaitForAssertion(() => Assert.Contains(Apps(), a => a.Contains("Field Budgets")));

        // A second, separate render of the layout stands in for the next sign-in; it must pick up
        // the grant made above.
        var layout = Render<MainLayout>();
        await Fire(layout, () => layout.Find(".app-bar button"), e => e.ClickAsync(new()));
        // Opens the drawer, then expands the item whose trimmed text is exactly "Field", where the
        // granted app is expected to appear.
        await Fire(layout, () => layout.FindAll(".k-drawer-item").First(i => i.TextContent.Trim() == "Field"), e => e.ClickAsync(new()));
        layout.WaitForAssertion(() => Assert.Contains(layout.FindAll(".k-drawer-item"), i => i.TextContent.Contains("Field Budgets")));
    }
}
