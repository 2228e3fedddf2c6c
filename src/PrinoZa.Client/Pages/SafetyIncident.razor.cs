/*
 * Backs an authorized Blazor page that lists safety incident reports, narrows them by job and
 * incident type, and creates new reports through HTTP calls. Initialization loads job lists and
 * employees and reads the current employee from local storage to set a full-access flag. It then
 * calls ReloadGrid, which fetches incidents into allSIR and lets FilterApps derive listSIR from
 * selectedJob and the show flags. The per-type filter methods set those flags, and FilterApps
 * reapplies them after every reload or job change. Creating or editing a report hides the grid by
 * clearing gridVisible.
 */
using PrinoZa.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using PrinoZa.Client.Utils;
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Text.Json;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using MatBlazor;
using System.Linq;
using Microsoft.JSInterop;
using System.Data;

namespace PrinoZa.Client.Pages
{
    [Authorize]
    [Route("/SafetyIncident")]
    public partial class SafetyIncident : ComponentBase
    {
        #region Global Variables

        /* Modals */
        public bool gridVisible { get; set; } = true;

        /* Lists */
        List<Job_Model> allJobs;
        /// <summary>
        /// listJobs starts as the same list instance as allJobs, while newJobs comes from a
        /// separate endpoint that returns open jobs.
        /// </summary>
        List<Job_Model> listJobs;
        List<Job_Model> newJobs;
        /// <summary>
        /// allSIR holds every report returned by the server, and listSIR is the filtered view; with
        /// no job and the ALL filter, listSIR is the same instance as allSIR.
        /// </summary>
        List<SafetyIncidentReport> allSIR;
        List<SafetyIncidentReport> listSIR;

        /* Filters */
        public bool showALL { get; set; } = true;
        public string showWhat { get; set; } = "";
        public bool locField { get; set; } = true;
        public string cardClass { get; set; } = "k-card";
        public string FilterText { get; set; } = "";

        private bool isLoadingData;

        /// <summary>
        /// Holds 1 or 0 and is sent as a path segment to GetAllIncidents, so it decides which
        /// reports the server returns.
        /// </summary>
        private int FullUser;

        #endregion

        #region Parameters
        /// <summary>
        /// Null means no job filter; the filters compare each report's JobNumber to this value.
        /// </summary>
        [Parameter]
        public int? selectedJob { get; set; }

        /// <summary>
        /// The job a new incident is created under; CreateIncident reads its Value, which throws
        /// InvalidOperationException when it is null.
        /// </summary>
        public int? newSelectedJob { get; set; }

        SafetyIncidentReport selectSIR { get; set; }
        #endregion

        #region Screen Size
        bool sizeSmallPhone { get; set; }
        bool sizePhone { get; set; }

        bool sizeLargePhone { get; set; }
        bool sizeTablet { get; set; }
        bool sizePC { get; set; }
        bool sizeLargePC { get; set; }
        #endregion

        #region Filters
        public bool showCSI { get; set; }
        public bool showFA { get; set; }
        public bool showBFA { get; set; }
        public bool showPD { get; set; }

        public bool locShop { get; set; }
        public bool locOffice { get; set; }

        /// <summary>
        /// Choose the type code CreateIncident sends (CSI 1, FA 2, BFA 3, PD 4); each filter method
        /// sets them to match the filter it shows.
        /// </summary>
        public bool newCSI { get; set; }
        public bool newFA { get; set; }
        public bool newBFA { get; set; }
        public bool newPD { get; set; }


        #endregion
        #region Components
        BaseMatMenu Menu2;
        MatButton Button2;
        #endregion

        #region Properties
        public Employee thisGuyRightHere { get; set; }


        private bool WindowVisible { get; set; }

        private List<Employee> employees;
        #endregion

        #region Initiate
        /// <summary>
        /// The order matters: thisGuyRightHere and FullUser must be set before ReloadGrid, because
        /// its URL uses both.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            isLoadingData = true;
            allJobs = await Http.GetJsonAsync<List<Job_Model>>("/api/SafetyIncidents/GetSIRJobs");
            listJobs = allJobs;
            newJobs = await Http.GetJsonAsync<List<Job_Model>>("/api/SafetyIncidents/GetOpenJobs");

            thisGuyRightHere = localStorage.GetItem<Employee>("thisEmployee");
            // Any one of the four roles is enough to give full access.
            if (thisGuyRightHere.Manager || thisGuyRightHere.SafetyLead || thisGuyRightHere.PM || thisGuyRightHere.Developer)
            { FullUser = 1; }
            else
            { FullUser = 0; }

            employees = await Http.GetJsonAsync<List<Employee>>("/api/SafetyIncidents/GetAllEmployees");

            await ReloadGrid();

            // The stored job is restored only if it appears in listJobs, because Find returns null
            // when no job matches.
            int job = localStorage.GetItem<int>("selectedJob");
            if (listJobs.Find(x => x.JobNumber == job) != null)
            {
                await JobSelected(job);
            }

            isLoadingData = false;
        }

        /// <summary>
        /// Later checks override earlier ones, so if locField and locShop are both true, loc ends
        /// as "Shop", and locOffice beats both.
        /// </summary>
        public async Task CreateIncident()
        {
            string loc = "";
            if (locField)
            {
                loc = "Field";
            }
            if (locShop)
            {
                loc = "Shop";
            }
            if (locOffice)
            {
                loc = "Office";
            }

            // Type stays 0 when no new flag is set; if several are set, the last match wins, so PD
            // takes precedence.
            int Type = 0;
            if (newCSI)
            {
                Type = 1;
            }
            if (newFA)
            {
                Type = 2;
            }
            if (newBFA)
            {
                Type = 3;
            }
            if (newPD)
            {
                Type = 4;
            }

            // The server creates the report from type, job, location and employee number, and
            // returns it as the selected report.
            selectSIR = await Http.GetJsonAsync<SafetyIncidentReport>("/api/SafetyIncidents/CreateIncident/" + Type + "/" + newSelectedJob.Value.ToString() + "/" + loc + "/" + thisGuyRightHere.EmpNumber.ToString());
            allSIR.Add(selectSIR);
            await ReloadGrid();

            // Closes the creation window and swaps the grid for the editor, which shows the new
            // selectSIR.
            WindowVisible = false;
            gridVisible = false;
        }

        private void StartIncident()
        {
            if (!WindowVisible)
            {
                WindowVisible = true;
            }
        }

        /// <summary>
        /// Opens Menu2 anchored to Button2's element reference; the returned task is not awaited.
        /// </summary>
        public void OnClick2(MouseEventArgs e)
        {
            Menu2.OpenAsync(Button2.Ref);
        }

        /// <summary>
        /// The default of 0 keeps the current job but still refilters, while null passes the check,
        /// clears selectedJob and so removes the job filter without touching storage.
        /// </summary>
        private async Task JobSelected(int? sJob = 0)
        {
            if (sJob != 0)
            {
                selectedJob = sJob;
                newSelectedJob = sJob;
                //Set Local Storage so if they log out, they will see the job on next login
                if (sJob.HasValue)
                {
                    localStorage.SetItem("selectedJob", sJob);
                }
            }

            FilterApps();
        }

        /// <summary>
        /// Each FilterApps method sets one show flag and the matching new flag, so a report created
        /// next defaults to the type being viewed.
        /// </summary>
        private void FilterAppsCSI()
        {
            showCSI = true;
            showFA = false;
            showBFA = false;
            showPD = false;
            showALL = false;

            newCSI = true;
            newFA = false;
            newBFA = false;
            newPD = false;

            if (!selectedJob.HasValue)
            {
                listSIR = allSIR.Where(p => p.IncidentType.Equals(1)).ToList();
            }
            else
            {
                // For example, with selectedJob 1234 this keeps only reports whose JobNumber is
                // 1234 and whose IncidentType is 1.
                listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob) && p.IncidentType.Equals(1)).ToList();
            }

        }

        private void FilterAppsFA()
        {
            showCSI = false;
            showFA = true;
            showBFA = false;
            showPD = false;
            showALL = false;

            newCSI = false;
            newFA = true;
            newBFA = false;
            newPD = false;

            if (!selectedJob.HasValue)
            {
                listSIR = allSIR.Where(p => p.IncidentType.Equals(2)).ToList();
            }
            else
            {
                // Same job-plus-type match as the CSI filter, with type 2.
                listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob) && p.IncidentType.Equals(2)).ToList();
            }
        }

        private void FilterAppsBFA()
        {
            showCSI = false;
            showFA = false;
            showBFA = true;
            showPD = false;
            showALL = false;

            newCSI = false;
            newFA = false;
            newBFA = true;
            newPD = false;

            if (!selectedJob.HasValue)
            {
                listSIR = allSIR.Where(p => p.IncidentType.Equals(3)).ToList();
            }
            else
            {
                // Same job-plus-type match, with type 3.
                listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob) && p.IncidentType.Equals(3)).ToList();
            }

        }


        private void FilterAppsPD()
        {
            showCSI = false;
            showFA = false;
            showBFA = false;
            showPD = true;
            showALL = false;

            newCSI = false;
            newFA = false;
            newBFA = false;
            newPD = true;
            if (!selectedJob.HasValue)
            {
                listSIR = allSIR.Where(p => p.IncidentType.Equals(4)).ToList();
            }
            else
            {
                // Same job-plus-type match, with type 4.
                listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob) && p.IncidentType.Equals(4)).ToList();
            }
        }

        /// <summary>
        /// Clears every new flag, so CreateIncident sends Type 0 until a type flag is set again.
        /// </summary>
        private void FilterAppsALL()
        {
            showCSI = false;
            showFA = false;
            showBFA = false;
            showPD = false;
            showALL = true;

            newCSI = false;
            newFA = false;
            newBFA = false;
            newPD = false;

            if (!selectedJob.HasValue)
            {

                listSIR = allSIR;
            }
            else
            {
                listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob)).ToList();
            }
        }

        /// <summary>
        /// Rebuilds listSIR from the current flags without changing them, which keeps the chosen
        /// view after a reload or job change.
        /// </summary>
        private void FilterApps()
        {
            System.Console.WriteLine(selectedJob.ToString());

            int iType = 0;
            if (showALL)
            {
                if (!selectedJob.HasValue)
                {

                    listSIR = allSIR;
                }
                else
                {
                    listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob)).ToList();
                }
                return;
            }

            // If several show flags were true, the last one checked wins; if none is true and
            // showALL is false, iType stays 0.
            if (showCSI)
            {
                iType = 1;
            }
            if (showFA)
            {
                iType = 2;
            }
            if (showBFA)
            {
                iType = 3;
            }
            if (showPD)
            {
                iType = 4;
            }
            if (!selectedJob.HasValue)
            {
                listSIR = allSIR.Where(p => p.IncidentType.Equals(iType)).ToList();
            }
            else
            {
                listSIR = allSIR.Where(p => p.JobNumber.Equals(selectedJob) && p.IncidentType.Equals(iType)).ToList();
            }
        }

        /// <summary>
        /// True hides the grid for editing and false shows it; the data reloads either way, so the
        /// grid reflects any saved changes.
        /// </summary>
        private async Task ShowEdit(bool ShowIt)
        {
            gridVisible = !ShowIt;
            await ReloadGrid();
        }

        /// <summary>
        /// Uses the report object passed in as-is, without fetching it again.
        /// </summary>
        private void EditIncident(SafetyIncidentReport sir)
        {
            selectSIR = sir;
            gridVisible = false;
        }
        #endregion

        #region LoadData
        /// <summary>
        /// Replaces allSIR with a fresh server list scoped by FullUser and the employee number,
        /// then reapplies the active filters.
        /// </summary>
        private async Task ReloadGrid()
        {
            isLoadingData = true;
            allSIR = await Http.GetJsonAsync<List<SafetyIncidentReport>>("/api/SafetyIncidents/GetAllIncidents/" + FullUser.ToString() + "/" + thisGuyRightHere.EmpNumber.ToString());
            listSIR = allSIR;
            FilterApps();
            isLoadingData = false;
        }
        #endregion
    }

}
