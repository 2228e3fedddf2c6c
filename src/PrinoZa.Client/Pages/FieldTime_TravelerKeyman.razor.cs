/*
 * Declares the code-behind half of a Blazor component, adding only a parameter through which a
 * parent passes in a FieldHiring_Applications value.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Blazored.LocalStorage;
using Microsoft.JSInterop;
using PrinoZa.Client.Shared;
using PrinoZa.Client.Services;
using Blazorise;
using Telerik.Blazor.Components;
using Telerik.Blazor;
using System.Text.Json;
using BlazorInputFile;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using PrinoZa.Shared.Models;

namespace PrinoZa.Client.Pages
{
    public partial class FieldTime_TravelerKeyman : ComponentBase
    {  
        /// <summary>
        /// Blazor assigns this from the parent's matching attribute before rendering; if the parent
        /// omits the attribute, it keeps its default value.
        /// </summary>
        [Parameter]
        public FieldHiring_Applications thisApp { get; set; }
    }
}
