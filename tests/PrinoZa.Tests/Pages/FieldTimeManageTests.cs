/*
 * Exercises the job-manage view of the field time page through bUnit, checking both the rendered
 * markup and the API server's in-memory store. Each test calls Manage, which opens job 24001
 * through FieldTimeTests.OpenJob, switches to Manage and expands one employee card's Job Info.
 * Later clicks and changes go through the renderer, and the test then waits for the store and the
 * markup to reflect them. The constructor resets the job assignments from a static snapshot, so
 * changes one test makes don't reach the next. An action that raises a confirmation or alert is
 * started without awaiting, the dialog is answered, and only then is the action awaited.
 */
using System.Text.Json;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client.Services;
using PrinoZa.Shared.Models;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class FieldTimeManageTests : PageTest
{
    /// <summary>
    /// Upper bound for each WaitForAssertion poll, because the page loads its data from the API
    /// server asynchronously.
    /// </summary>
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Static, so it is shared by every instance in the process; the ??= below fills it only on the
    /// first construction.
    /// </summary>
    static string seedAssignments;
    /// <summary>
    /// Set by Manage, and read by every helper below, so Manage must run before any of them.
    /// </summary>
    IRenderedComponent<TelerikRootComponent> page;

    // Every test starts from the seeded job assignments.
    public FieldTimeManageTests(ApiServerFactory server) : base(server)
    {
        seedAssignments ??= JsonSerializer.Serialize(server.Store.JobAssignments);
        // Deserializing builds new JobAssignment objects each time, so edits made to the previous
        // list's objects are dropped.
        server.Store.JobAssignments = JsonSerializer.Deserialize<List<JobAssignment>>(seedAssignments);
        // The acting user: the layoff test expects RatedBy and the mail's CC to match this entry,
        // and the trade-change mail names this employee as the one who made the change.
        LocalStorage.SetItem("thisEmployee", new Employee { EmpNumber = 1002, EmpUserName = "SarahChen", EmpNickName = "Sarah Chen", EmpEmail = "SarahChen@company.example" });
    }

    // The manage view of job 24001 (cards of Daniel Morgan and Sarah Chen), with the given card's Job Info opened.
    async Task Manage(int card)
    {
        page = await FieldTimeTests.OpenJob(this, SignIn);
        await Click("Manage");
        // Waits until both card headers exist; indexing into FindAll before then would throw.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("[role=button].card-header").Count), Wait);
        // Card 0 and card 1 are taken in rendered order.
        await page.InvokeAsync(() => page.FindAll("[role=button].card-header")[card].ClickAsync(new()));
    }

    // Awaits the click's handler; for a handler that waits on a dialog, start it and answer the dialog before awaiting.
    Task Click(string text, int nth = 0) => page.InvokeAsync(() => page.FindAll("button").Where(b => b.TextContent.Trim() == text).ElementAt(nth).ClickAsync(new()));

    /// <summary>
    /// The first table row whose text contains the fragment; First throws if no such row has
    /// rendered yet.
    /// </summary>
    IElement Row(string text) => page.FindAll("tr").First(r => r.TextContent.Contains(text));

    // Starts an action that asks first, answers OK to the given question, and waits for the action to end.
    async Task Answer(Func<Task> act, string question)
    {
        // Not awaited, because the handler does not finish until the dialog is answered.
        var done = page.InvokeAsync(act);
        // Find throws while no dialog is open, and WaitForAssertion retries until the dialog shows
        // the expected question.
        page.WaitForAssertion(() => Assert.Contains(question, page.Find(".k-dialog").TextContent), Wait);
        await Click("OK");
        // Awaiting here lets any exception from the action fail the test.
        await done;
    }

    /// <summary>
    /// Single throws unless exactly one assignment matches the employee and job pair.
    /// </summary>
    JobAssignment Stored(int emp, int job) => Server.Store.JobAssignments.Single(a => a.EmployeeID == emp && a.JobNumber == job);

    List<string> Notifications()
    {
        // Only notifications shown after this call are captured, so call it before the action
        // under test.
        var shown = new List<string>();
        ((NotificationService)Services.GetRequiredService<INotificationService>()).OnShowNotification += n => shown.Add(n.Text);
        return shown;
    }

    [Fact]
    public async Task Each_cards_Job_Info_lists_that_employees_assignments()
    {
        await Manage(0);
        // Opens the second card as well, so both cards' Job Info are listed together.
        await page.InvokeAsync(() => page.FindAll("[role=button].card-header")[1].ClickAsync(new()));
        var cards = page.FindAll("div.card.mb-2");
        Assert.Contains("Tank Farm Piping", cards[0].TextContent);
        // Formatted with the current culture's short date, the same formatting the check expects
        // the page to use.
        Assert.Contains($"Unassigned on {new DateTime(2025, 5, 30).ToShortDateString()}", cards[0].TextContent);
        Assert.DoesNotContain("FOREMAN", cards[0].TextContent);
        // Spaces are removed so the match doesn't depend on how the cells' text is spaced.
        Assert.Contains("24003BoilerUpgrade", cards[1].TextContent.Replace(" ", ""));
        Assert.DoesNotContain("PIPEFITTER", cards[1].TextContent);
    }

    [Fact]
    public async Task Changing_shift_trade_or_per_diem_after_confirming_is_stored_and_a_trade_change_is_mailed()
    {
        await Manage(0);
        // Clicking the fifth cell puts the row's trade into edit mode; the fourth cell is the
        // shift, clicked below.
        await page.InvokeAsync(() => Row("Tank Farm").Children[4].ClickAsync(new()));
        // The trade list comes from the panel's own load of the trades.
        page.WaitForAssertion(() => Assert.Contains("WELDER", Row("Tank Farm").QuerySelector("select").TextContent), Wait);
        // Going by the confirmation text, option value "1" is WELDER in the trade list and "0" is
        // Day in the shift list.
        await Answer(() => Row("Tank Farm").QuerySelector("select").ChangeAsync(new ChangeEventArgs { Value = "1" }), "Change default trade to WELDER?");
        await page.InvokeAsync(() => Row("Tank Farm").Children[3].ClickAsync(new()));
        await Answer(() => Row("Tank Farm").QuerySelector("select").ChangeAsync(new ChangeEventArgs { Value = "0" }), "Change default shift to Day?");
        await Answer(() => Row("Tank Farm").QuerySelector("input[type=checkbox]").ChangeAsync(new ChangeEventArgs { Value = false }), "Change default per diem setting to No?");

        // All three confirmed changes land on the stored assignment of employee 1001 on job 24002,
        // with the shift kept both as the enum and as text.
        var a = Stored(1001, 24002);
        Assert.Equal(("WELDER", Shifts.Day, "Day", "No"), (a.TSTrade, a.SelectedShift, a.TSShift, a.TSPerDiem));
        // Once it re-renders, the row shows the new shift and trade together with the acting
        // user's name.
        page.WaitForAssertion(() => Assert.Contains("TankFarmPipingSarahChenDayWELDER", Row("Tank Farm").TextContent.Replace(" ", "")), Wait);
        // The e-mail names the job whose trade changed, not the job the page is filtered to (24001).
        page.WaitForAssertion(() => Assert.Contains(Server.Store.Emails, m => m.sSubject == "Trade changed on job 24002: Daniel Morgan"
            && m.sMessage.Contains("Job: 24002 - Tank Farm Piping<br>") && m.sMessage.Contains("from PIPEFITTER to WELDER by Sarah Chen")), Wait);

        await page.InvokeAsync(() => Row("Boiler").Children[4].ClickAsync(new()));
        // The same start, answer, then await pattern as Answer, but the dialog here is an alert
        // rather than a question.
        var alert = page.InvokeAsync(() => Row("Boiler").QuerySelector("select").ChangeAsync(new ChangeEventArgs { Value = "1" }));
        page.WaitForAssertion(() => Assert.Contains("Cannot change. Employee is not assigned to this job.", page.Find(".k-dialog").TextContent), Wait);
        await Click("OK");
        await alert;
        // The refused change leaves the stored trade as it was.
        Assert.Equal("PIPEFITTER", Stored(1001, 24003).TSTrade);
    }

    [Fact]
    public async Task Unassigning_after_confirming_shows_the_date_and_the_last_active_job_cannot_be_unassigned()
    {
        await Manage(0);
        // Before the unassign, the Refinery row's button is enabled.
        Assert.False(Row("Refinery").QuerySelector("button").HasAttribute("disabled"));
        // Unassigning job 24002 leaves Refinery as the only active job, so its unassign button
        // becomes disabled.
        await Answer(() => Row("Tank Farm").QuerySelector("button").ClickAsync(new()), "Are you sure you want to unassign this employee from job 24002?");

        // The stored date is today's date with no time part, since it must equal DateTime.Today.
        page.WaitForAssertion(() => Assert.Equal(DateTime.Today, Stored(1001, 24002).UnassignedDate), Wait);
        page.WaitForAssertion(() =>
        {
            Assert.Contains($"Unassigned on {DateTime.Today.ToShortDateString()}", Row("Tank Farm").TextContent);
            Assert.True(Row("Refinery").QuerySelector("button").HasAttribute("disabled"));
        }, Wait);
    }

    [Fact]
    public async Task Add_Job_adds_the_employee_to_another_job_which_leaves_the_list()
    {
        // Opens the second card, so the following clicks work on employee 1002.
        await Manage(1);
        var shown = Notifications();
        // The second button labelled "+" on the page.
        await Click("+", 1);
        page.WaitForAssertion(() => Assert.Contains("24002 - Tank Farm Piping", page.Find(".k-window").TextContent), Wait);
        await Click("ADD");

        // Once added, the job is no longer offered in the window's list.
        page.WaitForAssertion(() => Assert.DoesNotContain("24002 - Tank Farm Piping", page.Find(".k-window").TextContent), Wait);
        Assert.Equal(["Successfully Added!"], shown);
        // The new assignment is stored with trade FOREMAN, the Day shift and no unassigned date.
        Assert.Equal(("FOREMAN", Shifts.Day, null), (Stored(1002, 24002).TSTrade, Stored(1002, 24002).SelectedShift, Stored(1002, 24002).UnassignedDate));
    }

    [Fact]
    public async Task Layoff_needs_a_rating_and_a_reason_for_do_not_hire_then_saves_the_rating_and_mails_payroll()
    {
        await Manage(0);
        await Click("Layoff");
        page.WaitForAssertion(() => Assert.Contains("E - Do Not Hire", page.Find(".k-window select.reviewpopup").TextContent), Wait);
        // Two refused submits in a row: first with no rating at all, then with option "4", which
        // the stored rating below shows is "E - Do Not Hire", chosen but no reason given.
        foreach (var (rating, message) in new[] { ((string)null, "Rating cannot be empty."), ("4", "Please enter a reason for your rating.") })
        {
            if (rating != null) await page.InvokeAsync(() => page.Find(".k-window select.reviewpopup").ChangeAsync(new() { Value = rating }));
            // Not awaited, because Submit waits on the alert before it returns.
            var submit = Click("Submit");
            page.WaitForAssertion(() => Assert.Contains(message, page.Find(".k-dialog").TextContent), Wait);
            await Click("OK");
            await submit;
        }
        // The first text area holds the rating comment, which shows later in the Ratings window;
        // the second holds the reason, which goes into the layoff mail.
        await page.InvokeAsync(() => page.Find("textarea[placeholder^='Enter Employee']").InputAsync(new() { Value = "Walked off the job" }));
        await page.InvokeAsync(() => page.Find("textarea[placeholder^='Please indicate']").InputAsync(new() { Value = "Hard check" }));
        await Click("Submit");

        page.WaitForAssertion(() => Assert.Contains("(laid off)", page.FindAll("div.card.mb-2")[0].TextContent), Wait);
        // The rating is stored against job 24001, the page's job, with the local-storage user as
        // the rater.
        Assert.Contains(Server.Store.Ratings, r => r.EmployeeID == 1001 && r.JobNumber == 24001 && r.EmpRate == "E - Do Not Hire" && r.RatedBy == "SarahChen");
        Assert.Contains(Server.Store.Emails, m => m.sSubject == "Layoff on job 24001: Daniel Morgan" && m.sCC == "SarahChen@company.example" && m.sMessage.Contains("Hard check"));
        await Click("Ratings");
        page.WaitForAssertion(() => Assert.Contains("Walked off the job", page.Find(".k-window").TextContent), Wait);
    }

    [Fact]
    public async Task Ratings_window_lists_the_employees_ratings()
    {
        await Manage(0);
        await Click("Ratings");
        // With spaces stripped, the seeded rating's date, job, rater, rating and comment run
        // together in a single string.
        page.WaitForAssertion(() => Assert.Contains("11/20/202423010SarahChenA-ExcellentReliablefitter", page.Find(".k-window").TextContent.Replace(" ", "")), Wait);
        await Click("Close");
        // Close removes the window from the markup instead of hiding it.
        Assert.Empty(page.FindAll(".k-window"));
    }
}
