// Stands in for Blazorise's Autocomplete: a text box with a drop-down of the Data items whose text matches.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

public class Autocomplete<TItem, TValue> : ComponentBase
{
    [Parameter] public IEnumerable<TItem> Data { get; set; }
    [Parameter] public Func<TItem, string> TextField { get; set; }
    [Parameter] public Func<TItem, TValue> ValueField { get; set; }
    [Parameter] public TValue SelectedValue { get; set; }
    [Parameter] public EventCallback<TValue> SelectedValueChanged { get; set; }
    [Parameter] public EventCallback<string> SelectedTextChanged { get; set; }
    [Parameter] public AutocompleteFilter Filter { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public string Style { get; set; }

    private string text;
    private TValue shownValue;
    private bool open;

    protected override void OnParametersSet()
    {
        if (EqualityComparer<TValue>.Default.Equals(SelectedValue, shownValue)) return;
        shownValue = SelectedValue;
        var match = (Data ?? []).Where(i => EqualityComparer<TValue>.Default.Equals(ValueField(i), SelectedValue)).ToList();
        text = match.Count > 0 ? TextField(match[0]) : SelectedValue?.ToString();
    }

    private IEnumerable<TItem> Matches => (Data ?? []).Where(i =>
    {
        var itemText = TextField(i) ?? "";
        return Filter == AutocompleteFilter.Contains
            ? itemText.Contains(text ?? "", StringComparison.OrdinalIgnoreCase)
            : itemText.StartsWith(text ?? "", StringComparison.OrdinalIgnoreCase);
    });

    // The value is raised before the text, so a SelectedTextChanged handler already sees the bound value.
    private async Task Select(TValue value, string selectedText)
    {
        text = selectedText;
        open = false;
        SelectedValue = shownValue = value;
        await SelectedValueChanged.InvokeAsync(value);
        await SelectedTextChanged.InvokeAsync(selectedText);
    }

    private async Task OnInput(ChangeEventArgs e)
    {
        text = e.Value?.ToString();
        open = true;
        if (string.IsNullOrEmpty(text)) await Select(default, "");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "position-relative");
        builder.AddAttribute(2, "style", Style);
        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "type", "text");
        builder.AddAttribute(5, "class", "form-control");
        builder.AddAttribute(6, "value", text);
        builder.AddAttribute(7, "placeholder", Placeholder);
        builder.AddAttribute(8, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        builder.AddAttribute(9, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => open = true));
        builder.AddAttribute(10, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => open = false));
        builder.CloseElement();
        // The list opens on focus even with empty text and lists every item, while Blazorise
        // searches only once MinLength characters are typed, one by default.
        if (open)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "dropdown-menu show w-100");
            builder.AddAttribute(13, "style", "max-height: 15rem; overflow-y: auto");
            foreach (var item in Matches)
            {
                var itemText = TextField(item);
                var value = ValueField(item);
                builder.OpenElement(14, "button");
                builder.AddAttribute(15, "type", "button");
                builder.AddAttribute(16, "class", "dropdown-item");
                // mousedown comes before the input's blur closes the list.
                builder.AddAttribute(17, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(value, itemText)));
                builder.AddContent(18, itemText);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
