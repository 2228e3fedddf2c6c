/*
 * Wraps an HttpClient so page code can make JSON, string and byte requests while failures are
 * handled in one place. When the current user is signed out, the browser is sent to the root page
 * and a default value comes back. Otherwise the error is emailed to the server along with the
 * request details and the user agent. Several calls route through InvokeSafe, which turns
 * unsuccessful responses into exceptions. DeleteAsync repeats that pattern inline, GetJsonAsync
 * reports errors without rethrowing, and the POST variants all build on PostAsJsonAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.JSInterop;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;

namespace PrinoZa.Client.Utils
{
  public class HttpSafe
  {
    public HttpSafe(HttpClient http,
                    AuthenticationStateProvider provider,
                    NavigationManager nav,
                    IJSRuntime js,
                    JsonSerializerOptions jsonSerializerOptions)
    {
      Http = http;
      Provider = provider;
      Nav = nav;
      JS = js;
      _jsonSerializerOptions = jsonSerializerOptions;
    }

    private HttpClient Http { get; init; }
    private AuthenticationStateProvider Provider { get; init; }
    private NavigationManager Nav { get; init; }
    private IJSRuntime JS { get; init; }
    private readonly JsonSerializerOptions _jsonSerializerOptions;

    private async Task<bool> IsAuthenticated()
    {
      var state = await Provider.GetAuthenticationStateAsync();
      return state.User.Identity.IsAuthenticated;
    }

    /// <summary>
    /// Runs the request and, if the result is an HttpResponseMessage with a failure status, throws
    /// with the reason phrase and body so the catch below treats it like any other error. For
    /// string and byte[] calls the status check does not apply, because HttpClient's GetStringAsync
    /// and GetByteArrayAsync throw on failure themselves.
    /// </summary>
    private async Task<T> InvokeSafe<T>(Func<Task<T>> func,
                                        Func<Exception, Task> errorHandler)
    {
      try
      {
        var response = await func.Invoke();

        if (response is HttpResponseMessage httpResponse && !httpResponse.IsSuccessStatusCode)
        {
          var content = await httpResponse.Content.ReadAsStringAsync();

          throw new ApplicationException($"Reason: {httpResponse.ReasonPhrase}, Message: {content}");
        }

        return response;
      }
      catch (Exception ex)
      {
        // The exception thrown above is caught here too. A signed-out user is redirected and gets
        // default, which is null for the reference results used in this class. A signed-in user's
        // error is passed to the handler and then rethrown unchanged.
        if (!await IsAuthenticated())
        {
          Nav.NavigateTo("/");
          return default;
        }
        else
        {
          await errorHandler.Invoke(ex);
          throw;
        }
      }
    }

    /// <summary>
    /// Expects a success body that is a JSON boolean. A failure body is parsed as ProblemDetails,
    /// so its Detail, or else its Title, ends up in the exception message.
    /// </summary>
    public async Task<bool> DeleteAsync<T>(string requestUrl,
                                           T id,
                                           CancellationToken cancellationToken = default)
    {
      // The id is URL-encoded as one path segment before being appended; a null id leaves the URL
      // ending in a slash.
      string url = $"{requestUrl}/" + Uri.EscapeDataString(id?.ToString() ?? "");

      try
      {
        var response = await Http.DeleteAsync(url, cancellationToken);           

        if (response.IsSuccessStatusCode)
          return await response.Content.ReadFromJsonAsync<bool>(
              _jsonSerializerOptions, cancellationToken);

        var errorContent = await response.Content.ReadFromJsonAsync<ProblemDetails>(_jsonSerializerOptions, cancellationToken);

        throw new ApplicationException($"Reason: {response.ReasonPhrase}, Message: {errorContent?.Detail ?? errorContent?.Title}");
      }
      catch (Exception ex)
      {
        // If the failure body cannot be parsed as ProblemDetails, that exception also lands here.
        // Signed-out users get false without any report being sent.
        if (!await IsAuthenticated())
        {
          Nav.NavigateTo("/");
          return false;
        }
        else
        {
          await SendEmail(ex, $"Request URI: {url}");
          throw;
        }
      }
    }

    /// <summary>
    /// Does not rethrow and does not check sign-in. A failure status or an exception is emailed and
    /// default(T) is returned. A 204 No Content also yields default(T), so callers cannot tell an
    /// empty reply from an error.
    /// </summary>
    public async Task<T> GetJsonAsync<T>(string requestUri)
    {
      try
      {
        var httpResponse = await Http.GetAsync(requestUri);

        if (httpResponse.IsSuccessStatusCode)
        {
          if (httpResponse.StatusCode != HttpStatusCode.NoContent)
          {
            return await httpResponse.Content.ReadFromJsonAsync<T>(_jsonSerializerOptions) ?? default;
          }
        }
        else
        {
          var ex = new Exception(await httpResponse.Content.ReadAsStringAsync());

          await SendEmail(ex, $"Request URI: {requestUri}");
        }
      }
      catch (Exception ex)
      {
        await SendEmail(ex, $"Request URI: {requestUri}");
      }

      return default;
    }

    public async Task<T> GetFromJsonAsync<T>(string requestUri)
    {
      // Behaves exactly like GetJsonAsync, under the name that HttpClient's extension method uses.
      return await GetJsonAsync<T>(requestUri);
    }

    public async Task<string> GetStringAsync(string requestUri)
    {
      return await InvokeSafe(() => Http.GetStringAsync(requestUri),
                              async ex => await SendEmail(ex, $"Request URI: {requestUri}"));
    }

    public async Task<byte[]> GetByteArrayAsync(string requestUri)
    {
      return await InvokeSafe(() => Http.GetByteArrayAsync(requestUri),
                              async ex => await SendEmail(ex, $"Request URI: {requestUri}"));
    }

    public async Task<HttpResponseMessage> PostAsJsonAsync<T>(string requestUri,
                                                              T value)
    {
      // The report includes the posted value serialized with System.Text.Json defaults, not with
      // the injected options.
      return await InvokeSafe(() => Http.PostAsJsonAsync(requestUri, value),
                              async ex => await SendEmail(ex, $"Request URI: {requestUri}\r\n" +
                                                              $"Value: { JsonSerializer.Serialize(value) }"));
    }

    /// <summary>
    /// When PostAsJsonAsync redirects a signed-out user it returns null, and so do these three.
    /// </summary>
    public async Task<U> PostJsonAsync<U, T>(string requestUri,
                                             T value)
    {
      var response = await PostAsJsonAsync(requestUri, value);

      // The reply is read with the default JSON options for ReadFromJsonAsync rather than
      // _jsonSerializerOptions.
      return response == null ? default : await response.Content.ReadFromJsonAsync<U>() ?? default;
    }

    public async Task<string> PostJsonAsyncString<T>(string requestUri,
                                                     T value)
    {
      HttpResponseMessage result = await this.PostAsJsonAsync(requestUri, value);      

      return result == null ? null : await result.Content.ReadAsStringAsync();
    }

    public async Task<byte[]> PostJsonAsyncByteArray<T>(string requestUri,
                                                        T value)
    {
      HttpResponseMessage result = await this.PostAsJsonAsync(requestUri, value);
      
      return result == null ? null : await result.Content.ReadAsByteArrayAsync();
    }

    public async Task SendEmail(Exception ex,
                                string additionalInfo = null)
    {
      // The report holds the additional info and the exception message joined by CRLF, plus the
      // stack trace, the browser user agent from the JS function getUserAgent, and the signed-in
      // user's name. It is posted to the error-email API.
      var state = await Provider.GetAuthenticationStateAsync();
      ClaimsPrincipal user = state.User;
      var userAgent = await JS.InvokeAsync<string>("getUserAgent");
      var email = new PrinoZa.Shared.Models.EmailModel()
      {
        sMessage = string.Join("\r\n", new string[]
        {
          additionalInfo,
          ex.Message
        }),
        sStackTrack = ex.StackTrace,
        sUA = userAgent,
        sUser = user.Identity?.Name
      };

       Http.PostAsJsonAsync("/api/Emails/SendErrorEmail", email);
    }


    /// <summary>
    /// Checks run in order, so an iPad string that also contains "Mobile" and "Android" is reported
    /// as Android; anything unrecognised also falls back to Android.
    /// </summary>
    public async Task<string> GetOS()
    {
      string os = "";

      var u = await JS.InvokeAsync<string>("getUserAgent");
      // A Windows string that also contains Mobile fails the third test and takes the final
      // branch.
      if(u.Contains("Mobile") && u.Contains("Android"))
      {
        //mobile
        os = "Android";
      }
      else if(u.Contains("iPhone") || u.Contains("iPad"))
      {
        //mobile
        os = "IOS";
      }
      else if (u.Contains("Windows") && !u.Contains("Mobile"))
      {
        //Desktop
        os = "Windows";
      }
      else
      {
        os = "Android";
      }

      return os;
    }

    public async Task<Boolean> IsMobile()
    {
      var os = await GetOS();
      // Only Windows counts as desktop, so unrecognised agents, which GetOS reports as Android,
      // are treated as mobile.
      if (os == "Windows")
        return false;

      return true;
    }
  }
}
