// Stands in for MatBlazor's components: the cards, headline, slide toggle and icon the PrinoZa client renders.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace MatBlazor;

public class MatCard : ComponentBase
{
    [Parameter] public string Class { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"card mat-card {Class}");
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(2, "style", "cursor: pointer");
            builder.AddAttribute(3, "onclick", OnClick);
        }
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}

public class MatCardContent : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mat-card-content");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

public class MatCardMedia : ComponentBase
{
    [Parameter] public bool Wide { get; set; }
    [Parameter] public string ImageUrl { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A minimum height keeps the card clickable when the URL is a PDF or the note is empty.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mat-card-media");
        builder.AddAttribute(2, "style", $"background: #555 url('{ImageUrl}') center / cover no-repeat; min-height: 120px;{(Wide ? " aspect-ratio: 16 / 9;" : "")}");
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
    }
}

public class MatHeadline6 : ComponentBase
{
    [Parameter] public string Class { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h6");
        builder.AddAttribute(1, "class", Class);
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

public class MatSlideToggle<TValue> : ComponentBase
{
    [Parameter] public TValue Value { get; set; }
    [Parameter] public string Label { get; set; }
    [Parameter] public bool Disabled { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "form-check form-switch");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "checkbox");
        builder.AddAttribute(4, "role", "switch");
        builder.AddAttribute(5, "class", "form-check-input");
        builder.AddAttribute(6, "checked", Value is true);
        builder.AddAttribute(7, "disabled", Disabled);
        builder.CloseElement();
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "form-check-label");
        builder.AddContent(10, Label);
        builder.CloseElement();
        builder.CloseElement();
    }
}

public static class MatIconNames
{
    public const string Lock = "lock";
}

public class MatIcon : ComponentBase
{
    [Parameter] public string Icon { get; set; }
    [Parameter] public string Style { get; set; }

    // Font Awesome (loaded by the client) instead of the Material Icons font.
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "i");
        builder.AddAttribute(1, "class", $"fas fa-{Icon}");
        builder.AddAttribute(2, "style", Style);
        builder.AddAttribute(3, "title", Icon);
        builder.CloseElement();
    }
}

// The code only holds references of these two (never assigned or rendered), so they render nothing.
public class MatButton : ComponentBase
{
    public ElementReference Ref { get; protected set; }
}

public class BaseMatMenu : ComponentBase
{
    /// <summary>
    /// Completes at once and opens nothing, whereas MatBlazor's menu opens anchored to the given
    /// element.
    /// </summary>
    public Task OpenAsync(ElementReference anchor) => Task.CompletedTask;
}
