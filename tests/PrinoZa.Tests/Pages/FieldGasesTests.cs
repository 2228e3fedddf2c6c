/*
 * Drives the field gases page through bUnit against the in-process server's seeded gas requests,
 * orders and inventory. Open signs in, stores the employee and optionally a job in local storage,
 * and renders the page beside the notification and long-operation containers. Tests find grid rows
 * by their text, open dialogs with clicks that are retried until the dialog shows, and await
 * button handlers. They then check toasts, grid cells and the server's store.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using PrinoZa.Client.Shared.Containers;
using PrinoZa.Shared.Models.FieldGases;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;
using FieldGasesPage = PrinoZa.Client.Pages.FieldGases;

namespace PrinoZa.Tests.Pages;

// The seed gives job 24001 an unsent Oxygen request, an ordered Acetylene, a received Argon and Argon and
// Nitrogen on hand; each test checks only rows no other test changes, so the order of the tests does not matter.
public class FieldGasesTests : PageTest
{
    // A browser's fetch never answers synchronously; the in-process server can, on a busy machine, and then the page
    // loads its grids through @refs its first render has not set yet. So here every answer comes after the caller yields.
    public FieldGasesTests(ApiServerFactory server) : base(server, new Later())
    {
    }

    private sealed class Later : DelegatingHandler
    {
        /// <summary>
        /// The send is started first and awaited only after the yield, so even an answer that is
        /// already complete reaches the caller late.
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            var answer = base.SendAsync(request, token);
            await Task.Yield();
            return await answer;
        }
    }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private List<GasRequestGridItemViewModel> Requests => Server.Store.GasRequests;

    private IRenderedComponent<TelerikRootComponent> Open(int storedJob)
    {
        SignIn("DanielMorgan@company.example", "Daniel Morgan");
        // The page reads the current employee from "thisEmployee" in local storage.
        LocalStorage.SetItem("thisEmployee", Server.Store.EmployeeByEmail("DanielMorgan@company.example"));
        if (storedJob > 0) LocalStorage.SetItem("selectedJob", storedJob);
        var page = Render<TelerikRootComponent>(p => p.AddChildContent(b =>
        {
            // Each child gets its own sequence number, 0 to 2, in the builder.
            b.OpenComponent<NotificationContainer>(0);
            b.CloseComponent();
            b.OpenComponent<LongOperationContainer>(1);
            b.CloseComponent();
            b.OpenComponent<FieldGasesPage>(2);
            b.CloseComponent();
        }));
        // The menu shows once the page has loaded the stored job's three grids.
        if (storedJob > 0) page.WaitForElement("button.g-menu-item", Wait);
        return page;
    }

    /// <summary>
    /// Rows of the grid with this id whose text contains the given value; the no-records
    /// placeholder is left out.
    /// </summary>
    private static List<IElement> Rows(IRenderedComponent<TelerikRootComponent> page, string grid, string text) =>
        page.FindAll($"#{grid} tbody tr").Where(r => r.TextContent.Contains(text) && !r.ClassList.Contains("k-grid-norecords")).ToList();

    // The text of one cell: requests and orders show gas, address, status, quantity; inventory gas, address, quantity.
    private static string Cell(IRenderedComponent<TelerikRootComponent> page, string grid, string row, int column) =>
        Rows(page, grid, row).Single().QuerySelectorAll("td")[column].TextContent.Trim();

    // Clicks a row's icon, or a button, until what it opens shows: a click that lands while a grid re-renders can be lost.
    private static void Click(IRenderedComponent<TelerikRootComponent> page, string grid, string row, string title, string opens) =>
        Until(page, () => Rows(page, grid, row).Single().QuerySelector($"[title='{title}']")!.Click(), opens);

    /// <summary>
    /// Clicks only while the target is missing and then asserts it is there, so a click that worked
    /// is not repeated; this retries for up to ten seconds.
    /// </summary>
    private static void Until(IRenderedComponent<TelerikRootComponent> page, Action click, string opens) =>
        page.WaitForAssertion(() => { if (page.FindAll(opens).Count == 0) click(); Assert.NotEmpty(page.FindAll(opens)); }, Wait);

    // Awaited events finish their handler, server calls included, before the test reads on.
    private static Task Button(IRenderedComponent<TelerikRootComponent> page, string text) =>
        page.FindAll("button").First(b => b.TextContent.Trim() == text).ClickAsync(new());

    private static Task Change(IRenderedComponent<TelerikRootComponent> page, string selector, string value) =>
        page.Find(selector).ChangeAsync(new ChangeEventArgs { Value = value });

    /// <summary>
    /// Waits for any notification whose text matches exactly.
    /// </summary>
    private static void Toast(IRenderedComponent<TelerikRootComponent> page, string text) =>
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(".k-notification-content"), n => n.TextContent == text), Wait);

    [Fact]
    public async Task Choosing_a_job_loads_the_three_grids_and_remembers_it()
    {
        var page = Open(0);
        await page.WaitForElement(".k-combobox .k-input-button", Wait).MouseDownAsync(new());
        // The mouse-down is retried until the list shows the item starting with 24001.
        page.WaitForAssertion(() => page.FindAll("li.k-list-item").Single(i => i.TextContent.StartsWith("24001")).MouseDown(), Wait);

        page.WaitForAssertion(() => Assert.Single(Rows(page, "gasInventory", "Nitrogen 304 CF")), Wait);
        page.WaitForAssertion(() => Assert.NotEmpty(Rows(page, "gasRequests", "Acetylene 145 CF")), Wait);
        Assert.NotEmpty(Rows(page, "gasOrders", "Acetylene 145 CF"));
        // The job is stored as the text "24001".
        Assert.Equal("24001", LocalStorage.Items["selectedJob"]);
    }

    [Theory]
    [InlineData("3", "Added new gas request for Propane 33 LB")]
    [InlineData("0", null)]
    public async Task Adding_a_gas_request_saves_it_unless_the_quantity_is_zero(string quantity, string toast)
    {
        // Counted before opening so that the zero-quantity case can show nothing was added.
        var before = Requests.Count(r => r.JobNumber == 24003);
        var page = Open(24003);
        Until(page, () => Button(page, "Add Gases"), "tr.k-grid-edit-row select");
        // The gas is chosen by the select's option value.
        await Change(page, "tr.k-grid-edit-row select", "4");
        await Change(page, "tr.k-grid-edit-row .k-numerictextbox input", quantity);
        await page.Find(".k-grid-save-command").ClickAsync(new());

        if (toast == null)
        {
            page.WaitForAssertion(() => Assert.Contains("Quantity must be greater than 0", page.Find(".k-window").TextContent), Wait);
            // With quantity 0 a validation window shows, and job 24003 has the same number of
            // requests as before.
            Assert.Equal(before, Requests.Count(r => r.JobNumber == 24003));
            return;
        }
        Toast(page, toast);
        // A new request is appended to the end of the store's list.
        var saved = Requests.Last();
        Assert.Equal((24003, "Propane 33 LB", 3, GasRequestStatuses.New), (saved.JobNumber, saved.GRDescription, saved.GRQuantity, saved.Status));
        // Column 2 of a request row is its status.
        page.WaitForAssertion(() => Assert.Equal("New", Cell(page, "gasRequests", "Propane 33 LB", 2)), Wait);
    }

    [Fact]
    public async Task An_unsent_request_can_be_edited_and_deleted()
    {
        // One past the largest id keeps the added request from clashing; it is added under the
        // store lock, as the server uses it.
        var id = Requests.Max(r => r.Id) + 1;
        lock (Server.Store.Lock)
            Requests.Add(new() { Id = id, JobNumber = 24002, GRDescription = "Oxygen 125 CF", GRQuantity = 2, Status = GasRequestStatuses.New });
        var page = Open(24002);

        Click(page, "gasRequests", "Oxygen 125 CF", "Edit Gas", "tr.k-grid-edit-row");
        await Change(page, "tr.k-grid-edit-row .k-numerictextbox input", "6");
        await page.Find(".k-grid-save-command").ClickAsync(new());
        Toast(page, "Updated gas request for Oxygen 125 CF");
        Assert.Equal(6, Requests.Single(r => r.Id == id).GRQuantity);
        // Column 3 of a request row is its quantity.
        page.WaitForAssertion(() => Assert.Equal("6", Cell(page, "gasRequests", "Oxygen 125 CF", 3)), Wait);

        // Delete is clicked directly, with no confirmation dialog.
        await Rows(page, "gasRequests", "Oxygen 125 CF").Single().QuerySelector("[title='Delete Gas']")!.ClickAsync(new());
        Toast(page, "Deleted gas request for Oxygen 125 CF");
        Assert.DoesNotContain(Requests, r => r.Id == id);
        page.WaitForAssertion(() => Assert.Empty(Rows(page, "gasRequests", "Oxygen 125 CF")), Wait);
    }

    [Fact]
    public async Task Sending_to_purchasing_orders_the_unsent_requests_once()
    {
        var page = Open(24001);
        Until(page, () => Button(page, "Send To Purchasing"), ".k-window");
        await Button(page, "SUBMIT");

        Toast(page, "Sent gas requests to Purchasing");
        page.WaitForAssertion(() => Assert.Single(Rows(page, "gasOrders", "Oxygen 125 CF")), Wait);
        // Once sent, the requests lose their edit and delete icons.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("#gasRequests [title='Edit Gas'], #gasRequests [title='Delete Gas']")), Wait);
        Assert.All(Requests.Where(r => r.JobNumber == 24001), r => Assert.True(r.ToPurchasing));

        // A second send finds no unsent requests and says so.
        Until(page, () => Button(page, "Send To Purchasing"), ".k-window");
        await Button(page, "SUBMIT");
        Toast(page, "Nothing to send.");
    }

    [Fact]
    public async Task Gas_received_in_parts_changes_the_order_and_the_inventory()
    {
        var page = Open(24001);
        Click(page, "gasOrders", "Acetylene 145 CF", "Received Gas", "#expenseQuantityInput");
        // Receives 1 of the ordered Acetylene, which leaves the order partly received.
        await Change(page, "#expenseQuantityInput", "1");
        await Button(page, "SUBMIT");
        Toast(page, "Marked gas request as received for Acetylene 145 CF");
        page.WaitForAssertion(() => Assert.Equal("Partially Received", Cell(page, "gasOrders", "Acetylene 145 CF", 2)), Wait);
        page.WaitForAssertion(() => Assert.Equal("1", Cell(page, "gasInventory", "Acetylene 145 CF", 2)), Wait);

        Click(page, "gasOrders", "Acetylene 145 CF", "Received Gas", "#expenseQuantityInput");
        // The dialog offers the remaining 3, so the order was for 4; 1 + 3 = 4 is the inventory
        // afterwards.
        Assert.Equal("3", page.Find("#expenseQuantityInput").GetAttribute("value"));
        await Button(page, "SUBMIT");
        page.WaitForAssertion(() => Assert.Equal("Received", Cell(page, "gasOrders", "Acetylene 145 CF", 2)), Wait);
        page.WaitForAssertion(() => Assert.Equal("4", Cell(page, "gasInventory", "Acetylene 145 CF", 2)), Wait);
    }

    [Fact]
    public async Task A_received_order_can_be_marked_returned()
    {
        var page = Open(24001);
        Click(page, "gasOrders", "Argon 330 CF", "Returning Gas", ".k-window");
        // The message gives the received quantity, 3, before the gas name.
        Assert.Contains("Are you sure 3 - Argon 330 CF is being returned?", page.Find(".k-window").TextContent);
        await Button(page, "SUBMIT");

        Toast(page, "Marked gas request as returned");
        page.WaitForAssertion(() => Assert.Equal("Returned", Cell(page, "gasOrders", "Argon 330 CF", 2)), Wait);
        // The returned Argon leaves the inventory grid.
        page.WaitForAssertion(() => Assert.Empty(Rows(page, "gasInventory", "Argon 330 CF")), Wait);
    }

    [Theory]
    [InlineData("Exchange Gas", "Created gas exchange request for Nitrogen 304 CF", "Requesting Exchange")]
    [InlineData("Return Gas", "Created gas return request for Nitrogen 304 CF", "Requesting Return")]
    public async Task Gas_on_hand_can_be_asked_to_be_exchanged_or_returned(string icon, string toast, string status)
    {
        var page = Open(24001);
        Click(page, "gasInventory", "Nitrogen 304 CF", icon, "#quantityInput");
        // The dialog starts with the 2 on hand.
        Assert.Equal("2", page.Find("#quantityInput").GetAttribute("value"));
        await Button(page, "SUBMIT");

        Toast(page, toast);
        // The new request appears with its status, and its row names the Nitrogen.
        page.WaitForAssertion(() => Assert.Single(Rows(page, "gasRequests", status)), Wait);
        Assert.Contains("Nitrogen 304 CF", Rows(page, "gasRequests", status).Single().TextContent);
    }
}
