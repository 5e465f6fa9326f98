using System.Collections.Generic;

/// <summary>
/// List, map and text helpers of the transaction context, the event forwarder and the logger,
/// with the same semantics as DictionaryHelper2: a missing key reads as the default value, a put
/// replaces, and a substring runs from a start index to an end index.
/// </summary>
internal static class DictionaryHelper
{
    internal static TValue Get<TValue>(Dictionary<string, TValue> map, string key)
    {
        return DictionaryHelper2.GetValue(map, key);
    }

    internal static void Put<TValue>(Dictionary<string, TValue> map, string key, TValue value)
    {
        map[key] = value;
    }

    internal static bool AreEqual(string first, string second)
    {
        return DictionaryHelper2.AreEqual(first, second);
    }

    internal static void Add<T>(List<T> list, T item)
    {
        list.Add(item);
    }

    internal static void Clear<T>(List<T> list)
    {
        list.Clear();
    }

    internal static int Count<T>(List<T> list)
    {
        return list.Count;
    }

    /// <summary>
    /// Takes the item out of the list and returns it.
    /// </summary>
    internal static T RemoveAt<T>(List<T> list, int index)
    {
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    internal static int GetLength(string text)
    {
        return text.Length;
    }

    internal static string Slice(string text, int start, int end)
    {
        return DictionaryHelper2.Substring(text, start, end);
    }

    internal static string Slice(string text, int start)
    {
        return text.Substring(start);
    }
}
