/*
 * Converts payment-request values into concatenated tag, length and value text, and checks
 * hex-encoded data. Low-level helpers convert bytes to and from hex text and validate hex digits.
 * FormatValue renders one value according to a target type. FormatField chooses that type from the
 * field name and wraps the result with EncodeLength. BuildTransactionRequest assembles the amount,
 * cashback, currency, fraction-digit and transaction-type entries, using the per-currency table in
 * FieldLengths. Further helpers XOR two hex strings, split a run of tag bytes, check the slots of
 * a SlotBag and hash those slots with SHA-1; all members are static and the only shared state is
 * that read-only table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using wisepad_pcwd_ver1;

/// <summary>
/// Static helpers only; no instance state is kept, so each method depends solely on its arguments
/// and the FieldLengths table.
/// </summary>
internal sealed class DataCodec
{
    /// <summary>
    /// Keyed by the currency text that BuildTransactionRequest receives after padding. The value is
    /// used as the number of fraction digits in the amount: 0, 2 or 3 here. A currency missing from
    /// this table makes BuildTransactionRequest return null. Lookups use the default case-sensitive
    /// string comparer.
    /// </summary>
    internal static readonly Dictionary<string, int> FieldLengths = new Dictionary<string, int>
    {
        { StringTable3.gfm(461777361), 0 },
        { StringTable3.gfm(461777374), 0 },
        { StringTable3.gfm(461777387), 0 },
        { StringTable3.gfm(461777392), 0 },
        { StringTable3.gfm(461777405), 0 },
        { StringTable3.gfm(461777162), 0 },
        { StringTable3.gfm(461777175), 0 },
        { StringTable3.gfm(461777180), 0 },
        { StringTable3.gfm(461777193), 0 },
        { StringTable3.gfm(461777206), 0 },
        { StringTable3.gfm(461777219), 0 },
        { StringTable3.gfm(461777224), 0 },
        { StringTable3.gfm(461777237), 0 },
        { StringTable3.gfm(461777250), 0 },
        { StringTable3.gfm(461777263), 0 },
        { StringTable3.gfm(461777268), 0 },
        { StringTable3.gfm(461777025), 0 },
        { StringTable3.gfm(461777038), 0 },
        { StringTable3.gfm(461777051), 0 },
        { StringTable3.gfm(461777056), 0 },
        { StringTable3.gfm(461820452), 2 },
        { StringTable3.gfm(461777069), 2 },
        { StringTable3.gfm(461777082), 2 },
        { StringTable3.gfm(461777095), 2 },
        { StringTable3.gfm(461777100), 2 },
        { StringTable3.gfm(461777113), 2 },
        { StringTable3.gfm(461784997), 2 },
        { StringTable3.gfm(461777126), 2 },
        { StringTable3.gfm(461777139), 2 },
        { StringTable3.gfm(461777144), 2 },
        { StringTable3.gfm(461776901), 2 },
        { StringTable3.gfm(461776914), 2 },
        { StringTable3.gfm(461776927), 2 },
        { StringTable3.gfm(461776932), 2 },
        { StringTable3.gfm(461776945), 2 },
        { StringTable3.gfm(461776958), 2 },
        { StringTable3.gfm(461776971), 2 },
        { StringTable3.gfm(461776976), 2 },
        { StringTable3.gfm(461785785), 2 },
        { StringTable3.gfm(461785718), 2 },
        { StringTable3.gfm(461776989), 2 },
        { StringTable3.gfm(461777002), 2 },
        { StringTable3.gfm(461777015), 2 },
        { StringTable3.gfm(461777020), 2 },
        { StringTable3.gfm(461777801), 2 },
        { StringTable3.gfm(461777814), 2 },
        { StringTable3.gfm(461786169), 2 },
        { StringTable3.gfm(461786226), 2 },
        { StringTable3.gfm(461777827), 2 },
        { StringTable3.gfm(461777832), 2 },
        { StringTable3.gfm(461787002), 2 },
        { StringTable3.gfm(461786764), 2 },
        { StringTable3.gfm(461777845), 2 },
        { StringTable3.gfm(461777858), 2 },
        { StringTable3.gfm(461777871), 2 },
        { StringTable3.gfm(461777876), 2 },
        { StringTable3.gfm(461777889), 2 },
        { StringTable3.gfm(461777902), 2 },
        { StringTable3.gfm(461777915), 2 },
        { StringTable3.gfm(461777664), 2 },
        { StringTable3.gfm(461777677), 2 },
        { StringTable3.gfm(461777690), 2 },
        { StringTable3.gfm(461777703), 2 },
        { StringTable3.gfm(461777708), 2 },
        { StringTable3.gfm(461777721), 2 },
        { StringTable3.gfm(461777734), 2 },
        { StringTable3.gfm(461777747), 2 },
        { StringTable3.gfm(461777752), 2 },
        { StringTable3.gfm(461777765), 2 },
        { StringTable3.gfm(461777778), 2 },
        { StringTable3.gfm(461777791), 2 },
        { StringTable3.gfm(461777540), 2 },
        { StringTable3.gfm(461777553), 2 },
        { StringTable3.gfm(461777566), 2 },
        { StringTable3.gfm(461777579), 2 },
        { StringTable3.gfm(461777584), 2 },
        { StringTable3.gfm(461777597), 2 },
        { StringTable3.gfm(461777610), 2 },
        { StringTable3.gfm(461777623), 2 },
        { StringTable3.gfm(461777628), 2 },
        { StringTable3.gfm(461777641), 2 },
        { StringTable3.gfm(461777654), 2 },
        { StringTable3.gfm(461777411), 2 },
        { StringTable3.gfm(461777416), 2 },
        { StringTable3.gfm(461777429), 2 },
        { StringTable3.gfm(461777442), 2 },
        { StringTable3.gfm(461777455), 2 },
        { StringTable3.gfm(461777460), 2 },
        { StringTable3.gfm(461777473), 2 },
        { StringTable3.gfm(461777486), 2 },
        { StringTable3.gfm(461777499), 2 },
        { StringTable3.gfm(461777504), 2 },
        { StringTable3.gfm(461777517), 2 },
        { StringTable3.gfm(461777530), 2 },
        { StringTable3.gfm(461776263), 2 },
        { StringTable3.gfm(461776268), 2 },
        { StringTable3.gfm(461776281), 2 },
        { StringTable3.gfm(461776294), 2 },
        { StringTable3.gfm(461776307), 2 },
        { StringTable3.gfm(461776312), 2 },
        { StringTable3.gfm(461776325), 2 },
        { StringTable3.gfm(461776338), 2 },
        { StringTable3.gfm(461776351), 2 },
        { StringTable3.gfm(461776356), 2 },
        { StringTable3.gfm(461776369), 2 },
        { StringTable3.gfm(461776382), 2 },
        { StringTable3.gfm(461776139), 2 },
        { StringTable3.gfm(461776144), 2 },
        { StringTable3.gfm(461776157), 2 },
        { StringTable3.gfm(461776170), 2 },
        { StringTable3.gfm(461776183), 2 },
        { StringTable3.gfm(461776188), 2 },
        { StringTable3.gfm(461776201), 2 },
        { StringTable3.gfm(461776214), 2 },
        { StringTable3.gfm(461776227), 2 },
        { StringTable3.gfm(461776232), 2 },
        { StringTable3.gfm(461776245), 2 },
        { StringTable3.gfm(461776002), 2 },
        { StringTable3.gfm(461776015), 2 },
        { StringTable3.gfm(461776020), 2 },
        { StringTable3.gfm(461776033), 2 },
        { StringTable3.gfm(461776046), 2 },
        { StringTable3.gfm(461776059), 2 },
        { StringTable3.gfm(461776064), 2 },
        { StringTable3.gfm(461776077), 2 },
        { StringTable3.gfm(461776090), 2 },
        { StringTable3.gfm(461776103), 2 },
        { StringTable3.gfm(461776108), 2 },
        { StringTable3.gfm(461776121), 2 },
        { StringTable3.gfm(461775878), 2 },
        { StringTable3.gfm(461775891), 2 },
        { StringTable3.gfm(461775896), 2 },
        { StringTable3.gfm(461775909), 2 },
        { StringTable3.gfm(461775922), 2 },
        { StringTable3.gfm(461775935), 2 },
        { StringTable3.gfm(461775940), 2 },
        { StringTable3.gfm(461775953), 2 },
        { StringTable3.gfm(461775966), 2 },
        { StringTable3.gfm(461775979), 2 },
        { StringTable3.gfm(461775984), 2 },
        { StringTable3.gfm(461775997), 2 },
        { StringTable3.gfm(461776778), 2 },
        { StringTable3.gfm(461776791), 2 },
        { StringTable3.gfm(461776796), 2 },
        { StringTable3.gfm(461776809), 2 },
        { StringTable3.gfm(461776822), 2 },
        { StringTable3.gfm(461776835), 2 },
        { StringTable3.gfm(461776840), 2 },
        { StringTable3.gfm(461776853), 2 },
        { StringTable3.gfm(461776866), 2 },
        { StringTable3.gfm(461776879), 2 },
        { StringTable3.gfm(461776884), 2 },
        { StringTable3.gfm(461776641), 2 },
        { StringTable3.gfm(461776654), 2 },
        { StringTable3.gfm(461776667), 2 },
        { StringTable3.gfm(461776672), 2 },
        { StringTable3.gfm(461776685), 2 },
        { StringTable3.gfm(461776698), 2 },
        { StringTable3.gfm(461776711), 2 },
        { StringTable3.gfm(461776716), 2 },
        { StringTable3.gfm(461776729), 2 },
        { StringTable3.gfm(461776742), 2 },
        { StringTable3.gfm(461776755), 2 },
        { StringTable3.gfm(461776760), 2 },
        { StringTable3.gfm(461776517), 3 },
        { StringTable3.gfm(461776530), 3 },
        { StringTable3.gfm(461776543), 3 },
        { StringTable3.gfm(461776548), 3 },
        { StringTable3.gfm(461776561), 3 },
        { StringTable3.gfm(461776574), 3 },
        { StringTable3.gfm(461776587), 3 },
    };

    internal static string ByteToHex(byte value)
    {
        // BitConverter.ToString renders the single byte as two uppercase hex characters; any
        // occurrence of the table string is then removed.
        return BitConverter.ToString(new byte[] { value }).Replace(StringTable3.gfm(461799908), string.Empty);
    }

    internal static string BytesToHex(byte[] bytes)
    {
        // Same as ByteToHex, but for a whole array: every occurrence of the table string is
        // stripped from BitConverter's multi-byte output. An empty array yields an empty string.
        return BitConverter.ToString(bytes).Replace(StringTable3.gfm(461799908), string.Empty);
    }

    internal static string BytesToUtf8Text(byte[] bytes)
    {
        // Decodes the whole array as UTF-8, then trims NUL characters from both ends, so
        // zero-filled padding around the text disappears.
        return Encoding.UTF8.GetString(bytes, 0, bytes.Length).Trim(new char[] { '\0' });
    }

    internal static byte[] HexToBytes(string hex)
    {
        // Two characters make one byte, so an odd trailing character is silently ignored. For
        // example, "ABC" yields the single byte 0xAB. A null argument throws.
        byte[] bytes = new byte[hex.Length >> 1];
        for (int index = 0; index < (hex.Length >> 1); ++index)
        {
            // The first character of each pair is the high nibble. For "7F", (7 << 4) + 15 = 127.
            // An invalid character throws from HexDigitValue, and IsHexString relies on that
            // exception.
            bytes[index] = (byte)((HexDigitValue(hex[index << 1]) << 4) + (HexDigitValue(hex[(index << 1) + 1])));
        }

        return bytes;
    }

    internal static int HexDigitValue(char digit)
    {
        // Ranges checked below: '0'-'9', 'A'-'F' and 'a'-'f'. Every other code throws
        // ArgumentOutOfRangeException.
        int code = (int)digit;
        if (code < '0')
        {
            throw new ArgumentOutOfRangeException();
        }

        if (code > '9' && code < 'A')
        {
            throw new ArgumentOutOfRangeException();
        }

        if (code > 'F' && code < 'a')
        {
            throw new ArgumentOutOfRangeException();
        }

        // 102 is the code of 'f', so this rejects anything above lowercase f.
        if (code > 102)
        {
            throw new ArgumentOutOfRangeException();
        }

        // Digits subtract '0', uppercase letters subtract 'A' - 10 (55), and lowercase letters
        // subtract 'a' - 10 (87). For example, 'B' (66) gives 11 and 'c' (99) gives 12.
        return code - (code < ':' ? '0' : (code < 'a' ? ('A' - 10) : ('a' - 10)));
    }

    internal static bool IsHexString(string text)
    {
        // Null, empty and odd-length text are rejected before any parsing, so HexToBytes never
        // drops a trailing character here.
        if (text == null || text.Length == 0 || text.Length % 2 != 0)
        {
            return false;
        }

        try
        {
            // The result is discarded; the call serves only to trigger the exception raised by an
            // invalid digit.
            HexToBytes(text);

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null whenever the value's runtime type does not match the requested type, or the
    /// value fails that type's check. Callers treat null as "reject this field".
    /// </summary>
    internal static string FormatValue(object value, Type type)
    {
        if (type == typeof(byte[]))
        {
            if (value is string)
            {
                string hex = (string)value;
                // Prepends the table string until the length is even, so an odd-length text can
                // still be split into whole bytes.
                while ((hex.Length % 2) != 0)
                {
                    hex = StringTable3.gfm(461829354) + hex;
                }

                // After padding, the text is returned unchanged only if every character is a hex
                // digit; otherwise the result is null.
                if (IsHexString(hex))
                {
                    return hex;
                }

                return null;
            }
            else if (value is byte[])
            {
                return BytesToHex((byte[])value);
            }
        }
        else if (type == typeof(CheckCardMode))
        {
            if (value is CheckCardMode)
            {
                // Each mode maps to a fixed table string. Unlisted enum values give null. SWIPE
                // shares its table entry with the bool true code and CardScheme.VISA below.
                switch ((CheckCardMode)value)
                {
                    case CheckCardMode.SWIPE:
                        return StringTable3.gfm(461825765);
                    case CheckCardMode.INSERT:
                        return StringTable3.gfm(461799602);
                    case CheckCardMode.TAP:
                        return StringTable3.gfm(461799609);
                    case CheckCardMode.SWIPE_OR_INSERT:
                        return StringTable3.gfm(461820445);
                    default:
                        return null;
                }
            }
        }
        else if (type == typeof(int))
        {
            int number;
            if (value is string)
            {
                // Text is parsed with the invariant culture. Text that is not an integer throws
                // here, and the exception is not caught inside this method.
                number = int.Parse((string)value, CultureInfo.InvariantCulture);
            }
            else if (value is int)
            {
                number = (int)value;
            }
            else
            {
                return null;
            }

            // Negative numbers are rejected, so only zero and positive values are formatted.
            if (number < 0)
            {
                return null;
            }

            // The number is formatted with a table format string and then left-padded until its
            // length is even.
            string text = number.ToString(StringTable3.gfm(461804649));
            while ((text.Length % 2) != 0)
            {
                text = StringTable3.gfm(461829354) + text;
            }

            return text;
        }
        else if (type == typeof(TagCode[]))
        {
            if (value is TagCode[])
            {
                string hex = string.Empty;
                TagCode[] tags = (TagCode[])value;
                for (int index = 0; index < tags.Length; index++)
                {
                    // Each tag's bytes come from ApduTemplates.cjd and are appended in array
                    // order. A tag missing from that dictionary throws KeyNotFoundException.
                    hex += BytesToHex(ApduTemplates.cjd[tags[index]]);
                }

                // An empty array produces empty text, which is turned into null so that no
                // zero-length field is emitted.
                if (hex.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

                return hex;
            }
        }
        else if (type == typeof(bool))
        {
            if (value is string)
            {
                try
                {
                    // bool.Parse accepts "True" or "False" in any case, with surrounding
                    // whitespace. Any other text throws, and the catch turns that into null.
                    if (bool.Parse((string)value))
                    {
                        return StringTable3.gfm(461825765);
                    }

                    // False uses its own table entry, while true reuses the entry used for SWIPE
                    // and VISA.
                    return StringTable3.gfm(461829231);
                }
                catch
                {
                    return null;
                }
            }
            else if (value is bool)
            {
                if ((bool)value)
                {
                    return StringTable3.gfm(461825765);
                }

                return StringTable3.gfm(461829231);
            }
        }
        else if (type == typeof(string))
        {
            if (value is string)
            {
                // Strings pass through unchanged; no length or character check is made here.
                return (string)value;
            }
        }
        else if (type == typeof(CardScheme) && value is CardScheme)
        {
            // The condition tests both the type and the value, so a mismatched value falls through
            // to the final return null.
            switch ((CardScheme)value)
            {
                case CardScheme.VISA:
                    return StringTable3.gfm(461825765);
                case CardScheme.MASTER:
                    return StringTable3.gfm(461799602);
                case CardScheme.UNIONPAY:
                    return StringTable3.gfm(461820445);
                default:
                    return null;
            }
        }

        return null;
    }

    internal static string EncodeLength(int length)
    {
        // The same pad-to-even step as FormatValue applies. Values below 128 are returned as a
        // single length field.
        string hex = length.ToString(StringTable3.gfm(461804649));
        while ((hex.Length % 2) != 0)
        {
            hex = StringTable3.gfm(461829354) + hex;
        }

        if (length < 128)
        {
            return hex;
        }

        // For 128 or more, a prefix is added: the number of bytes in the length text, ORed with
        // 128. For example, if 200 formats to two characters, the prefix value is 1 | 128 = 129
        // and comes before the length text.
        hex = (((hex.Length / 2) | 128).ToString(StringTable3.gfm(461804649))) + hex;

        return hex;
    }

    /// <summary>
    /// Builds one entry as fieldName followed by the encoded byte length and the data text. It
    /// returns null for an unknown field name, a wrongly typed value, or a value outside the
    /// field's allowed range.
    /// </summary>
    internal static string FormatField(object value, string fieldName)
    {
        string data = null;
        if (fieldName.Equals(StringTable2.ResourceText045, StringComparison.OrdinalIgnoreCase))
        {
            // A card mode outside the four mapped values gives null, so the field is dropped.
            data = FormatValue(value, typeof(CheckCardMode));
            if (data == null)
            {
                return null;
            }
        }
        else if
        (
            fieldName.Equals(StringTable2.ResourceText110, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText105, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText112, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText111, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText106, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText109, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText107, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText108, StringComparison.OrdinalIgnoreCase)
        )
        {
            int number;
            if (value is string)
            {
                // Convert.ToInt32 uses the current culture and throws for non-numeric text;
                // nothing here catches that exception.
                number = Convert.ToInt32((string)value);
            }
            else if (value is int)
            {
                number = (int)value;
            }
            else
            {
                return null;
            }

            if (number < 0)
            {
                return null;
            }

            // The number is written as decimal text and then padded on the left. Because padding
            // only adds characters, any value longer than four digits (10000 or more) fails the
            // check below.
            data = Convert.ToString(number);
            while (data.Length < 4)
            {
                data = StringTable3.gfm(461829354) + data;
            }

            if (data.Length > 4)
            {
                return null;
            }
        }
        else if (fieldName.Equals(StringTable2.ResourceText158, StringComparison.OrdinalIgnoreCase))
        {
            int number;
            if (value is string)
            {
                number = Convert.ToInt32((string)value);
            }
            else if (value is int)
            {
                number = (int)value;
            }
            else
            {
                return null;
            }

            if (number < 0)
            {
                return null;
            }

            data = Convert.ToString(number);
            // The same rule as the four-digit group above, but with a width of two, so only 0 to
            // 99 pass.
            while (data.Length < 2)
            {
                data = StringTable3.gfm(461829354) + data;
            }

            if (data.Length > 2)
            {
                return null;
            }
        }
        else if (fieldName.Equals(StringTable2.ResourceText078, StringComparison.OrdinalIgnoreCase))
        {
            // Uses FormatValue's integer form, which is already padded to even length. Anything
            // longer than four characters is rejected before padding to at least four.
            data = FormatValue(value, typeof(int));
            if (data == null || data.Length > 4)
            {
                return null;
            }

            while (data.Length < 4)
            {
                data = StringTable3.gfm(461829354) + data;
            }
        }
        else if
        (
            fieldName.Equals(StringTable2.ResourceText154, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText155, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText156, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText159, StringComparison.OrdinalIgnoreCase)
        )
        {
            // The string is taken as-is; an empty string yields an entry with zero length, while a
            // non-string value gives null.
            data = FormatValue(value, typeof(string));
        }
        else if (fieldName.Equals(StringTable2.ResourceText074, StringComparison.OrdinalIgnoreCase))
        {
            // An empty or non-TagCode[] value returns null from FormatValue, so no entry is built.
            data = FormatValue(value, typeof(TagCode[]));
        }
        else if
        (
            fieldName.Equals(StringTable2.ResourceText051, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText061, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText016, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText134, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText012, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText138, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText136, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText133, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText137, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText139, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText143, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText144, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText145, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText102, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText058, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText057, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText160, StringComparison.OrdinalIgnoreCase) ||
            fieldName.Equals(StringTable2.ResourceText164, StringComparison.OrdinalIgnoreCase)
        )
        {
            // Accepts hex text, which is padded to even length, or a byte array. Empty results are
            // refused, so a zero-length entry never appears for these fields.
            data = FormatValue(value, typeof(byte[]));
            if (data == null || data.Length == 0)
            {
                return null;
            }
        }
        else if (fieldName.Equals(StringTable2.ResourceText168, StringComparison.OrdinalIgnoreCase))
        {
            data = FormatValue(value, typeof(CardScheme));
            if (data == null)
            {
                return null;
            }
        }
        else if (fieldName.Equals(StringTable2.ResourceText036) && value is string)
        {
            string text = (string)value;
            // The text must match the table regular expression before it is accepted; a mismatch
            // drops the field.
            if (!Regex.Match(text, StringTable3.gfm(461776592)).Success)
            {
                return null;
            }

            // The accepted text is sent as the hex of its UTF-8 bytes, so the encoded length
            // counts bytes, not characters.
            data = BytesToHex(Encoding.UTF8.GetBytes(text));
        }
        if (data != null)
        {
            // data.Length / 2 converts hex characters into a byte count before encoding the
            // length.
            return fieldName + EncodeLength(data.Length / 2) + data;
        }

        return null;
    }

    /// <summary>
    /// Produces up to five concatenated entries in a fixed order: amount, cashback, currency,
    /// fraction-digit count and transaction type. Null is returned as soon as any input fails a
    /// type, format or range check. Amount and cashback are optional, while currency and type are
    /// required.
    /// </summary>
    internal static string BuildTransactionRequest(object amount, object cashbackAmount, object currencyCode, object transactionType)
    {
        if (currencyCode == null || transactionType == null)
        {
            return null;
        }

        TransactionType type;
        string code;
        string amountText = string.Empty;
        if (amount != null)
        {
            if (amount is float || amount is double || amount is short || amount is int || amount is long || amount is string)
            {
                // Convert.ToString follows the current culture, so commas are replaced with
                // periods. That lets a value such as 12,5 from a comma-decimal culture reach the
                // regex and the invariant-culture parse below.
                amountText = Convert.ToString(amount);
                amountText = amountText.Replace(',', '.');
            }
            else
            {
                return null;
            }
        }

        string cashbackText = string.Empty;
        if (cashbackAmount != null)
        {
            if (cashbackAmount is float || cashbackAmount is double || cashbackAmount is short || cashbackAmount is int || cashbackAmount is long || cashbackAmount is string)
            {
                cashbackText = Convert.ToString(cashbackAmount);
                cashbackText = cashbackText.Replace(',', '.');
            }
            else
            {
                return null;
            }
        }

        string integerPart;
        string currency = string.Empty;
        // The currency may be text or raw bytes; bytes are first converted to hex text.
        if (currencyCode is string || currencyCode is byte[])
        {
            if (currencyCode is string)
            {
                currency = (string)currencyCode;
            }
            else if (currencyCode is byte[])
            {
                currency = BytesToHex((byte[])currencyCode);
            }
            else
            {
                return null;
            }

            if (currency == string.Empty)
            {
                return null;
            }

            // The currency is left-padded to at least four characters. Longer input, or any
            // non-hex character, is rejected, so the lookup below always uses a two-byte hex code.
            while (currency.Length < 4)
            {
                currency = StringTable3.gfm(461829354) + currency;
            }

            if (currency.Length > 4)
            {
                return null;
            }

            if (!DataCodec.IsHexString(currency))
            {
                return null;
            }
        }
        else
        {
            return null;
        }

        if (transactionType is TransactionType)
        {
            type = (TransactionType)transactionType;
        }
        else
        {
            return null;
        }

        // A missing amount or cashback is replaced by a table string before validation, so both
        // values always reach the regex and parse steps.
        if (amountText.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
        {
            amountText = StringTable3.gfm(461829354);
        }

        if (cashbackText.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
        {
            cashbackText = StringTable3.gfm(461829354);
        }

        string request, fraction;
        int decimals;
        // The fraction-digit count depends entirely on the currency; a currency not in
        // FieldLengths ends the request with null.
        if (FieldLengths.ContainsKey(currency))
        {
            decimals = FieldLengths[currency];
        }
        else
        {
            return null;
        }

        int dotIndex;
        string pattern = string.Empty;
        if (decimals > 0)
        {
            // The pattern is built from table pieces with two numbers inserted. For 2 decimals,
            // these are 10 integer characters (12 - 2) and 2 fraction characters.
            pattern = StringTable3.gfm(461776392) + (12 - decimals) + StringTable3.gfm(461776626) + decimals + StringTable3.gfm(461776411);
        }
        else
        {
            pattern = StringTable3.gfm(461776416);
        }

        // Both amounts must match the same pattern; this check guards the Double.Parse calls
        // below.
        if (!Regex.Match(amountText, pattern).Success)
        {
            return null;
        }

        if (!Regex.Match(cashbackText, pattern).Success)
        {
            return null;
        }

        double amountValue = Double.Parse(amountText, CultureInfo.InvariantCulture);
        double cashbackValue = Double.Parse(cashbackText, CultureInfo.InvariantCulture);
        // Type 0 and the listed types need a positive amount. CASHBACK needs a positive cashback.
        // INQUIRY, VOID and REVERSAL have no amount check.
        if (type == 0 || type == TransactionType.SERVICES || type == TransactionType.TRANSFER || type == TransactionType.PAYMENT || type == TransactionType.REFUND || type == TransactionType.CASH)
        {
            if (amountValue <= 0)
            {
                return null;
            }
        }
        else if (type == TransactionType.CASHBACK && cashbackValue <= 0)
        {
            return null;
        }

        request = string.Empty;
        // The amount is split at the first occurrence of the table string. Without it, the whole
        // text becomes the integer part and the fraction starts empty.
        dotIndex = amountText.IndexOf(StringTable3.gfm(461829596));
        integerPart = string.Empty;
        fraction = string.Empty;
        if (dotIndex != -1)
        {
            integerPart = amountText.Substring(0, dotIndex);
            fraction = amountText.Substring(dotIndex + 1);
        }
        else
        {
            integerPart = amountText;
        }

        // The integer part is left-padded to at least 12 - decimals characters, and the fraction
        // is right-padded to at least decimals characters. The two are then joined with no
        // separator. For example, with 2 decimals, "12.5" becomes "12" padded to ten characters
        // followed by "5" padded to two.
        while (integerPart.Length < 12 - decimals)
        {
            integerPart = StringTable3.gfm(461829354) + integerPart;
        }

        while (fraction.Length < decimals)
        {
            fraction = fraction + StringTable3.gfm(461829354);
        }

        amountText = integerPart + fraction;
        // The amount entry's length is the character count halved.
        request = request + StringTable2.ResourceText008 + EncodeLength(amountText.Length >> 1) + amountText;
        // The cashback goes through the same split and padding as the amount, so both entries have
        // the same width for a given currency.
        dotIndex = cashbackText.IndexOf(StringTable3.gfm(461829596));
        integerPart = string.Empty;
        fraction = string.Empty;
        if (dotIndex != -1)
        {
            integerPart = cashbackText.Substring(0, dotIndex);
            fraction = cashbackText.Substring(dotIndex + 1);
        }
        else
        {
            integerPart = cashbackText;
        }

        while (integerPart.Length < 12 - decimals)
        {
            integerPart = StringTable3.gfm(461829354) + integerPart;
        }

        while (fraction.Length < decimals)
        {
            fraction = fraction + StringTable3.gfm(461829354);
        }

        cashbackText = integerPart + fraction;
        request = request + StringTable2.ResourceText009 + EncodeLength(cashbackText.Length >> 1) + cashbackText;
        // The currency entry is always two bytes long because of the earlier length check.
        request = request + StringTable2.ResourceText004 + EncodeLength(currency.Length >> 1) + currency;
        // decimals is never negative, so FormatValue returns text here, padded to even length.
        code = FormatValue(decimals, typeof(int));
        request = request + StringTable2.ResourceText006 + EncodeLength(code.Length >> 1) + code;
        // Each transaction type maps to a fixed table string. Type 0 reuses TAP's entry and
        // CASHBACK reuses INSERT's entry.
        if (type == 0)
        {
            code = StringTable3.gfm(461799609);
        }
        else if (type == TransactionType.SERVICES)
        {
            code = StringTable3.gfm(461787781);
        }
        else if (type == TransactionType.CASHBACK)
        {
            code = StringTable3.gfm(461799602);
        }
        else if (type == TransactionType.INQUIRY)
        {
            code = StringTable3.gfm(461799631);
        }
        else if (type == TransactionType.TRANSFER)
        {
            code = StringTable3.gfm(461788440);
        }
        else if (type == TransactionType.PAYMENT)
        {
            code = StringTable3.gfm(461776439);
        }

        else if (type == TransactionType.REFUND)
        {
            code = StringTable3.gfm(461776446);
        }
        else if (type == TransactionType.CASH)
        {
            code = StringTable3.gfm(461776453);
        }
        else if (type == TransactionType.VOID)
        {
            code = StringTable3.gfm(461795406);
        }

        else if (type == TransactionType.REVERSAL)
        {
            code = StringTable3.gfm(461776460);
        }

        else
        {
            // An unmapped type still produces an entry, but with zero length and no data.
            code = string.Empty;
        }

        request = request + StringTable2.ResourceText007 + EncodeLength(code.Length >> 1) + code;

        return request;
    }

    /// <summary>
    /// XORs two hex strings byte by byte and returns the result as hex.
    /// </summary>
    internal static string XorHex(string left, string right)
    {
        int index;
        byte[] rightBytes, leftBytes;
        int length;
        byte[] result = null;
        // HexToBytes throws on invalid digits rather than returning null, so the null test below
        // never fires. Only empty input leads to the empty-string result.
        leftBytes = HexToBytes(left);
        rightBytes = HexToBytes(right);
        if (leftBytes == null || rightBytes == null || leftBytes.Length == 0 || rightBytes.Length == 0)
        {
            return string.Empty;
        }

        // The output has the length of the shorter input, and extra bytes of the longer one are
        // ignored. For example, XOR of bytes 0F 0F with FF gives the single byte 0x0F ^ 0xFF =
        // 0xF0.
        length = leftBytes.Length;
        if (rightBytes.Length < length)
        {
            length = rightBytes.Length;
        }

        result = new byte[length];
        for (index = 0; index < length; index++)
        {
            result[index] = (byte)(leftBytes[index] ^ rightBytes[index]);
        }

        return BytesToHex(result);
    }

    /// <summary>
    /// Splits a run of concatenated tags, with no lengths or values between them, into one hex
    /// string per tag.
    /// </summary>
    internal static List<string> SplitTlvTags(string hex)
    {
        int extraBytes, index;
        byte[] bytes;
        string tag;
        List<string> tags = new List<string>();
        bytes = DataCodec.HexToBytes(hex);
        index = 0;
        extraBytes = 0;
        tag = string.Empty;
        while (index < bytes.Length)
        {
            tag += ByteToHex(bytes[index]);
            // A first byte whose low five bits are all set (0x1F) means the tag continues into
            // following bytes. For example, 0x9F starts a multi-byte tag.
            if (extraBytes == 0 && (bytes[index] & 0x1F) == 0x1F)
            {
                extraBytes++;
            }
            else if (extraBytes > 0 && (bytes[index] & 0x80) == 0x80)
            {
                extraBytes++;
            }
            else
            {
                tags.Add(tag);
                tag = string.Empty;
                extraBytes = 0;
            }

            index++;
        }

        // A tag still unfinished when the input runs out is never added, so incomplete trailing
        // bytes are dropped.
        return tags;
    }

    /// <summary>
    /// Checks the fixed hex-character lengths of the slots first, then checks that each slot is
    /// valid hex. A null slot throws on its Length access instead of returning false.
    /// </summary>
    internal static bool ValidateRecord(SlotBag record)
    {
        if (record.Slot01.Length != 2)
        {
            return false;
        }

        if (record.Slot02.Length != 10)
        {
            return false;
        }

        // Slot04 may be either one or three bytes long (2 or 6 hex characters).
        if (record.Slot04.Length != 2 && record.Slot04.Length != 6)
        {
            return false;
        }

        if (record.Slot06.Length != 40)
        {
            return false;
        }

        if (record.Slot07.Length != 4)
        {
            return false;
        }

        if (record.Slot03.Length != 2)
        {
            return false;
        }

        if (!IsHexString(record.Slot01))
        {
            return false;
        }

        if (!IsHexString(record.Slot02))
        {
            return false;
        }

        if (!IsHexString(record.Slot04))
        {
            return false;
        }

        if (!IsHexString(record.Slot06))
        {
            return false;
        }

        if (!IsHexString(record.Slot07))
        {
            return false;
        }

        if (!IsHexString(record.Slot03))
        {
            return false;
        }

        // Slot05 has no fixed length, but IsHexString still rejects it when it is empty,
        // odd-length or non-hex.
        if (!IsHexString(record.Slot05))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks known keys for exact byte length and hex content; keys not listed here are accepted
    /// without any check.
    /// </summary>
    internal static bool ValidateFields(Dictionary<string, string> fields)
    {
        int length = 1;
        string value = string.Empty;
        List<string> keys = fields.Keys.ToList();
        // The keys are checked in sorted order; this changes only which failing key ends the loop,
        // not the result.
        keys.Sort();
        bool checkLength = false;
        foreach (string key in keys)
        {
            value = fields[key];
            checkLength = false;
            // length is measured in bytes, so the value must contain exactly twice that many hex
            // characters. For example, a length of 20 requires 40 characters.
            if (key.Equals(StringTable3.gfm(461799010), StringComparison.OrdinalIgnoreCase))
            {
                length = 1;
                checkLength = true;
            }
            else if (key.Equals(StringTable3.gfm(461798961), StringComparison.OrdinalIgnoreCase))
            {
                length = 5;
                checkLength = true;
            }
            else if (key.Equals(StringTable3.gfm(461772125), StringComparison.OrdinalIgnoreCase))
            {
                length = 1;
                checkLength = true;
            }
            else if (key.Equals(StringTable3.gfm(461772142), StringComparison.OrdinalIgnoreCase))
            {
                length = 20;
                checkLength = true;
            }
            else if (key.Equals(StringTable3.gfm(461772159), StringComparison.OrdinalIgnoreCase))
            {
                length = 2;
                checkLength = true;
            }
            else if (key.Equals(StringTable3.gfm(461798975), StringComparison.OrdinalIgnoreCase))
            {
                length = 1;
                checkLength = true;
            }
            else if (key.Equals(StringTable3.gfm(461771908), StringComparison.OrdinalIgnoreCase) && !IsHexString(value))
            {
                return false;
            }

            if (checkLength)
            {
                // value.Length is read before the hex check, so a null value under a
                // length-checked key throws instead of returning false.
                if (value.Length != length * 2 || !IsHexString(value))
                {
                    return false;
                }
            }
        }

        return true;
    }

    internal static string ComputeRecordDigest(SlotBag record)
    {
        // The slots are joined in the order 02, 03, 05, 04, and that order determines the digest.
        string digest = record.Slot02 + record.Slot03 + record.Slot05 + record.Slot04;
        try
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // The joined hex is decoded to bytes and hashed with SHA-1, and the 20-byte hash is
            // returned as hex text.
            digest = BytesToHex(sha1.ComputeHash(HexToBytes(digest)));
        }
        catch
        {
        }

        // If decoding or hashing throws, for instance on a non-hex character, the empty catch
        // leaves the raw concatenation in place. That unhashed text is what gets returned.
        return digest;
    }
}
