// Stands in for Telerik UI for Blazor: root component, window, list view, buttons, layout and
// feedback components, drawer, file select, PDF viewer and validation summary.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.SvgIcons;

namespace Telerik.Blazor.Components
{
    public class TelerikRootComponent : ComponentBase
    {
        private readonly DialogFactory dialogs = new();

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized() => dialogs.Changed = () => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-root");
            Util.Cascade(b, 2, dialogs, ChildContent);
            for (var i = 0; i < dialogs.Open.Count; i++)
            {
                var (text, title, confirm, _) = dialogs.Open[i];
                var n = i;
                b.OpenElement(10, "div");
                b.AddAttribute(11, "class", "k-overlay");
                b.CloseElement();
                b.OpenElement(12, "div");
                b.AddAttribute(13, "class", "k-window k-dialog k-centered");
                b.AddAttribute(14, "role", "dialog");
                b.OpenElement(16, "div");
                b.AddAttribute(17, "class", "k-window-titlebar");
                b.AddContent(18, title);
                b.CloseElement();
                b.OpenElement(19, "div");
                b.AddAttribute(20, "class", "k-window-content");
                b.AddContent(21, text);
                b.CloseElement();
                b.OpenElement(22, "div");
                b.AddAttribute(23, "class", "k-dialog-actions");
                Util.Button(b, this, "k-button-solid-primary", "OK", () => { dialogs.Close(n, true); return Task.CompletedTask; });
                if (confirm) Util.Button(b, this, "", "Cancel", () => { dialogs.Close(n, false); return Task.CompletedTask; });
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>
    /// Centered and Draggable are accepted but never read. The window is centered whenever Top and
    /// Left are both null, and it cannot be dragged, whereas Telerik's Window can be moved by its
    /// title bar when Draggable is set.
    /// </summary>
    public class TelerikWindow : ComponentBase
    {
        private bool shown;

        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public bool Modal { get; set; }
        [Parameter] public bool Centered { get; set; }
        [Parameter] public bool Draggable { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Top { get; set; }
        [Parameter] public string Left { get; set; }
        [Parameter] public string MaxWidth { get; set; }
        [Parameter] public string MaxHeight { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public RenderFragment WindowTitle { get; set; }
        [Parameter] public RenderFragment WindowContent { get; set; }
        [Parameter] public RenderFragment WindowActions { get; set; }
        [Parameter] public RenderFragment WindowFooter { get; set; }

        protected override void OnParametersSet() => shown = Visible;

        internal async Task Close()
        {
            shown = false;
            await VisibleChanged.InvokeAsync(false);
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!shown) return;
            if (Modal)
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "k-overlay");
                b.CloseElement();
            }
            var placed = Top != null || Left != null;
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", $"k-window{(placed ? "" : " k-centered")}{(ThemeColor != null ? " k-window-" + ThemeColor : "")} {Class}");
            b.AddAttribute(4, "role", "dialog");
            b.AddAttribute(5, "style", Util.Style(("width", Width), ("height", Height), ("top", Top), ("left", Left), ("max-width", MaxWidth), ("max-height", MaxHeight)));
            b.OpenElement(6, "div");
            b.AddAttribute(7, "class", "k-window-titlebar");
            b.OpenElement(8, "span");
            b.AddAttribute(9, "class", "k-window-title");
            b.AddContent(10, WindowTitle);
            b.CloseElement();
            b.OpenElement(11, "div");
            b.AddAttribute(12, "class", "k-window-actions");
            Util.Cascade(b, 13, this, WindowActions);
            b.CloseElement();
            b.CloseElement();
            b.OpenElement(20, "div");
            b.AddAttribute(21, "class", "k-window-content");
            b.AddContent(22, WindowContent);
            b.CloseElement();
            if (WindowFooter != null)
            {
                b.OpenElement(23, "div");
                b.AddAttribute(24, "class", "k-window-footer");
                b.AddContent(25, WindowFooter);
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class WindowAction : ComponentBase
    {
        [CascadingParameter] private TelerikWindow Window { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public object Icon { get; set; }

        /// <summary>
        /// Only the Close name has built-in behaviour here. Telerik's Minimize, Maximize and
        /// Restore actions do nothing unless OnClick is set, and a set OnClick always takes the
        /// place of the Close behaviour.
        /// </summary>
        private Task Click(MouseEventArgs e) => OnClick.HasDelegate ? OnClick.InvokeAsync(e) : Name == "Close" && Window != null ? Window.Close() : Task.CompletedTask;

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button k-window-action");
            b.AddAttribute(3, "title", Name);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            if (Icon != null) SvgIcon.Render(b, Icon); else b.AddContent(5, Name == "Close" ? "×" : Name);
            b.CloseElement();
        }
    }

    internal interface IListView { Task Command(string command, object item); }
    internal sealed class ListViewItem { public object Item; }

    public class TelerikListView<TItem> : DataBoundComponent<TItem>, IListView
    {
        private TItem editing, original;
        private bool adding, isEditing;
        private int current = 1, lastPage;

        [Parameter] public RenderFragment<TItem> Template { get; set; }
        [Parameter] public RenderFragment<TItem> EditTemplate { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment FooterTemplate { get; set; }
        [Parameter] public bool Pageable { get; set; }
        [Parameter] public bool ShowAdd { get; set; }
        [Parameter] public int PageSize { get; set; } = 10;
        [Parameter] public int Page { get; set; } = 1;
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnCreate { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnUpdate { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnDelete { get; set; }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Telerik's ListView reports page changes through PageChanged so Page can be two-way
            // bound. There is no PageChanged here, so a page chosen in the pager stays inside this
            // component and the parent's Page is never updated.
            if (Page != lastPage) current = lastPage = Page;
        }

        async Task IListView.Command(string command, object item)
        {
            switch (command)
            {
                case "Add": adding = isEditing = true; editing = Util.New<TItem>(); original = default; break;
                case "Edit": adding = false; isEditing = true; original = (TItem)item; editing = Util.Copy(original); break;
                case "Save":
                    if (!isEditing) break;
                    var args = new ListViewCommandEventArgs { Item = editing };
                    var cb = adding ? OnCreate : OnUpdate;
                    adding = isEditing = false;
                    await cb.InvokeAsync(args);
                    break;
                case "Cancel": adding = isEditing = false; break;
                case "Delete": await OnDelete.InvokeAsync(new ListViewCommandEventArgs { Item = item }); break;
            }
            StateHasChanged();
        }

        private void Item(RenderTreeBuilder b, TItem item, bool edit)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", edit ? "k-listview-item k-listview-edit" : "k-listview-item");
            Util.Cascade(b, 2, new ListViewItem { Item = item }, (edit ? EditTemplate : Template)?.Invoke(item));
            b.CloseElement();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var all = Data?.ToList() ?? new List<TItem>();
            var size = Math.Max(PageSize, 1);
            var pages = (all.Count + size - 1) / size;
            current = Math.Clamp(current, 1, Math.Max(pages, 1));
            var shown = Pageable ? all.Skip((current - 1) * size).Take(size) : all;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-listview " + Class);
            b.AddAttribute(2, "style", Util.Style(("width", Width), ("height", Height)));
            Util.Cascade<IListView>(b, 3, this, c =>
            {
                c.OpenElement(0, "div");
                c.AddAttribute(1, "class", "k-listview-header");
                c.AddContent(2, HeaderTemplate);
                c.CloseElement();
                c.OpenElement(3, "div");
                c.AddAttribute(4, "class", "k-listview-content");
                if (adding) Item(c, editing, true);
                foreach (var item in shown)
                {
                    var edit = isEditing && !adding && Equals(item, original);
                    Item(c, edit ? editing : item, edit);
                }
                c.CloseElement();
                if (FooterTemplate != null)
                {
                    c.OpenElement(5, "div");
                    c.AddAttribute(6, "class", "k-listview-footer");
                    c.AddContent(7, FooterTemplate);
                    c.CloseElement();
                }
            });
            if (Pageable) Pager(b, this, current, pages, p => current = p);
            b.CloseElement();
        }
    }

    public class ListViewCommandButton : ComponentBase
    {
        [CascadingParameter] private IListView List { get; set; }
        [CascadingParameter] private ListViewItem Context { get; set; }
        [Parameter] public string Command { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public object Icon { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private async Task Click()
        {
            await OnClick.InvokeAsync(new ListViewCommandEventArgs { Item = Context?.Item });
            if (Command != null && List != null) await List.Command(Command, Context?.Item);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button " + Class);
            b.AddAttribute(3, "disabled", !Enabled);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            SvgIcon.Render(b, Icon);
            b.AddContent(5, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikButton : ComponentBase
    {
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public object Icon { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", $"k-button k-button-solid-{ThemeColor ?? "base"} {Class}");
            b.AddAttribute(4, "title", Title);
            b.AddAttribute(5, "disabled", !Enabled);
            b.AddAttribute(6, "onclick", OnClick);
            SvgIcon.Render(b, Icon);
            b.AddContent(7, ChildContent);
            b.CloseElement();
        }
    }

    /// <summary>
    /// Unlike Telerik's ToggleButton, this one takes no child content or icon and has no
    /// SelectedChanged. It renders an empty button, Selected changes only when the parent passes a
    /// new value, and a click only raises OnClick.
    /// </summary>
    public class TelerikToggleButton : ComponentBase
    {
        [Parameter] public string Class { get; set; }
        [Parameter] public bool Selected { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", $"k-button k-toggle-button{(Selected ? " k-selected" : "")} {Class}");
            b.AddAttribute(3, "aria-pressed", Selected ? "true" : "false");
            b.AddAttribute(4, "onclick", OnClick);
            b.CloseElement();
        }
    }

    public class TelerikButtonGroup : ComponentBase
    {
        internal readonly List<ButtonGroupToggleButton> Buttons = new();

        [Parameter] public ButtonGroupSelectionMode SelectionMode { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-button-group");
            b.AddAttribute(2, "role", "group");
            Util.Cascade(b, 3, this, ChildContent);
            b.CloseElement();
        }
    }

    public class ButtonGroupToggleButton : ComponentBase, IDisposable
    {
        internal bool On;

        [CascadingParameter] private TelerikButtonGroup Group { get; set; }
        [Parameter] public bool Selected { get; set; }
        [Parameter] public EventCallback<bool> SelectedChanged { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized() => Group?.Buttons.Add(this);
        protected override void OnParametersSet() => On = Selected;
        public void Dispose() => Group?.Buttons.Remove(this);

        private async Task Click(MouseEventArgs e)
        {
            var single = Group?.SelectionMode == ButtonGroupSelectionMode.Single;
            if (single)
                foreach (var other in Group.Buttons.Where(x => x != this && x.On).ToList())
                {
                    other.On = false;
                    await other.SelectedChanged.InvokeAsync(false);
                    other.StateHasChanged();
                }
            if (!single || !On)
            {
                On = !On;
                await SelectedChanged.InvokeAsync(On);
            }
            await OnClick.InvokeAsync(e);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button k-toggle-button" + (On ? " k-selected" : ""));
            b.AddAttribute(3, "title", Title);
            b.AddAttribute(4, "aria-pressed", On ? "true" : "false");
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            b.AddContent(6, ChildContent);
            b.CloseElement();
        }
    }

    public class TelerikCard : ComponentBase
    {
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-card " + Class);
            b.AddContent(2, ChildContent);
            b.CloseElement();
        }
    }

    // The browser's own title tooltip is shown for the targeted elements.
    public class TelerikTooltip : ComponentBase
    {
        [Parameter] public string TargetSelector { get; set; }
    }

    public class TelerikLoader : ComponentBase
    {
        [Parameter] public LoaderType Type { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public string Class { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", $"k-loader k-loader-{Type.ToString().ToLowerInvariant()} k-loader-{ThemeColor?.ToLowerInvariant() ?? "primary"} k-loader-{Size ?? "md"} {Class}");
            b.AddAttribute(2, "role", "status");
            b.AddMarkupContent(3, "<span class=\"k-loader-segment\"></span><span class=\"k-loader-segment\"></span><span class=\"k-loader-segment\"></span>");
            b.CloseElement();
        }
    }

    public class TelerikLoaderContainer : ComponentBase
    {
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public string OverlayThemeColor { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment Template { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (!Visible) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-loader-container k-loader-container-overlay-{OverlayThemeColor ?? "dark"} {Class}");
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", "k-loader-container-inner");
            if (Template != null) b.AddContent(4, Template);
            else { b.OpenComponent<TelerikLoader>(5); b.CloseComponent(); }
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class TelerikNotification : ComponentBase
    {
        private readonly List<NotificationModel> shown = new();

        [Parameter] public NotificationHorizontalPosition HorizontalPosition { get; set; } = NotificationHorizontalPosition.Right;
        [Parameter] public NotificationVerticalPosition VerticalPosition { get; set; } = NotificationVerticalPosition.Bottom;
        [Parameter] public AnimationType AnimationType { get; set; }
        [Parameter] public string Class { get; set; }

        public void Show(NotificationModel model)
        {
            shown.Add(model);
            InvokeAsync(StateHasChanged);
            // In Telerik's Notification, a CloseAfter of 0 keeps the notification until the user
            // closes it. Here 0 or less falls back to 5000 ms. A close mark is also always
            // rendered, whatever the model's Closable setting.
            _ = Task.Delay(model.CloseAfter > 0 ? model.CloseAfter : 5000).ContinueWith(_ => Hide(model));
        }

        private Task Hide(NotificationModel model) => InvokeAsync(() => { if (shown.Remove(model)) StateHasChanged(); });

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-notification-group k-pos-{VerticalPosition.ToString().ToLowerInvariant()} k-pos-{HorizontalPosition.ToString().ToLowerInvariant()} {Class}");
            foreach (var n in shown)
            {
                b.OpenElement(2, "div");
                b.AddAttribute(3, "class", $"k-notification k-notification-{n.ThemeColor ?? "base"} k-anim-{AnimationType.ToString().ToLowerInvariant()}");
                b.AddAttribute(4, "role", "alert");
                SvgIcon.Render(b, n.Icon);
                b.OpenElement(5, "span");
                b.AddAttribute(6, "class", "k-notification-content");
                b.AddContent(7, n.Text);
                b.CloseElement();
                b.OpenElement(8, "span");
                b.AddAttribute(9, "class", "k-notification-close");
                b.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Hide(n)));
                b.AddContent(11, "×");
                b.CloseElement();
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    public class TelerikMediaQuery : ComponentBase, IAsyncDisposable
    {
        private readonly string id = Guid.NewGuid().ToString("N");
        private DotNetObjectReference<Callback> reference;

        [Inject] private IJSRuntime JS { get; set; }
        [Parameter] public string Media { get; set; }
        [Parameter] public EventCallback<bool> OnChange { get; set; }

        private sealed class Callback
        {
            public TelerikMediaQuery Owner;
            [JSInvokable] public Task Changed(bool matches) => Owner.InvokeAsync(() => Owner.OnChange.InvokeAsync(matches));
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;
            reference = DotNetObjectReference.Create(new Callback { Owner = this });
            await JS.InvokeVoidAsync("telerikStandIn.mediaQuery", id, reference, Media);
        }

        public async ValueTask DisposeAsync()
        {
            if (reference == null) return;
            try { await JS.InvokeVoidAsync("telerikStandIn.mediaQueryEnd", id); } catch (JSDisconnectedException) { }
            reference.Dispose();
        }
    }

    public class TelerikDrawer<TItem> : ComponentBase
    {
        private bool attached;

        [Parameter] public IEnumerable<TItem> Data { get; set; }
        [Parameter] public bool MiniMode { get; set; }
        [Parameter] public bool Expanded { get; set; }
        [Parameter] public EventCallback<bool> ExpandedChanged { get; set; }
        [Parameter] public DrawerMode Mode { get; set; }
        [Parameter] public EventCallback<TItem> SelectedItemChanged { get; set; }
        [Parameter] public RenderFragment<IEnumerable<TItem>> Template { get; set; }
        [Parameter] public RenderFragment DrawerContent { get; set; }

        protected override void OnInitialized() => attached = true;

        public async Task ToggleAsync()
        {
            Expanded = !Expanded;
            await ExpandedChanged.InvokeAsync(Expanded);
            if (attached) StateHasChanged();
        }

        private async Task Select(TItem item)
        {
            await SelectedItemChanged.InvokeAsync(item);
            if (Mode == DrawerMode.Overlay && Expanded) await ToggleAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", $"k-drawer-container k-drawer-{Mode.ToString().ToLowerInvariant()}{(Expanded ? " k-drawer-expanded" : "")}");
            // MiniMode is never read. A collapsed drawer renders no item list at all, whereas
            // Telerik's drawer in mini mode keeps a narrow strip of item icons while collapsed.
            // The default item template here shows only the Text value, without an icon.
            if (Expanded)
            {
                if (Mode == DrawerMode.Overlay)
                {
                    b.OpenElement(2, "div");
                    b.AddAttribute(3, "class", "k-overlay k-drawer-overlay");
                    b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleAsync));
                    b.CloseElement();
                }
                b.OpenElement(5, "nav");
                b.AddAttribute(6, "class", "k-drawer");
                if (Template != null) b.AddContent(7, Template(Data ?? Enumerable.Empty<TItem>()));
                else
                {
                    b.OpenElement(8, "ul");
                    b.AddAttribute(9, "class", "k-drawer-items");
                    foreach (var item in Data ?? Enumerable.Empty<TItem>())
                    {
                        b.OpenElement(10, "li");
                        b.AddAttribute(11, "class", "k-drawer-item");
                        b.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(item)));
                        b.AddContent(13, Util.Get(item, "Text")?.ToString());
                        b.CloseElement();
                    }
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.OpenElement(20, "div");
            b.AddAttribute(21, "class", "k-drawer-content");
            b.AddContent(22, DrawerContent);
            b.CloseElement();
            b.CloseElement();
        }
    }

    public class TelerikFileSelect : ComponentBase
    {
        [Parameter] public List<string> AllowedExtensions { get; set; }
        /// <summary>
        /// MaxFileSize is never checked. Telerik's FileSelect marks oversized files through
        /// InvalidMaxFileSize, but here every file is passed on, with only InvalidExtension set.
        /// </summary>
        [Parameter] public int MaxFileSize { get; set; }
        [Parameter] public EventCallback<FileSelectEventArgs> OnSelect { get; set; }
        [Parameter] public bool Multiple { get; set; }

        private Task Picked(InputFileChangeEventArgs e)
        {
            var args = new FileSelectEventArgs();
            foreach (var f in e.GetMultipleFiles(Multiple ? int.MaxValue : 1))
            {
                var ext = Path.GetExtension(f.Name);
                args.Files.Add(new FileSelectFileInfo
                {
                    Name = f.Name,
                    Extension = ext,
                    Size = f.Size,
                    InvalidExtension = AllowedExtensions?.Count > 0 && !AllowedExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase),
                    Stream = f.OpenReadStream(long.MaxValue)
                });
            }
            return OnSelect.InvokeAsync(args);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<InputFile>(0);
            b.AddComponentParameter(1, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, Picked));
            b.AddAttribute(2, "class", "k-upload k-file-select");
            b.AddAttribute(3, "multiple", Multiple);
            if (AllowedExtensions?.Count > 0) b.AddAttribute(4, "accept", string.Join(",", AllowedExtensions));
            b.CloseComponent();
        }
    }

    public class TelerikPdfViewer : ComponentBase
    {
        private ElementReference frame;
        private byte[] rendered;

        [Inject] private IJSRuntime JS { get; set; }
        [Parameter] public byte[] Data { get; set; }
        [Parameter] public string Height { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (ReferenceEquals(rendered, Data)) return;
            rendered = Data;
            await JS.InvokeVoidAsync("telerikStandIn.showPdf", frame, Data);
        }

        /// <summary>
        /// Only a bare frame filled by script is rendered here, without the toolbar for paging,
        /// zoom, search and download that Telerik's PdfViewer provides.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "iframe");
            b.AddAttribute(1, "class", "k-pdf-viewer");
            b.AddAttribute(2, "title", "PDF");
            b.AddAttribute(3, "style", Util.Style(("width", "100%"), ("height", Height ?? "70vh")));
            b.AddElementReferenceCapture(4, r => frame = r);
            b.CloseElement();
        }
    }

    public class TelerikValidationSummary : ComponentBase, IDisposable
    {
        private EditContext subscribed;

        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public string Class { get; set; }

        public IEnumerable<string> ValidationMessages => EditContext?.GetValidationMessages() ?? Enumerable.Empty<string>();

        protected override void OnParametersSet()
        {
            if (subscribed == EditContext) return;
            Dispose();
            subscribed = EditContext;
            if (subscribed != null) subscribed.OnValidationStateChanged += Changed;
        }

        private void Changed(object s, ValidationStateChangedEventArgs e) => InvokeAsync(StateHasChanged);

        public void Dispose() { if (subscribed != null) subscribed.OnValidationStateChanged -= Changed; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var messages = ValidationMessages.ToList();
            if (messages.Count == 0) return;
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "k-validation-summary " + Class);
            b.OpenElement(2, "ul");
            foreach (var m in messages)
            {
                b.OpenElement(3, "li");
                b.AddContent(4, m);
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
        }
    }
}
