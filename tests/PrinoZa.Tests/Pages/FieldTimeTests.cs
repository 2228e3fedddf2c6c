/*
 * Drives the field time page against the in-process API server: the employee cards with their
 * hours, the Add Time window, the crew Enter Time and Edit Time windows, refusals from the server,
 * and the pay-period limits on the date. Every test begins with OpenJob. OpenJob is internal
 * static so that FieldTimeManageTests can reach the same starting state. Results are checked in
 * the rendered markup and directly in Server.Store. Handlers that wait on a confirmation are
 * started, answered, and only then awaited.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client.Pages;
using PrinoZa.Client.Services;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Models.FieldTime.Helpers;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;
using Index = PrinoZa.Client.Pages.Index;

namespace PrinoZa.Tests.Pages;

public class FieldTimeTests(ApiServerFactory server) : PageTest(server)
{
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    // Field Time as Daniel Morgan, job 24001 picked: the cards of Daniel and Sarah Chen (Day shift).
    internal static async Task<IRenderedComponent<TelerikRootComponent>> OpenJob(PageTest test, Func<string, string, Bunit.TestDoubles.BunitAuthorizationContext> signIn)
    {
        // Only the sign-in side effect is needed; the returned authorization context is ignored.
        signIn("DanielMorgan@company.example", "Daniel Morgan");
        var page = test.Render<TelerikRootComponent>(p => p.AddChildContent<FieldTime>());
        // The job list renders after its data loads, so wait for it before changing it; the value
        // "0" picks job 24001.
        page.WaitForElement("select.k-dropdownlist", Wait);
        await page.InvokeAsync(() => page.Find("select.k-dropdownlist").Change("0"));
        // The second employee's card appearing marks the job's cards as loaded.
        page.WaitForAssertion(() => Assert.Contains("Sarah Chen - 1002", page.Markup), Wait);
        return page;
    }

    Task<IRenderedComponent<TelerikRootComponent>> OpenJob() => OpenJob(this, SignIn);

    /// <summary>
    /// Matches trimmed button text; ElementAt throws if there are fewer than nth + 1 matches.
    /// </summary>
    static IElement Button(IRenderedComponent<TelerikRootComponent> page, string text, int nth = 0) =>
        page.FindAll("button").Where(b => b.TextContent.Trim() == text).ElementAt(nth);

    /// <summary>
    /// The crew windows save a value when its input loses focus, so each Change below is followed
    /// by a Blur.
    /// </summary>
    static Task Blur(IRenderedComponent<TelerikRootComponent> page, string id) => page.Find($"#{id} input").BlurAsync(new());

    /// <summary>
    /// Covers every job the employee worked today, not only job 24001, because the 16-hour limit
    /// counts them all.
    /// </summary>
    List<AddEditTimeGridViewModel> Today(int emp) => Server.Store.TimeRecords.Where(t => t.EmployeeID == emp && t.DateWorked.Date == DateTime.Today).ToList();

    [Fact]
    public async Task Cards_list_the_jobs_employees_with_the_days_hours_by_date_and_shift()
    {
        var page = await OpenJob();
        Assert.Contains("Valve replacement", page.Markup);
        Assert.DoesNotContain("Tom Baker", page.Markup);

        // The date picker takes yyyy-MM-dd; switching to yesterday reloads the cards with that
        // day's records.
        await page.InvokeAsync(() => page.Find("input.k-datepicker").Change(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
        page.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("Valve replacement", page.Markup);
            // Yesterday's record for employee 1001: three hour cells followed by their total, 8 +
            // 2 + 0 = 10.
            Assert.Contains("<td>8</td><td>2</td><td>0</td><td>10</td>", page.Markup);
        }, Wait);

        // The second dropdown filters by shift; with value "1", employee 1001's card is no longer
        // listed.
        await page.InvokeAsync(() => page.FindAll("select.k-dropdownlist")[1].Change("1"));
        page.WaitForAssertion(() => Assert.DoesNotContain("Daniel Morgan - 1001", page.Markup), Wait);
    }

    [Fact]
    public async Task Add_time_shows_on_the_card_and_the_home_page_and_refuses_a_day_over_16_hours()
    {
        var page = await OpenJob();
        await page.InvokeAsync(() => Button(page, "Add Time").Click());
        page.WaitForElement("#STHours", Wait);
        // The window loads its assignments, cost codes, trades and, last, change orders; pick only once all are in.
        page.WaitForAssertion(() => Assert.Contains("000 - Base Contract", page.FindAll(".k-window select")[4].TextContent), Wait);

        // Twelve more hours on top of what is already recorded today goes past 16, so the page
        // warns and disables Save.
        await page.InvokeAsync(() => page.Find("#STHours").Change("12"));
        page.WaitForAssertion(() => Assert.Contains("Employee has already worked 16 hours today.", page.Markup), Wait);
        Assert.True(Button(page, "Save").HasAttribute("disabled"));

        // Dropping to 1 hour brings the day back under the limit, which re-enables Save.
        await page.InvokeAsync(() => page.Find("#STHours").Change("1"));
        await page.InvokeAsync(() => page.FindAll(".k-window select")[2].Change("1"));
        await page.InvokeAsync(() => page.Find(".k-window button.k-switch").Click());
        await page.InvokeAsync(() => page.Find(".k-window textarea").Input("Pump work"));
        await page.InvokeAsync(() => Button(page, "Save").ClickAsync(new()));

        page.WaitForAssertion(() =>
        {
            Assert.Contains("<td>Pump work</td>", page.Markup);
            Assert.Empty(page.FindAll(".k-window"));
        }, Wait);
        var saved = Server.Store.TimeRecords.Single(t => t.Notes == "Pump work");
        // Shift Day and change order "000" were never picked here, so they are the window's
        // defaults.
        Assert.Equal((1001, 24001, 200f, 1d, "Yes", "000", true, Shifts.Day), (saved.EmployeeID, saved.JobNumber, saved.CostCode, saved.STRAIGHTTIME, saved.PerDiem, saved.ChangeOrder, saved.ZaltanexCheckBox, saved.ShiftWorked));

        // Read after the save, so the home page must show a sum that includes the new hour.
        var hours = Today(1001).Sum(t => t.Total);
        var home = Render<TelerikRootComponent>(p => p.AddChildContent<Index>());
        home.WaitForAssertion(() => Assert.Contains($"<strong>{hours}</strong> hours recorded for today", home.Markup), Wait);
    }

    [Fact]
    public async Task Add_time_window_whose_lists_fail_to_load_takes_the_busy_indicator_away()
    {
        var page = await OpenJob();
        var busy = false;
        var operations = Services.GetRequiredService<ILongOperationService>();
        // Tracks whether the busy indicator is on through the service's start and stop events.
        operations.StartLongOperation += _ => busy = true;
        operations.StopLongOperation += () => busy = false;
        // With the assignments request refused, the window's load throws.
        Refused.Add("/GetJobAssignments");

        // The window's load fails on to the renderer, as it does in the browser.
        await Assert.ThrowsAsync<ApplicationException>(() => page.InvokeAsync(() => Button(page, "Add Time").Click()));

        // After the failure the stop event has fired, so the indicator is off.
        Assert.False(busy);
    }

    [Fact]
    public async Task Enter_time_for_the_crew_saves_each_card_asks_before_straight_time_over_8_and_refuses_a_day_over_16_hours()
    {
        var page = await OpenJob();
        await page.InvokeAsync(() => Button(page, "Enter Time").Click());
        page.WaitForElement("#Straight1001 input", Wait);
        await page.InvokeAsync(() => page.Find("#Straight1001 input").Change("9"));
        // Not awaited: blurring 9 straight hours raises a confirmation, and the save waits on its
        // answer.
        var blur = page.InvokeAsync(() => Blur(page, "Straight1001"));
        page.WaitForAssertion(() => Assert.Contains("Please confirm", page.Markup), Wait);
        Assert.Contains("Straight time exceeds 8 hours.", page.Markup);
        await page.InvokeAsync(() => Button(page, "Cancel").Click());
        await blur;
        // Cancel drops the 9-hour entry, so no record of it is stored.
        Assert.DoesNotContain(Today(1001), t => t.STRAIGHTTIME == 9);

        // The next button moves the window to the next employee's card.
        await page.InvokeAsync(() => page.Find(".tbwNextBtn").Click());
        page.WaitForElement("#Straight1002 input", Wait);
        await page.InvokeAsync(() => page.Find("#Straight1002 input").Change("2"));
        await page.InvokeAsync(() => Blur(page, "Straight1002"));
        // Two straight hours are stored as soon as the input loses focus, with no prompt because
        // they don't exceed 8.
        Assert.Contains(Today(1002), t => t.JobNumber == 24001 && t.STRAIGHTTIME == 2);
        // Sarah's 8 hours on job 24003 count too: 8 + 2 + 7 is past 16, so the overtime is refused.
        await page.InvokeAsync(() => page.Find("#Over1002 input").Change("7"));
        await page.InvokeAsync(() => Blur(page, "Over1002"));
        page.WaitForAssertion(() => Assert.Contains("Employee has already worked 16 hours today.", page.Markup), Wait);
        Assert.DoesNotContain(Today(1002), t => t.OVERTIME == 7);

        // The window's title-bar action closes it.
        await page.InvokeAsync(() => page.Find(".k-window-action").ClickAsync(new()));
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".k-window")), Wait);
    }

    [Fact]
    public async Task Edit_time_updates_a_saved_record_and_a_locked_one_cannot_be_changed()
    {
        var page = await OpenJob();
        await page.InvokeAsync(() => Button(page, "Edit Time").Click());
        page.WaitForElement("#Straight1001 input", Wait);
        await page.InvokeAsync(() => page.Find("#Straight1001 input").Change("5"));
        await page.InvokeAsync(() => Blur(page, "Straight1001"));
        // Editing changes record 1 in place instead of adding another.
        Assert.Equal(5, Server.Store.TimeRecords.Single(t => t.IDTime == 1).STRAIGHTTIME);
        await page.InvokeAsync(() => page.Find(".k-window-action").ClickAsync(new()));

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".k-window")), Wait);
        // The second Edit Time button opens employee 1002's records.
        await page.InvokeAsync(() => Button(page, "Edit Time", 1).Click());
        page.WaitForElement("#Straight1002 input", Wait);
        while (!page.Markup.Contains("<b>JobID: </b>24003")) await page.InvokeAsync(() => page.Find(".tbwNextBtn").Click());
        // The job 24003 record is locked, so its input renders disabled.
        Assert.True(page.Find("#Straight1002 input").HasAttribute("disabled"));
    }

    // The server refuses a record locked since the page loaded (the card is restored from the store)
    // and a date outside the open pay period (nothing is stored); each shows the server's message.
    [Fact]
    public async Task A_refused_save_shows_the_servers_message_and_keeps_the_stored_values()
    {
        var warnings = new List<string>();
        var page = await OpenJob();
        ((NotificationService)Services.GetRequiredService<INotificationService>()).OnShowNotification += n => warnings.Add(n.Text);

        // Switches to yesterday, whose 10-hour record is used for the locked-record case.
        await page.InvokeAsync(() => page.Find("input.k-datepicker").Change(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
        page.WaitForAssertion(() => Assert.Contains("<td>10</td>", page.Markup), Wait);
        // Locked directly in the store after the page has loaded, so the client still offers the
        // record for editing and only the server refuses the save.
        Server.Store.TimeRecords.Single(t => t.IDTime == 2).Locked = true;
        await page.InvokeAsync(() => Button(page, "Edit Time").Click());
        page.WaitForElement("#Straight1001 input", Wait);
        await page.InvokeAsync(() => page.Find("#Straight1001 input").Change("3"));
        await page.InvokeAsync(() => Blur(page, "Straight1001"));
        // After the refusal, the input shows the stored 8 instead of the 3 that was typed.
        Assert.Equal("8", page.Find("#Straight1001 input").GetAttribute("value"));
        await page.InvokeAsync(() => page.Find(".k-window-action").ClickAsync(new()));

        await page.InvokeAsync(() => page.Find("input.k-datepicker").Change(DateTime.Today.AddDays(-14).ToString("yyyy-MM-dd")));
        // Waits until yesterday's row has left the cards, which shows the 14-days-back date has
        // loaded.
        page.WaitForAssertion(() => Assert.DoesNotContain("<td>10</td>", page.Markup), Wait);
        await page.InvokeAsync(() => Button(page, "Enter Time").Click());
        page.WaitForElement("#Straight1001 input", Wait);
        await page.InvokeAsync(() => page.Find("#Straight1001 input").Change("4"));
        await page.InvokeAsync(() => Blur(page, "Straight1001"));

        // Both server messages are shown, in the order the saves were made.
        Assert.Equal(["This time record is locked and cannot be changed.", "The date worked is outside the pay period open for time entry."], warnings);
        Assert.DoesNotContain(Server.Store.TimeRecords, t => t.DateWorked.Date == DateTime.Today.AddDays(-14));
    }

    // The Add window's date picker spans the open pay period; the Adjustment switch shows only from
    // noon on its first day, and turning it on (confirmed) opens the previous period.
    [Fact]
    public async Task Add_time_date_picker_is_bounded_by_the_pay_period_with_adjustment_only_when_required()
    {
        // Captured once, so the page and the helper checks below are compared against the same
        // moment.
        var now = DateTime.Now;
        var page = await OpenJob();
        await page.InvokeAsync(() => Button(page, "Add Time").Click());
        var date = page.WaitForElement(".k-window input[type=date]", Wait);
        // The picker's min and max are the first and last dates the helpers allow for time entry.
        Assert.Equal((PayPeriodHelpers.GetMinDateForTimeEntry(now).ToString("yyyy-MM-dd"), PayPeriodHelpers.GetMaxDateForTimeEntry(now).ToString("yyyy-MM-dd")),
            (date.GetAttribute("min"), date.GetAttribute("max")));

        var adjustment = page.FindAll(".k-window .Class_PerDiem");
        // The switch is present exactly when the helper reports that an adjustment is required.
        Assert.Equal(PayPeriodHelpers.IsInTimeEntryAdjustmentRequiredPeriod(now), adjustment.Count == 1);
        // Outside that period there is no switch to test, so the test ends here.
        if (adjustment.Count == 0) return;
        var notes = (NotificationService)Services.GetRequiredService<INotificationService>();
        // The service sets up its answer only after telling listeners, so answer once it has asked.
        var asked = false;
        notes.OnShowConfirmation += (_, _, _, _) => asked = true;
        notes.OnCloseConfirmation += () => { };
        var click = page.InvokeAsync(() => page.Find(".k-window .Class_PerDiem").ClickAsync(new()));
        page.WaitForAssertion(() => Assert.True(asked), Wait);
        await page.InvokeAsync(() => notes.SetConfirmDecision(true));
        await click;
        // The confirmed adjustment moves the picker's minimum back to the start of the previous
        // pay period.
        page.WaitForAssertion(() => Assert.Equal(PayPeriodHelpers.PreviousPayPeriod(now).Start.ToString("yyyy-MM-dd"), page.Find(".k-window input[type=date]").GetAttribute("min")), Wait);
    }
}
