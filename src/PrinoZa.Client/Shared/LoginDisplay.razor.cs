/*
 * Renders a sign-in control that changes with the user's authentication state through
 * AuthorizeView. Signed-in users get a dropdown showing their name, a profile entry and a Log Out
 * button; everyone else gets a Log in button. The two buttons call OnLogin and OnLogout, which
 * navigate to the authentication/login and authentication/logout paths. Logout first stores
 * sign-out state in the session and only then navigates.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace PrinoZa.Client.Shared;
public class LoginDisplay : ComponentBase
{
    [Inject]SignOutSessionStateManager SignOutManager { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }

    /// <summary>
    /// Each integer passed to the builder is a sequence number that Blazor's diffing uses to match
    /// nodes between renders, so every number must stay unique and unchanged within this method.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(0);
        __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
            __builder2.AddMarkupContent(2, "<a class=\"nav-link dropdown-toggle color-primary mt-2 me-2 h2\" href=\"#\" role=\"button\" title=\"Your Profile and Settings\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"><span class=\"bi bi-person-circle h2\"></span></a>\r\n        ");
            __builder2.OpenElement(3, "ul");
            __builder2.AddAttribute(4, "class", "dropdown-menu");
            __builder2.OpenElement(5, "li");
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "dropdown-item");
            // If Identity is null, the content is null and the name item renders empty.
            __builder2.AddContent(8, context.User.Identity?.Name);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(9, "\r\n            ");
            __builder2.AddMarkupContent(10, "<li><div class=\"dropdown-item\">Your Profile</div></li>\r\n            ");
            __builder2.OpenElement(11, "li");
            __builder2.OpenElement(12, "button");
            __builder2.AddAttribute(13, "class", "btn btn-link dropdown-item");
            // Binding the callback to this component makes Blazor re-render it after OnLogout's
            // task completes.
            __builder2.AddAttribute(14, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnLogout));
            __builder2.AddContent(15, "Log Out");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }
        ));
        __builder.AddAttribute(16, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
            __builder2.OpenElement(17, "button");
            __builder2.AddAttribute(18, "class", "btn btn-link btn-lg");
            // A tabindex of -1 keeps the button out of the keyboard tab order.
            __builder2.AddAttribute(19, "tabindex", "-1");
            __builder2.AddAttribute(20, "type", "button");
            __builder2.AddAttribute(21, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnLogin));
            __builder2.AddContent(22, "Log in");
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }

    private void OnLogin()
    {
        // Passing false for forceLoad keeps navigation inside the client router instead of
        // reloading the page.
        Navigation.NavigateTo("authentication/login", false);
    }

    private async Task OnLogout()
    {
        // This is awaited before navigating so the sign-out state is already stored when the
        // authentication page handles the logout path.
        await SignOutManager.SetSignOutState();
        Navigation.NavigateTo("authentication/logout", false);
    }


}
