/*
 * Turns the TLV nodes of an EMV settings update response into one event on the result sink. A
 * top-level status tag is reported directly. Otherwise a result tag is paired with either a status
 * list or an AID status list, whose values are hex status codes. The current response mode, and
 * for AID lists whether terminal action code keys are present, decide which event is raised and
 * how the keys are named. Two small parsers turn hex codes into status values and a success flag.
 * Any value they cannot map ends the handling with COMMAND_FAILED.
 */
using System;
using System.Collections.Generic;

internal sealed class TagResponseHandler : HandlerBase
{
    internal TagResponseHandler(DeviceController device, TerminalController cmdState, DeviceSession message) : base(device, cmdState, message)
    {
    }

    /// <summary>
    /// Maps device codes 0 through 8 to status values; for example, code 3 gives
    /// INVALID_TLV_FORMAT. Any other code returns false, and callers then raise COMMAND_FAILED
    /// instead of using the SUCCESS placeholder.
    /// </summary>
    private static bool TryGetStatus(int code, out TlvStatus status)
    {
        switch (code)
        {
            case 0:
                status = TlvStatus.SUCCESS;
                return true;
            case 1:
                status = TlvStatus.TAG_NOT_FOUND;
                return true;
            case 2:
                status = TlvStatus.INVALID_LENGTH;
                return true;
            case 3:
                status = TlvStatus.INVALID_TLV_FORMAT;
                return true;
            case 4:
                status = TlvStatus.BOOTLOADER_NOT_SUPPORTED;
                return true;
            case 5:
                status = TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS;
                return true;
            case 6:
                status = TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED;
                return true;
            case 7:
                status = TlvStatus.TAG_NOT_WRITTEN_CORRECTLY;
                return true;
            case 8:
                status = TlvStatus.INVALID_VALUE;
                return true;
            default:
                status = TlvStatus.SUCCESS;
                return false;
        }
    }

    /// <summary>
    /// The value is read as hex, so "00" gives true, "01" gives false, and "02" returns false,
    /// which callers treat as a failed response. Non-hex text makes Convert.ToInt32 throw, which
    /// reaches the callers' catch blocks.
    /// </summary>
    private static bool TryGetSuccessFlag(string value, out bool success)
    {
        switch (Convert.ToInt32(value, 16))
        {
            case 0:
                success = true;
                return true;
            case 1:
                success = false;
                return true;
            default:
                success = false;
                return false;
        }
    }

    /// <summary>
    /// The tags are checked in a fixed order of precedence: status tag first, then the result tag
    /// with the status list, then the result tag with the AID status list. Every path raises
    /// exactly one event, except a list that yields no entries.
    /// </summary>
    internal void HandleTagResponse(List<TlvNode> responseList, bool checkCRC)
    {
        string valueForDeviceUpdateEmvSettingsCommandStatusTag = TlvReader.FindNodeSorted(responseList, TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_STATUS_TAG).Value;
        string valueForDeviceUpdateEmvSettingsCommandResultTag = TlvReader.FindNodeSorted(responseList, TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_RESULT_TAG).Value;
        string valueForDeviceUpdateEmvSettingsCommandStatusListTag = TlvReader.FindNodeSorted(responseList, TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_STATUS_LIST_TAG).Value;
        string valueForDeviceUpdateEmvSettingsCommandAidStatusListTag = TlvReader.FindNodeSorted(responseList, TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_AID_STATUS_LIST_TAG).Value;

        // The status tag wins even when a result tag and lists are also present; those are then
        // ignored.
        if (valueForDeviceUpdateEmvSettingsCommandStatusTag != null)
        {
            try
            {
                TlvStatus parsedDeviceUpdateEmvSettingsResult;
                // The value is hex; for example, "07" is 7 and gives TAG_NOT_WRITTEN_CORRECTLY,
                // while "0A" is 10, which has no mapping and produces COMMAND_FAILED.
                if (!TryGetStatus(Convert.ToInt32(valueForDeviceUpdateEmvSettingsCommandStatusTag, 16), out parsedDeviceUpdateEmvSettingsResult))
                {
                    resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                    return;
                }
                resultSink.RaiseTlvStatus(parsedDeviceUpdateEmvSettingsResult);
            }
            catch (Exception)
            {
                resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
            }
        }
        else if (valueForDeviceUpdateEmvSettingsCommandResultTag != null)
        {
            if (valueForDeviceUpdateEmvSettingsCommandStatusListTag != null)
            {
                // A null parse result is reported as COMMAND_FAILED in the else branch further
                // down.
                Dictionary<string, string> terminalStatusListDict = DeviceController.ParseQueryString(valueForDeviceUpdateEmvSettingsCommandStatusListTag);

                if (terminalStatusListDict != null)
                {
                    try
                    {
                        bool success;
                        // The success flag is checked before any key, so a bad flag fails the
                        // whole response even when every key's value is valid.
                        if (!TryGetSuccessFlag(valueForDeviceUpdateEmvSettingsCommandResultTag, out success))
                        {
                            resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                            return;
                        }

                        Dictionary<string, TlvStatus> responseDict = new Dictionary<string, TlvStatus>();

                        // Sorting the keys makes the order fixed, so the plain status is the
                        // lowest sorted key's that no branch below reports.
                        List<string> keys = new List<string>(terminalStatusListDict.Keys);
                        keys.Sort();
                        TlvStatus? plainStatus = null;

                        // Every key is examined: in Basic mode the terminal setting status key
                        // ends the loop with its settings result, in Extended mode the update
                        // result and action code keys are gathered and sent after it.
                        foreach (string key in keys)
                        {
                            TlvStatus status;
                            // A single unmapped value aborts the whole list, discarding any
                            // entries already gathered in responseDict.
                            if (!TryGetStatus(Convert.ToInt32(DictionaryHelper2.GetValue(terminalStatusListDict, key), 16), out status))
                            {
                                resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                                return;
                            }

                            // In Basic mode only the terminal setting status key produces a
                            // settings result. Any other key falls through to the plain status.
                            if (resultSink.checkCardMode == ResponseMode.Basic && key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_SETTING_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                            {
                                // In Basic mode nothing else writes to responseDict, so the check
                                // result carries only this one entry, and keys sorted after it are
                                // never examined.
                                DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796163), status);
                                resultSink.RaiseTlvCheckResult(success, responseDict);
                                return;
                            }

                            // In Extended mode, the update result key and the three action code
                            // keys each fill their entry of the map sent after the loop.
                            if (resultSink.checkCardMode == ResponseMode.Extended)
                            {
                                if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_SETTING_UPDATE_RESULT_TAG, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DENIAL_STATUS_TAG, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_MAX_STATUS_TAG, StringComparison.OrdinalIgnoreCase) || key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DEFAULT_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_SETTING_UPDATE_RESULT_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796121), status);
                                    }
                                    else if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DENIAL_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796104), status);
                                    }
                                    else if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_MAX_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796134), status);
                                    }
                                    else if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DEFAULT_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796140), status);
                                    }
                                    // The continue keeps these keys out of plainStatus, so in
                                    // Extended mode they can only surface through the update
                                    // result.
                                    continue;
                                }
                            }

                            // This is reached for any key or mode not handled above; the first
                            // such key's status is sent when no result is.
                            if (plainStatus == null)
                            {
                                plainStatus = status;
                            }
                        }
                        // If the list is empty, both responseDict and plainStatus stay empty and
                        // no event is raised. For example, in Extended mode a list with only an
                        // unrecognized key "X=01" sends TAG_NOT_FOUND as the plain status.
                        if (responseDict.Count > 0)
                        {
                            resultSink.RaiseTlvUpdateResult(success, responseDict);
                        }
                        else if (plainStatus != null)
                        {
                            resultSink.RaiseTlvStatus(plainStatus.Value);
                        }
                    }
                    catch (Exception)
                    {
                        // Hex parsing failures in the flag or in any key's value end here.
                        resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                    }
                }
                else
                {
                    resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                    return;
                }
            }
            else if (valueForDeviceUpdateEmvSettingsCommandAidStatusListTag != null)
            {
                // The AID list is used only when the status list tag is absent; a response
                // carrying both is handled by the status list branch alone.
                Dictionary<string, string> terminalAidListDict = DeviceController.ParseQueryString(valueForDeviceUpdateEmvSettingsCommandAidStatusListTag);

                if (terminalAidListDict != null)
                {
                    try
                    {
                        bool success;
                        if (!TryGetSuccessFlag(valueForDeviceUpdateEmvSettingsCommandResultTag, out success))
                        {
                            resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                            return;
                        }

                        Dictionary<string, TlvStatus> responseDict = new Dictionary<string, TlvStatus>();

                        List<string> keys = new List<string>(terminalAidListDict.Keys);
                        keys.Sort();

                        // The check runs once, before the loop, so either all keys follow the
                        // action code path or none do. In Extended mode without any of these four
                        // keys, the plain per-key map is sent instead.
                        bool hasTerminalActionCodes = terminalAidListDict.ContainsKey(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_SETTING_UPDATE_RESULT_TAG) || terminalAidListDict.ContainsKey(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_MAX_STATUS_TAG) || terminalAidListDict.ContainsKey(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DEFAULT_STATUS_TAG) || terminalAidListDict.ContainsKey(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DENIAL_STATUS_TAG);

                        foreach (string key in keys)
                        {
                            // An exception on one key, such as a non-hex value, skips only that
                            // key and the loop continues. An unmapped but valid hex code still
                            // aborts the whole list.
                            try
                            {
                                TlvStatus status;
                                if (!TryGetStatus(Convert.ToInt32(DictionaryHelper2.GetValue(terminalAidListDict, key), 16), out status))
                                {
                                    resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                                    return;
                                }

                                // On this path, keys other than the four known ones are dropped.
                                // For example, a list with an AID key and the update result key
                                // sends a map holding only the update result entry.
                                if (resultSink.checkCardMode == ResponseMode.Extended && hasTerminalActionCodes)
                                {
                                    if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_SETTING_UPDATE_RESULT_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796121), status);
                                    }
                                    else if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DENIAL_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796104), status);
                                    }
                                    else if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_MAX_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796134), status);
                                    }
                                    else if (key.Equals(TagTable.DEVICE_UPDATE_EMV_SETTINGS_COMMAND_TERMINAL_ACTION_CODES_DEFAULT_STATUS_TAG, StringComparison.OrdinalIgnoreCase))
                                    {
                                        DictionaryHelper2.SetValue(responseDict, StringTable3.Get(461796140), status);
                                    }
                                    continue;
                                }

                                if (resultSink.checkCardMode == ResponseMode.Compact)
                                {
                                    // The key is stored as received when the event sink's kind is
                                    // None, and otherwise passed through DecodeHexString first.
                                    if (resultSink.usbHost.GetEventSink().GetKind() == ErrorDetails.Kind.None)
                                    {
                                        DictionaryHelper2.SetValue(responseDict, key, status);
                                    }
                                    else
                                    {
                                        DictionaryHelper2.SetValue(responseDict, HexCodec.DecodeHexString(key), status);
                                    }
                                }
                                else
                                {
                                    // Basic mode, and Extended mode without action code keys,
                                    // store each AID key unchanged with its status.
                                    DictionaryHelper2.SetValue(responseDict, key, status);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // The mode and hasTerminalActionCodes choose among three events. Each
                        // receives the map as built, and the map may be empty when every key was
                        // skipped.
                        if (resultSink.checkCardMode == ResponseMode.Extended && hasTerminalActionCodes)
                        {
                            resultSink.RaiseTlvUpdateResult(success, responseDict);
                        }
                        else if (resultSink.checkCardMode == ResponseMode.Compact)
                        {
                            resultSink.RaiseTlvUpdateResults(responseDict);
                        }
                        else
                        {
                            resultSink.RaiseTlvResults(responseDict);
                        }
                    }
                    catch (Exception)
                    {
                        resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                    }
                }
                else
                {
                    resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                    return;
                }
            }
            else
            {
                // A result tag without either list cannot be interpreted, so it is reported as a
                // failed command.
                resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
                return;
            }
        }
        else
        {
            // A response with neither the status tag nor the result tag is also reported as a
            // failed command.
            resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, string.Empty);
            return;
        }
    }
}
