/*
 * Starts the Blazor WebAssembly client: it mounts App and HeadOutlet, registers the HTTP clients,
 * the page services and OpenID Connect sign-in, then runs the host. A plain HttpClient injected
 * into a page resolves to the named client, which sends access tokens. PublicClient gets its own
 * typed client without that handler.
 */
using System.Text.Json;
using Blazored.LocalStorage;
using MatBlazor;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using PrinoZa.Client;
using PrinoZa.Client.Services;
using PrinoZa.Client.Shared;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.DependencyInjection;
using PrinoZa.Shared.Models;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

var baseAddress = new Uri(builder.HostEnvironment.BaseAddress);
// BaseAddressAuthorizationMessageHandler adds the access token only to requests whose address lies
// under the app's base address, so this client can only reach the app's own API.
builder.Services.AddHttpClient("PrinoZa.ServerAPI", client => client.BaseAddress = baseAddress)
    .AddHttpMessageHandler<BaseAddressAuthorizationMessageHandler>();
builder.Services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("PrinoZa.ServerAPI"));
// Requests through PublicClient carry no access token.
builder.Services.AddHttpClient<PublicClient>(client => client.BaseAddress = baseAddress);
builder.Services.AddPrinoZaServices();
builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Local", options.ProviderOptions);
    // When the Local configuration section gives no Authority, the app's own origin becomes the
    // issuer, without the trailing slash that BaseAddress ends with.
    options.ProviderOptions.Authority ??= builder.HostEnvironment.BaseAddress.TrimEnd('/');
    // The user's display name is read from the token's name claim.
    options.UserOptions.NameClaim = "name";
});

await builder.Build().RunAsync();

namespace PrinoZa.Client
{
    /// <summary>
    /// The services the pages inject, beside the HTTP clients and sign-in; the tests register the same.
    /// </summary>
    public static class ServiceRegistration
    {
        public static IServiceCollection AddPrinoZaServices(this IServiceCollection services)
        {
            // One options instance is shared by every page, with the web defaults: camelCase
            // property names and case-insensitive reading.
            services.AddSingleton(new JsonSerializerOptions(JsonSerializerDefaults.Web));
            services.AddScoped<HttpSafe>();
            services.AddScoped<Employee>();
            services.AddBlazoredLocalStorage();
            services.AddScoped<INotificationService, NotificationService>();
            services.AddScoped<ILongOperationService, LongOperationService>();
            services.AddScoped<IMatToaster, MatToaster>();
            services.AddValidation();
            return services;
        }
    }
}
