using System;

internal sealed class BoolParser
{
	/// <summary>
	/// Any text Convert.ToBoolean rejects, including unrecognised words, yields false instead of
	/// throwing.
	/// </summary>
	internal static bool SafeParseBool(string value)
	{
		bool result;
		try
		{
			result = Convert.ToBoolean(value);
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}
}
