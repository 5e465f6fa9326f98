using System;

/// <summary>
/// Whole-number parsing of reply and option texts. Texts from TLV values are parsed with radix 16,
/// so "1A" gives 26; other texts are decimal.
/// </summary>
internal static class IntParser
{
    /// <summary>
    /// Text that is not a number in the radix throws FormatException; null gives 0, as with
    /// Convert.
    /// </summary>
    internal static int ParseInt(string text, int radix)
    {
        return Convert.ToInt32(text, radix);
    }

    internal static int ParseInt(string text)
    {
        return Convert.ToInt32(text, 10);
    }
}
