/*
 * Holds one result record: a kind, an integer code, five text fields, and an optional detail map
 * or item list. Each Set overload overwrites only the fields it takes, so Reset is what clears an
 * earlier result before reuse. IsError and Describe read only the kind. The static CountPages and
 * GetPage methods split a string into pages of pageSize bytes, counting two characters per byte.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ErrorDetails
{
	/// <summary>
	/// Read by IsError and Describe, and Result0 after Reset.
	/// </summary>
	internal Kind ResultKind;
	internal int Code;
	/// <summary>
	/// details and items stay null until a Set overload that takes a map or list is called, and
	/// Reset nulls them again, so GetDetails and GetItems can return null.
	/// </summary>
	private Dictionary<string, object> details;
	private List<string> items;
	/// <summary>
	/// The text fields start empty rather than null, but a Set overload stores whatever it is
	/// passed, including null.
	/// </summary>
	internal string Message = String.Empty;
	internal string Detail = String.Empty;
	internal string Reason = String.Empty;
	internal string Hint = String.Empty;
	internal string Source = String.Empty;

	internal ErrorDetails()
	{
		// Calling Reset here makes a new instance identical to a reset one.
		this.Reset();
	}

	/// <summary>
	/// Clears every field; without this, a reused instance can mix fields from two different
	/// results.
	/// </summary>
	internal void Reset()
	{
		ResultKind = Kind.Result0;
		Code = 0;
		Message = String.Empty;
		Detail = String.Empty;
		Reason = String.Empty;
		Hint = String.Empty;
		Source = String.Empty;
		details = null;
		items = null;
	}

	/// <summary>
	/// Each Set overload writes only its own parameters: Set(kind, code) after Set(kind, code, "x")
	/// leaves Message as "x".
	/// </summary>
	internal void Set(Kind kind)
	{
		ResultKind = kind;
	}

	internal void Set(Kind kind, int code)
	{
		ResultKind = kind;
		Code = code;
	}

	internal void Set(Kind kind, int code, string message)
	{
		ResultKind = kind;
		Code = code;
		Message = message;
	}

	internal void Set(Kind kind, int code, string message, string detail)
	{
		ResultKind = kind;
		Code = code;
		Message = message;
		Detail = detail;
	}

	internal void Set(Kind kind, int code, string message, string detail, string reason)
	{
		ResultKind = kind;
		Code = code;
		Message = message;
		Detail = detail;
		Reason = reason;
	}

	internal void Set(Kind kind, int code, string message, string detail, string reason, string hint, string source)
	{
		ResultKind = kind;
		Code = code;
		Message = message;
		Detail = detail;
		Reason = reason;
		Hint = hint;
		Source = source;
	}

	/// <summary>
	/// The map is stored by reference, so later changes the caller makes to it show through
	/// GetDetails.
	/// </summary>
	internal void Set(Kind kind, int code, Dictionary<string, object> detailMap)
	{
		ResultKind = kind;
		Code = code;
		details = detailMap;
	}

	internal void Set(Kind kind, int code, string message, string detail, Dictionary<string, object> detailMap)
	{
		ResultKind = kind;
		Code = code;
		Message = message;
		Detail = detail;
		details = detailMap;
	}

	internal void Set(Kind kind, int code, List<string> itemList)
	{
		ResultKind = kind;
		Code = code;
		items = itemList;
	}

	internal Kind GetKind()
	{
		return ResultKind;
	}

	internal int GetCode()
	{
		return Code;
	}

	/// <summary>
	/// Changes only Code and leaves the kind as it was.
	/// </summary>
	internal void Set(int code)
	{
		Code = code;
	}

	internal string GetMessage()
	{
		return Message;
	}

	internal string GetDetail()
	{
		return Detail;
	}

	internal string GetReason()
	{
		return Reason;
	}

	internal string GetHint()
	{
		return Hint;
	}

	internal string GetSource()
	{
		return Source;
	}

	internal Dictionary<string, object> GetDetails()
	{
		return details;
	}

	internal List<string> GetItems()
	{
		return items;
	}

	/// <summary>
	/// Only Result0 and Result62 count as non-errors; every other kind counts as an error,
	/// including kinds Describe has no text for.
	/// </summary>
	internal bool IsError()
	{
		if (ResultKind == Kind.Result0 || ResultKind == Kind.Result62)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Kinds with no case in the switch return an empty string, and Result5, Result74 and Result75
	/// share one text.
	/// </summary>
	internal string Describe()
	{
		string text = String.Empty;
		switch (ResultKind)
		{
			case Kind.Result0: text = StringTable3.Get(461831616); break;
			case Kind.Result1: text = StringTable3.Get(461831629); break;
			case Kind.Result2: text = StringTable3.Get(461831650); break;
			case Kind.Result3: text = StringTable3.Get(461831679); break;
			case Kind.Result4: text = StringTable3.Get(461831451); break;
			case Kind.Result5:
			case Kind.Result74:
			case Kind.Result75: text = UiText.LookupText15; break;
			case Kind.Result6: text = StringTable3.Get(461831465); break;
			case Kind.Result7: text = StringTable3.Get(461831490); break;
			case Kind.Result8: text = StringTable3.Get(461831506); break;
			case Kind.Result9: text = StringTable3.Get(461831520); break;
			case Kind.Result10: text = StringTable3.Get(461831543); break;
			case Kind.Result11: text = StringTable3.Get(461831296); break;
			case Kind.Result12: text = StringTable3.Get(461831321); break;
			case Kind.Result13: text = StringTable3.Get(461831337); break;
			case Kind.Result14: text = StringTable3.Get(461831363); break;
			case Kind.Result15: text = StringTable3.Get(461831381); break;
			case Kind.Result16: text = StringTable3.Get(461831405); break;
			case Kind.Result17: text = StringTable3.Get(461831183); break;
			case Kind.Result18: text = StringTable3.Get(461831210); break;
			case Kind.Result19: text = StringTable3.Get(461831236); break;
			case Kind.Result20: text = StringTable3.Get(461831260); break;
			case Kind.Result21: text = StringTable3.Get(461831291); break;
			case Kind.Result22: text = StringTable3.Get(461832086); break;
			case Kind.Result23: text = StringTable3.Get(461832112); break;
			case Kind.Result24: text = StringTable3.Get(461832132); break;
			case Kind.Result25: text = StringTable3.Get(461832159); break;
			case Kind.Result26: text = StringTable3.Get(461832178); break;
			case Kind.Result27: text = StringTable3.Get(461831938); break;
			case Kind.Result28: text = StringTable3.Get(461831957); break;
			case Kind.Result29: text = StringTable3.Get(461831982); break;
			case Kind.Result30: text = StringTable3.Get(461831997); break;
			case Kind.Result31: text = StringTable3.Get(461832031); break;
			case Kind.Result32: text = StringTable3.Get(461832046); break;
			case Kind.Result33: text = StringTable3.Get(461832060); break;
			case Kind.Result34: text = StringTable3.Get(461831821); break;
			case Kind.Result35: text = StringTable3.Get(461831845); break;
			case Kind.Result36: text = StringTable3.Get(461831870); break;
			case Kind.Result37: text = StringTable3.Get(461831888); break;
			case Kind.Result38: text = StringTable3.Get(461831913); break;
			case Kind.Result39: text = StringTable3.Get(461831687); break;
			case Kind.Result40: text = UiText.LookupText10; break;
			case Kind.Result41: text = StringTable3.Get(461831715); break;
			case Kind.Result42: text = StringTable3.Get(461831729); break;
			case Kind.Result43: text = StringTable3.Get(461831749); break;
			case Kind.Result44: text = StringTable3.Get(461831764); break;
			case Kind.Result45: text = StringTable3.Get(461831789); break;
			case Kind.Result46: text = StringTable3.Get(461831804); break;
			case Kind.Result47: text = StringTable3.Get(461830549); break;
			case Kind.Result48: text = StringTable3.Get(461830570); break;
			case Kind.Result49: text = StringTable3.Get(461830580); break;
			case Kind.Result50: text = StringTable3.Get(461830596); break;
			case Kind.Result51: text = StringTable3.Get(461830621); break;
			case Kind.Result52: text = StringTable3.Get(461830644); break;
			case Kind.Result53: text = StringTable3.Get(461830413); break;
			case Kind.Result54: text = StringTable3.Get(461830436); break;
			case Kind.Result55: text = StringTable3.Get(461830459); break;
			case Kind.Result56: text = StringTable3.Get(461830479); break;
			case Kind.Result57: text = StringTable3.Get(461830501); break;
			case Kind.Result58: text = StringTable3.Get(461830274); break;
			case Kind.Result59: text = StringTable3.Get(461830297); break;
			case Kind.Result60: text = StringTable3.Get(461830321); break;
			case Kind.Result61: text = StringTable3.Get(461830336); break;
			case Kind.Result62: text = StringTable3.Get(461830359); break;
			case Kind.Result63: text = StringTable3.Get(461830373); break;
			case Kind.Result64: text = StringTable3.Get(461830162); break;
			case Kind.Result65: text = StringTable3.Get(461830179); break;
			case Kind.Result66: text = StringTable3.Get(461830212); break;
			case Kind.Result67: text = StringTable3.Get(461830237); break;
			case Kind.Result68: text = StringTable3.Get(461830266); break;
			case Kind.Result69: text = UiText.LookupText19; break;
			case Kind.Result70: text = UiText.LookupText11; break;
			case Kind.Result71: text = UiText.LookupText12; break;
			case Kind.Result72: text = UiText.LookupText13; break;
			case Kind.Result73: text = UiText.LookupText14; break;
			case Kind.Result76: text = UiText.LookupText16; break;
			case Kind.Result77: text = UiText.LookupText17; break;
			case Kind.Result78: text = UiText.LookupText18; break;
			case Kind.Result79: text = UiText.LookupText20; break;
			case Kind.Result80: text = UiText.LookupText21; break;
			case Kind.Result81: text = UiText.LookupText22; break;
			case Kind.Result82: text = UiText.LookupText23; break;
			case Kind.Result83: text = UiText.LookupText24; break;
			case Kind.Result84: text = UiText.LookupText25; break;
			case Kind.Result85: text = UiText.LookupText26; break;
			case Kind.Result86: text = UiText.LookupText27; break;
			case Kind.Result87: text = UiText.LookupText28; break;
			case Kind.Result88: text = UiText.LookupText29; break;
			case Kind.Result89: text = UiText.LookupText30; break;
			case Kind.Result90: text = UiText.LookupText31; break;
			case Kind.Result91: text = UiText.LookupText32; break;
			case Kind.Result92: text = UiText.LookupText33; break;
			case Kind.Result93: text = UiText.LookupText34; break;
			case Kind.Result94: text = UiText.LookupText35; break;
		}
		return text;
	}

	/// <summary>
	/// Returns 0 when HasText is false, and otherwise rounds up. Example: a length of 10 gives
	/// byteCount 5; with pageSize 2 that is 2 full pages plus a partial one, so 3.
	/// </summary>
	internal static int CountPages(string data, int pageSize)
	{
		int pages = 0;
		if (ConfigBuilder.HasText(data))
		{
			int byteCount = DictionaryHelper.GetLength(data) / 2;
			pages = byteCount / pageSize;
			if (byteCount % pageSize != 0)
			{
				pages++;
			}
		}
		return pages;
	}

	/// <summary>
	/// Pages before the last span exactly pageSize * 2 characters, and the last page takes
	/// everything left. Example: byteCount 5 and pageSize 2: page 0 slices 0 to 4, page 1 slices 4
	/// to 8, page 2 runs from 8 to the end, and page 3 is empty.
	/// </summary>
	internal static string GetPage(string data, int pageIndex, int pageSize)
	{
		if (ConfigBuilder.HasText(data))
		{
			int pageCount = CountPages(data, pageSize);
			if (pageIndex < pageCount - 1)
			{
				return DictionaryHelper.Slice(data, pageIndex * pageSize * 2, (pageIndex + 1) * pageSize * 2);
			}
			if (pageIndex == pageCount - 1)
			{
				return DictionaryHelper.Slice(data, pageIndex * pageSize * 2);
			}
			return String.Empty;
		}
		return String.Empty;
	}
}
