/*
 * Backs a Blazor edit tab for a field-hiring application's employee details. On initialization it
 * points the working model at the bound Model, asks the server whether the employee is a key field
 * employee, and then loads the special agreements for the applicant and job pair. A loading flag
 * is raised around these calls and drives the special agreements grid's empty-data text. Edits are
 * pushed back to the parent through ModelChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.SpecialAgreements;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;

namespace PrinoZa.Client.Components.FieldHiring.Edit
{
    public partial class FieldHiringEditTabEmployeeInfo
    {
        [Inject] private HttpSafe httpClient { get; set; }
        [Parameter] public string CardColor { get; set; }
        [Parameter] public FieldHiring_Applications Model { get; set; } = new();
        [Parameter] public EventCallback<FieldHiring_Applications> ModelChanged { get; set; }
        private FieldHiring_Applications model { get; set; } = new();
        public IList<SpecialAgreementGridItemViewModel> specialAgreements { get; set; } = new List<SpecialAgreementGridItemViewModel>();
        private bool isKeyFieldEmployee { get; set; }
        private bool noSpecAgree { get; set; }
        private bool isLoadingSpecialAgreements { get; set; }

        private List<string> ShiftList = new()
        {
            "Day",
            "Night",
            "Night-B3",
            "3rd"
        };
        private List<string> TradeClassList = new()
        {
            "Apprentice",
            "Journeyman",
            "Welder",
            "Foreman",
            "General Foreman",
            "OP Forklift",
            "OP Brody",
            "OP Master Mechanic"
        };
        /// <summary>
        /// Keyed by a bool: the true entry adds a "Key Employee" option between "None" and
        /// "Traveler".
        /// </summary>
        private Dictionary<bool, List<string>> DictTravelList = new()
        {
            { false, new List<string>() { "None", "Traveler" } },
            { true, new List<string>() { "None", "Key Employee", "Traveler" } }
        };
        #region Special Agreements Grid
        /// <summary>
        /// Checks run in order: the loading text wins, then an empty string when rows exist,
        /// otherwise a message naming the job ID.
        /// </summary>
        private string noDataTextSpecialAgreementGrid
        {
            get
            {
                if (isLoadingSpecialAgreements)
                {
                    return "Loading Special Agreements...";
                }

                if (specialAgreements.Any())
                {
                    return string.Empty;
                }

                return $"No special agreements for this applicant and Job: {model.JobID}";
            }
        }
        #endregion

        protected override async Task OnInitializedAsync()
        {
            isLoadingSpecialAgreements = true;
            model = Model;
            // Needs model assigned first because the URL uses its EmployeeID, and it is awaited
            // before the agreements load, so the two requests run one after the other.
            isKeyFieldEmployee = await httpClient.GetJsonAsync<bool>($"/api/FieldHiring/IsKeyFieldEmployee/{model.EmployeeID}");

            await LoadSpecialAgreements();

            isLoadingSpecialAgreements = false;
            await base.OnInitializedAsync();
        }

        private async Task LoadSpecialAgreements()
        {
            isLoadingSpecialAgreements = true;
            // When either ID is zero or negative, specialAgreements keeps its current value
            // (initially an empty list), so the grid shows the no-data message.
            if (model.ApplicantID > 0 && model.JobID > 0)
            {
                var query = new Dictionary<string, string?>
            {
                { "applicantId", model.ApplicantID.ToString() },
                { "jobNumber", model.JobID.ToString() }
            };

                // For example, applicant 12 and job 345 give
                // "api/SpecialAgreement/List?applicantId=12&jobNumber=345".
                var url = QueryHelpers.AddQueryString("api/SpecialAgreement/List", query);

                specialAgreements = await httpClient.GetFromJsonAsync<IList<SpecialAgreementGridItemViewModel>>(url);
            }

            isLoadingSpecialAgreements = false;
        }
        private async Task NoSpecialAgreements()
        {
            // A null type defaults to "None", which sets noSpecAgree true; any other value clears
            // it before the parent is notified.
            if (model.AgreementType == null)
            {
                model.AgreementType = "None";
            }
            noSpecAgree = model.AgreementType == "None";
            await ModelChanged.InvokeAsync(model);
        }
        private async Task OnModelChanged()
        {
            await ModelChanged.InvokeAsync(model);
        }
    }
}
