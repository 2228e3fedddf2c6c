// Stands in for Blazorise: Field, FieldLabel and the Accordion / Collapse family, as Bootstrap markup.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

public abstract class BlockBase : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected void Block(RenderTreeBuilder builder, string element, string cssClass, string style = null)
    {
        builder.OpenElement(0, element);
        builder.AddAttribute(1, "class", cssClass);
        builder.AddAttribute(2, "style", style);
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
    }
}

public class Field : BlockBase
{
    [Parameter] public string Style { get; set; }
    protected override void BuildRenderTree(RenderTreeBuilder builder) => Block(builder, "div", "mb-2", Style);
}

public class FieldLabel : BlockBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => Block(builder, "label", "form-label");
}

public class Accordion : BlockBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => Block(builder, "div", "accordion");
}

// A Collapse always shows its children; the CollapseBody inside the nearest Collapse shows only while that one is Visible.
public class Collapse : BlockBase
{
    [Parameter] public bool Visible { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        builder.OpenComponent<CascadingValue<Collapse>>(2);
        builder.AddComponentParameter(3, "Value", this);
        builder.AddComponentParameter(4, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}

public class CollapseHeader : BlockBase
{
    [Parameter] public string Style { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card-header");
        builder.AddAttribute(2, "role", "button");
        builder.AddAttribute(3, "style", Style);
        builder.AddAttribute(4, "onclick", OnClick);
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}

public class CollapseBody : BlockBase
{
    [Parameter] public string Style { get; set; }
    [CascadingParameter] private Collapse Collapse { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Collapse == null || Collapse.Visible) Block(builder, "div", "card-body", Style);
    }
}
