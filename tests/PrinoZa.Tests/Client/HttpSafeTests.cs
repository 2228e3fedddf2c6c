/*
 * Checks what HttpSafe does when a call to a failing path comes back as an error: the error is
 * e-mailed to the server's store, and the result then depends on whether the user is signed in. A
 * failed get gives default. A post or delete rethrows while the user is signed in. Once signed
 * out, a post gives null and navigates to the base URI, and a delete answers false.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client.Utils;
using PrinoZa.Tests.Support;

namespace PrinoZa.Tests.Client;

public class HttpSafeTests(ApiServerFactory server) : PageTest(server)
{
    private HttpSafe Http => Services.GetRequiredService<HttpSafe>();

    // The e-mail is posted without being awaited; read the store under its lock, as the server writes it.
    private void WaitForErrorEmail(string about)
        => Assert.True(SpinWait.SpinUntil(() => { lock (Server.Store.Lock) return Server.Store.Emails.Any(e => e.sMessage?.Contains(about) == true); }, 10000));

    [Fact]
    public async Task A_failed_get_returns_default_and_emails_the_error()
    {
        SignIn("DanielMorgan@company.example", "Daniel Morgan");

        var result = await Http.GetJsonAsync<List<int>>("/api/Nowhere/Get");

        Assert.Null(result);
        WaitForErrorEmail("/api/Nowhere/Get");
    }

    [Fact]
    public async Task A_failed_post_rethrows_while_signed_in_and_goes_home_when_signed_out()
    {
        var auth = SignIn("DanielMorgan@company.example", "Daniel Morgan");
        await Assert.ThrowsAsync<ApplicationException>(() => Http.PostAsJsonAsync("/api/Nowhere/Post", 1));
        WaitForErrorEmail("/api/Nowhere/Post");

        var nav = Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo("/somewhere");
        auth.SetNotAuthorized();
        Assert.Null(await Http.PostAsJsonAsync("/api/Nowhere/Post", 1));
        // When signed out, the failed post leaves "/somewhere" and sends the navigation to the
        // base URI.
        Assert.Equal(nav.BaseUri, nav.Uri);
        // The typed post and the string post also answer null when signed out.
        Assert.Null(await Http.PostJsonAsync<List<int>, int>("/api/Nowhere/Post", 1));
        Assert.Null(await Http.PostJsonAsyncString("/api/Nowhere/Post", 1));
    }

    [Fact]
    public async Task A_failed_delete_rethrows_while_signed_in_and_answers_false_when_signed_out()
    {
        var auth = SignIn("DanielMorgan@company.example", "Daniel Morgan");
        await Assert.ThrowsAnyAsync<Exception>(() => Http.DeleteAsync("/api/Nowhere", 5));
        // The delete puts the id after the path, so the e-mail names "/api/Nowhere/5".
        WaitForErrorEmail("/api/Nowhere/5");

        auth.SetNotAuthorized();
        Assert.False(await Http.DeleteAsync("/api/Nowhere", 5));
    }
}
