using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace PrinoZa.Client.Shared
{
    public class RedirectToLogin : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }

        protected override void OnInitialized()
        {
            Navigation.NavigateTo(
              $"authentication/login?returnUrl={System.Uri.EscapeDataString(Navigation.Uri)}");
        }

    }
}
