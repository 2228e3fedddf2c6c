/*
 * Drives the employee lookup page through bUnit against the in-process server: searching by name,
 * ID and job under the active and key filters, opening an employee, saving the emergency contact,
 * assigning and unassigning jobs, and editing the application. The page runs on a
 * System.Timers.Timer, so OpenLookup reroutes its ticks onto the renderer's dispatcher, and Search
 * waits for the page's private raw and applied fields to match before it reads results. Every
 * interaction runs through Do on the dispatcher, and saves are confirmed by polling the server's
 * store, which also holds the seeded employees.
 */
extern alias Server;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using Bunit;
using PrinoZa.Client.Pages;
using PrinoZa.Shared.Models;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class EmployeeLookupTests(ApiServerFactory server) : PageTest(server)
{
    private IRenderedComponent<TelerikRootComponent> page;

    private void OpenLookup()
    {
        SignIn("SarahChen@company.example", "Sarah Chen");
        page = Render<TelerikRootComponent>(p => p.AddChildContent<EmployeeLookup>());
        // The page's one-second tick calls StateHasChanged; in the browser it runs on the UI thread, here on a timer
        // thread, where the failed refresh briefly marks a render as pending and so swallows the test's own renders.
        // Deliver the tick on the renderer's dispatcher, as the browser does.
        var timer = (System.Timers.Timer)typeof(EmployeeLookup).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(page.FindComponent<EmployeeLookup>().Instance);
        // With SynchronizingObject set, the timer hands each Elapsed call to BeginInvoke.
        timer.SynchronizingObject = new OnRenderer(page);
        // The loading panel disappears once the first load has finished; this waits up to ten
        // seconds.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".loading-panel-wrapper")), TimeSpan.FromSeconds(10));
    }

    private sealed class OnRenderer(IRenderedComponent<TelerikRootComponent> page) : ISynchronizeInvoke
    {
        /// <summary>
        /// Always true, so every tick goes through BeginInvoke.
        /// </summary>
        public bool InvokeRequired => true;
        /// <summary>
        /// Runs the tick on the renderer's dispatcher and returns that Task, which is itself an
        /// IAsyncResult.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args) => page.InvokeAsync(() => method.DynamicInvoke(args));
        /// <summary>
        /// Nothing waits for the result, so null is returned at once.
        /// </summary>
        public object EndInvoke(IAsyncResult result) => null;
        public object Invoke(Delegate method, object[] args) => throw new NotSupportedException();
    }

    // Every find-and-trigger runs on the renderer's dispatcher, so no render slips in between.
    private void Do(Action act) => page.InvokeAsync(act).Wait();

    /// <summary>
    /// Input raises the text change, and commit also raises change, which the page treats as a
    /// save.
    /// </summary>
    private void Type(string box, string value, bool commit = false) => Do(() =>
    {
        page.Find($"input[placeholder='{box}']").Input(value);
        // The input is found again because the Input render may have replaced the element.
        if (commit) page.Find($"input[placeholder='{box}']").Change(value);
    });

    // The page applies typed text on its one-second tick: wait for the tick to copy the text, then render
    // (after the tick, on the dispatcher) so the list is read as it stands with that text.
    private string[] Search(string name = null, string id = null)
    {
        if (name != null) Type("Employee Name", name);
        if (id != null) Type("Employee ID", id);
        var lookup = page.FindComponent<EmployeeLookup>().Instance;
        string Field(string f) => (string)typeof(EmployeeLookup).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lookup);
        // The Raw fields hold the typed text and the others hold what the page applied; this polls
        // until both pairs match, for up to ten seconds.
        Assert.True(SpinWait.SpinUntil(() => Field("EmployeeName") == Field("EmployeeNameRaw") && Field("EmployeeID") == Field("EmployeeIDRaw"), 10000));
        // Rendering on the dispatcher brings the markup up to date with the applied text before
        // the headings are read.
        Do(() => page.FindComponent<EmployeeLookup>().Render());
        return page.FindAll(".visMain h4").Select(h => h.TextContent.Trim()).ToArray();
    }

    /// <summary>
    /// Finds the checkbox by the text of its label and raises change with the given state.
    /// </summary>
    private void Check(string label, bool on) =>
        Do(() => page.FindAll("label.g-searchbox").First(l => l.TextContent.Contains(label)).QuerySelector("input").Change(on));

    private void Click(string selector, string text = "") => Do(() => page.FindAll(selector).First(e => e.TextContent.Contains(text)).Click());

    /// <summary>
    /// The combo index picks the combobox by position; a mouse-down on its button opens the list,
    /// and an item is picked by its exact text.
    /// </summary>
    private void Pick(int combo, string item) => Do(() =>
    {
        page.FindAll(".k-combobox button.k-input-button")[combo].MouseDown();
        page.FindAll("li.k-list-item").First(e => e.TextContent == item).MouseDown();
    });

    private void OpenEmployee(string name)
    {
        Search(name);
        Click(".visMain .k-card", name);
        // The back button appears only once the employee's detail view is showing.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".tbGoBack")), TimeSpan.FromSeconds(10));
    }

    private void Saved(Func<FieldHiring_Applications, bool> check) =>
        page.WaitForAssertion(() => Assert.True(check(Server.Store.Applications.Single(a => a.ApplicantID == 4))), TimeSpan.FromSeconds(10));

    private void WaitFor(string text) => page.WaitForAssertion(() => Assert.Contains(text, page.Markup), TimeSpan.FromSeconds(10));

    [Fact]
    public void Searches_by_name_id_and_job_with_the_active_and_key_filters()
    {
        OpenLookup();
        // With no criteria and no job, the search shows nothing.
        Assert.Empty(Search());
        // "mo d" finds Daniel Morgan, because each token may match either name.
        Assert.Equal(["Daniel Morgan - 1001 - 3.5"], Search("mo d"));
        Assert.Equal(["Sarah Chen - 1002 - 0"], Search("", "1002"));
        Assert.Empty(Search("baker", ""));
        Check("Only active", false);
        // Tom Baker shows only with "Only active" off, and his line is marked with a star.
        Assert.Equal(["Tom Baker - 1004 *"], Search());
        Check("Only active", true);
        // The name is cleared so that only the job picked next filters the list.
        Search("");
        Pick(0, "24002 - Tank Farm Piping");
        // The list is rendered after the job pick, before Search reads it.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".visMain h4").Count), TimeSpan.FromSeconds(10));
        Assert.Equal(["Daniel Morgan - 1001 - 3.5", "Maria Daniels - 1005 - 4"], Search());
        Check("Show key", true);
        Assert.Equal(["Kevin Morgan - Do Not Use - 1006 - 2", "Sarah Chen - 1002 - 0"], Search());

        Click("button[title=Info]");
        Assert.Contains("Examples of search strings that search for Daniel Morgan", page.Markup);
        Click("button[title=Close]");
        Assert.DoesNotContain("Examples of search strings", page.Markup);
    }

    [Fact]
    public void Opening_an_employee_shows_the_header_ratings_agreement_and_time()
    {
        OpenLookup();
        OpenEmployee("Daniel Morgan");
        Assert.Contains("Daniel Morgan - 1001 - ", page.Find("h4").TextContent);
        // Today's date is shown as MM/dd/yy.
        Assert.Contains(DateTime.Today.ToString("MM/dd/yy"), page.Markup);
        // Clicking the 3.5 rating opens its details, which Close hides again.
        Click("h4 span span", "3.5");
        Assert.Contains("A - Excellent", page.Markup);
        Assert.Contains("Late twice", page.Markup);
        Click("button", "Close");
        Assert.DoesNotContain("A - Excellent", page.Markup);

        Click(".card-header", "Employee Info:");
        Assert.Contains("Traveler / Keyman Agreements", page.Markup);
        Assert.Contains("Travel home every other weekend", page.Markup);

        Click(".tbGoBack");
        OpenEmployee("Priya");
        // Priya's header shows name and ID, then a star in a separate span.
        Assert.Equal(["Priya Patel - 1003", "*"], page.FindAll("h4 > span").Take(2).Select(s => s.TextContent));
        Click(".card-header", "Employee Info:");
        Assert.DoesNotContain("Traveler / Keyman Agreements", page.Markup);
    }

    [Fact]
    public void Emergency_contact_is_kept_when_the_employee_is_reopened()
    {
        OpenLookup();
        OpenEmployee("Daniel Morgan");
        Click(".card-header", "Employee Info:");
        // Each change posts both fields; waiting for the first save keeps it from landing after the second.
        Type("Emergency Contact", "Ann Morgan", true);
        page.WaitForAssertion(() => Assert.Equal("Ann Morgan", Server.Store.FieldEmployees.Single(e => e.EmployeeID == 1001).EmergencyContact), TimeSpan.FromSeconds(10));
        Type("Emergency Phone", "555-0777", true);
        page.WaitForAssertion(() => Assert.Equal("555-0777", Server.Store.FieldEmployees.Single(e => e.EmployeeID == 1001).EMPHONEMERGENCY), TimeSpan.FromSeconds(10));
        Click(".tbGoBack");
        OpenEmployee("Daniel Morgan");
        Click(".card-header", "Employee Info:");
        // The reopened employee shows the values saved on the server.
        Assert.Equal("Ann Morgan", page.Find("input[placeholder='Emergency Contact']").GetAttribute("value"));
        Assert.Equal("555-0777", page.Find("input[placeholder='Emergency Phone']").GetAttribute("value"));
    }

    [Fact]
    public void Adding_a_job_then_unassigning_it_after_confirming()
    {
        OpenLookup();
        OpenEmployee("Maria Daniels");
        Click(".card-header", "Job Info:");
        Click(".tbAddEmp");
        WaitFor("24001 - Refinery Turnaround");
        // Presses the button in job 24001's row of the available list.
        Do(() => page.FindAll(".tgListEmployees tr").First(r => r.TextContent.Contains("24001")).QuerySelector("button").Click());
        // The job leaves the available list and appears among the employee's current jobs.
        page.WaitForAssertion(() => Assert.DoesNotContain("24001", page.Find(".tgListEmployees").TextContent), TimeSpan.FromSeconds(10));
        Assert.Contains("Refinery Turnaround", page.Find(".tgCurrPageData").TextContent);

        // Unassigning first asks for confirmation; OK then marks the job with today's short date.
        Do(() => page.FindAll(".tgCurrPageData tr").First(r => r.TextContent.Contains("24001")).QuerySelector("button").Click());
        Assert.Contains("Are you sure you want to unassign this employee from job 24001?", page.Markup);
        Click(".k-dialog-actions button", "OK");
        WaitFor($"Unassigned on {DateTime.Today.ToShortDateString()}");
    }

    [Fact]
    public void Edit_document_photos_opens_the_application_editor()
    {
        OpenLookup();
        OpenEmployee("Maria Daniels");
        Click(".card-header", "Employee Info:");
        Click("button", "Edit document photos");
        // Maria Daniels has no application, so a dialog says so instead of opening the editor.
        Assert.Contains("Application for this employee cannot be found.", page.Markup);
        Click(".k-dialog-actions button", "OK");
        Click(".tbGoBack");

        OpenEmployee("Daniel Morgan");
        Click(".card-header", "Employee Info:");
        Click("button", "Edit document photos");
        WaitFor("Travel home every other weekend");
        Assert.DoesNotContain("Mileage only", page.Markup);
        // Each change saves the whole application; waiting for each save keeps a slower earlier one from landing last.
        Pick(0, "Night-B3");
        Saved(a => a.DayNight == "Night-B3");
        Pick(1, "Welder");
        Saved(a => a.TradeClass == "Welder");
        Do(() => page.Find("input[type=date]").Change("2025-04-07"));
        // A date input takes and reports its value as yyyy-MM-dd.
        Saved(a => a.DateEmployeeStart == new DateTime(2025, 4, 7));

        Click("a.nav-link", "Contact Info");
        // The bank details come from the hiring record the editor loads on its own.
        page.WaitForAssertion(() => { Assert.Contains("555.010.1000", page.Markup); Assert.Contains("Checking", page.Markup); }, TimeSpan.FromSeconds(10));
        Click("a.nav-link", "Checklist");
        // A Questionnaire Flags row leaves the Checklist tab open, while a Work shift row jumps to
        // the Employee Info tab.
        Click("tr", "Questionnaire Flags");
        Assert.Equal("Checklist", page.Find("a.nav-link.active").TextContent);
        Click("tr", "Work shift");
        Assert.Equal("Employee Info", page.Find("a.nav-link.active").TextContent);

        // The first back returns to the employee, the second to the list.
        Click(".tbGoBack");
        Assert.Contains("Daniel Morgan - 1001", page.Find("h4").TextContent);
        Click(".tbGoBack");
        OpenEmployee("Daniel Morgan");
        Click(".card-header", "Employee Info:");
        Click("button", "Edit document photos");
        WaitFor("Travel home every other weekend");
        // Reopening the editor shows the shift, trade and start date saved earlier.
        Assert.Equal(["Night-B3", "Welder"], page.FindAll(".k-combobox input").Select(i => i.GetAttribute("value")));
        Assert.Equal("2025-04-07", page.Find("input[type=date]").GetAttribute("value"));
    }

    [Fact]
    public void Back_to_the_list_keeps_the_filters()
    {
        OpenLookup();
        Check("Only active", false);
        var before = Search("da");
        Click(".visMain .k-card", "Maria Daniels");
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".tbGoBack")), TimeSpan.FromSeconds(10));
        Click(".tbGoBack");
        // The name box still holds "da" after coming back, and Search with no arguments gives the
        // same results as before.
        Assert.Equal("da", page.Find("input[placeholder='Employee Name']").GetAttribute("value"));
        Assert.Equal(before, Search());
    }

    [Theory]
    [InlineData("da", null, true, "1001 1005")]        // one token: the start of the first or the last name
    [InlineData("morgan da", null, true, "1001")]      // two tokens, in either order
    [InlineData("mo", null, true, "1001")]             // "Do Not Use" rows are dropped
    [InlineData("d", null, false, "")]                 // laid-off included, no job: one letter does not filter
    [InlineData(null, "100", true, "1001 1005 1003 1002")] // the start of the ID
    [InlineData(null, "20", false, "")]                // laid-off included, no job: fewer than three digits do not filter
    [InlineData(null, "201", false, "2010")]
    public void Search_rules(string name, string id, bool onlyActive, string ids)
    {
        OpenLookup();
        Check("Only active", onlyActive);
        // Takes the four-digit ID from each heading in list order, e.g. "Daniel Morgan - 1001 -
        // 3.5" gives 1001.
        var found = Search(name, id).Select(c => Regex.Match(c, @"\d{4}").Value);
        Assert.Equal(ids, string.Join(" ", found));
    }
}
