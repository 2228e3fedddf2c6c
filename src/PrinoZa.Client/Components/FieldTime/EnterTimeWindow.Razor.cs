/*
 * Shows a modal window that steps through the employee time cards in PageModel.TimeRecordsEmployee
 * one at a time and saves each edit to the server as soon as a field changes or loses focus.
 * OnInitializedAsync picks the first card as currentPage and snapshots it into
 * previousValueOfCurrentPage, and the paging methods move currentPage and retake that snapshot.
 * Each editable field's handler calls UpsertTimecard, which runs the Errors and Warnings rule sets
 * through the validator captured while the form renders. On a failed warning it pauses until the
 * confirmation dialog drawn by BuildRenderTree reports the user's choice. Valid cards are posted
 * to the API, and a rejected save of a stored card reloads the server record over it.
 */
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
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Validation;

namespace PrinoZa.Client.Components.FieldTime
{
	/// <summary>
	/// Markup is built in code with hand-assigned sequence numbers, which Blazor's diffing expects
	/// to be unique and fixed per call site, so keep them that way when adding elements.
	/// </summary>
	public class EnterTimeWindow : ComponentBase
	{
		/// <summary>
		/// Read only in OnInitializedAsync, so later changes to this parameter do not reach
		/// pageModel or model.
		/// </summary>
		[Parameter]
		public FieldTimePageModel PageModel { get; set; } = new FieldTimePageModel();
		/// <summary>
		/// Holds the same object as PageModel after initialization and supplies the option lists
		/// for the shift, cost code, trade and change order dropdowns.
		/// </summary>
		private FieldTimePageModel pageModel { get; set; } = new FieldTimePageModel();
		[Inject]
		private ILogger<EditTimeWindow> logger { get; set; }
		[Inject]
		private INotificationService notificationService { get; set; }
		[Inject]
		private HttpSafe httpClient { get; set; }
		/// <summary>
		/// Assigned by the reference capture in RenderTimeCardForm, so it exists only after the
		/// form has rendered once; UpsertTimecard and OnConfirmationForWarningsActionTaken both
		/// call it.
		/// </summary>
		private FluentValidationValidator fluentValidator { get; set; }
		/// <summary>
		/// After initialization this is the same list as PageModel.TimeRecordsEmployee, so edits
		/// made to its items also show in the parent's model.
		/// </summary>
		private IList<AddEditTimeGridViewModel> model { get; set; } = new List<AddEditTimeGridViewModel>();
		/// <summary>
		/// One-based page shown by the list view; currentPageIndex turns it into an index into
		/// model.
		/// </summary>
		private int pageNumber { get; set; } = 1;
		/// <summary>
		/// The element of model at currentPageIndex, not a copy, so the form's bindings change the
		/// list entry directly.
		/// </summary>
		private AddEditTimeGridViewModel currentPage { get; set; } = new AddEditTimeGridViewModel();
		/// <summary>
		/// Snapshot of currentPage taken on arrival at a page and after each successful save;
		/// UpsertTimecard compares the hour fields against it to tell whether a blurred box really
		/// changed.
		/// </summary>
		private AddEditTimeGridViewModel previousValueOfCurrentPage { get; set; } = new AddEditTimeGridViewModel();
		/// <summary>
		/// Captured in RenderTimeCardForm; BuildRenderTree reads its messages to fill the warning
		/// confirmation dialog.
		/// </summary>
		private TelerikValidationSummary validationSummary { get; set; }

		[Parameter]
		public EventCallback<FieldTimePageModel> PageModelChanged { get; set; }
		[Parameter]
		public EventCallback CloseWindow { get; set; }


		/// <summary>
		/// Chooses the card title style from the lock state, for example Locked true gives
		/// k-card-titlelock.
		/// </summary>
		private string GetTimeCardCssFromEmployee(AddEditTimeGridViewModel employee)
		{			
				return employee.Locked ? "k-card-titlelock" : "k-card-titledata";				
		}
		/// <summary>
		/// With pageNumber 1 this is 0, the first card.
		/// </summary>
		private int currentPageIndex => pageNumber - 1;

		#region Validation
		/// <summary>
		/// While true, BuildRenderTree shows the confirmation dialog and UpsertTimecard waits in
		/// its polling loop; OnConfirmationForWarningsActionTaken sets it back to false.
		/// </summary>
		private bool getConfirmationForWarnings { get; set; } = false;

		#endregion

		protected override async Task OnInitializedAsync()
		{
			pageModel = PageModel;
			model = PageModel.TimeRecordsEmployee;

			// Starts on the first card because pageNumber begins at 1.
			currentPage = model.Any() ?
				model[currentPageIndex]
				: null;

			// Taken before any edit, so the first blur compares against the values as loaded.
			currentPage.CopyPropertiesTo(previousValueOfCurrentPage);

			await base.OnInitializedAsync();
		}
		/// <summary>
		/// Validates the card being edited and, if it passes, posts timeCard to the server,
		/// returning true only when the server reports success. field names the hour box that lost
		/// focus; dropdown, switch and notes changes pass None, so they leave the per-field
		/// Validated flags alone.
		/// </summary>
		private async Task<bool> UpsertTimecard(AddEditTimeGridViewModel timeCard, ValidateFieldTimeFields field = ValidateFieldTimeFields.None)
		{
			logger.LogInformation("Upsert Started");
			// A locked card is neither validated nor posted.
			if (currentPage.Locked)
			{
				logger.LogInformation("Upsert Cancelled - record locked");
				return false;
			}

			// Clears a Validated flag only when the blurred box differs from the snapshot:
			// straight time loaded as 8 and left at 8 keeps its flag, while 10 clears it.
			switch (field)
			{
				case ValidateFieldTimeFields.Straight:
					if (currentPage.STRAIGHTTIME != previousValueOfCurrentPage.STRAIGHTTIME)
						currentPage.StraightTimeValidated = false;
					break;
				case ValidateFieldTimeFields.Double:
					if (currentPage.DOUBLETIME != previousValueOfCurrentPage.DOUBLETIME)
						currentPage.DoubletimeValidated = false;
					break;
				case ValidateFieldTimeFields.Over:
					if (currentPage.OVERTIME != previousValueOfCurrentPage.OVERTIME)
						currentPage.OvertimeValidated = false;
					break;
			}

			// Both rule sets run, and the card counts as valid only if both pass; if a warning
			// dialog is answered, IsValid is replaced by the answer's result.
			var isErrorValid = fluentValidator.ValidateRuleSets(new List<string> { "Errors" });
			var isWarningValid = fluentValidator.ValidateRuleSets(new List<string> { "Warnings" });
			currentPage.IsValid = isErrorValid && isWarningValid;


			if (!isWarningValid)
			{
				// Renders the dialog, then yields every 20 ms until
				// OnConfirmationForWarningsActionTaken clears the flag and has set IsValid from
				// the user's choice.
				getConfirmationForWarnings = true;
				StateHasChanged();
				while (getConfirmationForWarnings)
				{
					await Task.Delay(20);
				}
				// After a confirmation IsValid reflects only the Errors rule set, so confirmed
				// warnings mark the blurred hour field as validated; None sets no flag.
				if (currentPage.IsValid)
				{
					switch (field)
					{
						case ValidateFieldTimeFields.Straight:
							currentPage.StraightTimeValidated = true;
							break;
						case ValidateFieldTimeFields.Over:
							currentPage.OvertimeValidated = true;
							break;
						case ValidateFieldTimeFields.Double:
							currentPage.DoubletimeValidated = true;
							break;
					}
				}
			}

			// Reached at once when no warning failed, or after the dialog; a failure of the Errors
			// set alone skips both the dialog and the post.
			if (currentPage.IsValid)
			{
				// The whole card is sent, and the reply body is read as an UpdateTimeResult.
				var postUpdateResult = await httpClient.PostAsJsonAsync("/api/FieldTime/UpdateEmployeesTime/", timeCard);
				var result = await postUpdateResult.Content.ReadFromJsonAsync<UpdateTimeResult>();

				if (!result.IsSuccessful)
				{
					//If the insert fails, we need to set the model directory associated with the page box being edited back to its default values, without having to refresh the entire
					//time card model. we do this by fetching the database record for that ID number and overwriting the changes made to the page box. When we do this
					//we call StateHasChanged to display these set values even tho the viewmodel wasn't notifying the UI that there were changed made to it.
					if (currentPage.IDTime > 0)
					{
						// Only a card that already has a server Id can be restored; a card with
						// IDTime of 0 keeps the rejected values on screen.
						var employee = await httpClient.GetJsonAsync<FieldTimeEmployeeViewModel>("/api/FieldTime/GetEmployeeTime/" + currentPage.IDTime);
						// Copies the stored values onto timeCard in place, so the list entry and
						// the form bindings keep the same object.
						GetAddEditModel(employee).CopyPropertiesTo(timeCard);
						StateHasChanged();
					}
					// The server's error message is shown as a warning notification.
					notificationService.Warning(result.ErrorMessage, 5000);
					logger.LogInformation("Upsert Cancelled");

					return false;
				}
				// The saved card gets its server Id here (the page may have moved on during the
				// post), so the next save of that card targets the same record.
				timeCard.IDTime = result.Id;
				logger.LogInformation("Upsert Completed");
				// Retakes the snapshot so the next blur compares against what was just saved.
				currentPage.CopyPropertiesTo(previousValueOfCurrentPage);
				return true;
			}
			// Runs only the Errors rule set again, so it is the last validation applied to the
			// form before returning false.
			fluentValidator.ValidateRuleSets(new List<string> { "Errors" });			
			logger.LogInformation("Upsert Cancelled - validation failed");
			return false;
		}
		/// <summary>
		/// Offers only trades in the union of the card's DefaultTrade, for example a default trade
		/// with UnionDesc U1 yields every option whose UnionDesc is U1.
		/// </summary>
		private IList<Trades> GetAvailableTrades(AddEditTimeGridViewModel timeCard)
		{
			var currentTradesUnion = pageModel.TradeOptions.FirstOrDefault(trade => trade.EMPTRADE == timeCard.DefaultTrade)?.UnionDesc;
			return currentTradesUnion == null
				? pageModel.TradeOptions //if the employee has no trade none is chosen, the union will be null. currently we are saying that we are okay with that
											//if an employee record doesn't have a trade. In this scenario we will return all trades to be listed for the user to chose from.
				: pageModel.TradeOptions.Where(trade => trade.UnionDesc == currentTradesUnion)
					.ToList(); //If the current value has a trade then we return only the trades that fall under the same union as the current trade value
		}

		#region PageMethods
		/// <summary>
		/// The back button is enabled only when currentPageIndex &gt; 0, so the index never drops
		/// below 0; retaking the snapshot makes change detection compare against the card just
		/// opened.
		/// </summary>
		private void pageBackTime()
		{
			pageNumber--;
			currentPage = model[currentPageIndex];
			currentPage.CopyPropertiesTo(previousValueOfCurrentPage);

		}
		/// <summary>
		/// The next button is enabled only while currentPageIndex &lt; model.Count - 1, so the
		/// index stays inside model.
		/// </summary>
		private void pageNextTime()
		{
			pageNumber++;
			currentPage = model[currentPageIndex];
			currentPage.CopyPropertiesTo(previousValueOfCurrentPage);
		}

		#endregion

		#region Modal interactions
		/// <summary>
		/// Used by the title-bar Close action and the Finished button; the window is always
		/// rendered Visible, so closing depends on the parent handling CloseWindow.
		/// </summary>
		private async Task CloseWindows()
		{
			await CloseWindow.InvokeAsync();
		}

		/// <summary>
		/// Releases the wait in UpsertTimecard. Confirming accepts the warnings and judges the card
		/// on the Errors rule set alone, while declining runs both sets again, so a card whose
		/// warnings still fail stays invalid and is not posted.
		/// </summary>
		private void OnConfirmationForWarningsActionTaken(bool isConfirmed)
		{
			if (isConfirmed)
			{
				currentPage.IsValid = fluentValidator.ValidateRuleSets(new List<string> { "Errors" });
			}
			else
			{
				currentPage.IsValid = fluentValidator.ValidateRuleSets(new List<string> { "Errors", "Warnings" });
			}
			getConfirmationForWarnings = false;
			// Re-renders without the dialog.
			StateHasChanged();
		}
		#endregion

		/// <summary>
		/// This maps a server record onto the edit model. The *_Validated columns feed the
		/// per-field Validated flags. ZaltanexCheckBox is always set to true here and is not read
		/// from the record.
		/// </summary>
		private AddEditTimeGridViewModel GetAddEditModel(FieldTimeEmployeeViewModel employee) => new AddEditTimeGridViewModel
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
			Guid = employee.Guid,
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
			ZaltanexCheckBox = true

		};

		#region Layout
		/// <summary>
		/// The window is always Visible, Modal and Centered; its content is a list view paging
		/// through model one card per page, with Page bound to pageNumber.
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
				// currentPage is null when model is empty, so the title renders empty.
				title.AddContent(8, currentPage?.FullName);
				title.CloseElement();
			}));
			builder.AddAttribute(9, "WindowContent", (RenderFragment)(content =>
			{
				content.OpenComponent<TelerikListView<AddEditTimeGridViewModel>>(10);
				content.AddAttribute(11, "Data", model);
				content.AddAttribute(12, "Pageable", true);
				content.AddAttribute(13, "Page", pageNumber);
				content.AddAttribute(14, "PageSize", 1);
				// The template ignores the item it receives and renders currentPage, which stays
				// in step with the shown page only through pageNumber as changed by the back and
				// next buttons.
				content.AddAttribute(15, "Template", (RenderFragment<AddEditTimeGridViewModel>)(item => RenderTimeCard));
				content.CloseComponent();
			}));
			builder.AddAttribute(216, "WindowActions", (RenderFragment)(actions =>
			{
				actions.OpenComponent<WindowAction>(217);
				actions.AddAttribute(218, "Name", "Close");
				actions.AddAttribute(219, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseWindows));
				actions.CloseComponent();
			}));
			builder.CloseComponent();

			// Drawn outside the window while a warning answer is pending, listing the validation
			// summary's messages at render time.
			if (getConfirmationForWarnings)
			{
				// Its ActionTaken callback carries the user's yes or no to
				// OnConfirmationForWarningsActionTaken.
				builder.OpenComponent<ConfirmationAcknowledgement>(220);
				builder.AddAttribute(221, "ActionTaken", EventCallback.Factory.Create<bool>(this, OnConfirmationForWarningsActionTaken));
				builder.AddAttribute(222, "ConfirmMessages", validationSummary.ValidationMessages.ToList());
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Lays out one card: the edit form, an optional divider, back and next buttons, and a
		/// Finished button on the last card.
		/// </summary>
		private void RenderTimeCard(RenderTreeBuilder card)
		{
			card.OpenElement(16, "div");
			card.AddAttribute(17, "class", "k-card-body mt-2");
			// With no cards a notice is shown, and the form is still rendered below it.
			if (!model.Any())
			{
				card.AddMarkupContent(18, "<div style=\"margin-top:50px; margin-bottom:50px\">Employee is locked.</div>");
			}
			card.OpenComponent<EditForm>(19);
			card.AddAttribute(20, "Model", currentPage);
			card.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(context => RenderTimeCardForm));
			card.CloseComponent();

			// With 5 cards the divider shows on pages 1 to 3 and not on pages 4 and 5.
			if (pageNumber <= model.Count - 2)
			{
				card.AddMarkupContent(190, "<hr Style=\"margin-bottom:2px;margin-top:0;\">");
			}

			card.OpenElement(191, "div");
			card.OpenElement(192, "div");
			card.AddAttribute(193, "style", "display:flex;flex-direction:column");

			card.OpenElement(194, "div");
			card.AddAttribute(195, "style", "display:flex;justify-content:space-evenly");
			card.OpenComponent<TelerikButton>(196);
			card.AddAttribute(197, "Class", "tbwBackBtn");
			card.AddAttribute(198, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, pageBackTime));
			card.AddAttribute(199, "Enabled", currentPageIndex > 0);
			card.AddAttribute(200, "ChildContent", (RenderFragment)(button =>
				button.AddMarkupContent(201, "<i style=\"padding: 0.9vw 0.9vh 0.9vw 0.9vh\" class=\"far fa-angle-double-left\"></i>")));
			card.CloseComponent();
			card.OpenComponent<TelerikButton>(203);
			card.AddAttribute(204, "Class", "tbwNextBtn");
			card.AddAttribute(205, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, pageNextTime));
			card.AddAttribute(206, "Enabled", currentPageIndex < model.Count - 1);
			card.AddAttribute(207, "ChildContent", (RenderFragment)(button =>
				button.AddMarkupContent(208, "<i class=\"far fa-angle-double-right\"></i>")));
			card.CloseComponent();
			card.CloseElement();

			// Shown only on the last card, for example index 4 of 5, and closes the window the
			// same way as the Close action.
			if (currentPageIndex == model.Count - 1)
			{
				card.OpenElement(209, "div");
				card.AddAttribute(210, "style", "display:flex;justify-content:space-evenly");
				card.OpenComponent<TelerikButton>(211);
				card.AddAttribute(212, "Class", "tbwFinishBtn");
				card.AddAttribute(213, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseWindows));
				card.AddAttribute(214, "ChildContent", (RenderFragment)(button => button.AddContent(215, "Finished")));
				card.CloseComponent();
				card.CloseElement();
			}

			card.CloseElement();
			card.CloseElement();
			card.CloseElement();
		}

		/// <summary>
		/// Builds the fields for currentPage. The validator and summary are placed inside the
		/// EditForm so they pick up its EditContext, and their references are captured here for
		/// UpsertTimecard and BuildRenderTree.
		/// </summary>
		private void RenderTimeCardForm(RenderTreeBuilder form)
		{
			form.OpenComponent<FluentValidationValidator>(22);
			form.AddComponentReferenceCapture(23, value => fluentValidator = (FluentValidationValidator)value);
			form.CloseComponent();
			form.OpenComponent<TelerikValidationSummary>(25);
			form.AddAttribute(26, "Class", "rounded-3");
			form.AddComponentReferenceCapture(27, value => validationSummary = (TelerikValidationSummary)value);
			form.CloseComponent();

			form.OpenElement(29, "div");
			form.AddAttribute(30, "class", GetTimeCardCssFromEmployee(currentPage));
			form.AddAttribute(31, "style", "margin:1vh 1vw;");
			form.OpenElement(32, "div");
			form.AddAttribute(33, "style", " display: grid;");

			form.OpenElement(34, "div");
			form.AddAttribute(35, "style", "margin: .5vw;display:flex;justify-content:space-between");
			form.OpenElement(36, "div");
			form.AddMarkupContent(37, "<b>Job: </b>");
			form.AddContent(38, currentPage.JobNumber);
			form.CloseElement();
			form.OpenElement(40, "div");
			form.AddContent(41, "Date: ");
			// Month, day and year are written as plain numbers, so single-digit months and days
			// print with one digit.
			form.AddContent(42, currentPage.DateWorked.Month);
			form.AddContent(43, "/");
			form.AddContent(44, currentPage.DateWorked.Day);
			form.AddContent(45, "/");
			form.AddContent(46, currentPage.DateWorked.Year);
			form.CloseElement();
			form.CloseElement();

			form.OpenElement(48, "div");
			form.AddAttribute(49, "style", "margin: .5vw");
			form.AddMarkupContent(50, "<b>Shift:</b> <br>");
			form.OpenComponent<TelerikDropDownList<DropdownModel<Shifts>, Shifts?>>(51);
			form.AddAttribute(52, "Class", "Focusable");
			form.AddAttribute(53, "Data", pageModel.ShiftOptions);
			// Dropdowns, switches and the notes box save through OnChange with no field argument,
			// so they never change the per-field Validated flags.
			form.AddAttribute(54, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(55, "Width", "300px");
			form.AddAttribute(56, "Value", currentPage.ShiftWorked);
			form.AddAttribute(57, "ValueChanged", EventCallback.Factory.Create<Shifts?>(this, value => currentPage.ShiftWorked = value));
			form.AddAttribute(58, "ValueExpression", (Expression<Func<Shifts?>>)(() => currentPage.ShiftWorked));
			form.AddAttribute(59, "DropDownListSettings", (RenderFragment)(settings =>
			{
				settings.OpenComponent<DropDownListPopupSettings>(60);
				settings.AddAttribute(61, "Height", "200px");
				settings.CloseComponent();
			}));
			form.CloseComponent();
			form.CloseElement();

			form.OpenElement(63, "div");
			form.AddAttribute(64, "style", "margin: .5vw");
			form.AddMarkupContent(65, "<b>Cost Code:</b><br>");
			// Cost codes bind on their float Code and display TextField.
			form.OpenComponent<TelerikDropDownList<CostCode, float>>(66);
			form.AddAttribute(67, "Data", pageModel.CostCodes);
			form.AddAttribute(68, "TextField", "TextField");
			form.AddAttribute(69, "ValueField", "Code");
			form.AddAttribute(70, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(71, "Width", "300px");
			form.AddAttribute(72, "Value", currentPage.CostCode);
			form.AddAttribute(73, "ValueChanged", EventCallback.Factory.Create<float>(this, value => currentPage.CostCode = value));
			form.AddAttribute(74, "ValueExpression", (Expression<Func<float>>)(() => currentPage.CostCode));
			form.AddAttribute(75, "DropDownListSettings", (RenderFragment)(settings =>
			{
				settings.OpenComponent<DropDownListPopupSettings>(76);
				settings.AddAttribute(77, "Height", "200px");
				settings.CloseComponent();
			}));
			form.CloseComponent();
			form.CloseElement();

			form.OpenElement(79, "div");
			form.AddAttribute(80, "style", "margin: .5vw");
			form.AddMarkupContent(81, "<b>Trade:</b><br>");
			form.OpenComponent<TelerikDropDownList<Trades, string>>(82);
			form.AddAttribute(83, "Class", "tddEnterTime");
			// Computed again on every render from the card's DefaultTrade, so the choices follow
			// GetAvailableTrades.
			form.AddAttribute(84, "Data", GetAvailableTrades(currentPage));
			form.AddAttribute(85, "TextField", "EMPTRADE");
			form.AddAttribute(86, "ValueField", "EMPTRADE");
			form.AddAttribute(87, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(88, "Width", "300px");
			form.AddAttribute(89, "Value", currentPage.TimeRecordTrade);
			form.AddAttribute(90, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentPage.TimeRecordTrade = value));
			form.AddAttribute(91, "ValueExpression", (Expression<Func<string>>)(() => currentPage.TimeRecordTrade));
			form.CloseComponent();
			form.CloseElement();

			form.OpenElement(93, "div");
			form.AddAttribute(94, "style", "margin:1vh 0;");

			form.OpenElement(95, "div");
			form.AddAttribute(96, "style", "margin:.5vw");
			form.AddMarkupContent(97, "<b>ST :</b>");
			form.OpenElement(98, "span");
			// The id combines the field name with EmployeeID, for example "Straight" plus the employee's
			// ID, so each card's hour boxes have distinct ids.
			form.AddAttribute(99, "id", $"{ValidateFieldTimeFields.Straight}{currentPage.EmployeeID}");
			// Hour boxes save on blur rather than on change, passing their field so UpsertTimecard
			// can compare the value with the snapshot.
			form.OpenComponent<TelerikNumericTextBox<double>>(100);
			form.AddAttribute(101, "Arrows", false);
			form.AddAttribute(102, "Value", currentPage.STRAIGHTTIME);
			form.AddAttribute(103, "ValueExpression", (Expression<Func<double>>)(() => currentPage.STRAIGHTTIME));
			form.AddAttribute(104, "OnBlur", EventCallback.Factory.Create(this, () => UpsertTimecard(currentPage, ValidateFieldTimeFields.Straight)));
			// Any edit clears StraightTimeValidated at once, so even typing the original value
			// back leaves it cleared until a confirmed warning sets it again.
			form.AddAttribute(105, "ValueChanged", EventCallback.Factory.Create<double>(this, value =>
			{
				currentPage.STRAIGHTTIME = value;
				currentPage.StraightTimeValidated = false;
			}));
			form.AddAttribute(106, "Class", "Class_Straight");
			form.CloseComponent();
			form.CloseElement();
			form.CloseElement();

			form.OpenElement(108, "div");
			form.AddAttribute(109, "style", "margin: .5vw");
			form.AddMarkupContent(110, "<b>OT :</b>");
			form.OpenElement(111, "span");
			form.AddAttribute(112, "id", $"{ValidateFieldTimeFields.Over}{currentPage.EmployeeID}");
			// Same save-on-blur pattern as straight time, tied to OVERTIME and OvertimeValidated.
			form.OpenComponent<TelerikNumericTextBox<double>>(113);
			form.AddAttribute(114, "Arrows", false);
			form.AddAttribute(115, "Value", currentPage.OVERTIME);
			form.AddAttribute(116, "ValueExpression", (Expression<Func<double>>)(() => currentPage.OVERTIME));
			form.AddAttribute(117, "OnBlur", EventCallback.Factory.Create(this, () => UpsertTimecard(currentPage, ValidateFieldTimeFields.Over)));
			form.AddAttribute(118, "ValueChanged", EventCallback.Factory.Create<double>(this, value =>
			{
				currentPage.OVERTIME = value;
				currentPage.OvertimeValidated = false;
			}));
			form.AddAttribute(119, "Class", "Class_Over");
			form.CloseComponent();
			form.CloseElement();
			form.CloseElement();

			form.OpenElement(121, "div");
			form.AddAttribute(122, "style", "margin: .5vw");
			form.AddMarkupContent(123, "<b>DT :</b>");
			form.OpenElement(124, "span");
			form.AddAttribute(125, "id", $"{ValidateFieldTimeFields.Double}{currentPage.EmployeeID}");
			// Same save-on-blur pattern, tied to DOUBLETIME and DoubletimeValidated.
			form.OpenComponent<TelerikNumericTextBox<double>>(126);
			form.AddAttribute(127, "Arrows", false);
			form.AddAttribute(128, "Value", currentPage.DOUBLETIME);
			form.AddAttribute(129, "ValueExpression", (Expression<Func<double>>)(() => currentPage.DOUBLETIME));
			form.AddAttribute(130, "OnBlur", EventCallback.Factory.Create(this, () => UpsertTimecard(currentPage, ValidateFieldTimeFields.Double)));
			form.AddAttribute(131, "ValueChanged", EventCallback.Factory.Create<double>(this, value =>
			{
				currentPage.DOUBLETIME = value;
				currentPage.DoubletimeValidated = false;
			}));
			form.AddAttribute(132, "Class", "Class_Double");
			form.CloseComponent();
			form.CloseElement();
			form.CloseElement();

			form.OpenElement(134, "div");
			form.AddAttribute(135, "class", "row");
			form.OpenElement(136, "div");
			form.AddAttribute(137, "class", "col");
			form.AddMarkupContent(138, "<strong>Total:</strong> ");
			// Total is read from the model and is not computed by this form.
			form.AddContent(139, currentPage.Total);
			form.CloseElement();
			form.CloseElement();
			form.CloseElement();

			form.OpenElement(141, "div");
			form.AddAttribute(142, "style", "margin: .5vw");
			form.AddMarkupContent(143, "<b>Per Diem:</b>");
			// Bound to PerDiemBool; a change saves through UpsertTimecard with no field.
			form.OpenComponent<TelerikSwitch<bool>>(144);
			form.AddAttribute(145, "Class", "tsEnterTime Class_PerDiem");
			form.AddAttribute(146, "OnLabel", " ");
			form.AddAttribute(147, "OffLabel", " ");
			form.AddAttribute(148, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(149, "Value", currentPage.PerDiemBool);
			form.AddAttribute(150, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => currentPage.PerDiemBool = value));
			form.AddAttribute(151, "ValueExpression", (Expression<Func<bool>>)(() => currentPage.PerDiemBool));
			form.CloseComponent();
			form.CloseElement();

			form.OpenElement(153, "div");
			form.AddAttribute(154, "style", "margin: .5vw");
			form.AddMarkupContent(155, "<b>On-Site:</b>");
			// Labelled On-Site but bound to ZaltanexCheckBox, so a failed save that reloads the
			// card from the server turns this switch back on.
			form.OpenComponent<TelerikSwitch<bool>>(156);
			form.AddAttribute(157, "Class", "tsEnterTime Class_PerDiem");
			form.AddAttribute(158, "OnLabel", " ");
			form.AddAttribute(159, "OffLabel", " ");
			form.AddAttribute(160, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(161, "Value", currentPage.ZaltanexCheckBox);
			form.AddAttribute(162, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => currentPage.ZaltanexCheckBox = value));
			form.AddAttribute(163, "ValueExpression", (Expression<Func<bool>>)(() => currentPage.ZaltanexCheckBox));
			form.CloseComponent();
			form.CloseElement();

			form.OpenElement(165, "div");
			form.AddAttribute(166, "style", "margin: .5vw");
			form.AddMarkupContent(167, "<b>Change Order:</b><br>");
			form.OpenComponent<TelerikDropDownList<ChangeOrders, string>>(168);
			form.AddAttribute(169, "Class", "tddEnterTime");
			// Change orders are limited to those whose JobNumber matches the card's.
			form.AddAttribute(170, "Data", pageModel.ChangeOrders.Where(co => co.JobNumber == currentPage.JobNumber));
			form.AddAttribute(171, "TextField", "COHeader");
			form.AddAttribute(172, "ValueField", "ChangeOrder");
			form.AddAttribute(173, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(174, "Width", "300px");
			form.AddAttribute(175, "Value", currentPage.ChangeOrder);
			form.AddAttribute(176, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentPage.ChangeOrder = value));
			form.AddAttribute(177, "ValueExpression", (Expression<Func<string>>)(() => currentPage.ChangeOrder));
			form.CloseComponent();
			form.CloseElement();

			form.OpenElement(179, "div");
			form.AddAttribute(180, "style", "margin: .5vw");
			form.AddMarkupContent(181, "<b>Notes:</b><br>");
			// Notes save through OnChange like the dropdowns, with no field argument.
			form.OpenComponent<TelerikTextArea>(182);
			form.AddAttribute(183, "Class", "ttaNotes");
			form.AddAttribute(184, "Name", "Notes");
			form.AddAttribute(185, "PlaceHolder", "Enter notes");
			form.AddAttribute(186, "OnChange", EventCallback.Factory.Create<object>(this, () => UpsertTimecard(currentPage)));
			form.AddAttribute(187, "Value", currentPage.Notes);
			form.AddAttribute(188, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentPage.Notes = value));
			form.AddAttribute(189, "ValueExpression", (Expression<Func<string>>)(() => currentPage.Notes));
			form.CloseComponent();
			form.CloseElement();

			form.CloseElement();
			form.CloseElement();
		}
		#endregion
	}

}
