/*
 * Keeps one value per key in synchronous browser local storage. LocalDataDictionary layers
 * dictionary operations on top of it.
 */
using Blazored.LocalStorage;
using System.Collections.Generic;

namespace PrinoZa.Client.Utils
{
  public class LocalData<T> where T : new()
  {
    public string KeyName { get; init; }
    public ISyncLocalStorageService Storage { get; init; }

    public LocalData(string keyName,
                     ISyncLocalStorageService storage)
    {
      KeyName = keyName;
      Storage = storage;
    }

    public T Get()
    {
      // A missing entry yields a fresh T, so Get does not return null.
      return Storage.GetItem<T>(KeyName) ?? new T();
    }

    public void Set(T data)
    {
      Storage.SetItem(KeyName, data);
    }

    public void Clear()
    {
      Storage.RemoveItem(KeyName);
    }
  }

  public class LocalDataDictionary<Key, Value> : LocalData<Dictionary<Key, Value>>
  {
    public LocalDataDictionary(string keyName,
                               ISyncLocalStorageService storage) : base(keyName, storage)
    {
    }

    public bool Remove(Key key)
    {
      // Each dictionary operation reads the whole dictionary, changes it and writes it back.
      // Remove therefore rewrites storage even when the key was absent.
      var dict = this.Get();
      var result = dict.Remove(key);
      this.Set(dict);

      return result;
    }

    public Value this[Key key]
    {
      // Reading an absent key throws, as with any Dictionary indexer.
      get => this.Get()[key];
      set
      {
        var dict = this.Get();
        dict[key] = value;
        this.Set(dict);
      }
    }

    public bool IsEmpty
    {
      // True when nothing is stored, because Get then returns a new, empty dictionary.
      get => this.Get().Count == 0;
    }
  }
}
