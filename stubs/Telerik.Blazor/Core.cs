// Stands in for Telerik UI for Blazor: data-source descriptors, icons, enums, event arguments,
// the dialog factory and the small helpers the stand-in components share.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace Telerik.DataSource
{
    public enum ListSortDirection { Ascending, Descending }
    /// <summary>
    /// Only IsEqualTo exists in this stub, unlike Telerik, whose FilterOperator also offers
    /// operators such as IsNotEqualTo, Contains and IsGreaterThan.
    /// </summary>
    public enum FilterOperator { IsEqualTo }
    public enum FilterCompositionLogicalOperator { And, Or }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public interface IFilterDescriptor { }

    public class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
        public FilterDescriptorCollection FilterDescriptors { get; set; } = new();
    }

    public class FilterDescriptorCollection : Collection<IFilterDescriptor> { }
}

namespace Telerik.DataSource.Extensions { internal static class Placeholder { } }
namespace Telerik.Blazor.Components.Grid { internal static class Placeholder { } }
namespace Telerik.Blazor.Components.Grid.Models { internal static class Placeholder { } }
namespace Telerik.Blazor.Components.Form { internal static class Placeholder { } }
namespace Telerik.Blazor.Components.TabStrip { internal static class Placeholder { } }
namespace Telerik.Blazor.Components.Validation { internal static class Placeholder { } }
namespace Telerik.Blazor.Components.Common.Upload { internal static class Placeholder { } }

namespace Telerik.SvgIcons
{
    public class SvgIcon
    {
        internal string Name, Path;
        /// <summary>
        /// This stub defines only these five icons, each as a single stroked path, while Telerik's
        /// SvgIcon class ships many more.
        /// </summary>
        public static readonly SvgIcon Trash = new() { Name = "trash", Path = "M4 5h16M9 5V3h6v2M6 5l1 16h10l1-16M10 9v8M14 9v8" };
        public static readonly SvgIcon Plus = new() { Name = "plus", Path = "M12 4v16M4 12h16" };
        public static readonly SvgIcon Save = new() { Name = "save", Path = "M4 4h13l3 3v13H4zM8 4v5h8V4M8 20v-6h8v6" };
        public static readonly SvgIcon Menu = new() { Name = "menu", Path = "M3 6h18M3 12h18M3 18h18" };
        public static readonly SvgIcon TableRowDelete = new() { Name = "table-row-delete", Path = "M3 5h18v6H3zM3 11v8h10M15 15l6 6M21 15l-6 6" };

        internal static void Render(RenderTreeBuilder b, object icon)
        {
            if (icon == null) return;
            b.OpenElement(0, "span");
            if (icon is SvgIcon s)
            {
                b.AddAttribute(1, "class", "k-svg-icon k-svg-i-" + s.Name);
                b.AddMarkupContent(2, $"<svg viewBox=\"0 0 24 24\" width=\"1em\" height=\"1em\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><path d=\"{s.Path}\"/></svg>");
            }
            else b.AddAttribute(1, "class", "k-icon k-i-" + icon);
            b.CloseElement();
        }
    }
}

namespace Telerik.Blazor
{
    public class DialogFactory
    {
        internal readonly List<(string Text, string Title, bool Confirm, TaskCompletionSource<bool> Done)> Open = new();
        internal Action Changed;

        public Task AlertAsync(string text, string title) => Show(text, title, false);
        public Task<bool> ConfirmAsync(string text, string title) => Show(text, title, true);

        private Task<bool> Show(string text, string title, bool confirm)
        {
            var done = new TaskCompletionSource<bool>();
            Open.Add((text, title, confirm, done));
            Changed?.Invoke();
            return done.Task;
        }

        internal void Close(int i, bool result)
        {
            var d = Open[i];
            Open.RemoveAt(i);
            Changed?.Invoke();
            d.Done.SetResult(result);
        }
    }
}

namespace Telerik.Blazor.Components
{
    public enum GridEditMode { None, Inline, Incell, Popup }
    public enum GridFilterMode { None, FilterMenu }
    public enum FilterMenuType { Menu, CheckBoxList }
    public enum SortMode { Single, Multiple }
    public enum GridSelectionMode { None, Single, Multiple }
    public enum StringFilterOperator { Contains, StartsWith }
    public enum DrawerMode { Overlay, Push }
    public enum LoaderType { ConvergingSpinner, Pulsing, InfiniteSpinner }
    public enum RadioGroupLayout { Horizontal, Vertical }
    public enum TextAreaResizeMode { None, Vertical, Both, Auto }
    public enum ButtonGroupSelectionMode { Single, Multiple }
    public enum NotificationHorizontalPosition { Center, Left, Right }
    public enum NotificationVerticalPosition { Top, Bottom }
    public enum AnimationType { ZoomIn, Fade, None }

    public interface IEditorTool { }

    public class GridCommandEventArgs { public object Item { get; set; } public bool IsCancelled { get; set; } }
    public class ListViewCommandEventArgs { public object Item { get; set; } }
    public class GridRowRenderEventArgs { public object Item { get; set; } public string Class { get; set; } }
    public class GridGroupHeaderTemplateContext { public object Value { get; set; } }
    public class GridStateEventArgs<TItem> { public GridState<TItem> GridState { get; set; } }

    /// <summary>
    /// GridState here carries only sort, filter and edit members, unlike Telerik's, which also
    /// holds paging, grouping, column, search and selection state.
    /// </summary>
    public class GridState<TItem>
    {
        public ICollection<SortDescriptor> SortDescriptors { get; set; } = new List<SortDescriptor>();
        public ICollection<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
        public TItem InsertedItem { get; set; }
        public TItem OriginalEditItem { get; set; }
        public TItem EditItem { get; set; }
    }

    public class FilterMenuTemplateContext
    {
        internal Func<Task> Apply;
        public CompositeFilterDescriptor FilterDescriptor { get; set; }
        public Task FilterAsync() => Apply();
    }

    public class NotificationModel
    {
        public string Text { get; set; }
        public string ThemeColor { get; set; }
        public string Icon { get; set; }
        public int CloseAfter { get; set; } = 5000;
    }

    public class FileSelectEventArgs { public List<FileSelectFileInfo> Files { get; set; } = new(); }

    public class FileSelectFileInfo
    {
        public string Name { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public bool InvalidExtension { get; set; }
        public Stream Stream { get; set; }
    }

    // Reflection and formatting helpers shared by the grid, list view and inputs.
    internal static class Util
    {
        public static PropertyInfo Prop(Type t, string name) => name == null ? null : t.GetProperty(name);

        // A member the item does not have falls back to the item itself (primitive items).
        public static object Get(object item, string member)
        {
            if (item == null || member == null) return item;
            foreach (var part in member.Split('.'))
            {
                var p = item?.GetType().GetProperty(part);
                if (p == null) return item;
                item = p.GetValue(item);
            }
            return item;
        }

        public static void Set(object item, string member, object value)
        {
            var p = Prop(item.GetType(), member);
            if (p == null || !p.CanWrite) return;
            var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            try { p.SetValue(item, value == null || value as string == "" && t != typeof(string) ? null : t.IsEnum ? Enum.Parse(t, value.ToString()) : Convert.ChangeType(value, t)); }
            catch (FormatException) { }
        }

        public static string Title(Type t, string field) =>
            Prop(t, field)?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? field;

        public static string Format(object v, string format) =>
            v == null ? "" : string.IsNullOrEmpty(format) ? v.ToString() : format.Contains('{') ? string.Format(format, v) : string.Format("{0:" + format + "}", v);

        public static T As<T>(object v) => v is T t ? t : default;

        public static T New<T>()
        {
            try { return Activator.CreateInstance<T>(); } catch (MissingMethodException) { return default; }
        }

        public static T Copy<T>(T item) => item == null ? item
            : (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);

        public static string Style(params (string Name, string Value)[] parts) =>
            string.Concat(parts.Where(p => !string.IsNullOrEmpty(p.Value)).Select(p => $"{p.Name}:{p.Value};")) is { Length: > 0 } s ? s : null;

        public static void Button(RenderTreeBuilder b, object owner, string cls, string text, Func<Task> click, bool enabled = true)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button " + cls);
            b.AddAttribute(3, "disabled", !enabled);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create(owner, click));
            b.AddContent(5, text);
            b.CloseElement();
        }

        public static void Cascade<T>(RenderTreeBuilder b, int seq, T value, RenderFragment content)
        {
            b.OpenComponent<CascadingValue<T>>(seq);
            b.AddComponentParameter(seq + 1, "Value", value);
            b.AddComponentParameter(seq + 2, "IsFixed", true);
            b.AddComponentParameter(seq + 3, "ChildContent", content);
            b.CloseComponent();
        }
    }

    // Data-bound base for the grid and the list view: re-renders when an observable Data changes.
    public abstract class DataBoundComponent<TItem> : ComponentBase, IDisposable
    {
        private INotifyCollectionChanged watched;
        internal bool Attached;

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        protected override void OnInitialized() => Attached = true;

        protected override void OnParametersSet()
        {
            if (ReferenceEquals(watched, Data)) return;
            if (watched != null) watched.CollectionChanged -= OnCollectionChanged;
            watched = Data as INotifyCollectionChanged;
            if (watched != null) watched.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object s, NotifyCollectionChangedEventArgs e) => Refresh();

        internal void Refresh() { if (Attached) InvokeAsync(StateHasChanged); }

        public void Rebind() => Refresh();

        public void Dispose() { if (watched != null) watched.CollectionChanged -= OnCollectionChanged; }

        /// <summary>
        /// This pager offers only previous and next buttons and a page count, unlike Telerik's
        /// pager, which also lists page numbers.
        /// </summary>
        internal static void Pager(RenderTreeBuilder b, object owner, int page, int pages, Action<int> go)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-pager");
            Util.Button(b, owner, "k-pager-nav", "‹", () => { go(page - 1); return Task.CompletedTask; }, page > 1);
            b.OpenElement(2, "span");
            b.AddAttribute(3, "class", "k-pager-info");
            b.AddContent(4, $"Page {page} of {Math.Max(pages, 1)}");
            b.CloseElement();
            Util.Button(b, owner, "k-pager-nav", "›", () => { go(page + 1); return Task.CompletedTask; }, page < pages);
            b.CloseElement();
        }
    }
}
