/*
 * Blazor code-behind for the hiring checklist tab. The parent passes in the page view model and
 * the application record, and the component keeps its own references to them from initialization
 * onward. Choosing a section writes the new tab into the page model and hands it back through
 * PageModelChanged.
 */
using Microsoft.AspNetCore.Components;
using PrinoZa.Shared.Models;
using static PrinoZa.Shared.Models.FieldHiringEditViewModel;

namespace PrinoZa.Client.Components.FieldHiring.Edit
{
    public partial class FieldHiringEditTabChecklist
    {
        [Parameter] public string CardColor { get; set; }
        [Parameter] public FieldHiringEditViewModel PageModel { get; set; } = new FieldHiringEditViewModel();
        //the page
        [Parameter] public EventCallback<FieldHiringEditViewModel> PageModelChanged { get; set; }
        //applications
        [Parameter] public FieldHiring_Applications Model { get; set; } = new();
        private FieldHiring_Applications model { get; set; } = new();
        [Parameter] public EventCallback<FieldHiring_Applications> ModelChanged { get; set; }
        private FieldHiringEditViewModel pageModel { get; set; } = new FieldHiringEditViewModel();
        [Parameter] public States JobState { get; set; }
        private FieldHiring_SW4? sw4 { get; set; } = new();
        private FieldHiring_I9? i9 { get; set; } = new();

        private string imgDL { get; set; } = "";
        private string imgVC { get; set; } = "";
        private string imgSS { get; set; } = "";
        private string imgUC { get; set; } = "";
        private string superID { get; set; } = "";
        private string superCode { get; set; } = "";
        private bool flagStyles { get; set; }

        protected override Task OnInitializedAsync()
        {
            // These are copied only here, and Blazor runs this once per component instance, so
            // values the parent passes in later don't reach pageModel or model.
            pageModel = PageModel;
            model = Model;
            return base.OnInitializedAsync();
        }

        /// <summary>
        /// Sets the tab on the local page model, then raises PageModelChanged with it, so a parent
        /// bound to PageModel receives the updated tab choice.
        /// </summary>
        private async Task WhichSection(FieldHiringTabs whichTab)
        {
            pageModel.WhichTab = whichTab;
            await PageModelChanged.InvokeAsync(pageModel);
        }
    }
}
