// Stands in for Blazorise: the enums, inputs (TextEdit, MemoEdit, NumericEdit, DateEdit, TimeEdit) and
// pattern validation the PrinoZa client uses, rendered as native Bootstrap inputs.
using System.Globalization;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

public enum Size { Default, Small }
public enum MaskType { None, RegEx }
public enum ValidationStatus { None, Success, Error }
public enum AutocompleteFilter { StartsWith, Contains }

public abstract class TextInputBase : ComponentBase
{
    [Parameter] public string Text { get; set; }
    [Parameter] public EventCallback<string> TextChanged { get; set; }
    [Parameter] public Expression<Func<string>> TextExpression { get; set; }
    [Parameter] public Size Size { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public string Placeholder { get; set; }

    protected string SizeClass => Size == Size.Small ? " form-control-sm" : "";

    protected void AddCommon(RenderTreeBuilder builder)
    {
        builder.AddAttribute(20, "value", Text);
        builder.AddAttribute(21, "placeholder", Placeholder);
        builder.AddAttribute(22, "readonly", ReadOnly);
        builder.AddAttribute(23, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
    }

    private async Task OnInput(ChangeEventArgs e)
    {
        Text = e.Value?.ToString();
        Changed();
        await TextChanged.InvokeAsync(Text);
    }

    protected virtual void Changed() { }
}

public class TextEdit : TextInputBase
{
    [Parameter] public bool Plaintext { get; set; }
    [Parameter] public string Pattern { get; set; }
    [Parameter] public MaskType MaskType { get; set; }
    [Parameter] public string EditMask { get; set; }
    [Parameter] public RenderFragment Feedback { get; set; }
    [CascadingParameter] private Validation Validation { get; set; }

    private ValidationStatus status;

    protected override void OnParametersSet() => Changed();

    // Inside a Validation with UsePattern the text must match Pattern (and EditMask for MaskType.RegEx).
    protected override void Changed()
    {
        if (Validation is not { UsePattern: true }) return;
        // In this stub a RegEx EditMask is only matched against the finished text, whereas
        // Blazorise applies it as an input mask while the user types.
        var ok = Matches(Pattern) && (MaskType != MaskType.RegEx || Matches(EditMask));
        status = ok ? ValidationStatus.Success : ValidationStatus.Error;
        Validation.Report(status);
    }

    private bool Matches(string regex) => string.IsNullOrEmpty(regex) || Regex.IsMatch(Text ?? "", regex);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "text");
        builder.AddAttribute(2, "class", (Plaintext ? "form-control-plaintext" : "form-control") + SizeClass + (status == ValidationStatus.Error ? " is-invalid" : ""));
        AddCommon(builder);
        builder.CloseElement();
        if (status == ValidationStatus.Error) builder.AddContent(30, Feedback);
    }
}

public class MemoEdit : TextInputBase
{
    [Parameter] public int Rows { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public string Style { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "textarea");
        builder.AddAttribute(1, "class", $"form-control{SizeClass} {Class}");
        builder.AddAttribute(2, "style", Style);
        if (Rows > 0) builder.AddAttribute(3, "rows", Rows);
        AddCommon(builder);
        builder.CloseElement();
    }
}

public class NumericEdit<TValue> : ComponentBase
{
    [Parameter] public TValue Value { get; set; }
    [Parameter] public Size Size { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public bool Plaintext { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public int Decimals { get; set; }

    /// <summary>
    /// This stub only displays Value: it has no ValueChanged and reads nothing back from the input,
    /// whereas Blazorise's NumericEdit reports edits through ValueChanged.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "number");
        builder.AddAttribute(2, "class", (Plaintext ? "form-control-plaintext" : "form-control") + (Size == Size.Small ? " form-control-sm" : ""));
        builder.AddAttribute(3, "value", string.Format(CultureInfo.InvariantCulture, "{0:F" + Decimals + "}", Value));
        builder.AddAttribute(4, "placeholder", Placeholder);
        builder.AddAttribute(5, "readonly", ReadOnly);
        builder.CloseElement();
    }
}

// DateEdit and TimeEdit carry a DateTime (or DateTime?) as TValue, as every caller does.
public class DateEdit<TValue> : ComponentBase
{
    [Parameter] public TValue Date { get; set; }
    [Parameter] public EventCallback<TValue> DateChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> DateExpression { get; set; }
    [Parameter] public DateTime? Min { get; set; }
    [Parameter] public DateTime? Max { get; set; }

    private static string Format(DateTime? d) => d?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "date");
        builder.AddAttribute(2, "class", "form-control");
        builder.AddAttribute(3, "value", Format(Date as DateTime?));
        builder.AddAttribute(4, "min", Format(Min));
        builder.AddAttribute(5, "max", Format(Max));
        builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
        {
            Date = DateTime.TryParseExact(e.Value?.ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? (TValue)(object)d : default;
            await DateChanged.InvokeAsync(Date);
        }));
        builder.CloseElement();
    }
}

public class TimeEdit<TValue> : ComponentBase
{
    [Parameter] public TValue Time { get; set; }
    [Parameter] public EventCallback<TValue> TimeChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> TimeExpression { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "time");
        builder.AddAttribute(2, "class", "form-control");
        builder.AddAttribute(3, "value", (Time as DateTime?)?.ToString("HH:mm", CultureInfo.InvariantCulture));
        builder.AddAttribute(4, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
        {
            // The time keeps the date it had, or takes today's.
            Time = TimeSpan.TryParse(e.Value?.ToString(), CultureInfo.InvariantCulture, out var t) ? (TValue)(object)(((Time as DateTime?) ?? DateTime.Today).Date + t) : default;
            await TimeChanged.InvokeAsync(Time);
        }));
        builder.CloseElement();
    }
}

public class Validation : ComponentBase
{
    [Parameter] public bool UsePattern { get; set; }
    [Parameter] public EventCallback<ValidationStatus> StatusChanged { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    private ValidationStatus status;

    internal void Report(ValidationStatus value)
    {
        if (value == status) return;
        status = value;
        _ = StatusChanged.InvokeAsync(value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Validation>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}

public class ValidationError : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "invalid-feedback d-block");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
