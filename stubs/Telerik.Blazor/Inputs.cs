// Stands in for Telerik UI for Blazor: value inputs rendered as native inputs. Each raises
// ValueChanged first and OnChange after it, when the user commits (change, pick or blur).
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    public abstract class TelerikInputBase<TValue> : ComponentBase
    {
        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        private protected async Task Change(TValue v, EventCallback<object> onChange, bool commit)
        {
            Value = v;
            await ValueChanged.InvokeAsync(v);
            if (EditContext != null && ValueExpression != null)
                try { EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression)); } catch (ArgumentException) { }
            if (commit) await onChange.InvokeAsync(v);
        }

        private protected EventCallback<ChangeEventArgs> On(Func<string, Task> handler) =>
            EventCallback.Factory.Create<ChangeEventArgs>(this, e => handler(Convert.ToString(e.Value, CultureInfo.InvariantCulture)));

        private protected void Box(RenderTreeBuilder b, string tag, string type, string value, string id, string cls, string style,
            string placeholder, bool enabled, Func<string, Task> input, Func<string, Task> change)
        {
            b.OpenElement(0, tag);
            if (type != null) b.AddAttribute(1, "type", type);
            b.AddAttribute(2, "id", id);
            b.AddAttribute(3, "class", "k-input " + cls);
            b.AddAttribute(4, "style", style);
            b.AddAttribute(5, "placeholder", placeholder);
            b.AddAttribute(6, "disabled", !enabled);
            b.AddAttribute(7, "value", value);
            if (input != null) b.AddAttribute(8, "oninput", On(input));
            if (change != null) b.AddAttribute(9, "onchange", On(change));
        }

        // The suggestion list of the combo box and the auto-complete.
        private protected void List(RenderTreeBuilder b, IEnumerable<(string Text, Func<Task> Pick)> items)
        {
            b.OpenElement(20, "ul");
            b.AddAttribute(21, "class", "k-list k-popup");
            foreach (var (text, pick) in items)
            {
                b.OpenElement(22, "li");
                b.AddAttribute(23, "class", "k-list-item");
                b.AddAttribute(24, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, pick));
                b.AddEventPreventDefaultAttribute(25, "onmousedown", true);
                b.AddContent(26, text);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private protected static bool Matches(string text, string typed, StringFilterOperator op) => string.IsNullOrEmpty(typed) ||
            (op == StringFilterOperator.StartsWith ? text?.StartsWith(typed, StringComparison.OrdinalIgnoreCase) : text?.Contains(typed, StringComparison.OrdinalIgnoreCase)) == true;
    }

    public class TelerikTextBox : TelerikInputBase<string>
    {
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public EventCallback<object> OnChange { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            Box(b, "input", "text", Value, Id, "k-textbox " + Class, Util.Style(("width", Width)), Placeholder, Enabled,
                s => Change(s, OnChange, false), s => OnChange.InvokeAsync(s));
            b.CloseElement();
        }
    }

    public class TelerikTextArea : TelerikInputBase<string>
    {
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public TextAreaResizeMode ResizeMode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var resize = ResizeMode switch { TextAreaResizeMode.None => "none", TextAreaResizeMode.Both => "both", _ => "vertical" };
            Box(b, "textarea", null, Value, null, "k-textarea " + Class, Util.Style(("width", Width), ("resize", resize)), Placeholder, Enabled,
                s => Change(s, OnChange, false), s => OnChange.InvokeAsync(s));
            b.AddAttribute(10, "name", Name);
            b.CloseElement();
        }
    }

    public class TelerikNumericTextBox<T> : TelerikInputBase<T>
    {
        private bool focused, hasMin, hasMax;

        [Parameter] public T Min { get; set; }
        [Parameter] public T Max { get; set; }
        [Parameter] public bool Arrows { get; set; } = true;
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string Id { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string Format { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public EventCallback OnBlur { get; set; }

        public override Task SetParametersAsync(ParameterView parameters)
        {
            hasMin = parameters.TryGetValue<T>(nameof(Min), out _);
            hasMax = parameters.TryGetValue<T>(nameof(Max), out _);
            return base.SetParametersAsync(parameters);
        }

        private T Clamp(T v) =>
            hasMin && Comparer<T>.Default.Compare(v, Min) < 0 ? Min : hasMax && Comparer<T>.Default.Compare(v, Max) > 0 ? Max : v;

        private async Task Typed(string s, bool commit)
        {
            if (!BindConverter.TryConvertTo<T>(s, CultureInfo.CurrentCulture, out var v)) v = Value;
            if (commit) v = Clamp(v);
            if (!Equals(v, Value) || !commit) await Change(v, OnChange, false);
            if (commit) await OnChange.InvokeAsync(Value);
        }

        private Task Step(int by)
        {
            var t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            var v = Clamp((T)Convert.ChangeType(Convert.ToDecimal((object)Value ?? 0) + by, t));
            return Change(v, OnChange, true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var text = focused || string.IsNullOrEmpty(Format) || Value == null ? Convert.ToString(Value, CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, "{0:" + Format + "}", Value);
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", $"k-numerictextbox k-input-{Size ?? "md"} {Class}");
            Box(b, "input", "text", text, Id, "k-input-inner", null, null, Enabled, s => Typed(s, false), s => Typed(s, true));
            b.AddAttribute(10, "inputmode", "decimal");
            b.AddAttribute(11, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => focused = true));
            b.AddAttribute(12, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => { focused = false; return OnBlur.InvokeAsync(); }));
            b.CloseElement();
            if (Arrows && Enabled)
            {
                Util.Button(b, this, "k-spinner-increase", "▲", () => Step(1));
                Util.Button(b, this, "k-spinner-decrease", "▼", () => Step(-1));
            }
            b.CloseElement();
        }
    }

    public class TelerikDatePicker<T> : TelerikInputBase<T>
    {
        [Parameter] public DateTime Min { get; set; }
        [Parameter] public DateTime Max { get; set; }
        /// <summary>
        /// Format is never read, so the native date input shows the date in the browser's own
        /// format, whereas Telerik uses this format string for the picker's text.
        /// </summary>
        [Parameter] public string Format { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }

        private Task Picked(string s)
        {
            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, out var d)) return Change(default, OnChange, true);
            if (Min != default && d < Min.Date) d = Min.Date;
            if (Max != default && d > Max) d = Max.Date;
            return Change((T)(object)d, OnChange, true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            Box(b, "input", "date", (Value as DateTime?)?.ToString("yyyy-MM-dd"), null, "k-datepicker " + Class, Util.Style(("width", Width)), null, true, null, Picked);
            if (Min != default) b.AddAttribute(10, "min", Min.ToString("yyyy-MM-dd"));
            if (Max != default) b.AddAttribute(11, "max", Max.ToString("yyyy-MM-dd"));
            b.CloseElement();
        }
    }

    public class TelerikTimePicker<T> : TelerikInputBase<T>
    {
        [Parameter] public string Class { get; set; }
        [Parameter] public string Width { get; set; }

        private Task Picked(string s) => TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out var t)
            ? Change((T)(object)(((Value as DateTime?) ?? DateTime.Today).Date + t), default, true)
            : Change(default, default, true);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            Box(b, "input", "time", (Value as DateTime?)?.ToString("HH:mm"), null, "k-timepicker " + Class, Util.Style(("width", Width)), null, true, null, Picked);
            b.CloseElement();
        }
    }

    public class TelerikSwitch<TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string OnLabel { get; set; }
        [Parameter] public string OffLabel { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var on = Value is true;
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "role", "switch");
            b.AddAttribute(3, "id", Id);
            b.AddAttribute(4, "class", $"k-switch k-switch-{(on ? "on" : "off")} k-switch-{Size ?? "md"} {Class}");
            b.AddAttribute(5, "style", Util.Style(("width", Width)));
            b.AddAttribute(6, "aria-checked", on ? "true" : "false");
            b.AddAttribute(7, "disabled", !Enabled);
            b.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Change(Util.As<TValue>(!on), OnChange, true)));
            b.OpenElement(9, "span");
            b.AddAttribute(10, "class", "k-switch-label");
            b.AddContent(11, on ? OnLabel : OffLabel);
            b.CloseElement();
            b.AddMarkupContent(12, "<span class=\"k-switch-thumb\"></span>");
            b.CloseElement();
        }
    }

    public class TelerikCheckBox<TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public Expression<Func<TValue>> For { get; set; }
        [Parameter] public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            b.AddAttribute(1, "type", "checkbox");
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", "k-checkbox");
            b.AddAttribute(4, "checked", Value is true);
            b.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Change(Util.As<TValue>(e.Value is true), default, true)));
            b.CloseElement();
        }
    }

    public class TelerikRadioGroup<TItem, TValue> : TelerikInputBase<TValue>
    {
        private readonly string name = "rg" + Guid.NewGuid().ToString("N");

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string ValueField { get; set; } = "Value";
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public RadioGroupLayout Layout { get; set; } = RadioGroupLayout.Vertical;
        [Parameter] public bool Enabled { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "ul");
            b.AddAttribute(1, "class", "k-radio-list k-radio-list-" + Layout.ToString().ToLowerInvariant());
            foreach (var item in Data ?? Enumerable.Empty<TItem>())
            {
                var v = Util.Get(item, ValueField);
                b.OpenElement(2, "li");
                b.AddAttribute(3, "class", "k-radio-list-item");
                b.OpenElement(4, "label");
                b.OpenElement(5, "input");
                b.AddAttribute(6, "type", "radio");
                b.AddAttribute(7, "class", "k-radio");
                b.AddAttribute(8, "name", name);
                b.AddAttribute(9, "checked", Equals(v, Value));
                b.AddAttribute(10, "disabled", !Enabled);
                b.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => Change(Util.As<TValue>(v), OnChange, true)));
                b.CloseElement();
                b.AddContent(12, Util.Get(item, TextField)?.ToString());
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class TelerikDropDownList<TItem, TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string ValueField { get; set; } = "Value";
        [Parameter] public string Width { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public RenderFragment DropDownListSettings { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var items = Data?.ToList() ?? new List<TItem>();
            var at = items.FindIndex(i => Equals(Util.Get(i, ValueField), Value));
            b.OpenElement(0, "select");
            b.AddAttribute(1, "class", "k-dropdownlist k-picker " + Class);
            b.AddAttribute(2, "style", Util.Style(("width", Width)));
            b.AddAttribute(3, "disabled", !Enabled);
            b.AddAttribute(4, "value", at.ToString(CultureInfo.InvariantCulture));
            b.AddAttribute(5, "onchange", On(s => int.TryParse(s, out var i) && i >= 0 && i < items.Count
                ? Change(Util.As<TValue>(Util.Get(items[i], ValueField)), OnChange, true) : Task.CompletedTask));
            if (at < 0)
            {
                b.OpenElement(6, "option");
                b.AddAttribute(7, "value", "-1");
                b.CloseElement();
            }
            for (var i = 0; i < items.Count; i++)
            {
                b.OpenElement(8, "option");
                b.AddAttribute(9, "value", i.ToString(CultureInfo.InvariantCulture));
                b.AddContent(10, Util.Get(items[i], TextField)?.ToString());
                b.CloseElement();
            }
            b.CloseElement();
            b.AddContent(11, DropDownListSettings);
        }
    }

    /// <summary>
    /// This component renders nothing, and its Height and Width have no effect in this stub, unlike
    /// Telerik, where they set the size of the drop-down list's popup.
    /// </summary>
    public class DropDownListPopupSettings : ComponentBase
    {
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
    }

    /// <summary>
    /// This component renders nothing, and its Height and Width have no effect in this stub, unlike
    /// Telerik, where they set the size of the combo box popup.
    /// </summary>
    public class ComboBoxPopupSettings : ComponentBase
    {
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
    }

    public class TelerikComboBox<TItem, TValue> : TelerikInputBase<TValue>
    {
        private string typed;
        private bool open;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string ValueField { get; set; } = "Value";
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public bool Filterable { get; set; }
        [Parameter] public bool ClearButton { get; set; } = true;
        [Parameter] public bool ShowClearButton { get; set; } = true;
        [Parameter] public StringFilterOperator FilterOperator { get; set; }
        [Parameter] public RenderFragment ComboBoxSettings { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private string Text(TItem i) => Util.Get(i, TextField)?.ToString();

        private List<TItem> Shown() => (Data ?? Enumerable.Empty<TItem>()).Where(i => !Filterable || Matches(Text(i), typed, FilterOperator)).ToList();

        private Task Pick(TItem item)
        {
            typed = null; open = false;
            return Change(Util.As<TValue>(Util.Get(item, ValueField)), OnChange, true);
        }

        private Task Key(KeyboardEventArgs e)
        {
            if (e.Key == "Escape") { open = false; typed = null; }
            if (e.Key == "Enter" && open && Shown().Count > 0) return Pick(Shown()[0]);
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var current = (Data ?? Enumerable.Empty<TItem>()).Where(i => Equals(Util.Get(i, ValueField), Value)).Select(Text).FirstOrDefault();
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "k-combobox k-picker " + Class);
            b.AddAttribute(2, "style", Util.Style(("width", Width), ("position", "relative")));
            Box(b, "input", "text", typed ?? current, null, "k-input-inner", null, Placeholder, true,
                s => { typed = s; open = true; return Task.CompletedTask; }, null);
            b.AddAttribute(10, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, Key));
            b.AddAttribute(11, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => { open = false; typed = null; }));
            b.CloseElement();
            if (ClearButton && ShowClearButton && current != null)
                Util.Button(b, this, "k-clear-value", "×", () => { typed = null; return Change(default, OnChange, true); });
            b.OpenElement(12, "button");
            b.AddAttribute(13, "type", "button");
            b.AddAttribute(14, "class", "k-button k-input-button");
            b.AddAttribute(15, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
            b.AddEventPreventDefaultAttribute(16, "onmousedown", true);
            b.AddContent(17, "⌄");
            b.CloseElement();
            if (open) List(b, Shown().Select(i => (Text(i), (Func<Task>)(() => Pick(i)))));
            b.CloseElement();
            b.AddContent(30, ComboBoxSettings);
            b.AddContent(31, ChildContent);
        }
    }

    public class TelerikAutoComplete<TItem> : TelerikInputBase<string>
    {
        private bool open;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string ValueField { get; set; } = "Value";
        [Parameter] public bool ClearButton { get; set; } = true;
        [Parameter] public bool Filterable { get; set; }
        /// <summary>
        /// The delay is ignored here, so ValueChanged fires on every input event, whereas Telerik
        /// waits this many milliseconds after the last keystroke before raising ValueChanged.
        /// </summary>
        [Parameter] public int DebounceDelay { get; set; }
        [Parameter] public StringFilterOperator FilterOperator { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }

        private Task Pick(string text) { open = false; return Change(text, OnChange, true); }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "k-autocomplete " + Class);
            b.AddAttribute(2, "style", "position:relative");
            Box(b, "input", "text", Value, Id, "k-input-inner", null, Placeholder, true,
                s => { open = true; return Change(s, OnChange, false); }, s => OnChange.InvokeAsync(s));
            b.AddAttribute(10, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => open = false));
            b.CloseElement();
            if (ClearButton && !string.IsNullOrEmpty(Value)) Util.Button(b, this, "k-clear-value", "×", () => Pick(""));
            if (open && !string.IsNullOrEmpty(Value))
                List(b, (Data ?? Enumerable.Empty<TItem>()).Select(i => Util.Get(i, ValueField)?.ToString())
                    .Where(t => Matches(t, Value, FilterOperator)).Distinct().Take(50).Select(t => (t, (Func<Task>)(() => Pick(t)))));
            b.CloseElement();
        }
    }
}
