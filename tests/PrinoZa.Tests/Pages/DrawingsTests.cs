/*
 * Drives the drawing list, field budget, safety data sheet, under-construction and error pages
 * through bUnit, against the seeded data of the in-process API server. Pages sit inside a Telerik
 * root, and a job is chosen by typing its number into the combobox and pressing the first list
 * item. Every event goes through Fire, which finds the element again just before raising it.
 * Because grids fill after an HTTP round trip, checks on loaded data run inside WaitForAssertion.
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

public class DrawingsTests(ApiServerFactory server) : PageTest(server)
{
    private IRenderedComponent<TelerikRootComponent> page;

    // The page, signed in, with the toaster the layout places beside it.
    private void Open<TPage>() where TPage : IComponent
    {
        SignIn("SarahChen@company.example", "Sarah Chen");
        // The Telerik root hosts the Telerik components, and the toaster is a sibling so that the
        // page's toasts render in the same tree.
        page = Render<TelerikRootComponent>(p => p.AddChildContent<TPage>().AddChildContent<MatToastContainer>());
    }

    // Waits for the element, then finds it again and raises the event on the renderer's dispatcher, so no render slips in between.
    private async Task PickJob(string text)
    {
        await Fire(page, () => page.Find(".k-combobox input"), e => e.InputAsync(new() { Value = text }));
        // The list item is chosen with a mouse-down event, not a click.
        await Fire(page, () => page.Find("li.k-list-item"), e => e.MouseDownAsync(new()));
    }

    // The DWNo of each drawing in the grid.
    private string[] Drawings() => page.FindAll(".k-grid tbody tr:not(.k-grid-norecords)").Select(r => r.Children[0].TextContent).ToArray();

    [Fact]
    public async Task Drawing_list_shows_the_picked_jobs_drawings_filters_by_search_and_empties_when_cleared()
    {
        Open<DrawingLists>();
        await PickJob("24001");
        page.WaitForAssertion(() => Assert.Equal(["24001-P-101", "24001-P-102", "24001-P-201", "24001-S-301", "24001-P-103"], Drawings()));
        // The pick is remembered in local storage under "selectedJob" as plain text.
        Assert.Equal("24001", LocalStorage.GetItemAsString("selectedJob"));

        await Fire(page, () => page.Find(".k-grid-search"), e => e.InputAsync(new() { Value = "Valve" }));
        page.WaitForAssertion(() => Assert.Equal(["24001-P-201"], Drawings()));
        // The search is cleared so that later steps see the unfiltered grid.
        await Fire(page, () => page.Find(".k-grid-search"), e => e.InputAsync(new() { Value = "" }));

        // The combobox's clear button drops the job, and the grid empties with it.
        await Fire(page, () => page.Find(".k-clear-value"), e => e.ClickAsync(new()));
        page.WaitForAssertion(() => Assert.Empty(Drawings()));

        // Another job's list comes unfiltered, and the status radio goes back to All with it.
        await PickJob("24001");
        await Status("Released");
        page.WaitForAssertion(() => Assert.Equal(["24001-P-101", "24001-P-103"], Drawings()));
        await Fire(page, () => page.Find(".k-clear-value"), e => e.ClickAsync(new()));
        await PickJob("24003");
        page.WaitForAssertion(() => Assert.Equal(["24003-M-101"], Drawings()));
        Assert.Equal("All", page.FindAll(".k-radio-list-item").Single(l => l.QuerySelector("input").HasAttribute("checked")).TextContent.Trim());
    }

    /// <summary>
    /// Finds the radio by the exact text of its label and raises change with true on its input.
    /// </summary>
    private Task Status(string text) => Fire(page, () => page.FindAll(".k-radio-list-item label").First(l => l.TextContent == text).QuerySelector("input"), e => e.ChangeAsync(new() { Value = true }));

    [Theory]
    [InlineData("New", "24001-P-201")]
    [InlineData("On Hold", "24001-S-301")]
    [InlineData("In Process", "24001-P-102")]
    [InlineData("Released", "24001-P-101 24001-P-103")]
    public async Task Status_radio_filters_the_remembered_jobs_drawings_and_All_shows_them_again(string status, string drawings)
    {
        // The job is stored before the page opens, so the page loads job 24001's five drawings
        // without any pick.
        LocalStorage.SetItem("selectedJob", 24001);
        Open<DrawingLists>();
        page.WaitForAssertion(() => Assert.Equal(5, Drawings().Length));

        await Status(status);
        // The space-separated expectation becomes the list of rows, e.g. "Released" gives
        // 24001-P-101 and 24001-P-103.
        page.WaitForAssertion(() => Assert.Equal(drawings.Split(' '), Drawings()));
        await Status("All");
        page.WaitForAssertion(() => Assert.Equal(5, Drawings().Length));
    }

    [Theory]
    [InlineData(24001, "$42.50 $45.10 12,000 9,800 2,200", "000 Base Contract 10,000 8,600 1,400|001 Extra Valves 2,000 1,200 800")]
    [InlineData(24003, "$39.75 $41.20 5,000 5,600 -600", "000 Base Contract 4,000 4,700 -700|001 Added Scope 1,000 900 100")]
    public async Task Field_budget_shows_the_totals_row_apart_from_one_row_per_change_order(int job, string totals, string changeOrders)
    {
        Open<FieldBudgets>();
        await PickJob(job.ToString());

        page.WaitForAssertion(() =>
        {
            // The totals are the right-floated spans in the light-gray header, read in order and
            // joined with spaces; in the expected data the change-order columns add up to them,
            // e.g. 10,000 + 2,000 = 12,000.
            Assert.Equal(totals, string.Join(" ", page.FindAll("div[style*=lightgray] span[style*='float:right']").Select(s => s.TextContent)));
            // The header row is skipped, and each cell's text is split on whitespace and rejoined,
            // so line breaks in the markup do not matter.
            Assert.Equal(changeOrders.Split('|'), page.FindAll("table tr").Skip(1)
                .Select(r => string.Join(" ", r.Children.SelectMany(c => c.TextContent.Split(['\r', '\n', ' '], StringSplitOptions.RemoveEmptyEntries)))));
        });
    }

    [Fact]
    public async Task Field_budget_of_a_job_without_one_warns_and_clears_the_selection()
    {
        Open<FieldBudgets>();
        await PickJob("24002");

        page.WaitForAssertion(() =>
        {
            Assert.Contains("No budget for job 24002.", page.Markup);
            Assert.Contains("Please select a job above to see its budget.", page.Markup);
            // After the warning the combobox input has no value attribute, which shows the
            // selection was cleared.
            Assert.Null(page.Find(".k-combobox input").GetAttribute("value"));
        });
    }

    [Fact]
    public void Safety_data_sheet_page_shows_its_text_and_three_link_buttons()
    {
        Open<SafetyDataSheet>();

        Assert.Contains("partnered with BinderWorks for Safety Data Sheet information", page.Markup);
        // The three link buttons' images are checked in page order.
        Assert.Equal(["/images/BinderWorks.jpg", "/images/apple.png", "/images/Andriod.png"], page.FindAll("button a img").Select(i => i.GetAttribute("src")));
    }

    [Fact]
    public void Under_construction_page_shows_its_image() =>
        Assert.Equal("images/UnderConstruction.jpg", Render<UnderConstruction>().Find("img").GetAttribute("src"));

    [Theory]
    [InlineData("Disk full", "Information for developers: Disk full")]
    [InlineData(null, null)]
    public void Error_page_says_sorry_with_the_message_if_one_is_given(string message, string shown)
    {
        var error = Render<ErrorPage>(p => p.Add(e => e.ErrorMessage, message));

        Assert.Equal("Sorry, something went wrong.", error.Find("h3").TextContent);
        // With no message the page shows no div at all, so SingleOrDefault gives null.
        Assert.Equal(shown, error.FindAll("div").SingleOrDefault()?.TextContent);
    }
}
