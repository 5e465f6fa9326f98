/*
 * Extension helpers for strings and string-keyed dictionaries. They provide a lookup that returns
 * a fallback instead of throwing on a missing key, an overwriting setter for four value types, a
 * Substring that takes an end index, and an ordinal case-insensitive comparison. None of them
 * catches exceptions, so a null key or a null receiver fails as the underlying .NET calls do.
 */
using System.Collections.Generic;
using System;

namespace VelleRex
{
	internal static class TextAndDictionaryExtensions
	{
		/// <summary>
		/// Takes an end index, not a length: TextAndDictionaryExtensions.Substring("abcdef", 1, 4)
		/// gives "bcd". Called as "abcdef".Substring(1, 4), string's own method (a length) is
		/// taken instead. End before start makes the length negative and throws.
		/// </summary>
		public static string Substring(this string @this, int start, int end)
		{
			return @this.Substring(start, end - start);
		}

		public static object GetFormatValue(this Dictionary<string, object> dictionary,
			string key)
		{
			object value = null;
			if (dictionary.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		public static string GetFormatValue(this Dictionary<string, string> dictionary,
			string key)
		{
			string value = null;
			if (dictionary.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>
		/// A missing key returns TLV_INCORRECT, the same as a stored TLV_INCORRECT, so callers
		/// cannot tell the two apart.
		/// </summary>
		public static TlvParseResult GetFormatValue(this Dictionary<string, TlvParseResult> dictionary, string key)
		{
			TlvParseResult value = TlvParseResult.TLV_INCORRECT;
			if (dictionary.TryGetValue(key, out value))
			{
				return value;
			}
			return TlvParseResult.TLV_INCORRECT;
		}

		/// <summary>
		/// A missing key gives INVALID_TLV_FORMAT, which cannot be told apart from that value
		/// stored under the key.
		/// </summary>
		public static TlvStatus GetFormatValue(this Dictionary<string, TlvStatus> dictionary, string key)
		{
			TlvStatus value = TlvStatus.INVALID_TLV_FORMAT;
			if (dictionary.TryGetValue(key, out value))
			{
				return value;
			}
			return TlvStatus.INVALID_TLV_FORMAT;
		}

		public static void SetObjectValue(this Dictionary<string, object> dictionary,
			string key, object value)
		{
			// Removing and then adding leaves the key holding value whether or not it was there
			// before, the same result as assigning through the indexer.
			if (dictionary.ContainsKey(key))
			{
				dictionary.Remove(key);
			}
			dictionary.Add(key, value);
		}

		public static void SetStringValue(this Dictionary<string, string> dictionary,
			string key, string value)
		{
			if (dictionary.ContainsKey(key))
			{
				dictionary.Remove(key);
			}
			dictionary.Add(key, value);
		}

		public static void SetTlvValue(this Dictionary<string, TlvParseResult> dictionary, string key,
			TlvParseResult value)
		{
			if (dictionary.ContainsKey(key))
			{
				dictionary.Remove(key);
			}
			dictionary.Add(key, value);
		}

		public static void SetFormatValue(this Dictionary<string, TlvStatus> dictionary, string key,
			TlvStatus value)
		{
			if (dictionary.ContainsKey(key))
			{
				dictionary.Remove(key);
			}
			dictionary.Add(key, value);
		}

		public static bool EqualsIgnoreCase(this string @this, string other)
		{
			// Ordinal comparison applies no culture rules, only per-character case mapping; a null
			// other gives false.
			return @this.Equals(other, StringComparison.OrdinalIgnoreCase);
		}
	}
}
