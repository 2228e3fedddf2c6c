/*
 * Blazor code-behind for the contact-info tab, which takes the page view model, the application
 * record and the HR record as parameters and keeps a local reference to each.
 */
using Microsoft.AspNetCore.Components;
using PrinoZa.Shared.Models;

namespace PrinoZa.Client.Components.FieldHiring.Edit
{
    public partial class FieldHiringEditTabContactInfo
    {
        [Parameter] public string CardColor { get; set; }
        [Parameter] public FieldHiringEditViewModel PageModel { get; set; } = new FieldHiringEditViewModel();
        private FieldHiringEditViewModel pageModel { get; set; } = new FieldHiringEditViewModel();
        //the page
        [Parameter] public EventCallback<FieldHiringEditViewModel> PageModelChanged { get; set; }
        //applications
        [Parameter] public FieldHiring_Applications Model { get; set; } = new();
        private FieldHiring_Applications model { get; set; } = new();
        [Parameter] public EventCallback<FieldHiring_Applications> ModelChanged { get; set; }
        //hr
        [Parameter] public FieldHiring_HR HR { get; set; } = new();
        private FieldHiring_HR hr { get; set; } = new();

        protected override Task OnInitializedAsync()
        {
            // All three are captured only at initialization, which Blazor runs once per instance,
            // so later parameter values from the parent do not show up in these private fields.
            pageModel = PageModel;
            model = Model;
            hr = HR;
            return base.OnInitializedAsync();
        }
    }
}
