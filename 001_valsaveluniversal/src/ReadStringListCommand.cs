/*
 * Pulls three values out of a reply's TLV nodes, checks a hex flag, and builds a string list from
 * a nested TLV list or from zero-separated raw bytes. It then reports the list and the flag. Every
 * exit path sends the same status request through statusNotifier. That request has Normal priority
 * on success or when the encoded list is empty, and AboveNormal on any failure. The result
 * callback runs only on the two Normal paths, and only when suppressCallback is false.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Interprets a reply that carries a list of strings
/// </summary>
internal sealed class ReadStringListCommand : HandlerBase
{
    internal ReadStringListCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Extracts the strings from the reply and reports them
    /// </summary>
    /// <param name="tlvList">The TLV nodes of the reply</param>
    /// <param name="suppressCallback">True to skip the result callback</param>
    internal void ReadStringList(List<TlvNode> tlvList, bool suppressCallback)
    {
        string encodedList;
        int index;
        List<string> strings;
        int nodeIndex;
        MemoryStream buffer;
        byte[] rawBytes;
        string rawData = TlvReader.FindNodeSorted(tlvList, TagTable.StringData).Value;
        string flagText = TlvReader.FindNodeSorted(tlvList, TagTable.StringFlag).Value;
        encodedList = TlvReader.FindNodeSorted(tlvList, TagTable.StringList).Value;
        // The empty-list case is checked before the flag, so an empty encoded list reports no
        // strings with flag false even when the flag node is absent.
        if (encodedList != null && DictionaryHelper2.AreEqual(encodedList, string.Empty))
        {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.Normal);
            if (!suppressCallback)
            {
                resultSink.RaiseReadCardResult(new List<string>(), false);
            }

            return;
        }

        // A missing flag counts as a failure and never reaches the callback.
        if (flagText == null)
        {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.AboveNormal);
            return;
        }

        // At least one source of strings is required; either one alone is enough.
        if (rawData == null && encodedList == null)
        {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.AboveNormal);
            return;
        }

        bool flag;
        try
        {
            // The flag is read as hex and only 0 and 1 are accepted. For example, "01" gives true,
            // "02" takes the default failure path, and non-hex text such as "zz" throws
            // FormatException, which is caught below.
            switch (Convert.ToInt32(flagText, 16))
            {
                case 0:
                    flag = false;
                    break;
                case 1:
                    flag = true;
                    break;
                default:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.AboveNormal);
                    return;
            }
        }
        catch (Exception)
        {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.AboveNormal);
            return;
        }

        strings = new List<string>();
        // When both sources are present, the encoded TLV list wins and rawData is ignored.
        if (encodedList != null)
        {
            List<TlvNode> nodes = TlvReader.ParseNodes(encodedList);
            for (nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
            {
                // Each node is read in its own try, so a node that throws is skipped without
                // dropping the others.
                try
                {
                    DictionaryHelper2.Add(strings, DictionaryHelper2.ElementAt(nodes, nodeIndex).Value);
                }
                catch (Exception)
                {
                }
            }
        }
        else
        {
            rawBytes = HexCodec.FromHex(rawData);
            buffer = new MemoryStream();
            // Zero bytes end a string, and runs of zeros add no empty strings. Bytes 41 42 00 00
            // 43 00 give "AB" and "C". Bytes after the last zero are never added, so 41 42 alone
            // gives no string.
            for (index = 0; index < rawBytes.Length; index++)
            {
                if (rawBytes[index] != 0)
                {
                    buffer.WriteByte(rawBytes[index]);
                }
                else if (buffer.Length > 0L)
                {
                    strings.Add(HexCodec.ToAscii(buffer.ToArray()));
                    buffer.SetLength(0L);
                }
            }
        }

        // Decoding can still produce nothing, for example raw data of all zeros, and that is
        // treated as a failure.
        if (strings.Count == 0)
        {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.AboveNormal);
            return;
        }

        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.Normal);
        if (!suppressCallback)
        {
            resultSink.RaiseReadCardResult(strings, flag);
        }
    }
}
