/*
 * Tests for the special-agreements page: its grid, its filters and the add and edit forms. Open
 * signs in and renders the page, then waits until the grid's data has arrived. OpenAdd opens the
 * add window and checks that it is a separate window, not the grid's edit popup. Choose types into
 * an auto-complete, then raises change and blur to commit the value, and Types lists the type
 * options the form offers. Each test drives the page through awaited events and then compares the
 * grid, the form and the server's stored agreements.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using PrinoZa.Client.Pages.Field;
using PrinoZa.Shared.Models.SpecialAgreements;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class SpecialAgreementsTests(ApiServerFactory server) : PageTest(server)
{
    /// <summary>
    /// Timeout shared by every wait in this file, because grid data and lookups come from the API.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    IRenderedComponent<TelerikRootComponent> Open()
    {
        SignIn("SarahChen@company.example", "Sarah Chen");
        var page = Render<TelerikRootComponent>(p => p.AddChildContent<SpecialAgreements>());
        page.WaitForAssertion(() => Assert.Contains("Alvarez", page.Markup), Wait);
        return page;
    }

    /// <summary>
    /// Text of every body row on the page, which includes any table shown in an open window.
    /// </summary>
    static string[] Rows(IRenderedComponent<TelerikRootComponent> page) => page.FindAll("tbody tr").Select(r => r.TextContent).ToArray();

    // Events are awaited: their handlers, server calls included, finish before the test reads on.
    static Task Click(IRenderedComponent<TelerikRootComponent> page, string selector, string text) =>
        page.FindAll(selector).First(e => e.TextContent.Trim() == text).ClickAsync(new());

    static ChangeEventArgs Value(object value) => new() { Value = value };

    // Types into the auto-complete and commits, as a pick from its list does.
    static async Task Choose(IRenderedComponent<TelerikRootComponent> page, string id, string text)
    {
        await page.Find($".k-window #{id}").InputAsync(Value(text));
        await page.Find($".k-window #{id}").ChangeAsync(Value(text));
        await page.Find($".k-window #{id}").BlurAsync(new());
    }

    /// <summary>
    /// Empty option texts, such as the select's blank placeholder, are dropped, so only real types
    /// remain.
    /// </summary>
    static string[] Types(IRenderedComponent<TelerikRootComponent> page) =>
        page.FindAll(".k-window select option").Select(o => o.TextContent).Where(t => t != "").ToArray();

    async Task<IRenderedComponent<TelerikRootComponent>> OpenAdd()
    {
        var page = Open();
        await Click(page, ".k-toolbar button", "Add Special Agreement");
        // Waits for the applicant field, since the window renders before its inputs are ready.
        page.WaitForElement(".k-window #ApplicantId", Wait);
        Assert.Empty(page.FindAll(".k-grid-edit-popup"));
        return page;
    }

    [Fact]
    public async Task Browse_sorts_by_name_pages_by_15_shows_type_descriptions_and_filters_by_menu()
    {
        var page = Open();

        var rows = Rows(page);
        // The first page holds 15 rows and starts with the first name in sort order; the last
        // pager button moves to page 2 of 2.
        Assert.Equal(15, rows.Length);
        Assert.Contains("Alvarez", rows[0]);
        Assert.Contains("Direct Appointment", page.Markup);
        Assert.Contains("Key Employee", page.Markup);
        await page.Find(".k-pager button:last-child").ClickAsync(new());
        page.WaitForAssertion(() => Assert.Contains("Page 2 of 2", page.Markup), Wait);
        Assert.All(Rows(page), r => Assert.Contains("Walsh", r));

        await page.Find("th:nth-child(6) .k-grid-filter").ClickAsync(new());
        page.WaitForElement(".k-filter-menu li", Wait);
        // Checks the "Traveler" option in the sixth column's filter menu; after filtering, every
        // row must mention that type.
        await page.FindAll(".k-filter-menu li").First(li => li.TextContent == "Traveler").QuerySelector("input")!.ChangeAsync(Value(true));
        await Click(page, ".k-filter-menu button", "Filter");
        page.WaitForAssertion(() => Assert.All(Rows(page), r => Assert.Contains("Traveler", r)), Wait);
    }

    [Fact]
    public async Task Active_filter_switch_and_Filter_button_show_the_inactive_agreements_instead_of_the_active_ones()
    {
        var page = Open();
        Assert.All(page.FindAll("tbody #IsActive"), s => Assert.Equal("Active", s.TextContent));

        // The seventh column's filter holds the switch; clicking it and then Filter shows the
        // inactive agreements in place of the active ones.
        await page.Find("th:nth-child(7) .k-grid-filter").ClickAsync(new());
        await page.WaitForElement("#IsActiveFilter", Wait).ClickAsync(new());
        await Click(page, ".k-filter-menu button", "Filter");

        // Waiting until the menu closes ensures the filtered grid is in before its rows are
        // counted.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".k-filter-menu")), Wait);
        // Two inactive agreements are expected in the store data.
        Assert.Equal(2, Rows(page).Length);
        Assert.Contains("Expired advancement", page.Markup);
        Assert.All(page.FindAll("tbody #IsActive"), s => Assert.Equal("Inactive", s.TextContent));
    }

    [Theory]
    [InlineData("Ann Lee - 1042 (TX)", "24001 - Refinery Turnaround", "Direct Appointment|Advancement")]
    [InlineData("Carlos M Ruiz - 1050 (LA)", "24002 - Tank Farm Piping", "Advancement")]
    [InlineData("Jane Q Doe - New (OK)", "24003 - Boiler Upgrade", "Advancement")]
    public async Task Choosing_an_applicant_narrows_jobs_to_the_state_and_offers_Direct_Appointment_only_to_key_employees(string applicant, string job, string types)
    {
        var page = await OpenAdd();

        await Choose(page, "ApplicantId", applicant);
        // Only the first theory row offers Direct Appointment; the others offer Advancement alone.
        page.WaitForAssertion(() => Assert.Equal(types.Split('|'), Types(page)), Wait);
        await page.Find(".k-window #JobNumber").InputAsync(Value("240"));
        // Typing "240" matches all three job numbers, yet only the one job matching the
        // applicant's state is listed.
        page.WaitForAssertion(() => Assert.Equal(new[] { job }, page.FindAll(".k-window .k-list-item").Select(li => li.TextContent)), Wait);
    }

    [Fact]
    public async Task Create_stores_an_active_agreement_with_its_locals_and_shows_it_in_the_grid()
    {
        var page = await OpenAdd();

        await Choose(page, "ApplicantId", "Maria T Alvarez - 1061 (TX)");
        page.WaitForAssertion(() => Assert.NotEmpty(Types(page)), Wait);
        await Choose(page, "JobNumber", "24001 - Refinery Turnaround");
        page.WaitForAssertion(() => Assert.Equal("24001 - Refinery Turnaround", page.Find(".k-window #JobNumber").GetAttribute("value")), Wait);
        // The select takes the option's value attribute, which is looked up by its visible text.
        await page.Find(".k-window select").ChangeAsync(Value(page.FindAll(".k-window select option").First(o => o.TextContent == "Advancement").GetAttribute("value")!));
        await page.Find(".k-window #HasPayRateLocal").ClickAsync(new());
        // The local-number field appears only after its checkbox is ticked, so the test waits for
        // it before typing.
        await page.WaitForElement(".k-window #PayRateLocalNumber", Wait).InputAsync(Value("77"));
        await page.Find(".k-window #PerDiem").ClickAsync(new());
        await page.WaitForElement(".k-window #PerDiemAmount", Wait).ChangeAsync(Value("42"));
        await page.Find(".k-window #Notes").ChangeAsync(Value("Created by the test"));
        await Click(page, ".k-window button", "Create");

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".k-window")), Wait);
        Assert.Contains(Rows(page), r => r.Contains("Created by the test") && r.Contains("Advancement") && r.Contains("Pay Rate Local #: 77"));
        await Click(page, ".k-toolbar button", "Add Special Agreement");
        // Reopening the form shows an empty applicant; a missing value attribute is treated as
        // empty.
        Assert.Empty(page.WaitForElement(".k-window #ApplicantId", Wait).GetAttribute("value") ?? "");
        var made = Server.Store.SpecialAgreements.Single(a => a.Notes == "Created by the test");
        // The pay-rate local entered in the form is stored as UnionLocal, and the new agreement is
        // stored as active.
        Assert.Equal((5, 24001, SpecialAgreementTypes.Advancement, "77", 42m, true), (made.ApplicantId, made.JobNumber, made.Type, made.UnionLocal, made.PerDiemAmount, made.IsActive));
    }

    [Fact]
    public async Task Create_with_required_fields_empty_lists_the_messages_and_sends_nothing_and_Cancel_resets_the_form()
    {
        var page = await OpenAdd();
        var count = Server.Store.SpecialAgreements.Count;

        await Click(page, ".k-window button", "Create");
        // The summary lists the messages in this order, one for each required field.
        Assert.Equal(new[] { "Applicant is required.", "Job is required.", "Type is required.", "Notes are required" },
            page.FindAll(".k-validation-summary li").Select(li => li.TextContent));
        Assert.Equal(count, Server.Store.SpecialAgreements.Count);

        await Choose(page, "ApplicantId", "Ann Lee - 1042 (TX)");
        page.WaitForAssertion(() => Assert.NotEmpty(Types(page)), Wait);
        await Click(page, ".k-window button", "Cancel");
        Assert.Empty(page.FindAll(".k-window"));
        await Click(page, ".k-toolbar button", "Add Special Agreement");
        Assert.Empty(page.WaitForElement(".k-window #ApplicantId", Wait).GetAttribute("value") ?? "");
        Assert.Empty(page.FindAll(".k-validation-summary"));
        // No types until an applicant is chosen, and the applicants are offered again.
        Assert.True(page.Find(".k-window select").HasAttribute("disabled"));
        await page.Find(".k-window #ApplicantId").InputAsync(Value("Ann"));
        page.WaitForAssertion(() => Assert.Contains("Ann Lee - 1042 (TX)", page.FindAll(".k-window .k-list-item").Select(li => li.TextContent)), Wait);
    }

    [Fact]
    public async Task Edit_saves_benefits_locals_dates_and_notes_and_the_grid_shows_them_after_reload()
    {
        var page = Open();
        // Picks the first active agreement by last name and then first name, matching the grid's
        // first row.
        var id = Server.Store.SpecialAgreements.Where(a => a.IsActive).OrderBy(a => a.ApplicantLastName).ThenBy(a => a.ApplicantFirstName).First().Id;

        await page.Find("tbody tr:first-child .k-grid-edit-command").ClickAsync(new());
        // Each popup field is awaited, since the popup renders its inputs after the edit command.
        IElement Popup(string selector) => page.WaitForElement(".k-grid-edit-popup " + selector, Wait);
        // The types offered are those allowed for the row's applicant, who is no key employee.
        Assert.Equal(["Advancement"], Popup("select").QuerySelectorAll("option").Select(o => o.TextContent).Where(t => t != ""));
        // Clicking the checkbox toggles MileagePaid, which is then stored as false.
        await Popup("#MileagePaid").ClickAsync(new());
        await Popup("#PerDiemAmount").ChangeAsync(Value("99"));
        await Popup("#UnionLocal").InputAsync(Value("999"));
        await page.FindAll(".k-grid-edit-popup input[type=date]")[1].ChangeAsync(Value("2027-06-30"));
        await Popup("textarea").InputAsync(Value("Edited by the test"));
        await Popup(".k-grid-save-command").ClickAsync(new());

        page.WaitForAssertion(() => Assert.Contains("Edited by the test", Rows(page)[0]), Wait);
        Assert.Contains("Pay Rate Local #: 999", Rows(page)[0]);
        // The grid shows the end date as month/day/year without leading zeros.
        Assert.Contains("6/30/2027", Rows(page)[0]);
        var saved = Server.Store.SpecialAgreements.Single(a => a.Id == id);
        Assert.Equal((false, 99m, "999", new DateTime(2027, 6, 30)), (saved.MileagePaid, saved.PerDiemAmount, saved.UnionLocal, saved.EndDate));
    }
}
