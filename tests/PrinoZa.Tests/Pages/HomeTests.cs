/*
 * Covers the home page, the main layout and sign-in redirection. RenderHome signs the user in,
 * renders Index inside the Telerik root and waits for the welcome text. The home figures are
 * checked against Server.Store or seeded data, and favourite add and remove are driven through
 * their alert and confirmation dialogs. LayoutTests check that the layout keeps the drawer and the
 * current employee in local storage and rebuilds them when sign-in changes. They also check that
 * an authorized page sends a signed-out user to the login route with a return URL.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client.Shared;
using PrinoZa.Shared.Models;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;
using Index = PrinoZa.Client.Pages.Index;

namespace PrinoZa.Tests.Pages;

public class HomeTests(ApiServerFactory server) : PageTest(server)
{
    private IRenderedComponent<TelerikRootComponent> RenderHome(string email, string name)
    {
        SignIn(email, name);
        var page = Render<TelerikRootComponent>(p => p.AddChildContent<Index>());
        page.WaitForAssertion(() => Assert.Contains("Welcome to", page.Markup), TimeSpan.FromSeconds(10));
        return page;
    }

    [Fact]
    public void Signed_in_home_page_shows_the_employees_figures()
    {
        // A stored link shorter than "http://" is taken as a bare address.
        lock (Server.Store.Lock) Server.Store.Favorites.Add(new Favorites { ID = 99, Number = 1001, Link = "x.io", LinkTitle = "Short" });
        var page = RenderHome("DanielMorgan@company.example", "Daniel Morgan");

        // Today's hours summed from the store across all of employee 1001's jobs.
        var today = Server.Store.TimeRecords.Where(t => t.EmployeeID == 1001 && t.DateWorked.Date == DateTime.Today).Sum(t => t.Total);
        // Waits for the expense figure; the checks after it are not polled.
        page.WaitForAssertion(() => Assert.Contains("cash expenses to submit", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains($"<strong>{today}</strong> hours recorded for today", page.Markup);
        Assert.Contains("Security Awareness", page.Markup);
        Assert.Contains("OSHA", page.Markup);
        Assert.Contains("href=\"https://x.io\"", page.Markup);
        Assert.DoesNotContain("Not Authorized", page.Markup);
    }

    [Fact]
    public void Laid_off_employee_sees_the_not_authorized_window()
    {
        var page = RenderHome("TomBaker@company.example", "Tom Baker");

        // Uses WaitForAssertion's default timeout.
        page.WaitForAssertion(() => Assert.Contains("Employee record is not active", page.Markup));
    }

    [Fact]
    public async Task Adding_a_favourite_lists_it_and_an_invalid_link_reopens_the_window()
    {
        var page = RenderHome("DanielMorgan@company.example", "Daniel Morgan");
        // The component instance, so the test can open the favourites window and read its state
        // directly.
        var home = page.FindComponent<Index>().Instance;
        page.WaitForAssertion(() => Assert.Contains("OSHA", page.Markup), TimeSpan.FromSeconds(10));
        // Matches exact, untrimmed button text.
        IElement Button(string text) => page.FindAll("button").First(b => b.TextContent == text);

        await page.InvokeAsync(home.toggleFav);
        await page.Find("#enterLink").ChangeAsync(new() { Value = "no-dot-here" });
        // Add waits on the alert, so it finishes only once the alert is closed.
        var adding = Button("Add").ClickAsync(new());
        page.WaitForAssertion(() => Assert.Contains("Please enter a valid link", page.Markup));
        await Button("OK").ClickAsync(new());
        await adding;
        // Closing the alert leaves the favourites window open again.
        page.WaitForAssertion(() => Assert.True(home.favoriteView));

        await page.Find("#enterLink").ChangeAsync(new() { Value = "intranet.company.example/news" });
        await page.Find("#enterLinkName").ChangeAsync(new() { Value = "News" });
        await Button("Add").ClickAsync(new());

        page.WaitForAssertion(() => Assert.Contains(">News<", page.Markup));
        Assert.Contains(Server.Store.Favorites, f => f.LinkTitle == "News" && f.Link == "https://intranet.company.example/news");
    }

    [Fact]
    public async Task Removing_a_favourite_after_confirming_drops_it()
    {
        var page = RenderHome("DanielMorgan@company.example", "Daniel Morgan");
        page.WaitForAssertion(() => Assert.Contains("Weather", page.Markup), TimeSpan.FromSeconds(10));

        // Remove waits on the confirmation, so it finishes only once that is answered.
        var removing = page.FindAll("li, .k-listview-item").First(e => e.TextContent.Contains("Weather")).QuerySelector("button").ClickAsync(new());
        // Waits until the confirmation's OK button has rendered before clicking it.
        page.WaitForAssertion(() => { Assert.Contains("OK", page.Markup); Assert.Contains(page.FindAll("button"), b => b.TextContent == "OK"); });
        await page.FindAll("button").First(b => b.TextContent == "OK").ClickAsync(new());
        await removing;

        page.WaitForAssertion(() => Assert.DoesNotContain("Weather", page.Markup));
    }
}

public class LayoutTests(ApiServerFactory server) : PageTest(server)
{
    [Fact]
    public async Task The_drawer_holds_the_users_categories_after_sign_in_and_only_the_root_after_sign_out()
    {
        var auth = AddAuthorization();
        auth.SetAuthorized("Daniel Morgan");
        // The preferred_username claim is what the layout's employee lookup goes on; the stored
        // employee below has the matching user name.
        auth.SetClaims(new System.Security.Claims.Claim("preferred_username", "DanielMorgan@company.example"));

        var layout = Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "body"))));

        // A drawer with more than one item shows the user's categories have loaded.
        layout.WaitForAssertion(() => Assert.True(LocalStorage.GetItem<List<DrawerItem>>("myDrawer").Count > 1), TimeSpan.FromSeconds(10));
        var drawer = LocalStorage.GetItem<List<DrawerItem>>("myDrawer");
        Assert.Contains(drawer, d => d.Text == "Field" && d.Children.Any(c => c.Text == "Field Time"));
        Assert.Equal("DanielMorgan", LocalStorage.GetItem<Employee>("thisEmployee").EmpUserName);

        // Run on the renderer, because the layout reacts to the change of authentication state.
        await layout.InvokeAsync(auth.SetNotAuthorized);

        // Signed out, the drawer is cut back to a single root item, and the stored employee has no
        // user name.
        layout.WaitForAssertion(() => Assert.Single(LocalStorage.GetItem<List<DrawerItem>>("myDrawer")));
        Assert.Null(LocalStorage.GetItem<Employee>("thisEmployee").EmpUserName);
    }

    [Fact]
    public void An_authorize_page_sends_a_signed_out_user_to_sign_in_and_back()
    {
        AddAuthorization().SetNotAuthorized();
        var nav = Services.GetRequiredService<NavigationManager>();
        // A page that requires authorization, opened while signed out.
        nav.NavigateTo("/FieldBudgets");

        // The router then shows the sign-in page, whose remote authenticator has no sign-in service here.
        Assert.ThrowsAny<InvalidOperationException>(() => Render<PrinoZa.Client.App>());

        Assert.Equal(nav.BaseUri + "authentication/login", nav.Uri);
        // The return URL back to the requested page travels in the navigation history state.
        Assert.Contains("\"returnUrl\":\"" + nav.BaseUri + "FieldBudgets\"", nav.HistoryEntryState);
    }
}
