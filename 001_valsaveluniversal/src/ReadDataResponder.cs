/*
 * Interprets a parsed TLV response to a read request and turns it into result-sink events. The
 * method first looks up six tags. It then picks one handling path from which of them are present
 * and from resultSink.checkCardMode: a bare result code, a status code with data, ICD values with
 * ICD statuses, regional data, or a result code with regional data. Wherever a hex status byte is
 * decoded, the same six-case table maps it to TlvStatus. Any unknown code, unparsable hex or
 * caught exception ends in RaiseError with InvalidResponse. The class declares no fields, and all
 * output goes through resultSink.
 */
using System;
using System.Collections.Generic;

sealed class ReadDataResponder : HandlerBase
{
    internal ReadDataResponder(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// The if/else chain sets the branch precedence. A result code with no regional data, ICD
    /// values or ICD status comes first. Otherwise any status code wins, and within it the data
    /// tag, then an ICD value and status pair, then regional data are tried in that order. A result
    /// code with regional data is handled only when no status code is present. Every other mix
    /// raises InvalidResponse.
    /// </summary>
    internal void RespondWithData(List<TlvNode> nodes, bool silent)
    {
        // Running position, in hex characters, while the WbtTag value is sliced.
        Int32 offset;
        Int32 code;
        Int32 index;
        // Lengths of the four fields packed in the WbtTag value, counted in hex characters, two
        // per byte.
        Int32 firstLength, secondLength, thirdLength, fourthLength;
        TlvStatus status;
        TlvNode node;

        Dictionary<string, string> tree;
        Dictionary<string, string> statusTree;
        Dictionary<string, Object> results;
        // regionalValues holds entries for PnTag, SkuTag, PackageTag and RegTag under StringTable3
        // names, while otherValues keeps tree keys as they arrive.
        Dictionary<string, Object> regionalValues;
        Dictionary<string, Object> otherValues;

        string value;
        string resultValue;
        string rawValue;

        // Each lookup's Value is tested only against null below, and those null checks alone
        // choose the branch; the hex text stays raw until a branch parses it.
        string resultCode = TlvReader.FindNodeSorted(nodes, TagTable.ResultTag).Value;
        string statusCode = TlvReader.FindNodeSorted(nodes, TagTable.StatusTag).Value;
        string successData = TlvReader.FindNodeSorted(nodes, TagTable.DataTag).Value;
        string regionalData = TlvReader.FindNodeSorted(nodes, TagTable.RegionalDataTag).Value;
        string icdValues = TlvReader.FindNodeSorted(nodes, TagTable.IcdValuesTag).Value;
        string icdStatus = TlvReader.FindNodeSorted(nodes, TagTable.IcdStatusTag).Value;

        // This handles a result code with no regional data, ICD values or ICD status. A status
        // code, if also present, is ignored, because this test comes first.
        if (resultCode != null && regionalData == null && icdValues == null && icdStatus == null)
        {
            try
            {
                // Convert.ToInt32 with base 16 throws on non-hex text or on more than eight
                // digits, and the catch below turns that into InvalidResponse. Code 0x04 and codes
                // above 0x06 have no TlvStatus and take the default path.
                switch (Convert.ToInt32(resultCode, 16)) //--respective result codes
                {
                    case 0x0:
                        status = TlvStatus.SUCCESS;
                        break;
                    case 0x01:
                        status = TlvStatus.TAG_NOT_FOUND;
                        break;
                    case 0x02:
                        status = TlvStatus.INVALID_LENGTH;
                        break;
                    case 0x03:
                        status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                        break;
                    case 0x05:
                        status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                        break;
                    case 0x06:
                        status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                        break;
                    // An unmapped code raises the error and returns at once, so RaiseTlvStatus is
                    // never reached for it.
                    default:
                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                        return;
                } //--SWITCH..CASE END

                // For every status but SUCCESS the value stays empty and is passed that way to
                // RaiseTlvStatus.
                resultValue = string.Empty;

                if (status == TlvStatus.SUCCESS)
                {
                    // Picks the response value from the non-result nodes. The first such node
                    // always fills an empty slot, and each later node replaces it only if it is
                    // not nested. Example: nodes [result, A nested, B flat, C nested] give B's
                    // value, while [result, A nested, C nested] give A's.
                    for (index = 0; index < nodes.Count; index++)
                    {
                        node = nodes[index];
                        if (!node.Id.Equals(TagTable.ResultTag, StringComparison.OrdinalIgnoreCase))
                        {
                            if (resultValue.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                resultValue = node.Value;
                            }
                            else
                            {
                                if (!node.IsNested)
                                {
                                    resultValue = node.Value;
                                }
                            }
                        }
                    }

                    // SUCCESS with no usable node value counts as a malformed response, not as a
                    // success with empty data.
                    if (resultValue.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                    {
                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                        return;
                    }
                }
                // An exception thrown by the sink here is also caught and followed by an
                // InvalidResponse error.
                resultSink.RaiseTlvStatus(status, resultValue);
            }
            catch (Exception)
            {
                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
            }
            //--TRY..CATCH END
        }
        else if (statusCode != null)
        {
            // A status code is present, so one of three payloads is expected. successData is
            // checked first, so ICD or regional payloads sent along with it are ignored.
            if (successData != null)
            {
                // If the tree is null, the else further down raises InvalidResponse without the
                // status code ever being parsed.
                tree = TlvReader.ParseNodeTree(successData);
                if (tree != null)
                {
                    try
                    {
                        // Status 0 reads the tree values as data and status 1 reads them as
                        // per-tag status bytes; any other code is rejected by the default case.
                        code = Convert.ToInt32(statusCode, 16);
                        switch (code) //--respective result codes
                        {
                            // Every path through this loop body ends in break, so only the first
                            // key in sorted order is reported and the rest of the tree is ignored.
                            // An empty tree raises nothing.
                            case 0x0:
                                List<String> dataKeys = new List<String>(tree.Keys);
                                dataKeys.Sort();

                                foreach (String key in dataKeys)
                                {
                                    // The WbtTag value is split into four length-prefixed fields
                                    // only in RegionalWbt mode. In that mode any other first key
                                    // falls through to the plain config path below.
                                    if (resultSink.checkCardMode == ResponseMode.RegionalWbt && key.Equals(TagTable.WbtTag, StringComparison.OrdinalIgnoreCase))
                                    {
                                        results = new Dictionary<string, object>();
                                        rawValue = DictionaryHelper2.Get(tree, key);
                                        offset = 0;
                                        // The first length byte counts one byte more than its
                                        // field, and the offset then skips four characters: the
                                        // length byte plus one extra byte. Example: rawValue 03 01
                                        // 4142 02 4344 01 45 01 46 gives firstLength (3-1)*2 = 4,
                                        // offset 4, firstValue 4142, then offset 8.
                                        firstLength = (Convert.ToInt32(DictionaryHelper2.Slice(rawValue, offset, offset + 2), 16) - 1) * 2;
                                        offset += 4;
                                        string firstValue = DictionaryHelper2.Slice(rawValue, offset, offset + firstLength);
                                        offset += firstLength;
                                        // Later length bytes count exactly their field. Continuing
                                        // the example, 02 at offset 8 gives secondLength 4 and
                                        // secondValue 4344. The next 01 gives thirdValue 45, and
                                        // the last 01 gives fourthValue 46.
                                        secondLength = Convert.ToInt32(DictionaryHelper2.Slice(rawValue, offset, offset + 2), 16) * 2;
                                        offset += 2;
                                        string secondValue = DictionaryHelper2.Slice(rawValue, offset, offset + secondLength);
                                        offset += secondLength;
                                        thirdLength = Convert.ToInt32(DictionaryHelper2.Slice(rawValue, offset, offset + 2), 16) * 2;
                                        offset += 2;
                                        string thirdValue = DictionaryHelper2.Slice(rawValue, offset, offset + thirdLength);
                                        offset += thirdLength;
                                        fourthLength = Convert.ToInt32(DictionaryHelper2.Slice(rawValue, offset, offset + 2), 16) * 2;
                                        offset += 2;
                                        string fourthValue = DictionaryHelper2.Slice(rawValue, offset, offset + fourthLength);

                                        // Each field is converted from hex to text and stored
                                        // under its own StringTable3 name, and the four-entry
                                        // result is raised as a success.
                                        DictionaryHelper2.Set(results, StringTable3.Get(461796320), HexCodec.HexToText(firstValue));
                                        DictionaryHelper2.Set(results, StringTable3.Get(461796337), HexCodec.HexToText(secondValue));
                                        DictionaryHelper2.Set(results, StringTable3.Get(461796351), HexCodec.HexToText(thirdValue));
                                        DictionaryHelper2.Set(results, StringTable3.Get(461796104), HexCodec.HexToText(fourthValue));

                                        resultSink.RaiseOperationResult(true, results);
                                        // Leaves the foreach, so the plain config path below does
                                        // not also fire for this key.
                                        break;
                                    } //--IF END

                                    // In RegionalSku mode only PnTag, SkuTag, PackageTag and
                                    // RegTag are translated; any other first key falls through to
                                    // the plain config path.
                                    if (resultSink.checkCardMode == ResponseMode.RegionalSku)
                                    {
                                        if (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase) ||
                                            key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // A fresh dictionary per call, so the settings event
                                            // carries exactly one entry for the matched tag.
                                            regionalValues = new Dictionary<string, object>();
                                            if (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.PnTag);
                                                // The tag is read again from the tree, and a null
                                                // value becomes an empty string instead of going
                                                // through the hex-to-text conversion.
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    value = HexCodec.HexToText(value);
                                                } ////--IF..ELSE END

                                                // The entry is stored under a StringTable3 name, not
                                                // under the tag itself, and the same name is used in
                                                // every path that reports PnTag.
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796121), value);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.PackageTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    value = HexCodec.HexToText(value);
                                                } ////--IF..ELSE END
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796134), value);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.RegTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    // RegTag holds four bytes, least significant first;
                                                    // the slices reverse them and the result is written
                                                    // in decimal. Example: 10270000 becomes 00002710,
                                                    // which is 10000. A top byte of 0x80 or more gives a
                                                    // negative number, because Convert.ToInt32 reads
                                                    // eight hex digits as two's complement.
                                                    value = Convert.ToString(Convert.ToInt32(DictionaryHelper2.Slice(value, 6, 8) + DictionaryHelper2.Slice(value, 4, 6) + DictionaryHelper2.Slice(value, 2, 4) + DictionaryHelper2.Slice(value, 0, 2), 16));
                                                } ////--IF..ELSE END

                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796140), value);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.SkuTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    value = HexCodec.HexToText(value);
                                                } ////--IF..ELSE END

                                                // SkuTag shares its StringTable3 name with the
                                                // fourth WbtTag field.
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796104), value);
                                            } ////--IF END

                                            // Raises success with the single translated entry and
                                            // leaves the loop.
                                            resultSink.RaiseSettingsResult(true, regionalValues);
                                            break;
                                        }
                                    } //--IF END

                                    // Every other case reports the key with its raw, unconverted
                                    // hex value through RaiseConfigData.
                                    results = new Dictionary<string, object>();
                                    DictionaryHelper2.Set(results, key, DictionaryHelper2.Get(tree, key));

                                    resultSink.RaiseConfigData(results);
                                    break;
                                } //--FOREACH END
                                break;
                            // Status 1: each tree value is a hex status byte for the tag named by
                            // its key.
                            case 0x01:
                                List<String> statusKeys = new List<String>(tree.Keys);
                                statusKeys.Sort();

                                foreach (String key in statusKeys)
                                {
                                    try
                                    {
                                        // Same table as the result code. An unmapped byte raises
                                        // InvalidResponse and abandons the rest of the response.
                                        switch (Convert.ToInt32(DictionaryHelper2.Get(tree, key), 16)) //--respective result codes
                                        {
                                            case 0x0:
                                                status = TlvStatus.SUCCESS;
                                                break;
                                            case 0x01:
                                                status = TlvStatus.TAG_NOT_FOUND;
                                                break;
                                            case 0x02:
                                                status = TlvStatus.INVALID_LENGTH;
                                                break;
                                            case 0x03:
                                                status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                                                break;
                                            case 0x05:
                                                status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                                                break;
                                            case 0x06:
                                                status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                                                break;
                                            default:
                                                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                                return;
                                        } //--SWITCH..CASE END

                                        // Failure events mirror the success paths. RegionalWbt
                                        // with WbtTag goes to RaiseOperationResult with false, and
                                        // the four regional tags in RegionalSku mode go to
                                        // RaiseSettingsResult with false. Anything else goes to
                                        // RaiseConfigData with the TlvStatus as its value.
                                        if (resultSink.checkCardMode == ResponseMode.RegionalWbt && key.Equals(TagTable.WbtTag, StringComparison.OrdinalIgnoreCase))
                                        {
                                            results = new Dictionary<string, object>();
                                            DictionaryHelper2.Set(results, StringTable3.Get(461796163), status);
                                            // A WbtTag failure carries only the status, under its
                                            // own StringTable3 name, not the four fields.
                                            resultSink.RaiseOperationResult(false, results);
                                        } //--IF END
                                        else if (resultSink.checkCardMode == ResponseMode.RegionalSku &&
                                            (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase) ||
                                             key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase)))
                                        {
                                            regionalValues = new Dictionary<string, object>();

                                            if (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796121), status);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796104), status);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796134), status);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796140), status);
                                            } ////--IF END

                                            // A one-entry dictionary with the TlvStatus as value,
                                            // raised with success false.
                                            resultSink.RaiseSettingsResult(false, regionalValues);
                                        } ////--ELSIF END
                                        else
                                        {
                                            results = new Dictionary<string, Object>();
                                            // The fallback pairs the raw key with its decoded
                                            // TlvStatus.
                                            DictionaryHelper2.Set(results, key, status);

                                            resultSink.RaiseConfigData(results);
                                        } ////--IF..ELSE END
                                        // As in the status-0 loop, only the first sorted key is
                                        // processed before the method leaves the foreach.
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        // Returns directly, so the outer catch does not raise a
                                        // second error.
                                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                        return;
                                    } //--TRY..CATCH END
                                } //--FOREACH END
                                break;
                            // Status codes other than 0 and 1 are rejected without the tree being
                            // read.
                            default:
                                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                break;
                        } ////--SWITCH..CASE END
                    }
                    catch (Exception)
                    {
                        // Catches failures from parsing the status code and from the status-0
                        // path, including the WbtTag field slicing.
                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    }
                    //--TRY..CATCH END
                }
                else
                {
                    // The data tree could not be built, and the status code is never parsed in
                    // this case.
                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    return;
                }
            }
            else if (icdValues != null && icdStatus != null && resultSink.checkCardMode != ResponseMode.RegionalSku)
            {
                // Taken only when no data tag is present and the mode is not RegionalSku. Both
                // trees are parsed before either is checked.
                tree = TlvReader.ParseNodeTree(icdValues);
                statusTree = TlvReader.ParseNodeTree(icdStatus);
                // Values and statuses go into one shared dictionary that is reported in a single
                // event at the end.
                results = new Dictionary<string, object>();

                // A null values tree is skipped without error; only the status tree is required.
                if (tree != null)
                {
                    List<String> valueKeys = new List<String>(tree.Keys);
                    valueKeys.Sort();

                    foreach (String key in valueKeys)
                    {
                        try
                        {
                            // RawIcd mode adjusts keys and values before storing them, while other
                            // modes copy entries unchanged.
                            if (resultSink.checkCardMode == ResponseMode.RawIcd)
                            {
                                // Values whose key matches TruncatedTag are cut to their first two
                                // hex characters, one byte. For example, 0A1B3C becomes 0A, while
                                // a two-character value stays as it is.
                                if (DictionaryHelper2.Matches(key, TagTable.TruncatedTag))
                                {
                                    value = DictionaryHelper2.Get(tree, key);
                                    if (DictionaryHelper2.Length(value) > 0x02)
                                    {
                                        value = DictionaryHelper2.Slice(value, 0x0, 0x02);
                                    } ////--IF END
                                    // The value is written back into the tree so that the lookups
                                    // below read the shortened value.
                                    DictionaryHelper2.Set(tree, key, value);
                                } ////--IF END
                                // With an event sink of kind Unknown the raw tag key is kept;
                                // otherwise HexCodec.MapKey renames it. Status keys below follow
                                // the same rule, so both sets of entries share one naming.
                                if (resultSink.usbHost.GetEventSink().GetKind() == ErrorDetails.Kind.Unknown)
                                {
                                    DictionaryHelper2.Set(results, key, DictionaryHelper2.Get(tree, key));
                                } ////--IF END
                                else
                                {
                                    DictionaryHelper2.Set(results, HexCodec.MapKey(key), DictionaryHelper2.Get(tree, key));
                                } ////--IF..ELSE END
                            } ////--IF END
                            else
                            {
                                DictionaryHelper2.Set(results, key, DictionaryHelper2.Get(tree, key));
                            } ////--IF..ELSE END
                        }
                        catch (Exception)
                        {
                            // One bad entry drops the whole result, and only the error is raised.
                            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                            return;
                        } //--TRY..CATCH END
                    } //--FOREACH END
                }

                // Unlike the values tree, a null status tree is an error.
                if (statusTree != null)
                {
                    List<String> statusKeys = new List<String>(statusTree.Keys);
                    statusKeys.Sort();

                    foreach (String key in statusKeys)
                    {
                        try
                        {
                            // Every status entry must decode, or the whole response is rejected.
                            switch (Convert.ToInt32(DictionaryHelper2.Get(statusTree, key), 16)) //--respective result codes
                            {
                                case 0x0:
                                    status = TlvStatus.SUCCESS;
                                    break;
                                case 0x01:
                                    status = TlvStatus.TAG_NOT_FOUND;
                                    break;
                                case 0x02:
                                    status = TlvStatus.INVALID_LENGTH;
                                    break;
                                case 0x03:
                                    status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                                    break;
                                case 0x05:
                                    status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                                    break;
                                case 0x06:
                                    status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                                    break;
                                default:
                                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                    return;
                            } //--SWITCH..CASE END

                            if (resultSink.checkCardMode == ResponseMode.RawIcd)
                            {
                                if (resultSink.usbHost.GetEventSink().GetKind() == ErrorDetails.Kind.Unknown)
                                {
                                    DictionaryHelper2.Set(results, key, status);
                                } ////--IF END
                                else
                                {
                                    DictionaryHelper2.Set(results, HexCodec.MapKey(key), status);
                                } ////--IF..ELSE END
                            } ////--IF END
                            else
                            {
                                DictionaryHelper2.Set(results, key, status);
                            } ////--IF..ELSE END
                        }
                        catch (Exception)
                        {
                            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                            return;
                        } //--TRY..CATCH END
                    } //--FOREACH END
                }
                else
                {
                    // Raised even if the values tree was parsed; the values already collected are
                    // discarded.
                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    return;
                }

                // RawIcd results go to RaiseSessionData, and any other mode that reaches this
                // point uses RaiseConfigData.
                if (resultSink.checkCardMode == ResponseMode.RawIcd)
                {
                    // Returns right away, so RaiseConfigData is not also raised.
                    resultSink.RaiseSessionData(results);
                    return;
                } ////--IF END
                resultSink.RaiseConfigData(results);
                return;
            }
            else if (regionalData != null && (resultSink.checkCardMode == ResponseMode.RegionalSku || resultSink.checkCardMode == ResponseMode.Default))
            {
                // Reached with a status code, no data tag, and no ICD pair usable by the branch
                // above. Only RegionalSku and Default modes are served here; any other mode falls
                // to the final error.
                tree = TlvReader.ParseNodeTree(regionalData);

                if (tree != null)
                {
                    try
                    {
                        // Unlike the data path, this path processes every key. The status code
                        // decides whether the values are data (0) or status bytes (1).
                        code = Convert.ToInt32(statusCode, 16);

                        // In RegionalSku mode regionalValues receives the four regional tags and
                        // otherValues receives everything else; only one of the two dictionaries
                        // is reported.
                        regionalValues = new Dictionary<string, object>();
                        otherValues = new Dictionary<string, object>();
                        switch (code) //--respective result codes
                        {
                            case 0x0:
                                List<String> regionalKeys = new List<String>(tree.Keys);
                                regionalKeys.Sort();

                                foreach (String key in regionalKeys)
                                {
                                    // In Default mode no key is translated, so every entry goes to
                                    // otherValues as raw hex.
                                    if (resultSink.checkCardMode == ResponseMode.RegionalSku)
                                    {
                                        if (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase) ||
                                            key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // These are separate ifs, and the outer test ensures
                                            // that at least one of them runs for this key.
                                            if (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.PnTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    value = HexCodec.HexToText(value);
                                                } ////--IF..ELSE END

                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796121), value);
                                            } ////--IF END

                                            if (key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.PackageTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    value = HexCodec.HexToText(value);
                                                } ////--IF..ELSE END
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796134), value);
                                            } ////--IF END

                                            if (key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.RegTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    // Same four-byte reversal as the data path, so
                                                    // 10270000 reads as 10000.
                                                    value = Convert.ToString(Convert.ToInt32(DictionaryHelper2.Slice(value, 6, 8) + DictionaryHelper2.Slice(value, 4, 6) + DictionaryHelper2.Slice(value, 2, 4) + DictionaryHelper2.Slice(value, 0, 2), 16));
                                                } ////--IF..ELSE END

                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796140), value);
                                            } ////--IF END

                                            if (key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = DictionaryHelper2.Get(tree, TagTable.SkuTag);
                                                if (value == null)
                                                {
                                                    value = string.Empty;
                                                }
                                                else
                                                {
                                                    value = HexCodec.HexToText(value);
                                                } ////--IF..ELSE END

                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796104), value);
                                            } ////--IF END

                                            // Skips the otherValues copy below for translated
                                            // tags.
                                            continue;
                                        } ////--IF END
                                    } ////--IF END
                                    DictionaryHelper2.Set(otherValues, key, DictionaryHelper2.Get(tree, key));
                                } ////--FOREACH END

                                // RegionalSku reports only the translated tags and drops
                                // otherValues. Default reports otherValues, which then holds every
                                // key.
                                if (resultSink.checkCardMode == ResponseMode.RegionalSku)
                                {
                                    resultSink.RaiseSettingsResult(true, regionalValues);
                                } ////--IF..ELSE END
                                else
                                {
                                    resultSink.RaiseConfigData(otherValues);
                                } ////--IF..ELSE END
                                break;
                            // Status 1: each value is a status byte, and the same mode test as the
                            // status-0 case chooses both the target dictionary and the event.
                            case 0x01:
                                List<String> regionalStatusKeys = new List<String>(tree.Keys);
                                regionalStatusKeys.Sort();

                                foreach (String key in regionalStatusKeys)
                                {
                                    try
                                    {
                                        switch (Convert.ToInt32(DictionaryHelper2.Get(tree, key), 16)) //--respective result codes
                                        {
                                            case 0x0:
                                                status = TlvStatus.SUCCESS;
                                                break;
                                            case 0x01:
                                                status = TlvStatus.TAG_NOT_FOUND;
                                                break;
                                            case 0x02:
                                                status = TlvStatus.INVALID_LENGTH;
                                                break;
                                            case 0x03:
                                                status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                                                break;
                                            case 0x05:
                                                status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                                                break;
                                            case 0x06:
                                                status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                                                break;
                                            default:
                                                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                                return;
                                        } //--SWITCH..CASE END

                                        if (resultSink.checkCardMode == ResponseMode.RegionalSku &&
                                            (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase) ||
                                             key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase)))
                                        {
                                            if (key.Equals(TagTable.PnTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796121), status);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.PackageTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796134), status);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.RegTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796140), status);
                                            } ////--IF END
                                            else if (key.Equals(TagTable.SkuTag, StringComparison.OrdinalIgnoreCase))
                                            {
                                                DictionaryHelper2.Set(regionalValues, StringTable3.Get(461796104), status);
                                            } ////--IF END
                                        } ////--IF END
                                        else
                                        {
                                            // In Default mode every key lands here; in RegionalSku
                                            // mode, every key outside the four regional tags does.
                                            DictionaryHelper2.Set(otherValues, key, status);
                                        } ////--IF..ELSE END
                                    }
                                    catch (Exception)
                                    {
                                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                        return;
                                    } ////--TRY..CATCH END
                                } ////--FOREACH END

                                if (resultSink.checkCardMode == ResponseMode.RegionalSku)
                                {
                                    // Statuses gathered in otherValues are discarded in
                                    // RegionalSku mode.
                                    resultSink.RaiseSettingsResult(false, regionalValues);
                                }
                                else
                                {
                                    resultSink.RaiseConfigData(otherValues);
                                } ////--IF..ELSE END
                                break;
                            // Other status codes raise InvalidResponse without the tree being
                            // read.
                            default:
                                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                break;
                        } ////--SWITCH..CASE END
                    }
                    catch (Exception)
                    {
                        // Covers the status-code parse and the status-0 conversions, which have no
                        // catch of their own.
                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    } ////--TRY..CATCH END
                } ////--IF END
                else
                {
                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    return;
                } ////--IF..ELSE END
            }
            else
            {
                // A status code is present but there is no payload this method can use in the
                // current mode, for example ICD tags in RegionalSku mode with no regional data.
                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                return;
            }
        } //--IF END
        else if (resultCode != null && regionalData != null)
        {
            // Reached only when no status code is present, since that case takes the branch above.
            // ICD tags in the response play no part here.
            tree = TlvReader.ParseNodeTree(regionalData);
            if (tree != null)
            {
                try
                {
                    // Any exception thrown while reading the code lands in the catch below.
                    code = IntParser.ParseInt(resultCode, 16);

                    results = new Dictionary<string, object>();

                    switch (code)
                    {
                        // Success copies every tree entry with its raw hex value and reports them
                        // all in one RaiseConfigData call.
                        case 0x0:
                            List<String> resultKeys = new List<String>(tree.Keys);
                            resultKeys.Sort();

                            foreach (String key in resultKeys)
                            {
                                DictionaryHelper2.Set(results, key, DictionaryHelper2.Get(tree, key));
                            } ////--FOREACH END

                            resultSink.RaiseConfigData(results);
                            break;
                        // Each listed failure code means the tree values are per-tag status bytes.
                        // Every entry is decoded, and the whole set is reported through
                        // RaiseConfigData. 0x04 is not in this list and takes the default error.
                        case 0x01:
                        case 0x02:
                        case 0x03:
                        case 0x05:
                        case 0x06:
                            List<String> failedKeys = new List<String>(tree.Keys);
                            failedKeys.Sort();

                            foreach (String key in failedKeys)
                            {
                                try
                                {
                                    // An unmapped byte ends the method with InvalidResponse, and
                                    // no config data is raised.
                                    switch (IntParser.ParseInt(DictionaryHelper2.Get(tree, key), 16))
                                    {
                                        case 0x0:
                                            status = TlvStatus.SUCCESS;
                                            break;
                                        case 0x01:
                                            status = TlvStatus.TAG_NOT_FOUND;
                                            break;
                                        case 0x02:
                                            status = TlvStatus.INVALID_LENGTH;
                                            break;
                                        case 0x03:
                                            status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                                            break;
                                        case 0x05:
                                            status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                                            break;
                                        case 0x06:
                                            status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                                            break;
                                        default:
                                            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                            return;
                                    } ////--SWITCH..CASE

                                    DictionaryHelper2.Set(results, key, status);
                                }
                                catch (Exception)
                                {
                                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                                    return;
                                } //--TRY..CATCH END
                            } ////--FOREACH END

                            resultSink.RaiseConfigData(results);
                            break;
                        default:
                            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                            break;
                    } ////--SWITCH..CASE END
                }
                catch (Exception)
                {
                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                } //--TRY..CATCH END
            } ////--IF END
            else
            {
                // Without a usable tree only the result code is reported, through RaiseTlvStatus
                // with an empty value.
                try
                {
                    switch (IntParser.ParseInt(resultCode, 16))
                    {
                        case 0x0:
                            status = TlvStatus.SUCCESS;
                            break;
                        case 0x01:
                            status = TlvStatus.TAG_NOT_FOUND;
                            break;
                        case 0x02:
                            status = TlvStatus.INVALID_LENGTH;
                            break;
                        case 0x03:
                            status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                            break;
                        case 0x05:
                            status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                            break;
                        case 0x06:
                            status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                            break;
                        default:
                            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                            return;
                    } ////--SWITCH..CASE END

                    resultSink.RaiseTlvStatus(status, string.Empty);
                }
                catch (Exception)
                {
                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    return;
                } //--TRY..CATCH END
                return;
            } ////--IF..ELSE END
        } ////--IF END
        else
        {
            // Reached when there is neither a result code nor a status code, or when a result code
            // comes with ICD tags but no regional data or status code.
            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
            return;
        }
    } //--~~~
} //--CLASS END
