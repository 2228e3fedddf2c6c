using Bunit;
using MatBlazor;
using PrinoZa.Client.Pages;
using PrinoZa.Client.Shared;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class PermissionsTests(ApiServerFactory server) : PageTest(server)
{
    private IRenderedComponent<TelerikRootComponent> page;

    // The page with the toaster the layout places beside it.
    private void Open() => page = Render<TelerikRootComponent>(p => p.AddChildContent<ApplicationPermissions>().AddChildContent<MatToastContainer>());

    private void Pick(string scope, string text) => page.WaitForAssertion(() =>
    {
        page.Find(scope + " .k-combobox input").Input(text);
        page.Find(scope + " li.k-list-item").MouseDown();
    });

    private void Click(string selector) => page.WaitForAssertion(() => page.Find(selector).Click());

    private void ClickIn(string scope, string row, string title) => page.WaitForAssertion(() =>
        page.FindAll(scope + " tbody tr").First(r => r.TextContent.Contains(row)).QuerySelector($"div[title='{title}']").Click());

    // The main grid's rows (Category and App text).
    private string[] Apps() => page.Find(".k-grid").QuerySelectorAll("tbody tr:not(.k-grid-norecords)").Select(r => r.TextContent).ToArray();

    [Fact]
    public void Picking_an_employee_lists_their_apps_and_clearing_the_picker_empties_the_grid()
    {
        Open();
        Pick("", "Tom");
        page.WaitForAssertion(() => Assert.Collection(Apps(), a => Assert.Contains("Field Time", a), a => Assert.Contains("Home", a)));

        Click(".k-clear-value");
        page.WaitForAssertion(() => Assert.Empty(Apps()));
    }

    [Fact]
    public void Trash_icon_revokes_the_app_and_says_so()
    {
        Open();
        Pick("", "Daniel");
        ClickIn("", "Field Gases", "Delete App");

        page.WaitForAssertion(() =>
        {
            Assert.DoesNotContain(Apps(), a => a.Contains("Field Gases"));
            Assert.Contains("Deleted", page.Markup);
        });
        Assert.False(Server.Store.IsGranted("DanielMorgan", 103));
    }

    [Fact]
    public void Add_apps_window_grants_one_app_or_a_whole_category()
    {
        Open();
        Pick("", "Sarah");
        Click("div[title='Add Apps'] ic");
        ClickIn(".k-window", "Under Construction", "Add App");
        page.WaitForAssertion(() => Assert.Contains(Apps(), a => a.Contains("Under Construction")));
        ClickIn(".k-window", "Error Page", "Add Category");

        page.WaitForAssertion(() =>
        {
            Assert.Single(Apps(), a => a.Contains("Application Permissions"));
            Assert.Single(Apps(), a => a.Contains("Under Construction"));
            Assert.NotNull(page.FindAll(".k-window tbody tr").First(r => r.TextContent.Contains("Application Permissions")).QuerySelector("div[title='Delete App']"));
            Assert.Contains("Item: Under Construction Added", page.Markup);
            Assert.Contains("Category: Administration Added", page.Markup);
        });
        Assert.All(new[] { 301, 302, 303, 304 }, id => Assert.True(Server.Store.IsGranted("SarahChen", id)));
    }

    [Fact]
    public void Add_app_to_multiple_window_grants_it_to_one_employee_and_revokes_it_from_another()
    {
        Open();
        Click("div[title='Add App To Multiple'] ic");
        Pick(".k-window", "Drawing");
        ClickIn(".k-window", "Daniel Morgan", "Add App");
        page.WaitForAssertion(() => Assert.Contains("User: Daniel Morgan Added", page.Markup));
        ClickIn(".k-window", "Priya Patel", "Delete App");

        page.WaitForAssertion(() =>
        {
            Assert.NotNull(page.FindAll(".k-window tbody tr").First(r => r.TextContent.Contains("Priya Patel")).QuerySelector("div[title='Add App']"));
            Assert.Contains("Deleted", page.Markup);
        });
        Assert.False(Server.Store.IsGranted("PriyaPatel", 105));
        Assert.True(Server.Store.IsGranted("DanielMorgan", 105));
    }

    [Fact]
    public void A_grant_shows_in_the_employees_drawer_at_the_next_sign_in()
    {
        SignIn("DanielMorgan@company.example", "Daniel Morgan");
        Open();
        Pick("", "Daniel");
        Click("div[title='Add Apps'] ic");
        ClickIn(".k-window", "Field Budgets", "Add App");
        page.WaitForAssertion(() => Assert.Contains(Apps(), a => a.Contains("Field Budgets")));

        var layout = Render<MainLayout>();
        layout.WaitForAssertion(() => layout.Find(".app-bar button").Click());
        layout.WaitForAssertion(() =>
        {
            var items = layout.FindAll(".k-drawer-item");
            if (!items.Any(i => i.TextContent.Contains("Field Budgets"))) items.First(i => i.TextContent.Trim() == "Field").Click();
            Assert.Contains(layout.FindAll(".k-drawer-item"), i => i.TextContent.Contains("Field Budgets"));
        });
    }
}
