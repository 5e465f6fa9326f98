using System.Collections.Generic;

/// <summary>
/// Map, list and text helpers of the reader stack, with the semantics of the platform the SDK
/// was written for: a lookup of a missing key gives the default value instead of throwing, a put
/// replaces an existing entry, and a substring runs from a start index to an end index.
/// Equality is ordinal.
/// </summary>
internal static class DictionaryHelper2
{
    internal static void SetValue<TKey, TValue>(Dictionary<TKey, TValue> map, TKey key, TValue value)
    {
        map[key] = value;
    }

    internal static bool StartsWith(string text, string prefix)
    {
        return text.StartsWith(prefix, System.StringComparison.Ordinal);
    }

    internal static bool IsEmpty(string text)
    {
        return text.Length == 0;
    }

    internal static TValue GetValue<TKey, TValue>(Dictionary<TKey, TValue> map, TKey key)
    {
        TValue value;
        map.TryGetValue(key, out value);
        return value;
    }

    internal static TValue Get<TValue>(Dictionary<string, TValue> map, string key)
    {
        return GetValue(map, key);
    }

    internal static TValue GetValueFromDictionary<TValue>(Dictionary<string, TValue> map, string key)
    {
        return GetValue(map, key);
    }

    internal static void Put<TValue>(Dictionary<string, TValue> map, string key, TValue value)
    {
        map[key] = value;
    }

    internal static void PutValue<TValue>(Dictionary<string, TValue> map, string key, TValue value)
    {
        map[key] = value;
    }

    internal static void Set<TValue>(Dictionary<string, TValue> map, string key, TValue value)
    {
        map[key] = value;
    }

    internal static bool ContainsKey<TValue>(Dictionary<string, TValue> map, string key)
    {
        return map.ContainsKey(key);
    }

    internal static void RemoveKey<TValue>(Dictionary<string, TValue> map, string key)
    {
        map.Remove(key);
    }

    internal static void Add<T>(List<T> list, T item)
    {
        list.Add(item);
    }

    internal static int Count<T>(List<T> list)
    {
        return list.Count;
    }

    internal static T ElementAt<T>(List<T> list, int index)
    {
        return list[index];
    }

    internal static T ItemAt<T>(List<T> list, int index)
    {
        return list[index];
    }

    /// <summary>
    /// Null-tolerant: two nulls are equal, and null never equals a text.
    /// </summary>
    internal static bool AreEqual(string first, string second)
    {
        return string.Equals(first, second);
    }

    internal static bool Matches(string first, string second)
    {
        return string.Equals(first, second);
    }

    internal static bool SameText(string first, string second)
    {
        return string.Equals(first, second);
    }

    internal static int Length(string text)
    {
        return text.Length;
    }

    internal static int GetLength(string text)
    {
        return text.Length;
    }

    internal static int GetHexLength(string text)
    {
        return text.Length;
    }

    /// <summary>
    /// The characters from start up to, not including, end: ("A1B2C3", 2, 4) gives "B2".
    /// </summary>
    internal static string Substring(string text, int start, int end)
    {
        return text.Substring(start, end - start);
    }

    internal static string Slice(string text, int start, int end)
    {
        return Substring(text, start, end);
    }

    internal static string SubRange(string text, int start, int end)
    {
        return Substring(text, start, end);
    }

    internal static string Range(string text, int start, int end)
    {
        return Substring(text, start, end);
    }

    internal static string Tail(string text, int start)
    {
        return text.Substring(start);
    }
}
