using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;

namespace PrinoZa.Client.Shared
{
    public class RedirectToLogin : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }

        protected override void OnInitialized()
        {
            // The sign-in view reads the way back from the navigation state, not from a returnUrl query.
            Navigation.NavigateToLogin("authentication/login");
        }

    }
}
