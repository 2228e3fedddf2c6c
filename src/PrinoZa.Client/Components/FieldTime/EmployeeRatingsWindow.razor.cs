using PrinoZa.Client.Utils;
using PrinoZa.Shared.Models;
using PrinoZa.Shared.Models.FieldTime;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace PrinoZa.Client.Components.FieldTime;

public partial class EmployeeRatingsWindow
{
    [Inject]
    private HttpSafe httpClient { get; set; } = null!;

    [Parameter]
    public FieldTimePageModel PageModel { get; set; } = new();
    private FieldTimePageModel pageModel { get; set; } = new();

    [Parameter]
    public int EmployeeId { get; set; }

    private IList<Ratings> model { get; set; } = new List<Ratings>();

    [Parameter]
    public EventCallback<FieldTimePageModel> PageModelChanged { get; set; }

    [Parameter]
    public EventCallback CloseWindow { get; set; }

    protected override async Task OnInitializedAsync()
    {

        // Copies the reference, so both properties point at one object.
        pageModel = PageModel;

        if (EmployeeId > 0)
        {
            // Runs once, on first render; a later change to EmployeeId does not refetch. A zero or
            // negative id skips the call and leaves the grid empty.
            // A JSON null body would leave model null and reach the grid.
            model = await httpClient.GetFromJsonAsync<List<Ratings>>($"api/FieldHiring/GetEmployeeRatings/{EmployeeId}");
        }
    }
    

    private async Task OnCloseWindow()
    {
        await CloseWindow.InvokeAsync();
    }
}
