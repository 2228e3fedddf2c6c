/*
 * A component that records a layoff rating for one employee's time card and emails payroll about
 * it. On initialization it takes the parent's page model, reads the signed-in employee from local
 * storage, loads the rating options from the API, and seeds the review model with the card's
 * employee, the filtered job, today's date and the rater's user name. On submit it checks the
 * rating, posts the rating record, sends an HTML email copied to the current user, and flags the
 * card as laid off. It then closes by clearing the page model's window mode and raising
 * PageModelChanged. Submit relies on the employee and model that OnInitializedAsync sets.
 */
using PrinoZa.Client;
using PrinoZa.Shared.Models;
using Microsoft.AspNetCore.Components;
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using Blazored.LocalStorage;
using System.Net;
using Telerik.Blazor;

namespace PrinoZa.Client.Components.FieldTime
{
    public partial class FieldTimeLayoffReview: ComponentBase
    {
        [Inject]
        private ILongOperationService longOperationService { get; set; }
        [Inject]
        private INotificationService notificationService { get; set; }
        [Inject]
        private HttpSafe httpClient { get; set; }
        [Inject]
        private NavigationManager nav { get; set; }

        [Inject]
        private ISyncLocalStorageService localStorage { get; set; }
        [CascadingParameter]
        public DialogFactory? dialogs { get; set; }

        [Parameter]
        public PrinoZa.Shared.Models.FieldTime.FieldTimePageModel PageModel { get; set; } = new PrinoZa.Shared.Models.FieldTime.FieldTimePageModel();
        

        [Parameter]
        public PrinoZa.Shared.Models.AddEditTimeCardViewModel SelectedCard { get; set; } = new PrinoZa.Shared.Models.AddEditTimeCardViewModel();

        private PrinoZa.Shared.Models.FieldTime.FieldTimePageModel pageModel { get; set; } = new PrinoZa.Shared.Models.FieldTime.FieldTimePageModel();
        private FieldTimeLayoffReviewModel model { get; set; } = new PrinoZa.Shared.Models.FieldTimeLayoffReviewModel();
        private Employee thisGuyRightHere { get; set; }
        /// <summary>
        /// Job numbers assigned to the page's selected employee, sorted ascending and rebuilt on
        /// each read.
        /// </summary>
        private IList<int> jobOptions
        {
            get
            {
                return pageModel.JobAssignments.Where(x => x.EmployeeID == pageModel.SelectedEmployeeId).OrderBy(x => x.JobNumber).Select(x => x.JobNumber).ToList();
            }
        }

        [Parameter]
        public EventCallback<PrinoZa.Shared.Models.FieldTime.FieldTimePageModel> PageModelChanged { get; set; }

        [Parameter] public EventCallback CloseWindow { get; set; }

        private IList<Ratings> layoffRatings { get; set; }  = new List<Ratings>();
        private IList<AddEditTimeCardViewModel> listEmployees { get; set; } = new List<AddEditTimeCardViewModel>();
        protected override async Task OnInitializedAsync()
        {
            pageModel = PageModel;
            // The signed-in employee is stored under "thisEmployee". Its user name becomes
            // RatedBy, and its nickname and email are used again at submit.
            thisGuyRightHere = localStorage.GetItem<PrinoZa.Shared.Models.Employee>("thisEmployee");

            layoffRatings = await httpClient.GetJsonAsync<List<Ratings>>("/api/FieldTime/GetRatings");
            model = new FieldTimeLayoffReviewModel
            {
                EmployeeID = SelectedCard.EmployeeID,
                JobNumber = pageModel.FilterValueJobId,
                EmpRatingDate = DateTime.Today,
                RatedBy = thisGuyRightHere.EmpUserName
            };
            await base.OnInitializedAsync();
        }

        private async Task OnCloseWindows()
        {
            await CloseWindow.InvokeAsync();
        }

      
        private async Task SubmitLayoffReview()
        {
            if(model.LayoffRating == null)
            {
                await dialogs.AlertAsync("Rating cannot be empty.", "Validation");
                return;
            }
            // The rating is lowercased before the comparison, so any casing of the do-not-hire
            // option requires a note. A note that is only whitespace counts as empty.
            if(model.LayoffRating.ToLower() == "e - do not hire" && string.IsNullOrWhiteSpace(model.LayoffNotes))
            {
               await dialogs.AlertAsync("Please enter a reason for your rating.", "Validation");
                return;
            }
        
            Ratings upsertRatings = new()
            {
                EmployeeID = model.EmployeeID,
                JobNumber = model.JobNumber,
                EmpRatingDate = model.EmpRatingDate,
                EmpRate = model.LayoffRating,
                Notes = model.LayoffNotes,
                RatedBy = model.RatedBy,
                ThisGuyRightHere = thisGuyRightHere.EmpNickName


            };
            await httpClient.PostAsJsonAsync("/api/FieldTime/UpsertRatings/", upsertRatings);

            // Because the body is sent as HTML, the name, user name and both notes are
            // HTML-encoded. The subject uses the page's job filter and the body uses the model's
            // job number; both start with the same value.
            var message = new EmailModel() { AutoEmailGroupClassId = 1, sSubject = String.Format(Resources.EmailPayroll_Subject, pageModel.FilterValueJobId, SelectedCard.FullName), sMessage = String.Format(Resources.EmailPayroll, model.JobNumber, WebUtility.HtmlEncode(SelectedCard.FullName), model.EmployeeID, true, WebUtility.HtmlEncode(thisGuyRightHere.EmpUserName), WebUtility.HtmlEncode(model.PayrollNotes), WebUtility.HtmlEncode(model.LayoffNotes)), sCC = thisGuyRightHere.EmpEmail, isHTML = true };
            await httpClient.PostAsJsonAsync<EmailModel>("/api/Emails/SendHTMLMail", message);
            // Sets the flag on the card object that the parent passed in.
            SelectedCard.Layoff = true;

            // Closing happens here by clearing the window mode and notifying the parent.
            // CloseWindow is invoked only from OnCloseWindows.
            pageModel.WindowMode = PrinoZa.Shared.Models.FieldTime.FieldTimePageModel.WindowModes.None;
            await PageModelChanged.InvokeAsync(pageModel);

        }
    }
}
