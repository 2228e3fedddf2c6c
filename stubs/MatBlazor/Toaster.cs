// Stands in for MatBlazor's toaster: IMatToaster.Add and a MatToastContainer that shows each toast for 5 seconds.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace MatBlazor;

public enum MatToastType { Success, Warning, Danger, Info }

public interface IMatToaster
{
    void Add(string message, MatToastType type, string title = null, string icon = null);
}

public record MatToast(string Message, MatToastType Type, string Title);

public class MatToaster : IMatToaster
{
    private readonly List<MatToast> toasts = new();
    public event Action Changed;

    public MatToast[] Toasts { get { lock (toasts) return toasts.ToArray(); } }

    public void Add(string message, MatToastType type, string title = null, string icon = null)
    {
        // The icon argument is dropped, while MatBlazor shows it in the toast.
        var toast = new MatToast(message, type, title);
        lock (toasts) toasts.Add(toast);
        Changed?.Invoke();
        _ = RemoveLater(toast);
    }

    public void Remove(MatToast toast)
    {
        bool removed;
        lock (toasts) removed = toasts.Remove(toast);
        if (removed) Changed?.Invoke();
    }

    private async Task RemoveLater(MatToast toast)
    {
        await Task.Delay(5000);
        Remove(toast);
    }
}

public class MatToastContainer : ComponentBase, IDisposable
{
    [Inject] private IMatToaster Toaster { get; set; }
    private MatToaster toaster => Toaster as MatToaster;

    protected override void OnInitialized()
    {
        if (toaster != null) toaster.Changed += Refresh;
    }

    private void Refresh() => _ = InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "toast-container position-fixed top-0 end-0 p-3");
        builder.AddAttribute(2, "style", "z-index: 20000");
        foreach (var toast in toaster?.Toasts ?? [])
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", $"toast show border-0 text-bg-{toast.Type.ToString().ToLowerInvariant()}");
            builder.AddAttribute(5, "role", "alert");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toaster.Remove(toast)));
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "toast-body");
            if (!string.IsNullOrEmpty(toast.Title)) builder.AddMarkupContent(9, $"<strong>{System.Net.WebUtility.HtmlEncode(toast.Title)}</strong><br>");
            builder.AddContent(10, toast.Message);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    public void Dispose()
    {
        if (toaster != null) toaster.Changed -= Refresh;
    }
}
