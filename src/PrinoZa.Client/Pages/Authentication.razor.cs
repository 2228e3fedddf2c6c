/*
 * Routes "/authentication/{Action}" to a page that renders nothing but a RemoteAuthenticatorView,
 * which carries out the sign-in or sign-out step named by the Action segment of the URL.
 */
using Blazored.LocalStorage;
using PrinoZa.Shared;
using PrinoZa.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Http;
using System;
using Telerik.Blazor.Components;
using PrinoZa.Client.Shared;

namespace PrinoZa.Client.Pages
{
    [Route("/authentication/{Action}")]
    public class Authentication : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RemoteAuthenticatorView>(0);
            // The route value is passed on unchanged, so "/authentication/login" gives the view
            // the action "login".
            builder.AddAttribute(1, "Action", Action);
            builder.CloseComponent();
        }

        //----------------------------------------
        [Parameter]
        public string Action { get; set; }

        [Inject]
        private ISyncLocalStorageService localStorage { get; set; }

        [Inject]
        private PublicClient Http { get; set; }

        [Inject]
        private Employee dbUSER { get; set; }
        
    }
}
