/*
 * Renders the editable header of a field tool request: the request number, a tool-suggestion
 * toggle, a required-date picker and a notes box, all bound to the selectToolHeader parameter.
 * Date and notes edits are written into that header through ValueChanged, and each OnChange then
 * posts the whole header to the update endpoint and shows a success or failure toast. The toggle's
 * state is read from local storage at initialisation and written back on every click, so it
 * carries over between visits. selectToolHeader must be set before the component initialises,
 * because initialisation and rendering both dereference it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Telerik.Blazor.Components;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using MatBlazor;

namespace PrinoZa.Client.Pages;
[Microsoft.AspNetCore.Components.Route(@"/FieldToolRequest_Header")]
public class FieldToolRequest_Header : ComponentBase
{
    /// <summary>
    /// Header being edited in place; the date and notes bindings assign into it, and HeaderChanged
    /// posts it as a whole.
    /// </summary>
    [Parameter]
    public PrinoZa.Shared.Models.FieldToolHeader selectToolHeader { get; set; }

    [Inject]
    ISyncLocalStorageService localStorage { get; set; } = null!;
    [Inject]
    AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject]
    NavigationManager nav { get; set; } = null!;
    [Inject]
    IMatToaster toast { get; set; } = null!;
    [Inject]
    PrinoZa.Client.Utils.HttpSafe Http { get; set; } = null!;


    public DateTime? dRequired { get; set; }

    /// <summary>
    /// Drives the toggle button's Selected state and is persisted under the "PopUpToggle" local
    /// storage key.
    /// </summary>
    public bool PopUpToggle { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\r\n    .k-textarea > .k-input{\r\n        padding:0;\r\n    }\r\n    .tooltipToggle {\r\n        padding: 10px 10px;\r\n    }\r\n</style>\r\n\r\n");

        // Title bar with request number and suggestion toggle
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "modal-header");
        builder.AddAttribute(3, "style", "width:100%; padding-bottom:5px;");

        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "GENESYS");
        builder.AddAttribute(6, "style", "font-size:x-large; margin-left:1em; float:left;");
        builder.AddContent(7, "Tool List: ");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "style", "font-size:smaller;");
        builder.AddContent(10, selectToolHeader.TRREQNO);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(11, "\r\n    ");
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "style", "float: right");
        builder.AddMarkupContent(14, "\r\n        Tool Suggestion:\r\n        ");
        builder.OpenComponent<TelerikToggleButton>(15);
        builder.AddAttribute(16, "Class", "tooltipToggle");
        builder.AddAttribute(17, "Selected", PopUpToggle);
        // The toggle is not two-way bound; the click handler flips the flag itself and persists
        // it.
        builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePopUp));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(19, "\r\n");

        // Body with required date and notes
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "style", "width:96vw; margin-left:1rem;");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "style", "padding-left: 8px; width: auto; font-size: smaller;");
        builder.AddContent(24, "Date Required: ");
        builder.OpenComponent<TelerikDatePicker<DateTime?>>(25);
        builder.AddAttribute(26, "Format", "");
        // The selectable range runs from today to twelve months ahead and is recomputed on each
        // render, so it moves with the current day.
        builder.AddAttribute(27, "Min", DateTime.Today);
        builder.AddAttribute(28, "Max", DateTime.Today.AddMonths(12));
        builder.AddAttribute(29, "Width", "auto");
        // ValueChanged below stores the picked date into the header, and OnChange sends the
        // updated header to the server.
        builder.AddAttribute(30, "OnChange", EventCallback.Factory.Create<object>(this, HeaderChanged));
        builder.AddAttribute(31, "Value", selectToolHeader.TRDATEREQUUIRED);
        builder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => selectToolHeader.TRDATEREQUUIRED = value));
        builder.AddAttribute(33, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => selectToolHeader.TRDATEREQUUIRED));
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(34, "\r\n    \r\n    ");

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "style", "padding-left: 8px; width:100%; display:inline-flex;font-size: smaller");
        builder.AddMarkupContent(37, "Notes:<br> ");
        builder.OpenElement(38, "span");
        builder.OpenComponent<TelerikTextArea>(39);
        builder.AddAttribute(40, "Width", "74vw");
        builder.AddAttribute(41, "OnChange", EventCallback.Factory.Create<object>(this, HeaderChanged));
        builder.AddAttribute(42, "Value", selectToolHeader.TRNOTES);
        builder.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => selectToolHeader.TRNOTES = value));
        builder.AddAttribute(44, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => selectToolHeader.TRNOTES));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Restores the toggle state saved by TogglePopUp.
        PopUpToggle = localStorage.GetItem<bool>("PopUpToggle");
        // ToShortDateString never yields an empty string for a real date, so this only tests
        // whether a date is set: a null date makes the ?. chain null and the copy is skipped.
        if (!string.IsNullOrEmpty(selectToolHeader.TRDATEREQUUIRED?.ToShortDateString()))
        {
            dRequired = selectToolHeader.TRDATEREQUUIRED;
        }
    }
    async Task HeaderChanged()
    {
        // The entire header is sent, so saving a date edit also resends the current notes, and the
        // reverse.
        var retVal = await Http.PostAsJsonAsync($"/api/FieldToolRequests/UpdateToolHeader", selectToolHeader);
        // Any non-success status code produces the failure toast; the response body is not read.
        if (retVal.IsSuccessStatusCode)
        {
            toast.Add("Header Updated", MatBlazor.MatToastType.Success);
        }
        else
        {
            toast.Add("Header Update Failed", MatBlazor.MatToastType.Danger);
        }
    }
    async Task TogglePopUp()
    {
        PopUpToggle = !PopUpToggle;

        // Saving here lets the next initialisation restore the same toggle state.
        localStorage.SetItem<bool>("PopUpToggle", PopUpToggle);
        // Re-renders so the toggle's Selected attribute reflects the flipped value.
        StateHasChanged();
    }
}
