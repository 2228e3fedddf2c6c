/*
 * Tests for the packing-list page of a shop job. Open signs in a user and renders PackingLists for
 * job 24001 with the given pack number. Photos, documents and per-item shipping data load
 * separately, so every test waits, with a ten-second timeout, until all of them are in before it
 * reads the markup. The first test then fetches each rendered link from the test server to check
 * that it works and carries the right content type.
 */
using Bunit;
using PrinoZa.Client.Pages.Shop;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class ShopTests(ApiServerFactory server) : PageTest(server)
{
    private IRenderedComponent<TelerikRootComponent> Open(string packNo)
    {
        SignIn("SarahChen@company.example", "Sarah Chen");
        // Both component parameters are set; the pack number alone decides which scenario a test
        // sees.
        return Render<TelerikRootComponent>(p => p.AddChildContent<PackingLists>(c => c.Add(x => x.JobNumber, 24001).Add(x => x.PackNo, packNo)));
    }

    [Fact]
    public async Task Packing_list_links_its_documents_and_shows_its_photos()
    {
        var page = Open("P24001-001");

        // Photos and documents load separately: read them once both are in.
        List<string> links = null;
        string doc = null, photo = null;
        page.WaitForAssertion(() =>
        {
            // Two images must be present before the document links are read.
            Assert.Equal(2, page.FindAll("img").Count);
            var found = page.FindAll("a[style='width: 350px']");
            // The two document anchors are matched by their inline width style, in this order.
            Assert.Equal(["Bill of Lading.pdf", "Packing Slip P24001-001.pdf"], found.Select(a => a.TextContent));
            Assert.All(page.FindAll("img"), i => Assert.StartsWith("data:image/jpeg;base64,", i.GetAttribute("src")));
            // Values captured inside the retried assertion come from the pass that succeeded,
            // since failed passes throw before the next attempt overwrites them.
            doc = found[0].GetAttribute("href");
            links = page.FindAll("a[target=_blank]").Select(a => a.GetAttribute("href")).ToList();
            // All six links that open in a new tab are collected and each must be fetched
            // successfully.
            Assert.Equal(6, links.Count);
            // The second photo anchor is used for the content-type check.
            photo = page.FindAll(".g-image a")[1].GetAttribute("href");
        }, TimeSpan.FromSeconds(10));
        var http = Server.CreateClient();
        foreach (var link in links)
            (await http.GetAsync(link)).EnsureSuccessStatusCode();
        // Content type can be null, so the null-conditional turns a missing header into a failed
        // comparison.
        Assert.Equal("application/pdf", (await http.GetAsync(doc)).Content.Headers.ContentType?.MediaType);
        Assert.Equal("image/jpeg", (await http.GetAsync(photo)).Content.Headers.ContentType?.MediaType);
    }

    [Fact]
    public void Packing_list_without_files_says_so()
    {
        var page = Open("P24001-002");

        page.WaitForAssertion(() =>
        {
            Assert.Contains("No Photos", page.Markup);
            Assert.Contains("No Documents", page.Markup);
            Assert.Contains("Gasket kit", page.Markup);
            // No anchors at all, so neither photo links nor document links are rendered for an
            // empty pack.
            Assert.Empty(page.FindAll("a"));
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void Item_shows_its_shipping_lines_by_IDSHIP_and_its_receiving_information()
    {
        var page = Open("P24001-001");

        // Each item loads its own lines and logs: wait until every table is in.
        page.WaitForAssertion(() =>
        {
            Assert.Contains("Receiving Information", page.Markup);
            var tables = page.FindAll("table.g-shipping-grid");
            // Three shipping tables are expected; the first two are shipping lines and the third
            // holds the receiving log.
            Assert.Equal(3, tables.Count);
            // Index 1 skips the header row, so the cells read come from the first data row.
            Assert.Equal(["4", "4", "0"], tables[0].QuerySelectorAll("tr")[1].QuerySelectorAll("td").Select(c => c.TextContent));
            Assert.Equal(["6", "2", "4"], tables[1].QuerySelectorAll("tr")[1].QuerySelectorAll("td").Select(c => c.TextContent));
            Assert.Contains("Ship Area: Unit 2", page.Markup);
            Assert.Contains("B-24001-12", page.Markup);
            // Each log row after the header is reduced to its second and third cells, joined with
            // a space.
            var logs = tables[2].QuerySelectorAll("tr").Skip(1).Select(r => r.QuerySelectorAll("td")[1].TextContent + " " + r.QuerySelectorAll("td")[2].TextContent);
            // The log rows must appear in this order.
            Assert.Equal(["Daniel Morgan Received", "Sarah Chen Unreceived"], logs);
        }, TimeSpan.FromSeconds(10));
    }
}
