// Stands in for Telerik UI for Blazor: TelerikGrid and its columns, command buttons and search box,
// bound to in-memory Data; sorting, filtering, searching, paging and editing happen here.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    internal interface IGrid
    {
        void Add(GridColumn c);
        void Remove(GridColumn c);
        void Refresh();
        Task Command(string command, object item);
        void Search(string text);
        object EditItem { get; }
    }

    internal sealed class GridRow { public object Item; public bool Editing; }

    public class TelerikGrid<TItem> : DataBoundComponent<TItem>, IGrid
    {
        private readonly List<GridColumn> columns = new();
        private GridState<TItem> state = new();
        private bool stateInit, inserting;
        private TItem original, edit;
        private GridColumn cellColumn, menuColumn;
        private readonly HashSet<string> menuChecks = new();
        private string search;
        private int page = 1;

        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public bool Pageable { get; set; }
        [Parameter] public bool Sortable { get; set; }
        /// <summary>
        /// Groupable, Reorderable, Resizable, ShowColumnMenu and Scrollable are accepted but never
        /// read in this stub, unlike Telerik, where each turns on the matching grid feature.
        /// </summary>
        [Parameter] public bool Groupable { get; set; }
        [Parameter] public bool Reorderable { get; set; }
        [Parameter] public bool Resizable { get; set; }
        [Parameter] public bool ShowColumnMenu { get; set; }
        [Parameter] public bool Scrollable { get; set; }
        [Parameter] public int PageSize { get; set; } = 10;
        [Parameter] public decimal RowHeight { get; set; }
        [Parameter] public SortMode SortMode { get; set; }
        [Parameter] public GridEditMode EditMode { get; set; }
        [Parameter] public GridFilterMode FilterMode { get; set; }
        /// <summary>
        /// FilterMenuType and SelectionMode are never read here, so rows cannot be selected and the
        /// filter menu kind does not change; in Telerik, SelectionMode enables row selection and
        /// FilterMenuType picks between an operator menu and a checkbox list.
        /// </summary>
        [Parameter] public FilterMenuType FilterMenuType { get; set; }
        [Parameter] public GridSelectionMode SelectionMode { get; set; }
        [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateInit { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnCreate { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnUpdate { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnAdd { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnEdit { get; set; }
        [Parameter] public Action<GridRowRenderEventArgs> OnRowRender { get; set; }
        [Parameter] public RenderFragment GridColumns { get; set; }
        [Parameter] public RenderFragment GridToolBar { get; set; }
        [Parameter] public RenderFragment GridToolBarTemplate { get; set; }
        [Parameter] public RenderFragment GridNoRecordsTemplate { get; set; }

        private bool Editing => inserting || original != null;
        object IGrid.EditItem => Editing ? edit : null;
        void IGrid.Add(GridColumn c) { columns.Add(c); Refresh(); }
        void IGrid.Remove(GridColumn c) { columns.Remove(c); Refresh(); }
        void IGrid.Refresh() => Refresh();
        void IGrid.Search(string text) { search = text; page = 1; Refresh(); }

        protected override async Task OnParametersSetAsync()
        {
            if (stateInit) return;
            stateInit = true;
            var args = new GridStateEventArgs<TItem> { GridState = state };
            await OnStateInit.InvokeAsync(args);
            await SetStateAsync(args.GridState);
        }

        public GridState<TItem> GetState() => new()
        {
            SortDescriptors = state.SortDescriptors,
            FilterDescriptors = state.FilterDescriptors,
            InsertedItem = inserting ? edit : default,
            OriginalEditItem = inserting ? default : original,
            EditItem = original != null ? edit : default
        };

        public Task SetStateAsync(GridState<TItem> s)
        {
            s ??= new();
            state = new() { SortDescriptors = s.SortDescriptors ?? new List<SortDescriptor>(), FilterDescriptors = s.FilterDescriptors ?? new List<IFilterDescriptor>() };
            inserting = s.InsertedItem != null;
            original = inserting ? default : s.OriginalEditItem;
            edit = inserting ? s.InsertedItem : original == null ? default : s.EditItem ?? Util.Copy(original);
            cellColumn = null;
            Refresh();
            return Task.CompletedTask;
        }

        async Task IGrid.Command(string command, object item)
        {
            switch (command)
            {
                case "Add":
                    var added = Util.New<TItem>();
                    var addArgs = new GridCommandEventArgs { Item = added };
                    await OnAdd.InvokeAsync(addArgs);
                    if (!addArgs.IsCancelled) { inserting = true; original = default; edit = added; }
                    break;
                case "Edit":
                    // IsCancelled is not checked after OnEdit, so the row always enters edit mode
                    // here; in Telerik, a handler that sets IsCancelled keeps the row out of edit
                    // mode.
                    await OnEdit.InvokeAsync(new GridCommandEventArgs { Item = item });
                    inserting = false; original = (TItem)item; edit = Util.Copy(original); cellColumn = null;
                    break;
                case "Save":
                    if (!Editing) break;
                    var saved = new GridCommandEventArgs { Item = edit };
                    var cb = inserting ? OnCreate : OnUpdate;
                    // Edit mode is left before OnCreate or OnUpdate runs, so a handler that sets
                    // IsCancelled has no effect in this stub; in Telerik, a cancelled create or
                    // update keeps the row in edit mode.
                    Leave();
                    await cb.InvokeAsync(saved);
                    break;
                case "Cancel":
                    // Cancel raises no event in this stub, while Telerik's grid fires OnCancel
                    // here.
                    Leave();
                    break;
            }
            StateHasChanged();
        }

        private void Leave() { inserting = false; original = default; edit = default; cellColumn = null; }

        private async Task CellClick(TItem item, GridColumn col)
        {
            if (EditMode != GridEditMode.Incell || !col.Editable || col.Field == null || cellColumn == col && Equals(original, item)) return;
            if (original != null && OnUpdate.HasDelegate) await OnUpdate.InvokeAsync(new GridCommandEventArgs { Item = edit });
            inserting = false; original = item; edit = Util.Copy(item); cellColumn = col;
        }

        /// <summary>
        /// Operator is ignored and values are compared with Equals or by matching ToString text, so
        /// every descriptor acts as an equality test; Telerik applies the descriptor's operator
        /// instead.
        /// </summary>
        private static bool Match(object item, IFilterDescriptor f) => f switch
        {
            FilterDescriptor d => Same(Util.Get(item, d.Member), d.Value),
            CompositeFilterDescriptor c when c.FilterDescriptors.Count > 0 => c.LogicalOperator == FilterCompositionLogicalOperator.Or
                ? c.FilterDescriptors.Any(x => Match(item, x)) : c.FilterDescriptors.All(x => Match(item, x)),
            _ => true
        };

        private static bool Same(object a, object b) => Equals(a, b) || a != null && b != null && a.ToString() == b.ToString();

        private List<TItem> View()
        {
            IEnumerable<TItem> rows = (Data ?? Array.Empty<TItem>()).ToList();
            rows = rows.Where(r => state.FilterDescriptors.All(f => Match(r, f)));
            if (!string.IsNullOrEmpty(search))
                rows = rows.Where(r => columns.Any(c => Util.Prop(typeof(TItem), c.Field)?.PropertyType == typeof(string)
                    && (Util.Get(r, c.Field) as string ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)));
            IOrderedEnumerable<TItem> sorted = null;
            foreach (var s in state.SortDescriptors)
            {
                Func<TItem, object> key = r => Util.Get(r, s.Member);
                var desc = s.SortDirection == ListSortDirection.Descending;
                sorted = sorted == null ? (desc ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default))
                    : (desc ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
            }
            return (sorted ?? rows).ToList();
        }

        private void SortBy(GridColumn c)
        {
            var list = state.SortDescriptors;
            var cur = list.FirstOrDefault(s => s.Member == c.Field);
            if (SortMode != SortMode.Multiple) { list.Clear(); if (cur != null) list.Add(cur); }
            if (cur == null) list.Add(new SortDescriptor { Member = c.Field });
            else if (cur.SortDirection == ListSortDirection.Ascending) cur.SortDirection = ListSortDirection.Descending;
            else list.Remove(cur);
        }

        private CompositeFilterDescriptor ColumnFilter(GridColumn c) => state.FilterDescriptors.OfType<CompositeFilterDescriptor>()
            .FirstOrDefault(f => f.FilterDescriptors.OfType<FilterDescriptor>().Any(d => d.Member == c.Field));

        private void OpenMenu(GridColumn c)
        {
            menuColumn = menuColumn == c ? null : c;
            menuChecks.Clear();
            foreach (var d in ColumnFilter(c)?.FilterDescriptors.OfType<FilterDescriptor>() ?? Enumerable.Empty<FilterDescriptor>())
                menuChecks.Add(d.Value?.ToString() ?? "");
        }

        private void ApplyChecks(GridColumn c, bool clear)
        {
            var old = ColumnFilter(c);
            if (old != null) state.FilterDescriptors.Remove(old);
            if (!clear && menuChecks.Count > 0)
            {
                var f = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
                foreach (var v in Data?.Select(r => Util.Get(r, c.Field)).Distinct().Where(v => menuChecks.Contains(v?.ToString() ?? "")) ?? Enumerable.Empty<object>())
                    f.FilterDescriptors.Add(new FilterDescriptor { Member = c.Field, Operator = FilterOperator.IsEqualTo, Value = v });
                state.FilterDescriptors.Add(f);
            }
            menuColumn = null; page = 1;
        }

        private static bool Hidden(GridColumn c) => !c.Visible || c.Width == "0" || c.Width == "0px";

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var rows = View();
            var pages = Pageable ? (rows.Count + PageSize - 1) / Math.Max(PageSize, 1) : 1;
            page = Math.Clamp(page, 1, Math.Max(pages, 1));
            var shown = Pageable ? rows.Skip((page - 1) * PageSize).Take(PageSize).ToList() : rows;
            var cols = columns.Where(c => !Hidden(c)).ToList();
            var hasCommands = cols.Any(c => c.Commands != null);

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-grid " + Class);
            b.AddAttribute(2, "style", Util.Style(("width", Width), ("height", Height)));
            Util.Cascade<IGrid>(b, 3, this, c =>
            {
                c.AddContent(0, GridColumns);
                if (GridToolBar != null || GridToolBarTemplate != null)
                {
                    c.OpenElement(1, "div");
                    c.AddAttribute(2, "class", "k-toolbar k-grid-toolbar");
                    c.AddContent(3, GridToolBar);
                    c.AddContent(4, GridToolBarTemplate);
                    c.CloseElement();
                }
            });
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "k-grid-content");
            b.OpenElement(12, "table");
            b.AddAttribute(13, "class", "k-grid-table");
            b.OpenElement(14, "thead");
            b.OpenElement(15, "tr");
            foreach (var c in cols) Header(b, c);
            b.CloseElement();
            b.CloseElement();
            b.OpenElement(20, "tbody");
            if (inserting && EditMode != GridEditMode.Popup) Row(b, edit, cols, true, hasCommands);
            foreach (var r in shown) Row(b, r, cols, false, hasCommands);
            if (shown.Count == 0 && !inserting)
            {
                b.OpenElement(21, "tr");
                b.AddAttribute(22, "class", "k-grid-norecords");
                b.OpenElement(23, "td");
                b.AddAttribute(24, "colspan", Math.Max(cols.Count, 1));
                if (GridNoRecordsTemplate != null) b.AddContent(25, GridNoRecordsTemplate); else b.AddContent(26, "No records available.");
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();
            if (Pageable) Pager(b, this, page, pages, p => page = p);
            if (Editing && EditMode == GridEditMode.Popup) Popup(b, cols);
            b.CloseElement();
        }

        private void Header(RenderTreeBuilder b, GridColumn c)
        {
            var sort = state.SortDescriptors.FirstOrDefault(s => c.Field != null && s.Member == c.Field);
            b.OpenElement(0, "th");
            b.AddAttribute(1, "style", Util.Style(("width", c.Width)));
            b.OpenElement(2, "span");
            b.AddAttribute(3, "class", "k-column-title" + (Sortable && c.Field != null ? " k-sortable" : ""));
            if (Sortable && c.Field != null) b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortBy(c)));
            b.AddContent(5, c.Title ?? Util.Title(typeof(TItem), c.Field));
            if (sort != null) b.AddContent(6, sort.SortDirection == ListSortDirection.Ascending ? " ▲" : " ▼");
            b.CloseElement();
            if (FilterMode == GridFilterMode.FilterMenu && c.Filterable && c.Field != null)
            {
                b.OpenElement(7, "span");
                b.AddAttribute(8, "class", "k-grid-filter" + (ColumnFilter(c) != null ? " k-active" : ""));
                b.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenMenu(c)));
                b.AddContent(10, "⏷");
                b.CloseElement();
                if (menuColumn == c) FilterMenu(b, c);
            }
            b.CloseElement();
        }

        private void FilterMenu(RenderTreeBuilder b, GridColumn c)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-filter-menu");
            if (c.FilterMenuTemplate != null)
            {
                var own = ColumnFilter(c);
                var f = own ?? new CompositeFilterDescriptor { FilterDescriptors = { new FilterDescriptor { Member = c.Field, Operator = FilterOperator.IsEqualTo } } };
                var ctx = new FilterMenuTemplateContext { FilterDescriptor = f };
                ctx.Apply = async () =>
                {
                    if (!state.FilterDescriptors.Contains(f)) state.FilterDescriptors.Add(f);
                    menuColumn = null; page = 1;
                    await InvokeAsync(StateHasChanged);
                };
                b.AddContent(2, c.FilterMenuTemplate(ctx));
                if (c.FilterMenuButtonsTemplate != null) b.AddContent(3, c.FilterMenuButtonsTemplate(ctx));
                else Util.Button(b, this, "k-button-solid-primary", "Filter", ctx.Apply);
            }
            else
            {
                // Without a FilterMenuTemplate, this stub always shows a checkbox list of distinct
                // values, whatever FilterMenuType says; Telerik shows an operator-and-value menu
                // for FilterMenuType.Menu.
                b.OpenElement(4, "ul");
                b.AddAttribute(5, "class", "k-checkbox-list");
                foreach (var v in (Data ?? Array.Empty<TItem>()).Select(r => Util.Get(r, c.Field)?.ToString() ?? "").Distinct().OrderBy(v => v))
                {
                    b.OpenElement(6, "li");
                    b.OpenElement(7, "label");
                    b.OpenElement(8, "input");
                    b.AddAttribute(9, "type", "checkbox");
                    b.AddAttribute(10, "checked", menuChecks.Contains(v));
                    b.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { if (e.Value is true) menuChecks.Add(v); else menuChecks.Remove(v); }));
                    b.CloseElement();
                    b.AddContent(12, v);
                    b.CloseElement();
                    b.CloseElement();
                }
                b.CloseElement();
                Util.Button(b, this, "k-button-solid-primary", "Filter", () => { ApplyChecks(c, false); return Task.CompletedTask; });
                Util.Button(b, this, "", "Clear", () => { ApplyChecks(c, true); return Task.CompletedTask; });
            }
            b.CloseElement();
        }

        private void Row(RenderTreeBuilder b, TItem item, List<GridColumn> cols, bool isNew, bool hasCommands)
        {
            var rowEdit = isNew || original != null && Equals(original, item);
            var shown = rowEdit ? edit : item;
            var args = new GridRowRenderEventArgs { Item = item };
            OnRowRender?.Invoke(args);
            b.OpenElement(0, "tr");
            b.AddAttribute(1, "class", (rowEdit ? "k-grid-edit-row " : "") + args.Class);
            if (RowHeight > 0) b.AddAttribute(2, "style", $"height:{RowHeight}em");
            foreach (var c in cols)
            {
                var editor = rowEdit && c.Editable && c.Field != null && EditMode != GridEditMode.Popup && (EditMode != GridEditMode.Incell || cellColumn == c);
                b.OpenElement(3, "td");
                if (EditMode == GridEditMode.Incell && !rowEdit || EditMode == GridEditMode.Incell && cellColumn != c)
                    b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CellClick(item, c)));
                var row = new GridRow { Item = shown, Editing = rowEdit };
                Util.Cascade(b, 5, row, cell =>
                {
                    if (editor) Editor(cell, c, shown);
                    else if (c.Commands != null) Util.Cascade<IGrid>(cell, 3, this, c.Commands);
                    else if (c.Template != null) cell.AddContent(1, c.Template(shown));
                    else cell.AddContent(2, Util.Format(Util.Get(shown, c.Field), c.DisplayFormat));
                });
                b.CloseElement();
            }
            b.CloseElement();
            if (rowEdit && !hasCommands)
            {
                b.OpenElement(10, "tr");
                b.AddAttribute(11, "class", "k-grid-edit-actions");
                b.OpenElement(12, "td");
                b.AddAttribute(13, "colspan", Math.Max(cols.Count, 1));
                Actions(b);
                b.CloseElement();
                b.CloseElement();
            }
        }

        private void Actions(RenderTreeBuilder b)
        {
            Util.Button(b, this, "k-button-solid-primary k-grid-save-command", "Save", () => ((IGrid)this).Command("Save", null));
            Util.Button(b, this, "k-grid-cancel-command", "Cancel", () => ((IGrid)this).Command("Cancel", null));
        }

        private void Editor(RenderTreeBuilder b, GridColumn c, object item)
        {
            if (c.EditorTemplate != null) { b.AddContent(0, c.EditorTemplate(item)); return; }
            var t = Util.Prop(item.GetType(), c.Field)?.PropertyType;
            if (t == null) return;
            t = Nullable.GetUnderlyingType(t) ?? t;
            var v = Util.Get(item, c.Field);
            b.OpenElement(1, "input");
            b.AddAttribute(2, "class", "k-input");
            if (t == typeof(bool))
            {
                b.AddAttribute(3, "type", "checkbox");
                b.AddAttribute(4, "checked", v is true);
            }
            else
            {
                b.AddAttribute(5, "type", t == typeof(DateTime) ? "date" : t.IsPrimitive || t == typeof(decimal) ? "number" : "text");
                b.AddAttribute(6, "value", v is DateTime d ? d.ToString("yyyy-MM-dd") : v?.ToString());
            }
            b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Util.Set(item, c.Field, e.Value)));
            b.CloseElement();
        }

        private void Popup(RenderTreeBuilder b, List<GridColumn> cols)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-overlay");
            b.CloseElement();
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", "k-window k-centered k-grid-edit-popup");
            b.OpenElement(4, "div");
            b.AddAttribute(5, "class", "k-window-content k-edit-form-container");
            foreach (var c in columns.Where(c => c.Editable && (c.Field != null || c.EditorTemplate != null)))
            {
                b.OpenElement(6, "div");
                b.AddAttribute(7, "class", "k-edit-field");
                b.OpenElement(8, "label");
                b.AddContent(9, c.Title ?? Util.Title(typeof(TItem), c.Field));
                b.CloseElement();
                Editor(b, c, edit);
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "k-window-footer");
            Actions(b);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class GridColumn : ComponentBase, IDisposable
    {
        private string last;
        internal RenderFragment Commands;

        [CascadingParameter] internal IGrid Grid { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string DisplayFormat { get; set; }
        [Parameter] public bool Editable { get; set; } = true;
        [Parameter] public bool ShowColumnMenu { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool Filterable { get; set; } = true;
        [Parameter] public FilterMenuType FilterMenuType { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> EditorTemplate { get; set; }
        [Parameter] public RenderFragment<FilterMenuTemplateContext> FilterMenuTemplate { get; set; }
        [Parameter] public RenderFragment<FilterMenuTemplateContext> FilterMenuButtonsTemplate { get; set; }
        [Parameter] public RenderFragment<GridGroupHeaderTemplateContext> GroupHeaderTemplate { get; set; }

        protected override void OnInitialized() => Grid?.Add(this);

        protected override void OnParametersSet()
        {
            var key = $"{Field}|{Title}|{Width}|{Visible}|{DisplayFormat}|{Editable}";
            if (last != null && key != last) Grid?.Refresh();
            last = key;
        }

        public void Dispose() => Grid?.Remove(this);
    }

#pragma warning disable BL0005 // the command column fills in the column it owns
    public class GridCommandColumn : ComponentBase, IDisposable
    {
        private readonly GridColumn column = new() { Editable = false };

        [CascadingParameter] internal IGrid Grid { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized() => Grid?.Add(column);

        protected override void OnParametersSet()
        {
            column.Title = Title ?? "";
            column.Width = Width;
            column.Commands = ChildContent;
        }

        public void Dispose() => Grid?.Remove(column);
    }
#pragma warning restore BL0005

    public class GridCommandButton : ComponentBase
    {
        [CascadingParameter] internal IGrid Grid { get; set; }
        [CascadingParameter] internal GridRow Row { get; set; }
        [Parameter] public string Command { get; set; }
        [Parameter] public object Icon { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var editing = Row?.Editing == true;
            if (Row != null && (Command is "Save" or "Cancel") != editing) return;
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", $"k-button k-grid-{Command?.ToLowerInvariant()}-command");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Grid?.Command(Command, Row?.Item)));
            b.AddEventStopPropagationAttribute(4, "onclick", true);
            SvgIcons.SvgIcon.Render(b, Icon);
            b.AddContent(5, ChildContent ?? (RenderFragment)(t => t.AddContent(0, Command)));
            b.CloseElement();
        }
    }

    public class GridSearchBox : ComponentBase
    {
        private int typed;

        [CascadingParameter] internal IGrid Grid { get; set; }
        /// <summary>
        /// DebounceDelay defaults to 0 in this stub, so each keystroke searches at once; Telerik's
        /// GridSearchBox defaults to a 300 ms delay.
        /// </summary>
        [Parameter] public int DebounceDelay { get; set; }
        [Parameter] public string Width { get; set; }

        private async Task Input(ChangeEventArgs e)
        {
            var mine = ++typed;
            if (DebounceDelay > 0) await Task.Delay(DebounceDelay);
            if (mine == typed) Grid?.Search(e.Value as string);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "input");
            b.AddAttribute(1, "type", "search");
            b.AddAttribute(2, "class", "k-input k-grid-search");
            b.AddAttribute(3, "placeholder", "Search...");
            b.AddAttribute(4, "style", Util.Style(("width", Width)));
            b.AddAttribute(5, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, Input));
            b.CloseElement();
        }
    }
}
