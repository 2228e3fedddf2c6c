/*
 * Renders the tool request page for request TR-24001-01 and checks that header edits and the
 * tool-suggestion switch are saved. Each call to Open renders a new component for the same
 * request, so values seen after reopening must come from the server. After each header save, the
 * check waits for an "Header Updated" toast before going on.
 */
using Bunit;
using MatBlazor;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client.Pages;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class FieldToolRequestTests(ApiServerFactory server) : PageTest(server)
{
    private IRenderedComponent<TelerikRootComponent> Open()
    {
        var page = Render<TelerikRootComponent>(p => p.AddChildContent<FieldToolRequest>(c => c.Add(x => x.TRREQNO, "TR-24001-01")));
        // The request number appearing in the markup shows that the request has loaded.
        page.WaitForAssertion(() => Assert.Contains("TR-24001-01", page.Markup), TimeSpan.FromSeconds(10));
        return page;
    }

    [Fact]
    public async Task Changed_date_required_and_notes_are_stored_and_shown_on_reopening()
    {
        SignIn("DanielMorgan@company.example", "Daniel Morgan");
        var page = Open();
        // Ten days ahead, in the yyyy-MM-dd form a date input takes.
        var date = DateTime.Today.AddDays(10).ToString("yyyy-MM-dd");

        var toaster = (MatToaster)Services.GetRequiredService<IMatToaster>();
        await page.Find("input[type=date]").ChangeAsync(new() { Value = date });
        page.WaitForAssertion(() => Assert.Single(toaster.Toasts, t => t.Message == "Header Updated"), TimeSpan.FromSeconds(10));
        // Input only updates the bound text; Change is what saves it, which brings the count of
        // "Header Updated" toasts to two.
        await page.Find("textarea").InputAsync(new() { Value = "Bring the big torque wrench" });
        await page.Find("textarea").ChangeAsync(new() { Value = "Bring the big torque wrench" });
        page.WaitForAssertion(() => Assert.Equal(2, toaster.Toasts.Count(t => t.Message == "Header Updated")), TimeSpan.FromSeconds(10));
        var reopened = Open();
        // Both values are read back from a fresh render, so they come from the store.
        Assert.Equal(date, reopened.Find("input[type=date]").GetAttribute("value"));
        Assert.Equal("Bring the big torque wrench", reopened.Find("textarea").GetAttribute("value"));
    }

    [Fact]
    public async Task Tool_suggestion_switch_is_remembered()
    {
        SignIn("DanielMorgan@company.example", "Daniel Morgan");
        var page = Open();
        Assert.Equal("false", page.Find(".tooltipToggle").GetAttribute("aria-pressed"));

        await page.Find(".tooltipToggle").ClickAsync(new());

        // A fresh render starts with the switch pressed, so its state was saved.
        Assert.Equal("true", Open().Find(".tooltipToggle").GetAttribute("aria-pressed"));
    }
}
