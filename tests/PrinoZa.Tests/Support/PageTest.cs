extern alias Server;
using System.Security.Claims;
using Blazored.LocalStorage;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.Extensions.DependencyInjection;
using PrinoZa.Client;
using PrinoZa.Client.Shared;

// Page tests wait on rendering and on the in-process server; run one at a time so their timing holds on two cores.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinoZa.Tests.Support;

/// <summary>
/// The API server stand-in, run in-process; one per test class, so each class starts from the seed.
/// </summary>
public sealed class ApiServerFactory : WebApplicationFactory<Server::Program>
{
    public Server::ApiServer.Store Store => Services.GetRequiredService<Server::ApiServer.Store>();
}

/// <summary>
/// A bUnit context with the services Program.cs registers, its HTTP clients pointed at the stand-in
/// through the given handlers, after those CreateClient uses and the one that refuses Refused paths.
/// </summary>
public abstract class PageTest : BunitContext, IClassFixture<ApiServerFactory>
{
    protected PageTest(ApiServerFactory server, params DelegatingHandler[] handlers)
    {
        Server = server;
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        JSInterop.Mode = JSRuntimeMode.Loose;
        var http = server.CreateDefaultClient(server.ClientOptions.BaseAddress,
            [new RedirectHandler(), new CookieContainerHandler(), new RefuseHandler(Refused), .. handlers]);
        Services.AddSingleton(http);
        Services.AddSingleton(new PublicClient(http));
        Services.AddPrinoZaServices();
        Services.AddSingleton<ISyncLocalStorageService>(LocalStorage);
    }

    protected ApiServerFactory Server { get; }
    protected MemoryLocalStorage LocalStorage { get; } = new();

    /// <summary>
    /// Paths the client's requests fail on with 500, as from a failing server; empty unless a test adds one.
    /// </summary>
    protected HashSet<string> Refused { get; } = [];

    private sealed class RefuseHandler(HashSet<string> refused) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            refused.Any(request.RequestUri!.AbsolutePath.Contains)
                ? Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.InternalServerError) { Content = new StringContent("refused") })
                : base.SendAsync(request, cancellationToken);
    }

    /// <summary>
    /// Waits for the element, then raises the event on the renderer's thread on a fresh copy of it.
    /// </summary>
    protected static async Task Fire<T>(IRenderedComponent<T> on, Func<AngleSharp.Dom.IElement> find, Func<AngleSharp.Dom.IElement, Task> raise) where T : Microsoft.AspNetCore.Components.IComponent
    {
        on.WaitForAssertion(() => find());
        await on.InvokeAsync(() => raise(find()));
    }

    /// <summary>
    /// Signs in as a seeded employee, with the claims the sign-in stand-in issues.
    /// </summary>
    protected BunitAuthorizationContext SignIn(string email, string name)
    {
        var auth = AddAuthorization();
        auth.SetAuthorized(name);
        auth.SetClaims(new Claim("preferred_username", email), new Claim("name", name));
        return auth;
    }
}
