/*
 * Keeps synchronous local storage in a dictionary of JSON text. Typed setters serialize with
 * System.Text.Json and typed getters deserialize, while the string variants store and return the
 * text untouched.
 */
using System.Text.Json;
using Blazored.LocalStorage;

namespace PrinoZa.Tests.Support;

/// <summary>
/// The browser's local storage for page tests: values kept as JSON text, as the real one keeps them.
/// </summary>
public sealed class MemoryLocalStorage : ISyncLocalStorageService
{
    public Dictionary<string, string> Items { get; } = new();

    /// <summary>
    /// Handlers are accepted and dropped; no change event is ever raised.
    /// </summary>
    public event EventHandler<ChangingEventArgs> Changing { add { } remove { } }
    public event EventHandler<ChangedEventArgs> Changed { add { } remove { } }

    public void Clear() => Items.Clear();
    public bool ContainKey(string key) => Items.ContainsKey(key);
    /// <summary>
    /// A missing key yields default(T) rather than an error.
    /// </summary>
    public T GetItem<T>(string key) => Items.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : default;
    public string GetItemAsString(string key) => Items.GetValueOrDefault(key);
    public string Key(int index) => Items.Keys.ElementAt(index);
    public IEnumerable<string> Keys() => Items.Keys;
    public int Length() => Items.Count;
    public void RemoveItem(string key) => Items.Remove(key);
    public void RemoveItems(IEnumerable<string> keys) { foreach (var key in keys) Items.Remove(key); }
    /// <summary>
    /// A string passed here is stored with JSON quotes, unlike with SetItemAsString.
    /// </summary>
    public void SetItem<T>(string key, T data) => Items[key] = JsonSerializer.Serialize(data);
    public void SetItemAsString(string key, string data) => Items[key] = data;
}
