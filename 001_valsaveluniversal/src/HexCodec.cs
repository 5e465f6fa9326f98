using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Hex, text and tag-length-value helpers of the reader stack. Hex is written in upper case
/// without separators, and a TLV field is the tag, the value length in bytes and the value, all
/// in hex. The encoders return null for a value they cannot encode, and callers treat null as
/// invalid input. DataCodec is the older stack's counterpart of this class.
/// </summary>
internal static class HexCodec
{
    private const string HexDigits = "0123456789ABCDEF";

    // ---- hex and bytes

    /// <summary>
    /// Two hex digits per byte, either case; odd-length text or any other character throws
    /// FormatException, so "0A1" and "0G" are both rejected.
    /// </summary>
    internal static byte[] HexToBytes(string hex)
    {
        if (hex == null)
        {
            throw new ArgumentNullException("hex");
        }
        if (hex.Length % 2 != 0)
        {
            throw new FormatException("odd number of hex digits");
        }
        byte[] bytes = new byte[hex.Length / 2];
        for (int index = 0; index < bytes.Length; index++)
        {
            bytes[index] = (byte)((DigitValue(hex[2 * index]) << 4) | DigitValue(hex[2 * index + 1]));
        }
        return bytes;
    }

    private static int DigitValue(char digit)
    {
        int value = HexDigits.IndexOf(char.ToUpperInvariant(digit));
        if (value < 0)
        {
            throw new FormatException("not a hex digit: " + digit);
        }
        return value;
    }

    internal static string BytesToHex(byte[] data)
    {
        StringBuilder text = new StringBuilder(data.Length * 2);
        for (int index = 0; index < data.Length; index++)
        {
            text.Append(HexDigits[data[index] >> 4]).Append(HexDigits[data[index] & 0x0F]);
        }
        return text.ToString();
    }

    internal static byte[] Decode(string hex)
    {
        return HexToBytes(hex);
    }

    internal static string Decode(byte[] data)
    {
        return BytesToHex(data);
    }

    internal static byte[] FromHex(string hex)
    {
        return HexToBytes(hex);
    }

    internal static byte[] FromHexString(string hex)
    {
        return HexToBytes(hex);
    }

    internal static byte[] ConvertHextToByteArray(string hex)
    {
        return HexToBytes(hex);
    }

    internal static byte[] ToBytes(string hex)
    {
        return HexToBytes(hex);
    }

    internal static string ByteToHex(byte value)
    {
        return BytesToHex(new byte[] { value });
    }

    internal static string ToHexString(byte[] data)
    {
        return BytesToHex(data);
    }

    internal static string FromBytes(byte[] data)
    {
        return BytesToHex(data);
    }

    /// <summary>
    /// Non-empty, even-length text of hex digits only.
    /// </summary>
    internal static bool IsHexString(string text)
    {
        if (string.IsNullOrEmpty(text) || text.Length % 2 != 0)
        {
            return false;
        }
        for (int index = 0; index < text.Length; index++)
        {
            if (HexDigits.IndexOf(char.ToUpperInvariant(text[index])) < 0)
            {
                return false;
            }
        }
        return true;
    }

    internal static bool IsHex(string text)
    {
        return IsHexString(text);
    }

    /// <summary>
    /// The XOR of two hex strings byte by byte, over the length of the shorter one.
    /// </summary>
    internal static string XorHex(string first, string second)
    {
        byte[] left = HexToBytes(first);
        byte[] right = HexToBytes(second);
        byte[] result = new byte[Math.Min(left.Length, right.Length)];
        for (int index = 0; index < result.Length; index++)
        {
            result[index] = (byte)(left[index] ^ right[index]);
        }
        return BytesToHex(result);
    }

    /// <summary>
    /// Splits a run of tags by the BER tag rules: a first byte with its low five bits set starts a
    /// multi-byte tag, and each following byte with its top bit set continues it. "9F025A" gives
    /// "9F02" and "5A"; an unfinished last tag is dropped.
    /// </summary>
    internal static List<string> SplitTags(string hex)
    {
        List<string> tags = new List<string>();
        byte[] bytes = HexToBytes(hex);
        string tag = string.Empty;
        bool continues = false;
        for (int index = 0; index < bytes.Length; index++)
        {
            tag += ByteToHex(bytes[index]);
            if (!continues && (bytes[index] & 0x1F) == 0x1F)
            {
                continues = true;
            }
            else if (continues && (bytes[index] & 0x80) == 0x80)
            {
            }
            else
            {
                tags.Add(tag);
                tag = string.Empty;
                continues = false;
            }
        }
        return tags;
    }

    // ---- text

    /// <summary>
    /// UTF-8 text from hex, with the NUL padding of fixed-size fields removed; null stays null.
    /// </summary>
    internal static string HexToText(string hex)
    {
        return hex == null ? null : BytesToString(HexToBytes(hex));
    }

    internal static string BytesToString(byte[] data)
    {
        return Encoding.UTF8.GetString(data).Trim('\0');
    }

    internal static string ConvertHex(string hex)
    {
        return HexToText(hex);
    }

    internal static string Normalize(string hex)
    {
        return HexToText(hex);
    }

    internal static string ToText(string hex)
    {
        return HexToText(hex);
    }

    internal static string ToDisplayText(string hex)
    {
        return HexToText(hex);
    }

    internal static string MapKey(string hex)
    {
        return HexToText(hex);
    }

    internal static string DecodeHexString(string hex)
    {
        return HexToText(hex);
    }

    internal static string ToAscii(byte[] data)
    {
        return Encoding.ASCII.GetString(data).Trim('\0');
    }

    internal static string ToAscii(string hex)
    {
        return hex == null ? null : ToAscii(HexToBytes(hex));
    }

    /// <summary>
    /// The UTF-8 bytes of a text, in hex.
    /// </summary>
    internal static string TextToHex(string text)
    {
        return BytesToHex(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// The time of day with milliseconds, for log lines.
    /// </summary>
    internal static string CurrentTime()
    {
        return DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The default amount the reader reports, as SessionState keeps it.
    /// </summary>
    internal static MoneyAmount ToAmount(int value)
    {
        return (MoneyAmount)value;
    }

    /// <summary>
    /// Keeps the last length characters and left-pads a shorter text with zeros.
    /// </summary>
    internal static string ToFixedWidth(string text, int length)
    {
        if (text.Length > length)
        {
            text = text.Substring(text.Length - length);
        }
        return text.PadLeft(length, '0');
    }

    // ---- presence and clean-up of reply values (a missing tag reads as null)

    internal static bool HasValue(string text)
    {
        return text != null;
    }

    internal static bool IsNullOrEmpty(string text)
    {
        return string.IsNullOrEmpty(text);
    }

    internal static bool IsNotEmpty(string text)
    {
        return !string.IsNullOrEmpty(text);
    }

    internal static bool HasContent(string text)
    {
        return !string.IsNullOrEmpty(text);
    }

    internal static bool IsValid(string text)
    {
        return !string.IsNullOrEmpty(text);
    }

    internal static string EmptyIfNull(string text)
    {
        return text ?? string.Empty;
    }

    internal static string FormatHex(string text)
    {
        return text ?? string.Empty;
    }

    internal static string Strip(string text)
    {
        return text == null ? string.Empty : text.Trim();
    }

    internal static string Trim(string text)
    {
        return text == null ? string.Empty : text.Trim();
    }

    /// <summary>
    /// Removes all white space; null stays null so that a missing value can still be told apart.
    /// </summary>
    internal static string RemoveAll(string text)
    {
        return text == null ? null : Regex.Replace(text, @"\s", string.Empty);
    }

    // ---- TLV

    /// <summary>
    /// The BER length of a value of byteCount bytes: one byte below 128, else 0x80 plus the count
    /// of length bytes, then the length. 5 gives "05", 200 gives "81C8", 300 gives "82012C".
    /// </summary>
    internal static string EncodeLength(int byteCount)
    {
        if (byteCount < 128)
        {
            return ByteToHex((byte)byteCount);
        }
        string digits = byteCount.ToString("X", CultureInfo.InvariantCulture);
        if (digits.Length % 2 != 0)
        {
            digits = "0" + digits;
        }
        return ByteToHex((byte)(0x80 | digits.Length / 2)) + digits;
    }

    internal static string IntToHex(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string LengthToHex(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string DivideToHexLength(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string FormatLength(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string ToLengthHex(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string ToHexByte(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string Spaces(int byteCount)
    {
        return EncodeLength(byteCount);
    }

    internal static string BuildTlv(string tag, string valueHex)
    {
        return tag + EncodeLength(valueHex.Length / 2) + valueHex;
    }

    /// <summary>
    /// The hex form of a value for the given type, or null when the value does not fit it. For
    /// byte[]: a byte array, or hex text left-padded to whole bytes ("ABC" gives "0ABC"). For int:
    /// a non-negative number, enum or decimal text, as hex in whole bytes (5 gives "05", 300 gives
    /// "012C"). For bool: "01" or "00". For string: the text itself.
    /// </summary>
    internal static string EncodeField(object value, Type type)
    {
        if (type == typeof(byte[]))
        {
            if (value is byte[])
            {
                return BytesToHex((byte[])value);
            }
            string hex = value as string;
            if (hex == null)
            {
                return null;
            }
            if (hex.Length % 2 != 0)
            {
                hex = "0" + hex;
            }
            return IsHexString(hex) ? hex.ToUpperInvariant() : null;
        }
        if (type == typeof(int))
        {
            long number;
            if (value is string)
            {
                if (!long.TryParse((string)value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    return null;
                }
            }
            else if (value is Enum || value is int || value is long || value is short || value is byte)
            {
                number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            else
            {
                return null;
            }
            if (number < 0)
            {
                return null;
            }
            string digits = number.ToString("X", CultureInfo.InvariantCulture);
            return digits.Length % 2 != 0 ? "0" + digits : digits;
        }
        if (type == typeof(bool))
        {
            bool flag;
            if (value is bool)
            {
                flag = (bool)value;
            }
            else if (!(value is string) || !bool.TryParse((string)value, out flag))
            {
                return null;
            }
            return flag ? "01" : "00";
        }
        if (type == typeof(string))
        {
            return value as string;
        }
        return null;
    }

    /// <summary>
    /// The value as one TLV field under the tag, or null when it cannot be encoded: hex text and
    /// byte arrays are taken as bytes, numbers and enums as their non-negative number, bools as
    /// one byte. Empty values are refused.
    /// </summary>
    internal static string EncodeField(object value, string tag)
    {
        string data = ValueHex(value);
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }
        return BuildTlv(tag, data);
    }

    private static string ValueHex(object value)
    {
        if (value is string || value is byte[])
        {
            return EncodeField(value, typeof(byte[]));
        }
        if (value is bool)
        {
            return EncodeField(value, typeof(bool));
        }
        return EncodeField(value, typeof(int));
    }

    internal static string EncodeTlv(object value, string tag)
    {
        return EncodeField(value, tag);
    }

    internal static string CreateDataElement(object value, string tag)
    {
        return EncodeField(value, tag);
    }

    internal static string FormatField(object value, string tag)
    {
        return EncodeField(value, tag);
    }

    internal static string ToHexString(object value, string tag)
    {
        return EncodeField(value, tag);
    }

    internal static string Lookup(object value, string tag)
    {
        return EncodeField(value, tag);
    }

    /// <summary>
    /// Values whose tags the request does not name travel as length-prefixed values in argument
    /// order, an absent one as length 00; null when one of them cannot be encoded.
    /// </summary>
    internal static string EncodeValues(object first, object second, object third, object fourth)
    {
        return LengthPrefixed(new object[] { first, second, third, fourth });
    }

    internal static string EncodeValues(object value, object option)
    {
        return LengthPrefixed(new object[] { value, option });
    }

    private static string LengthPrefixed(object[] values)
    {
        string result = string.Empty;
        foreach (object value in values)
        {
            string data = value == null ? string.Empty : ValueHex(value);
            if (data == null)
            {
                return null;
            }
            result += EncodeLength(data.Length / 2) + data;
        }
        return result;
    }

    // ---- amounts

    /// <summary>
    /// The amount fields of a transaction: amount and other amount (each optional) as 12-digit
    /// minor-unit numbers under 9F02 and 9F03, the currency under 5F2A, the number of decimals
    /// (formatOption, 0 to 3, default 2) under 5F36 and the transaction type (typeOption, one
    /// byte, optional) under 9C. On failure errorCodes[0] says why: 1 an amount, 2 the currency,
    /// 3 an option. "12.5" with 2 decimals gives 000000001250.
    /// </summary>
    internal static string EncodeField(object amount, object otherAmount, object currency, object typeOption, int[] errorCodes, object formatOption)
    {
        string currencyHex = CurrencyHex(currency);
        if (currencyHex == null)
        {
            errorCodes[0] = 2;
            return null;
        }
        int decimals = formatOption == null ? 2 : SmallNumber(formatOption);
        string typeHex = typeOption == null ? null : EncodeField(typeOption, typeof(int));
        if (decimals < 0 || decimals > 3 || (typeOption != null && (typeHex == null || typeHex.Length != 2)))
        {
            errorCodes[0] = 3;
            return null;
        }
        string result = string.Empty;
        object[] amounts = { amount, otherAmount };
        byte[][] tags = { TagTable.Tag9F02, TagTable.Tag9F03 };
        for (int index = 0; index < amounts.Length; index++)
        {
            if (amounts[index] == null || string.Empty.Equals(amounts[index]))
            {
                continue;
            }
            string digits = AmountDigits(amounts[index], decimals);
            if (digits == null)
            {
                errorCodes[0] = 1;
                return null;
            }
            result += BuildTlv(BytesToHex(tags[index]), digits);
        }
        result += BuildTlv(BytesToHex(TagTable.Tag5F2A), currencyHex);
        result += BuildTlv(BytesToHex(TagTable.Tag5F36), ByteToHex((byte)decimals));
        if (typeHex != null)
        {
            result += BuildTlv(BytesToHex(TagTable.Tag9C), typeHex);
        }
        return result;
    }

    /// <summary>
    /// One amount of a list as a 12-digit minor-unit number under the tag. The currency must be
    /// valid and the option gives the number of decimals (default 2). On failure errorCodes[0]
    /// says why: 2 the currency, 4 an option that is not a number, 5 one out of 0 to 3, 6 the
    /// amount.
    /// </summary>
    internal static string EncodeField(object value, string tag, object currency, object option, int[] errorCodes)
    {
        if (CurrencyHex(currency) == null)
        {
            errorCodes[0] = 2;
            return null;
        }
        int decimals = 2;
        if (option != null)
        {
            if (EncodeField(option, typeof(int)) == null)
            {
                errorCodes[0] = 4;
                return null;
            }
            decimals = SmallNumber(option);
            if (decimals < 0 || decimals > 3)
            {
                errorCodes[0] = 5;
                return null;
            }
        }
        string digits = AmountDigits(value, decimals);
        if (digits == null)
        {
            errorCodes[0] = 6;
            return null;
        }
        return BuildTlv(tag, digits);
    }

    /// <summary>
    /// A currency code as four hex digits: hex text of up to four digits, left-padded, or two
    /// bytes. Null for anything else.
    /// </summary>
    private static string CurrencyHex(object currency)
    {
        if (currency is byte[])
        {
            return ((byte[])currency).Length == 2 ? BytesToHex((byte[])currency) : null;
        }
        string text = currency as string;
        if (string.IsNullOrEmpty(text) || text.Length > 4)
        {
            return null;
        }
        text = text.PadLeft(4, '0');
        return IsHexString(text) ? text.ToUpperInvariant() : null;
    }

    /// <summary>
    /// A number or decimal text as an int, or -1 when it is not one.
    /// </summary>
    private static int SmallNumber(object value)
    {
        string hex = EncodeField(value, typeof(int));
        if (hex == null || hex.Length > 4)
        {
            return -1;
        }
        return Convert.ToInt32(hex, 16);
    }

    /// <summary>
    /// An amount as 12 decimal digits in minor units, or null when it is negative, not a number,
    /// has more fraction digits than decimals or does not fit.
    /// </summary>
    private static string AmountDigits(object amount, int decimals)
    {
        decimal value;
        if (amount is string)
        {
            string text = ((string)amount).Replace(',', '.');
            if (!Regex.IsMatch(text, @"^[0-9]+(\.[0-9]+)?$"))
            {
                return null;
            }
            value = decimal.Parse(text, CultureInfo.InvariantCulture);
        }
        else if (amount is int || amount is long || amount is short || amount is float || amount is double || amount is decimal)
        {
            value = Convert.ToDecimal(amount, CultureInfo.InvariantCulture);
        }
        else
        {
            return null;
        }
        for (int index = 0; index < decimals; index++)
        {
            value *= 10;
        }
        if (value < 0 || value != decimal.Truncate(value) || value >= 1000000000000m)
        {
            return null;
        }
        return ((long)value).ToString("D12", CultureInfo.InvariantCulture);
    }

    // ---- requests built from a parameter map

    /// <summary>
    /// The parameter under key as a TLV field under tag. Absent: an Unknown result and nothing to
    /// add. Present and valid: ha with the field as its message. Invalid (not hex when requireHex,
    /// an odd length when requireWholeBytes, more than maxBytes bytes when maxBytes is above 0):
    /// the error goes to the controller and the result is hb, so the request is dropped.
    /// </summary>
    internal static ResultInfo FieldFromParameter(Dictionary<string, string> parameters, string key, string tag, bool requireHex, bool requireWholeBytes, int maxBytes, DeviceController controller)
    {
        if (!parameters.ContainsKey(key))
        {
            return new ResultInfo();
        }
        string value = parameters[key];
        bool valid = !string.IsNullOrEmpty(value);
        if (valid && requireHex)
        {
            valid = IsHexString(value.Length % 2 == 0 ? value : "0" + value);
        }
        if (valid && requireWholeBytes)
        {
            valid = value.Length % 2 == 0;
        }
        if (valid && maxBytes > 0)
        {
            valid = value.Length / 2 <= maxBytes;
        }
        if (!valid)
        {
            controller.RaiseError(ErrorCode4.tm, ResourceStrings.Text07 + StringTable3.gfm(461825895) + key);
            return new ResultInfo(ResultInfo.OutcomeCode.hb, null);
        }
        return new ResultInfo(ResultInfo.OutcomeCode.ha, BuildTlv(tag, value.ToUpperInvariant()));
    }

    /// <summary>
    /// Keys of a configuration reply that are reported. Which keys the reader's list held is not
    /// in the source; these are the ones ConfigurationResponder works on.
    /// </summary>
    internal static List<string> GetConfigKeys()
    {
        return new List<string> { UiText.LookupText151, UiText.LookupText131, UiText.LookupText178, UiText.LookupText157, TagTable.GponTag };
    }

    /// <summary>
    /// Keys that stay in the reported settings: the text entries and the copy made under
    /// LookupText163. The raw GponTag entry and any other key are dropped.
    /// </summary>
    internal static bool IsSupportedKey(string key)
    {
        return key == UiText.LookupText151 || key == UiText.LookupText131 || key == UiText.LookupText178 || key == UiText.LookupText163;
    }

    /// <summary>
    /// Checks the card data keys the pad request knows for their exact byte length in hex (two
    /// characters a byte); one more key only needs to be hex, and unknown keys pass. A null value
    /// under a checked key throws.
    /// </summary>
    internal static bool HasValidEntries(Dictionary<string, string> fields)
    {
        foreach (KeyValuePair<string, string> entry in fields)
        {
            int length = 0;
            if (entry.Key.Equals(StringTable3.gfm(461799010), StringComparison.OrdinalIgnoreCase) || entry.Key.Equals(StringTable3.gfm(461772125), StringComparison.OrdinalIgnoreCase) || entry.Key.Equals(StringTable3.gfm(461798975), StringComparison.OrdinalIgnoreCase))
            {
                length = 1;
            }
            else if (entry.Key.Equals(StringTable3.gfm(461798961), StringComparison.OrdinalIgnoreCase))
            {
                length = 5;
            }
            else if (entry.Key.Equals(StringTable3.gfm(461772142), StringComparison.OrdinalIgnoreCase))
            {
                length = 20;
            }
            else if (entry.Key.Equals(StringTable3.gfm(461772159), StringComparison.OrdinalIgnoreCase))
            {
                length = 2;
            }
            else if (entry.Key.Equals(StringTable3.gfm(461771908), StringComparison.OrdinalIgnoreCase) && !IsHexString(entry.Value))
            {
                return false;
            }
            if (length > 0 && (entry.Value.Length != length * 2 || !IsHexString(entry.Value)))
            {
                return false;
            }
        }
        return true;
    }

    // ---- replies

    /// <summary>
    /// Key records of a list reply: each constructed node is one record, and its child values, in
    /// the tag order the TLV reader sorts them into, fill Code, Title, Author, Genre, Summary, Url
    /// and Notes in turn (the positional pairing RecordConverter uses for these fields).
    /// </summary>
    internal static List<ParsedFields> ParseRecords(List<TlvNode> nodes)
    {
        List<ParsedFields> records = new List<ParsedFields>();
        foreach (TlvNode node in nodes)
        {
            if (!node.IsNested || node.Children == null)
            {
                continue;
            }
            string[] values = new string[7];
            for (int index = 0; index < values.Length; index++)
            {
                values[index] = index < node.Children.Count && node.Children[index].Value != null ? node.Children[index].Value : string.Empty;
            }
            records.Add(new ParsedFields() { Code = values[0], Title = values[1], Author = values[2], Genre = values[3], Summary = values[4], Url = values[5], Notes = values[6] });
        }
        return records;
    }

    internal static List<ParsedFields> Decode(List<TlvNode> nodes)
    {
        return ParseRecords(nodes);
    }

    /// <summary>
    /// The top-level tags of a reply with their values, as TlvReader.ToTagMap builds them.
    /// </summary>
    internal static Dictionary<string, string> ToTagMap(List<TlvNode> nodes)
    {
        return TlvReader.ToTagMap(nodes);
    }

    /// <summary>
    /// The error a reader message reports. The message text itself goes out beside it (HexToText).
    /// </summary>
    internal static ErrorCode4 MessageError(string messageHex)
    {
        return ErrorCode4.DeviceResponseError;
    }

    internal static void Sleep(int milliseconds)
    {
        Thread.Sleep(milliseconds);
    }

    /// <summary>
    /// The codec keeps no state between calls, so there is nothing to reset.
    /// </summary>
    internal static void Reset()
    {
    }
}
