using System.Collections.Generic;

namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// The map calls the form is written with: put sets or replaces a key, get gives null for a
    /// key that is not there.
    /// </summary>
    public static class DictionaryExtensions
    {
        public static void put(this Dictionary<string, object> dictionary, string key, object value)
        {
            dictionary[key] = value;
        }

        public static string get(this Dictionary<string, string> dictionary, string key)
        {
            string value;
            dictionary.TryGetValue(key, out value);
            return value;
        }
    }
}
