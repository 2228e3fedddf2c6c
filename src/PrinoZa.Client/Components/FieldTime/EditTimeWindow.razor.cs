/*
 * Shows a modal window that edits one employee time card at a time from the page model's list,
 * moving through the list with a one-based page number, and saves a card when a dropdown, switch
 * or the notes box changes or an hours box loses focus. Every save goes through UpsertTimecard. It
 * checks the Errors and Warnings rule sets of the FluentValidation validator, waits on a
 * confirmation prompt when warnings fail, posts the card, and reloads the stored card when the
 * save is rejected. A snapshot of the current card is refreshed on init, on paging and after each
 * successful save, and decides which hours fields lose their validated flag. The render tree is
 * built by hand, and the validator and validation summary are captured as component references
 * during rendering, so saves and the prompt rely on the form having rendered first.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using Blazored.FluentValidation;
using PrinoZa.Client.Extensions;
using PrinoZa.Client.Services;
using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using PrinoZa.Shared.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Components.FieldTime;

public class EditTimeWindow : ComponentBase
{
    #region |-Parameters-|

    [Inject] private ILogger<EditTimeWindow> logger { get; set; }
    [Inject] private INotificationService notificationService { get; set; }
    [Inject] private HttpSafe httpClient { get; set; }
    [Parameter] public FieldTimePageModel PageModel { get; set; } = new();
    [Parameter] public EventCallback<FieldTimePageModel> PageModelChanged { get; set; }
    [Parameter] public Guid StartEditGuid { get; set; }
    [Parameter] public EventCallback CloseWindow { get; set; }

    #endregion

    #region |-Properties-|

    /// <summary>
    /// Working model, assigned from the PageModel parameter once in OnInitializedAsync; later
    /// changes to the parameter are not copied into this property, and everything below reads this
    /// property.
    /// </summary>
    private FieldTimePageModel pageModel { get; set; } = new();
    /// <summary>
    /// Set by a reference capture in RenderTimeCardForm; it holds null until that form has
    /// rendered, and UpsertTimecard calls it directly.
    /// </summary>
    private FluentValidationValidator fluentValidator { get; set; }
    private TelerikValidationSummary validationSummary { get; set; }
    /// <summary>
    /// Locked cards get the lock title style and all others the data style.
    /// </summary>
    private string GetTimeCardCssFromEmployee(AddEditTimeGridViewModel employee)
    {
        return employee.Locked ? "k-card-titlelock" : "k-card-titledata";
    }

    /// <summary>
    /// One-based number of the card shown; the back and next buttons are enabled only while moving
    /// keeps it between 1 and the card count.
    /// </summary>
    private int pageNumber { get; set; } = 1;

    /// <summary>
    /// Card that the page number points at. An empty list yields a fresh instance on every read, so
    /// writes to it are not kept. A page number below 1 falls back to the first card (0 gives index
    /// 0, 3 gives index 2), but nothing caps it at the top of the list.
    /// </summary>
    private AddEditTimeGridViewModel currentPage
    {
        get
        {
            if (!pageModel.TimeRecordsEmployee.Any()) return new();
            var index = pageNumber - 1 >= 0 ? pageNumber - 1 : 0;
            return pageModel.TimeRecordsEmployee[index];
        }
    }

    /// <summary>
    /// Copy of the current card as last loaded or saved; UpsertTimecard compares hours against it
    /// to decide whether a validated flag must be cleared.
    /// </summary>
    private AddEditTimeGridViewModel previousValueOfCurrentPage { get; set; } = new();

    /// <summary>
    /// While true, the confirmation prompt is rendered and UpsertTimecard keeps polling; only
    /// OnConfirmationForWarningsActionTaken sets it back to false.
    /// </summary>
    private bool getConfirmationForWarnings { get; set; } = false;

    #endregion

    #region |-Methods-|

    protected async override Task OnInitializedAsync()
    {
        pageModel = PageModel;
        
        // Opens on the card whose Guid matches StartEditGuid, so a match at list index 2 sets
        // pageNumber to 3. With no match or an empty Guid, page 1 stays.
        if (pageModel.TimeRecordsEmployee.Any() && StartEditGuid != Guid.Empty)
        {
            var startFromRecord = pageModel.TimeRecordsEmployee.FirstOrDefault(i => i.Guid == StartEditGuid);
            if (startFromRecord is not null)
            {
                pageNumber = pageModel.TimeRecordsEmployee.IndexOf(startFromRecord) + 1;
            }
        }

        // The snapshot is taken after the start page is chosen, so the comparisons in
        // UpsertTimecard refer to the card actually shown.
        currentPage.CopyPropertiesTo(previousValueOfCurrentPage);
        
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Validates and saves a card and returns true only when the server accepts it. The field
    /// argument names the hours box that triggered the call; None, used by dropdowns, switches and
    /// notes, leaves the validated flags alone. Lock state, validation and flags are read from
    /// currentPage, while timeCard is what gets posted and receives the result; every caller here
    /// passes currentPage.
    /// </summary>
    private async Task<bool> UpsertTimecard(AddEditTimeGridViewModel timeCard, ValidateFieldTimeFields field = ValidateFieldTimeFields.None)
    {
        logger.LogInformation("Upsert Started");
        // Locked cards are never posted; their inputs are disabled as well.
        if (currentPage.Locked)
        {
            logger.LogInformation("Upsert Cancelled - record locked");
            return false;
        }

        // An hours value that differs from the snapshot loses its validated flag: ST saved as 8
        // and now 10 sets StraightTimeValidated to false, while an unchanged value keeps its flag.
        switch (field)
        {
            case ValidateFieldTimeFields.Straight:
                if (currentPage.STRAIGHTTIME != previousValueOfCurrentPage.STRAIGHTTIME)
                {
                    currentPage.StraightTimeValidated = false;
                }
                break;
            case ValidateFieldTimeFields.Double:
                if (currentPage.DOUBLETIME != previousValueOfCurrentPage.DOUBLETIME)
                {
                    currentPage.DoubletimeValidated = false;
                }
                break;
            case ValidateFieldTimeFields.Over:
                if (currentPage.OVERTIME != previousValueOfCurrentPage.OVERTIME)
                {
                    currentPage.OvertimeValidated = false;
                }
                break;
            default:
                break;
        }

        // The two rule sets run separately so a warning failure can be told apart from an error
        // failure; the card counts as valid only when both pass.
        var isErrorValid = fluentValidator.ValidateRuleSets(new List<string>() { "Errors" });
        var isWarningValid = fluentValidator.ValidateRuleSets(new List<string>() { "Warnings" });

        currentPage.IsValid = isErrorValid && isWarningValid;

        // Warnings failed, so the prompt is rendered and the method polls every 20 ms until the
        // user answers. The answer handler resets currentPage.IsValid from its own validation run,
        // so the checks below see the user's choice.
        if (!isWarningValid)
        {
            getConfirmationForWarnings = true;
            StateHasChanged();

            while (getConfirmationForWarnings)
            {
                await Task.Delay(20);
            }

            // Accepting the warnings with no errors marks the triggering hours field as validated,
            // so the flag is already set when the card is posted.
            if (currentPage.IsValid)
            {
                switch (field)
                {
                    case ValidateFieldTimeFields.Straight:
                        currentPage.StraightTimeValidated = true;
                        break;
                    case ValidateFieldTimeFields.Double:
                        currentPage.DoubletimeValidated = true;
                        break;
                    case ValidateFieldTimeFields.Over:
                        currentPage.OvertimeValidated = true;
                        break;
                    default:
                        break;
                }
            }
        }

        // IsValid alone decides whether to post: it comes either from both rule sets or from the
        // user's answer to the prompt.
        if (currentPage.IsValid)
        {
            // The response body is read as UpdateTimeResult whatever the HTTP status, so the
            // result object carries success or failure.
            var response = await httpClient.PostAsJsonAsync("/api/FieldTime/UpdateEmployeesTime/", timeCard);
            var result = await response.Content.ReadFromJsonAsync<UpdateTimeResult>();

            // A rejected save reloads the stored card only when it already has a database id; a
            // card with IDTime 0 has nothing to reload and keeps the values the user typed.
            if (!result.IsSuccessful)
            {
                if (currentPage.IDTime > 0)
                {
                    var employeeFromDb = await httpClient.GetJsonAsync<FieldTimeEmployeeViewModel>($"/api/FieldTime/GetEmployeeTime/{currentPage.IDTime}");
                    // The stored values are copied into the card itself, so the list element and
                    // currentPage show them.
                    GetAddEditModel(employeeFromDb).CopyPropertiesTo(timeCard);
                    StateHasChanged();
                }

                notificationService.Warning(result.ErrorMessage, closeAfter: 5000);
                logger.LogInformation("Upsert Cancelled");
                return false;
            }
            // Keeping the id returned by the server on the saved card (the page may have moved on
            // during the post) makes the next save of this card carry its IDTime.
            timeCard.IDTime = result.Id;
            logger.LogInformation("Upsert Completed");
            // Refreshing the snapshot makes the saved hours the baseline for the next comparison.
            currentPage.CopyPropertiesTo(previousValueOfCurrentPage);
            return true;
        }
        else
        {
            // Invalid cards are not posted; the Errors rule set is validated again on its own
            // before returning false.
            fluentValidator.ValidateRuleSets(new List<string>() { "Errors" });
        }
        logger.LogInformation("Upsert Cancelled - validation failed");
        return false;
    }

    /// <summary>
    /// Limits trades to the union of the card's default trade: if DefaultTrade matches a trade
    /// whose UnionDesc is X, only trades with UnionDesc X are offered. No match, or a match without
    /// a UnionDesc, offers every trade option.
    /// </summary>
    private IList<Trades> GetAvailableTrades(AddEditTimeGridViewModel timeCard)
    {
        var union = pageModel.TradeOptions.FirstOrDefault(trade => trade.EMPTRADE == timeCard.DefaultTrade)?.UnionDesc;
        if (union is null)
        {
            return pageModel.TradeOptions;
        }
        return pageModel.TradeOptions.Where(trade => trade.UnionDesc == union).ToList();
    }

    /// <summary>
    /// No bounds check here; the back button is disabled on page 1. The snapshot is retaken so
    /// hours comparisons refer to the newly shown card.
    /// </summary>
    private void pageBackTime()
    {
        pageNumber--;
        currentPage.CopyPropertiesTo(previousValueOfCurrentPage);
    }

    /// <summary>
    /// No bounds check here; the next button is disabled on the last page. The snapshot is retaken
    /// for the same reason as when paging back.
    /// </summary>
    private void pageNextTime()
    {
        pageNumber++;
        currentPage.CopyPropertiesTo(previousValueOfCurrentPage);
    }

    private async Task CloseWindows()
    {
        await CloseWindow.InvokeAsync();
    }

    /// <summary>
    /// Handles the answer from the confirmation prompt. Accepting validates only the Errors rule
    /// set, so warnings no longer block the save; declining runs both sets again. Clearing the flag
    /// ends the polling loop in UpsertTimecard, and the re-render removes the prompt.
    /// </summary>
    private void OnConfirmationForWarningsActionTaken(bool isConfirmed)
    {
        if (isConfirmed)
        {
            currentPage.IsValid = fluentValidator.ValidateRuleSets(new List<string>() { "Errors" });
        }
        else
        {
            currentPage.IsValid = fluentValidator.ValidateRuleSets(new List<string>() { "Errors", "Warnings" });
        }
        getConfirmationForWarnings = false;
        StateHasChanged();
    }

    /// <summary>
    /// Builds the editable card from the server's employee time record and is used after a rejected
    /// save. DateWorked keeps only its date part, and each _Validated flag of the record maps to
    /// the matching Validated property.
    /// </summary>
    private AddEditTimeGridViewModel GetAddEditModel(FieldTimeEmployeeViewModel employee)
    {
        return new AddEditTimeGridViewModel()
        {
            Adjustment = employee.Adjustment,
            ChangeOrder = employee.ChangeOrder,
            CostCode = employee.CostCode,
            DateWorked = employee.DateWorked.Date,
            DefaultTrade = employee.DefaultTrade,
            DirectDeposit = employee.DirectDeposit,
            DOUBLETIME = employee.DOUBLETIME,
            DoubletimeValidated = employee.DOUBLETIME_Validated,
            EmergencyContact = employee.EmergencyContact,
            EMPEMAIL = employee.EMPEMAIL,
            EMPHONEMERGENCY = employee.EMPHONEMERGENCY,
            EmployeeAddress = employee.EmployeeAddress,
            EmployeeCity = employee.EmployeeCity,
            EmployeeID = employee.EmployeeID,
            EmployeePhone = employee.EmployeePhone,
            EmployeeState = employee.EmployeeState,
            EmployeeZip = employee.EmployeeZip,
            FirstName = employee.FirstName,
            FullName = employee.FullName,
            JobNumber = employee.JobNumber,
            Guid =employee.Guid,
            IDTime = employee.IDTime,
            LastName = employee.LastName,
            Layoff = employee.Layoff,
            LayoffNotes = employee.LayoffNotes,
            LayoffRating = employee.LayoffRating,
            Locked = employee.Locked,
            MI = employee.MI,
            Notes = employee.Notes,
            OVERTIME = employee.OVERTIME,
            OvertimeValidated = employee.OVERTIME_Validated,
            PayrollNotes = employee.PayrollNotes,
            PayStubEmail = employee.PayStubEmail,
            PerDiem = employee.PerDiem,
            PerDiemBool = employee.PerDiemBool,
            ShiftWorked = employee.ShiftWorked,
            STRAIGHTTIME = employee.STRAIGHTTIME,
            StraightTimeValidated = employee.STRAIGHTTIME_Validated,
            Team = employee.Team,
            TimeRecordTrade = employee.TimeRecordTrade,
            TSPERDIEM = employee.TSPERDIEM,
            TSShift = employee.TSShift,

        };
    }

    #endregion

    #region |-Layout-|

    /// <summary>
    /// Sequence numbers are fixed literals because Blazor's diffing expects the same frame to keep
    /// the same number across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikWindow>(0);
        builder.AddAttribute(1, "Visible", true);
        builder.AddAttribute(2, "Modal", true);
        builder.AddAttribute(3, "Centered", true);
        builder.AddAttribute(4, "Draggable", true);
        builder.AddAttribute(5, "Class", "twAddTimeEmployees");
        builder.AddAttribute(6, "WindowTitle", (RenderFragment)(title =>
        {
            title.OpenElement(7, "b");
            title.AddContent(8, currentPage.FullName);
            title.CloseElement();
        }));
        builder.AddAttribute(9, "WindowContent", (RenderFragment)RenderWindowContent);
        builder.AddAttribute(226, "WindowActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<WindowAction>(227);
            actions.AddAttribute(228, "Name", "Close");
            actions.AddAttribute(229, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseWindows));
            actions.CloseComponent();
        }));
        builder.CloseComponent();

        // The prompt is rendered beside the window only while a save is waiting for an answer. It
        // lists the messages the validation summary holds at that moment, so that summary must
        // already have been captured.
        if (getConfirmationForWarnings)
        {
            builder.OpenComponent<ConfirmationAcknowledgement>(230);
            builder.AddAttribute(231, "ActionTaken", EventCallback.Factory.Create<bool>(this, OnConfirmationForWarningsActionTaken));
            builder.AddAttribute(232, "ConfirmMessages", validationSummary.ValidationMessages.ToList());
            builder.CloseComponent();
        }
    }

    private void RenderWindowContent(RenderTreeBuilder builder)
    {
        // PageSize 1 with Page bound to pageNumber makes the list view show a single card for the
        // current page number.
        builder.OpenComponent<TelerikListView<AddEditTimeGridViewModel>>(10);
        builder.AddAttribute(11, "Data", pageModel.TimeRecordsEmployee);
        builder.AddAttribute(12, "Pageable", true);
        builder.AddAttribute(13, "Page", pageNumber);
        builder.AddAttribute(14, "PageSize", 1);
        // The template ignores its item and always renders currentPage, so the card shown follows
        // pageNumber.
        builder.AddAttribute(15, "Template", (RenderFragment<AddEditTimeGridViewModel>)(item => RenderTimeCard));
        builder.CloseComponent();
    }

    private void RenderTimeCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "k-card-body mt-2");

        // With no cards the message is shown, yet the form below still renders against the empty
        // instance that currentPage returns.
        if (!pageModel.TimeRecordsEmployee.Any())
        {
            builder.AddMarkupContent(18, "<div style=\"margin-top:50px; margin-bottom:50px\">Employee is locked.</div>");
        }

        builder.OpenComponent<EditForm>(19);
        builder.AddAttribute(20, "Model", currentPage);
        builder.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(context => RenderTimeCardForm));
        builder.CloseComponent();

        // The divider shows only while at least two cards come after the current one; with 5 cards
        // it appears on pages 1 to 3.
        if (pageNumber <= pageModel.TimeRecordsEmployee.Count - 2)
        {
            builder.AddMarkupContent(200, "<hr style=\"margin-bottom:2px;margin-top:0;\">");
        }

        builder.OpenElement(201, "div");
        builder.OpenElement(202, "div");
        builder.AddAttribute(203, "style", "display:flex;flex-direction:column");

        builder.OpenElement(204, "div");
        builder.AddAttribute(205, "style", "display:flex;justify-content:space-evenly");

        builder.OpenComponent<TelerikButton>(206);
        builder.AddAttribute(207, "Class", "tbwBackBtn");
        builder.AddAttribute(208, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, pageBackTime));
        // Back is enabled from page 2 on, which keeps pageNumber at 1 or more.
        builder.AddAttribute(209, "Enabled", pageNumber > 1);
        builder.AddAttribute(210, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(211, "<i style=\"padding: 0.9vw 0.9vh 0.9vw 0.9vh\" class=\"far fa-angle-double-left\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<TelerikButton>(213);
        builder.AddAttribute(214, "Class", "tbwNextBtn");
        builder.AddAttribute(215, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, pageNextTime));
        // Next is enabled only below the card count, so with 4 cards it works up to page 3; with
        // no cards it stays disabled.
        builder.AddAttribute(216, "Enabled", pageNumber < pageModel.TimeRecordsEmployee.Count);
        builder.AddAttribute(217, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(218, "<i class=\"far fa-angle-double-right\"></i>")));
        builder.CloseComponent();

        builder.CloseElement();

        // Finished appears only on the last card; with an empty list pageNumber 1 never equals 0,
        // so it is not shown.
        if (pageNumber == pageModel.TimeRecordsEmployee.Count)
        {
            builder.OpenElement(219, "div");
            builder.AddAttribute(220, "style", "display:flex;justify-content:space-evenly");
            builder.OpenComponent<TelerikButton>(221);
            builder.AddAttribute(222, "Class", "tbwFinishBtn");
            builder.AddAttribute(223, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseWindows));
            builder.AddAttribute(224, "ChildContent", (RenderFragment)(content => content.AddContent(225, "Finished")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the fields of currentPage. The validator and summary are captured into properties
    /// here, and that is how UpsertTimecard and the prompt reach them.
    /// </summary>
    private void RenderTimeCardForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FluentValidationValidator>(22);
        builder.AddComponentReferenceCapture(23, reference => fluentValidator = (FluentValidationValidator)reference);
        builder.CloseComponent();

        builder.OpenComponent<TelerikValidationSummary>(25);
        builder.AddAttribute(26, "Class", "rounded-3");
        builder.AddComponentReferenceCapture(27, reference => validationSummary = (TelerikValidationSummary)reference);
        builder.CloseComponent();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", GetTimeCardCssFromEmployee(currentPage));
        builder.AddAttribute(31, "style", "margin:1vh 1vw;");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "style", " display: grid;");

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "style", "margin: .5vw;display:flex;justify-content:space-between");
        builder.OpenElement(36, "div");
        builder.AddMarkupContent(37, "<b>JobID: </b>");
        builder.AddContent(38, currentPage.JobNumber);
        builder.CloseElement();
        builder.OpenElement(40, "div");
        // Shows the date as month/day/year without zero padding.
        builder.AddContent(41, $"Date: {currentPage.DateWorked.Month}/{currentPage.DateWorked.Day}/{currentPage.DateWorked.Year}");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "style", "margin: .5vw");
        builder.AddMarkupContent(50, "<b>Shift:</b> <br>");
        builder.OpenComponent<TelerikDropDownList<DropdownModel<Shifts>, Shifts?>>(51);
        builder.AddAttribute(52, "Class", "Focusable");
        builder.AddAttribute(53, "Data", pageModel.ShiftOptions);
        // Dropdowns, switches and notes save on OnChange without a field, so the hours validated
        // flags stay as they are.
        builder.AddAttribute(54, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
        builder.AddAttribute(55, "Enabled", !currentPage.Locked);
        builder.AddAttribute(56, "Width", "300px");
        builder.AddAttribute(57, "Value", currentPage.ShiftWorked);
        builder.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<Shifts?>(this, value => currentPage.ShiftWorked = value));
        builder.AddAttribute(59, "ValueExpression", (Expression<Func<Shifts?>>)(() => currentPage.ShiftWorked));
        builder.AddAttribute(60, "DropDownListSettings", (RenderFragment)(settings => RenderPopupSettings(settings, 61)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "style", "margin: .5vw");
        builder.AddMarkupContent(66, "<b>Cost Code:</b><br>");
        builder.OpenComponent<TelerikDropDownList<CostCode, float>>(67);
        builder.AddAttribute(68, "Data", pageModel.CostCodes);
        builder.AddAttribute(69, "TextField", "TextField");
        builder.AddAttribute(70, "ValueField", "Code");
        builder.AddAttribute(71, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
        builder.AddAttribute(72, "Enabled", !currentPage.Locked);
        builder.AddAttribute(73, "Width", "300px");
        builder.AddAttribute(74, "Value", currentPage.CostCode);
        builder.AddAttribute(75, "ValueChanged", EventCallback.Factory.Create<float>(this, value => currentPage.CostCode = value));
        builder.AddAttribute(76, "ValueExpression", (Expression<Func<float>>)(() => currentPage.CostCode));
        builder.AddAttribute(77, "DropDownListSettings", (RenderFragment)(settings => RenderPopupSettings(settings, 78)));
        builder.CloseComponent();
        builder.CloseElement();

        // Trades come from GetAvailableTrades, and both the text and the value are EMPTRADE.
        RenderTextDropDown(builder, 81, "Trade", GetAvailableTrades(currentPage), "EMPTRADE", "EMPTRADE",
            currentPage.TimeRecordTrade, value => currentPage.TimeRecordTrade = value, () => currentPage.TimeRecordTrade);

        builder.OpenElement(96, "div");
        builder.AddAttribute(97, "style", "margin:1vh 0;");

        // Editing an hours value clears its validated flag at once. The save runs when the box
        // loses focus and passes the field, so UpsertTimecard can set the flag again after
        // warnings are accepted.
        RenderHoursBox(builder, 98, "margin:.5vw", "ST", ValidateFieldTimeFields.Straight, currentPage.STRAIGHTTIME,
            value =>
            {
                currentPage.STRAIGHTTIME = value;
                currentPage.StraightTimeValidated = false;
            },
            () => currentPage.STRAIGHTTIME, "Class_Straight");

        RenderHoursBox(builder, 112, "margin: .5vw", "OT", ValidateFieldTimeFields.Over, currentPage.OVERTIME,
            value =>
            {
                currentPage.OVERTIME = value;
                currentPage.OvertimeValidated = false;
            },
            () => currentPage.OVERTIME, "Class_Over");

        RenderHoursBox(builder, 126, "margin: .5vw", "DT", ValidateFieldTimeFields.Double, currentPage.DOUBLETIME,
            value =>
            {
                currentPage.DOUBLETIME = value;
                currentPage.DoubletimeValidated = false;
            },
            () => currentPage.DOUBLETIME, "Class_Double");

        builder.OpenElement(140, "div");
        builder.AddAttribute(141, "class", "row");
        builder.OpenElement(142, "div");
        builder.AddAttribute(143, "class", "col");
        builder.AddMarkupContent(144, "<strong>Total:</strong> ");
        builder.AddContent(145, currentPage.Total);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        RenderSwitch(builder, 147, "Per Diem", "tsEnterTime Class_PerDiem", currentPage.PerDiemBool,
            value => currentPage.PerDiemBool = value, () => currentPage.PerDiemBool);

        RenderSwitch(builder, 160, "On-Site", "tsEnterTime Class_OnSite", currentPage.ZaltanexCheckBox,
            value => currentPage.ZaltanexCheckBox = value, () => currentPage.ZaltanexCheckBox);

        // Only change orders for the card's JobNumber are offered.
        RenderTextDropDown(builder, 173, "Change Order", pageModel.ChangeOrders.Where(co => co.JobNumber == currentPage.JobNumber), "COHeader", "ChangeOrder",
            currentPage.ChangeOrder, value => currentPage.ChangeOrder = value, () => currentPage.ChangeOrder);

        builder.OpenElement(188, "div");
        builder.AddAttribute(189, "style", "margin: .5vw");
        builder.AddMarkupContent(190, "<b>Notes:</b><br>");
        builder.OpenComponent<TelerikTextArea>(191);
        builder.AddAttribute(192, "Class", "ttaNotes");
        builder.AddAttribute(193, "Name", "Notes");
        builder.AddAttribute(194, "PlaceHolder", "Enter notes");
        builder.AddAttribute(195, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
        builder.AddAttribute(196, "Enabled", !currentPage.Locked);
        builder.AddAttribute(197, "Value", currentPage.Notes);
        builder.AddAttribute(198, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentPage.Notes = value));
        builder.AddAttribute(199, "ValueExpression", (Expression<Func<string>>)(() => currentPage.Notes));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Sets the dropdown popup height; the caller passes the sequence, and sequence + 1 is used for
    /// the attribute.
    /// </summary>
    private static void RenderPopupSettings(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<DropDownListPopupSettings>(sequence);
        builder.AddAttribute(sequence + 1, "Height", "200px");
        builder.CloseComponent();
    }

    /// <summary>
    /// Shared string dropdown. OpenRegion gives the body its own sequence numbering, so the fixed
    /// numbers 0 to 13 inside do not clash with the caller's; the region number passed in (81 or
    /// 173) keeps each call distinct.
    /// </summary>
    private void RenderTextDropDown<TItem>(RenderTreeBuilder builder, int sequence, string label, IEnumerable<TItem> data,
        string textField, string valueField, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "margin: .5vw");
        builder.AddMarkupContent(2, $"<b>{label}:</b><br>");
        builder.OpenComponent<TelerikDropDownList<TItem, string>>(3);
        builder.AddAttribute(4, "Class", "tddEnterTime");
        builder.AddAttribute(5, "Data", data);
        builder.AddAttribute(6, "TextField", textField);
        builder.AddAttribute(7, "ValueField", valueField);
        builder.AddAttribute(8, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
        builder.AddAttribute(9, "Enabled", !currentPage.Locked);
        builder.AddAttribute(10, "Width", "300px");
        builder.AddAttribute(11, "Value", value);
        builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(13, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Numeric hours input without spinner arrows. The span id joins the enum name and EmployeeID,
    /// so Straight and 42 give Straight42. The save runs on blur, not on each keystroke.
    /// </summary>
    private void RenderHoursBox(RenderTreeBuilder builder, int sequence, string style, string label, ValidateFieldTimeFields field,
        double value, Action<double> setValue, Expression<Func<double>> valueExpression, string cssClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", style);
        builder.AddMarkupContent(2, $"<b>{label} :</b> ");
        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "id", $"{field}{currentPage.EmployeeID}");
        builder.OpenComponent<TelerikNumericTextBox<double>>(5);
        builder.AddAttribute(6, "Arrows", false);
        builder.AddAttribute(7, "Value", value);
        builder.AddAttribute(8, "ValueExpression", valueExpression);
        builder.AddAttribute(9, "OnBlur", EventCallback.Factory.Create(this, () => UpsertTimecard(currentPage, field)));
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<double>(this, setValue));
        builder.AddAttribute(11, "Enabled", !currentPage.Locked);
        builder.AddAttribute(12, "Class", cssClass);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Toggle for a boolean field. The blank on and off labels leave the switch without text, and
    /// its OnChange saves with no field.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, string label, string cssClass, bool value,
        Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "margin: .5vw");
        builder.AddMarkupContent(2, $"<b>{label}:</b> ");
        builder.OpenComponent<TelerikSwitch<bool>>(3);
        builder.AddAttribute(4, "Class", cssClass);
        builder.AddAttribute(5, "OnLabel", " ");
        builder.AddAttribute(6, "OffLabel", " ");
        builder.AddAttribute(7, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
        builder.AddAttribute(8, "Enabled", !currentPage.Locked);
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    #endregion
}
