using Bunit;
using Index = PrinoZa.Client.Pages.Index;
using PrinoZa.Tests.Support;
using Telerik.Blazor.Components;

namespace PrinoZa.Tests.Pages;

public class HomeTests(ApiServerFactory server) : PageTest(server)
{
    [Fact]
    public void Signed_in_home_page_shows_the_employees_figures()
    {
        SignIn("DanielMorgan@company.example", "Daniel Morgan");

        var page = Render<TelerikRootComponent>(p => p.AddChildContent<Index>());

        page.WaitForAssertion(() => Assert.Contains("Welcome to", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("Daniel Morgan", page.Markup);
        Assert.Contains("hours recorded for today", page.Markup);
    }
}
