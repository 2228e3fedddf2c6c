/*
 * Tests for the safety-incident page. Open signs in an employee found by e-mail, or, for an
 * unknown address, a new developer employee, puts that employee into local storage under
 * "thisEmployee", and then calls Show. Show renders the page and waits until the report list has
 * cards. Edit opens a report by clicking its card and waits for the editor to finish loading.
 * Create makes a report through the HTTP API, bypassing the page, and Stored reads reports back
 * from the server's store. Calling Show a second time gives a fresh page within the same test,
 * which is how the tests reopen the page and check that data was kept.
 */
using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using MatBlazor;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client.Pages;
using PrinoZa.Shared.Models;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class SafetyIncidentTests(ApiServerFactory server) : PageTest(server)
{
    // A JPEG start whose base64, "/9j/4AECpdfA", holds the letters "pdf".
    private static readonly byte[] File = [0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 0xA5, 0xD7, 0xC0];

    /// <summary>
    /// Every wait in these tests allows up to ten seconds for the retried assertion to pass,
    /// because data reaches the page through the API.
    /// </summary>
    private static void Wait(IRenderedComponent<TelerikRootComponent> page, Action check) => page.WaitForAssertion(check, TimeSpan.FromSeconds(10));

    /// <summary>
    /// Matches a button by its trimmed text or by its title attribute, so buttons that show only an
    /// icon can be found by title; First throws when no button matches.
    /// </summary>
    private static IElement Button(IRenderedComponent<TelerikRootComponent> page, string text) =>
        page.FindAll("button").First(b => b.TextContent.Trim() == text || b.GetAttribute("title") == text);

    /// <summary>
    /// The click is awaited, so the button's handler has finished when the returned task completes.
    /// </summary>
    private static Task Click(IRenderedComponent<TelerikRootComponent> page, string text) => Button(page, text).ClickAsync(new());

    /// <summary>
    /// SingleOrDefault returns null once a report has been deleted, which the delete test relies
    /// on.
    /// </summary>
    private SafetyIncidentReport Stored(int id) => Server.Store.Incidents.SingleOrDefault(r => r.pkID == id);

    private IRenderedComponent<TelerikRootComponent> Open(string email)
    {
        // An e-mail with no matching employee gets a new Employee with number 9999, flagged as
        // Developer, carrying that e-mail.
        var me = Server.Store.EmployeeByEmail(email) ?? new Employee { EmpNumber = 9999, EmpNickName = "Admin User", EmpEmail = email, Developer = true };
        SignIn(me.EmpEmail, me.EmpNickName);
        LocalStorage.SetItem("thisEmployee", me);
        return Show();
    }

    private IRenderedComponent<TelerikRootComponent> Show()
    {
        var page = Render<TelerikRootComponent>(p => p.AddChildContent<SafetyIncident>());
        // A page whose list has no cards would time out here, so every test opens on a user who
        // can see at least one report.
        Wait(page, () => Assert.NotEmpty(page.FindAll(".tlvSafetyIncident .k-card")));
        return page;
    }

    private static string Cards(IRenderedComponent<TelerikRootComponent> page) => string.Join("|", page.FindAll(".tlvSafetyIncident .k-card-title").Select(t => t.TextContent.Trim()));

    private static async Task Edit(IRenderedComponent<TelerikRootComponent> page, string incNum)
    {
        // Clicks the first card whose text contains the number; the header check then confirms
        // that the right report opened.
        await page.FindAll(".tlvSafetyIncident .k-card").First(c => c.TextContent.Contains(incNum)).ClickAsync(new());
        // Waits until the loading panel is gone, so later inputs reach a fully loaded editor.
        Wait(page, () => { Assert.Contains(incNum, page.Find(".card-header").TextContent); Assert.Empty(page.FindAll(".loading-panel-wrapper")); });
    }

    /// <summary>
    /// Calls the CreateIncident endpoint with the given employee number as the last path segment
    /// and returns the new report as JSON.
    /// </summary>
    private async Task<SafetyIncidentReport> Create(int emp) =>
        await Server.CreateClient().GetFromJsonAsync<SafetyIncidentReport>($"/api/SafetyIncidents/CreateIncident/2/24001/Field/{emp}");

    [Theory]
    [InlineData("SarahChen@company.example", true)]
    [InlineData("DanielMorgan@company.example", false)]
    public void Reports_listed_are_all_for_a_full_user_and_ones_own_otherwise(string email, bool all)
    {
        // A full user's list includes a report that belongs to someone else; the other user's list
        // does not, while both include the first report.
        var page = Open(email);

        Assert.Contains("SIR-24001-0001", Cards(page));
        Assert.Equal(all, Cards(page).Contains("SIR-24003-0003"));
    }

    [Fact]
    public async Task Reports_filter_by_job_and_type_the_job_is_remembered_and_refresh_reloads()
    {
        var page = Open("SarahChen@company.example");
        await page.Find(".k-combobox input").InputAsync(new() { Value = "24002" });
        await page.Find("li.k-list-item").MouseDownAsync(new());
        // Picking a job filters the cards down to that job's report and records the job under
        // "selectedJob" in local storage.
        Wait(page, () => Assert.Equal("SIR-24002-0002", Cards(page)));
        Assert.Equal("24002", LocalStorage.Items["selectedJob"]);
        await Click(page, "First Aid");
        // The type button filters further; no report for this job has that type, so no card titles
        // are left.
        Assert.Equal("", Cards(page));

        // A fresh render starts with the stored job filter already applied, so only that job's
        // card shows.
        var again = Show();
        Assert.Equal("SIR-24002-0002", Cards(again));
        // This report is created after the page has loaded, so it shows only once Refresh reloads
        // the list.
        var created = await Server.CreateClient().GetFromJsonAsync<SafetyIncidentReport>("/api/SafetyIncidents/CreateIncident/4/24002/Shop/1002");
        await Click(again, "Refresh");
        Wait(again, () => Assert.Contains(created.IncNum, Cards(again)));
    }

    [Fact]
    public async Task Start_needs_job_location_and_type_then_opens_the_new_report()
    {
        var page = Open("SarahChen@company.example");
        await Click(page, "Add Incident");
        Assert.True(Button(page, "Start Incident Report").HasAttribute("disabled"));
        await page.Find(".NewIncident .k-combobox input").InputAsync(new() { Value = "24003" });
        await page.Find(".NewIncident li.k-list-item").MouseDownAsync(new());
        Assert.True(Button(page, "Start Incident Report").HasAttribute("disabled"));
        await page.Find(".NewIncident button[title='Property Damage']").ClickAsync(new());
        await Click(page, "Start Incident Report");

        Wait(page, () => Assert.Contains("Property Damage", page.Find(".card-header").TextContent));
        // The newest report, by id: saving a report (as an earlier page does when it closes) moves it to the end of the list.
        SafetyIncidentReport made;
        // The store is read under its lock, so the read does not overlap with requests the server
        // is still handling.
        lock (Server.Store.Lock) made = Server.Store.Incidents.MaxBy(r => r.pkID);
        // The tuple compares type, job, location and author in a single assertion.
        Assert.Equal((4, 24003, "Field", "Sarah Chen"), (made.IncidentType, made.JobNumber, made.Location, made.EnteredBy));
        Assert.Contains(made.IncNum, page.Find(".card-header").TextContent);
    }

    [Fact]
    public async Task Filled_in_report_is_kept_after_close_and_reopen()
    {
        var made = await Create(1002);
        var page = Open("SarahChen@company.example");
        await Edit(page, made.IncNum);
        await page.FindAll("input.k-textbox")[1].InputAsync(new() { Value = "Mike Super" });
        await Click(page, "Add Employee");
        await page.Find("input[placeholder='Select Employee']").InputAsync(new() { Value = "Dan" });
        // Typing into the employee picker shows matches, and the mouse-down on the first dropdown
        // item selects it.
        await page.Find(".dropdown-item").MouseDownAsync(new());
        await page.Find(".k-listview-edit textarea").InputAsync(new() { Value = "Cut hand" });
        await page.Find(".k-listview-edit button").ClickAsync(new());
        await Click(page, "Add Other");
        await page.FindAll(".k-listview-edit input")[0].InputAsync(new() { Value = "Joe Visitor" });
        await page.FindAll(".k-listview-edit input")[2].InputAsync(new() { Value = "555-123" });
        Assert.Contains("Phone number must be in format 999.999.9999", page.Markup);
        Assert.True(Button(page, "Save").HasAttribute("disabled"));
        await page.FindAll(".k-listview-edit input")[2].InputAsync(new() { Value = "555.123.4567" });
        await Click(page, "Save");
        await page.Find("textarea.sirMemo").InputAsync(new() { Value = "Pipe slipped" });
        await Click(page, "Add Witness");
        await page.FindAll(".k-listview-edit input")[0].InputAsync(new() { Value = "Wendy Witness" });
        await Click(page, "Save");

        await Click(page, "Close");
        // The toaster service is cast to MatToaster so that its Toasts list can be read.
        var toaster = (MatToaster)Services.GetRequiredService<IMatToaster>();
        Wait(page, () => Assert.Contains(toaster.Toasts, t => t.Message == "Successfully saved report."));

        // A fresh render, reopened on the same report, proves that every field was persisted and
        // not just held in page state.
        var again = Show();
        await Edit(again, made.IncNum);
        Assert.Equal("Mike Super", again.FindAll("input.k-textbox")[1].GetAttribute("value"));
        Assert.Equal("Pipe slipped", again.Find("textarea.sirMemo").GetAttribute("value"));
        foreach (var kept in new[] { "Daniel Morgan", "Cut hand", "Joe Visitor", "555.123.4567", "Wendy Witness" })
            Assert.Contains(kept, again.Markup);
    }

    [Theory]
    [InlineData("photo.jpg", "img[src^='data:image/jpeg;base64,']")]
    [InlineData("scan.pdf", "iframe.k-pdf-viewer")]
    public async Task Evidence_is_attached_with_a_note_opened_large_and_deleted_after_confirming(string name, string large)
    {
        var page = Open("SarahChen@company.example");
        await Edit(page, "SIR-24003-0003");
        await Click(page, "Get Picture");
        // Saving before any upload shows the "No photo uploaded." dialog, which OK dismisses.
        await Click(page, "MySave");
        Wait(page, () => Assert.Contains("No photo uploaded.", page.Find(".k-dialog").TextContent));
        await Click(page, "OK");

        // Uploads the byte array through the InputFile component under the given name; the name's
        // extension decides how the file is previewed.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(File, name));
        // Either preview form counts: the PDF icon or an image shown as a data URI.
        Wait(page, () => Assert.NotEmpty(page.FindAll(".k-window .bi-filetype-pdf, .k-window img[src^='data:']")));
        await page.Find(".k-window textarea").InputAsync(new() { Value = "Note " + name });
        await Click(page, "MySave");
        Wait(page, () => Assert.Contains("Note " + name, page.Find(".mat-card").TextContent));
        var stored = Server.Store.Evidence.Single(e => e.EvidenceNote == "Note " + name);
        // The stored bytes must equal the uploaded ones exactly.
        Assert.Equal(File, stored.EvidenceImage);

        await page.Find(".mat-card").ClickAsync(new());
        // Clicking the evidence card opens it large, as a JPEG data-URI image or as the PDF
        // viewer, depending on the theory row.
        Assert.NotNull(page.Find(large));
        // The click is not awaited here, because its handler waits on the confirmation dialog; the
        // task is awaited only after OK has been clicked.
        var deleting = page.FindAll("button").Last(b => b.TextContent.Trim() == "Delete").ClickAsync(new());
        Wait(page, () => Assert.Contains("Do you want to delete this photo?", page.Find(".k-dialog").TextContent));
        await Click(page, "OK");
        await deleting;
        Wait(page, () => Assert.Empty(page.FindAll(".mat-card")));
        // Once the confirmation has run, the evidence record is gone from the store as well as
        // from the page.
        Assert.DoesNotContain(stored, Server.Store.Evidence);
    }

    [Fact]
    public async Task Submitted_report_turns_gold_and_is_e_mailed()
    {
        var made = await Create(1001);
        var page = Open("DanielMorgan@company.example");
        await Edit(page, made.IncNum);
        // The fourth textbox; its value is later found stored as PrepBy.
        await page.FindAll("input.k-textbox")[3].InputAsync(new() { Value = "Daniel Morgan" });
        // A refused submit says so and takes the loading panel away; sending again goes through.
        Refused.Add("/SubmitReport");
        await Click(page, "Submit Incident Report");
        var toaster = (MatToaster)Services.GetRequiredService<IMatToaster>();
        Wait(page, () => { Assert.Contains(toaster.Toasts, t => t.Message == "Failure saving report. Make sure all dates are current."); Assert.Empty(page.FindAll(".loading-panel-wrapper")); });
        Assert.Null(Stored(made.pkID).EmailedOn);
        // Clearing the list lets the second submit, on the same unchanged page, go through.
        Refused.Clear();
        await Click(page, "Submit Incident Report");

        // A submitted report's card title carries "gold" in its style attribute.
        Wait(page, () => Assert.Contains("gold", page.FindAll(".tlvSafetyIncident .k-card-title").First(t => t.TextContent.Contains(made.IncNum)).GetAttribute("style")));
        Assert.Equal("Daniel Morgan", Stored(made.pkID).PrepBy);
        Assert.NotNull(Stored(made.pkID).EmailedOn);
        // The null-conditional check skips e-mails that have no subject.
        Assert.Contains(Server.Store.Emails, m => m.sSubject?.Contains(made.IncNum) == true);
    }

    [Fact]
    public async Task Deleted_report_leaves_the_list_after_confirming()
    {
        var made = await Create(1002);
        var page = Open("SarahChen@company.example");
        await Edit(page, made.IncNum);
        await Click(page, "Delete");
        Assert.Contains("Are you sure you want to delete this report?", page.Markup);
        // The confirmation window's primary button deletes the report.
        await page.Find(".k-window .btn-primary").ClickAsync(new());

        // The other reports stay in the list; only the deleted one leaves it.
        Wait(page, () => { Assert.Null(Stored(made.pkID)); Assert.Contains("SIR-24001-0001", Cards(page)); Assert.DoesNotContain(made.IncNum, Cards(page)); });
    }

    // Report 1 was e-mailed by Daniel Morgan 2 hours ago, report 2 three days ago; report 3 was never e-mailed.
    [Theory]
    [InlineData("PriyaPatel@company.example", "SIR-24003-0003", false)]
    [InlineData("PriyaPatel@company.example", "SIR-24001-0001", true)]
    [InlineData("DanielMorgan@company.example", "SIR-24001-0001", false)]
    [InlineData("DanielMorgan@company.example", "SIR-24002-0002", true)]
    [InlineData("AdminUserTwo@company.example", "SIR-24002-0002", false)]
    public async Task Report_is_locked_once_e_mailed_except_for_its_author_within_24_hours_and_super_admins(string email, string incNum, bool locked)
    {
        var page = Open(email);
        await Edit(page, incNum);

        // Locked means the page shows no Delete menu item and a disabled Submit button; unlocked
        // means both are usable.
        Assert.Equal(locked, !page.FindAll("button.g-menu-item[title='Delete']").Any());
        Assert.Equal(locked, Button(page, "Submit Incident Report").HasAttribute("disabled"));
    }
}
