/*
 * Extension helpers for strings and string-keyed dictionaries. The GetOrDefault overloads look up
 * a key with TryGetValue and fall back to null for object and string values or 0 for int, so a
 * stored null or 0 can't be told apart from a missing key. The Put overloads overwrite by removing
 * any existing entry before Add, so a repeated key replaces the value instead of throwing. A null
 * key throws from the dictionary in every overload.
 */
using System;
using System.Collections.Generic;

internal static class TextDictionaryExtensions {
    #region String Extensions

    /// <summary>
    /// Takes characters from start up to, but not including, end: "abcdef".Slice(1, 4) gives "bcd".
    /// An end below start gives a negative length, which Substring rejects with an exception.
    /// </summary>
    public static string Slice(this string s, int start, int end) {
        return s.Substring(start, end - start);
    }
    #endregion

    #region Dictionary Extensions for Object

    public static object GetOrDefault(this Dictionary<string, object> dictionary, string key) {
        object value = null;
        if (dictionary.TryGetValue(key, out value)) {
            return value;
        }

        return null;
    }
    #endregion

    #region Dictionary Extensions for String

    public static string GetOrDefault(this Dictionary<string, string> dictionary, string key) {
        string value = null;
        if (dictionary.TryGetValue(key, out value)) {
            return value;
        }

        return null;
    }
    #endregion

    #region Dictionary Extensions for Int

    public static int GetOrDefault(this Dictionary<string, int> dictionary, string key) {
        int value = 0;
        if (dictionary.TryGetValue(key, out value)) {
            return value;
        }

        return 0;
    }
    #endregion

    #region Dictionary Object Extensions

    public static void Put(this Dictionary<string, object> dictionary, string key, object value) {
        if (dictionary.ContainsKey(key)) {
            dictionary.Remove(key);
        }
        dictionary.Add(key, value);
    }
    #endregion

    #region Dictionary Extensions for String

    public static void Put(this Dictionary<string, string> dictionary, string key, string value) {
        if (dictionary.ContainsKey(key)) {
            dictionary.Remove(key);
        }
        dictionary.Add(key, value);
    }
    #endregion

    #region Dictionary Extensions for Int

    public static void Put(this Dictionary<string, int> dictionary, string key, int value) {
        if (dictionary.ContainsKey(key)) {
            dictionary.Remove(key);
        }
        dictionary.Add(key, value);
    }
    #endregion

    #region String Equality

    /// <summary>
    /// Compares with OrdinalIgnoreCase. A null s throws NullReferenceException, while a null value
    /// simply returns false.
    /// </summary>
    public static bool EqualsIgnoreCase(this string s, string value) {
        return s.Equals(value, StringComparison.OrdinalIgnoreCase);
    }
    #endregion
}
