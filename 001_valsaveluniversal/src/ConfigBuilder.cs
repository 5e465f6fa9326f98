using System;
using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// Turns reader values into what the reports and the public listener take: numbers from reply
/// fields, filtered settings, and (ToPublic) the internal result kinds as the public enums of
/// Lorbetix.ValsaVel.ClassicDesktop. Where an internal enum only has reader codes, a value maps to
/// the public member at the same position; where the public enum has no counterpart, the nearest
/// one is used and the member says so.
/// </summary>
internal static class ConfigBuilder
{
    /// <summary>
    /// A hex field of a reply as a number, or fallback when it is missing or not hex.
    /// </summary>
    internal static int ParseInt(string hex, int fallback)
    {
        int value;
        return int.TryParse(hex, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
    }

    internal static int ToInt(string hex, int fallback)
    {
        return ParseInt(hex, fallback);
    }

    internal static int Build(string hex, int fallback)
    {
        return ParseInt(hex, fallback);
    }

    internal static bool HasText(string text)
    {
        return !string.IsNullOrEmpty(text);
    }

    /// <summary>
    /// The text form of a card number sent as hex characters; null stays null.
    /// </summary>
    internal static string Format(string hex)
    {
        return HexCodec.HexToText(hex);
    }

    /// <summary>
    /// A log message as text; null becomes empty.
    /// </summary>
    internal static string MessageText(string message)
    {
        return message ?? string.Empty;
    }

    /// <summary>
    /// The entries of settings whose key is in keys.
    /// </summary>
    internal static Dictionary<string, string> Filter(Dictionary<string, string> settings, List<string> keys)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> entry in settings)
        {
            if (keys.Contains(entry.Key))
            {
                result[entry.Key] = entry.Value;
            }
        }
        return result;
    }

    // ---- internal kinds to public enums

    internal static Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode ToPublic(valsavel_universal.CheckCardMode mode)
    {
        switch (mode)
        {
            case valsavel_universal.CheckCardMode.SWIPE:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.SWIPE;
            case valsavel_universal.CheckCardMode.INSERT:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.INSERT;
            case valsavel_universal.CheckCardMode.TAP:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.TAP;
            case valsavel_universal.CheckCardMode.SWIPE_OR_TAP:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.SWIPE_OR_TAP;
            case valsavel_universal.CheckCardMode.INSERT_OR_TAP:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.INSERT_OR_TAP;
            case valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.SWIPE_OR_INSERT_OR_TAP;
            case valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.MANUAL_PAN_ENTRY;
            case valsavel_universal.CheckCardMode.QR_CODE:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.QR_CODE;
            default:
                return Lorbetix.ValsaVel.ClassicDesktop.CheckCardMode.SWIPE_OR_INSERT;
        }
    }

    /// <summary>
    /// Card read result, by the reader's card type codes: 0 no card, 1 chip inserted, 2 swiped
    /// track data, 3 contactless TLV data, 4 a keyed card number, 249 a chip card swiped, 254 a
    /// card that is not a chip card, 255 a bad swipe, 252 a card the reader does not take. StateN
    /// are result numbers. Extended (key type 248) has no public counterpart and reads as
    /// MAG_HEAD_FAIL; State10 reads as CARD_NOT_SUPPORTED.
    /// </summary>
    internal static CheckCardResult ToPublic(ReaderStatusA status)
    {
        if (status == ReaderStatusA.Uninitialized) return CheckCardResult.NO_CARD;
        if (status == ReaderStatusA.Encrypted) return CheckCardResult.INSERTED_CARD;
        if (status == ReaderStatusA.Tdes) return CheckCardResult.SWIPED;
        if (status == ReaderStatusA.Tlv) return CheckCardResult.TAP_CARD_DETECTED;
        if (status == ReaderStatusA.MagWithNote) return CheckCardResult.MANUAL_PAN_ENTRY;
        if (status == ReaderStatusA.SmartCardSwipe) return CheckCardResult.USE_ICC_CARD;
        if (status == ReaderStatusA.Local) return CheckCardResult.BAD_SWIPE;
        if (status == ReaderStatusA.Ticket) return CheckCardResult.NOT_ICC;
        if (status == ReaderStatusA.UploadApplet) return CheckCardResult.CARD_NOT_SUPPORTED;
        if (status == ReaderStatusA.Extended) return CheckCardResult.MAG_HEAD_FAIL;
        int number = (int)status;
        return number >= 0 && number <= (int)CheckCardResult.CARD_NOT_SUPPORTED ? (CheckCardResult)number : CheckCardResult.CARD_NOT_SUPPORTED;
    }

    /// <summary>
    /// Phone number entry result, in member order: qf entered (it carries the digits), qg
    /// timeout, qh cancel (raised when a cancel is acknowledged), qi wrong length, qj bypass.
    /// </summary>
    internal static PhoneEntryResult ToPublic(qe kind)
    {
        if (kind == qe.qf) return PhoneEntryResult.ENTERED;
        if (kind == qe.qg) return PhoneEntryResult.TIMEOUT;
        if (kind == qe.qh) return PhoneEntryResult.CANCEL;
        if (kind == qe.qi) return PhoneEntryResult.WRONG_LENGTH;
        return PhoneEntryResult.BYPASS;
    }

    /// <summary>
    /// PIN entry result, in member order: nv entered, nw bypass, nx cancel (raised when a cancel
    /// is acknowledged), ny timeout, nz wrong length, oa incorrect PIN. ob (reader code 6) has no
    /// public counterpart and reads as CANCEL.
    /// </summary>
    internal static PinEntryResult ToPublic(ProtocolMode mode)
    {
        if (mode == ProtocolMode.nv) return PinEntryResult.ENTERED;
        if (mode == ProtocolMode.nw) return PinEntryResult.BYPASS;
        if (mode == ProtocolMode.ny) return PinEntryResult.TIMEOUT;
        if (mode == ProtocolMode.nz) return PinEntryResult.WRONG_PIN_LENGTH;
        if (mode == ProtocolMode.oa) return PinEntryResult.INCORRECT_PIN;
        return PinEntryResult.CANCEL;
    }

    /// <summary>
    /// Battery state, reader codes 1 to 4 in member order. ba (code 0, battery fine) is never
    /// raised and has no public counterpart; it reads as NOT_CHARGING.
    /// </summary>
    internal static BatteryStatus ToPublic(az state)
    {
        if (state == az.be) return BatteryStatus.LOW;
        if (state == az.bf) return BatteryStatus.CRITICALLY_LOW;
        if (state == az.bg) return BatteryStatus.IS_CHARGING;
        return BatteryStatus.NOT_CHARGING;
    }

    /// <summary>
    /// Terminal setting status: both enums list the same results in the same order.
    /// </summary>
    internal static TerminalSettingStatus ToPublic(TlvStatus status)
    {
        switch (status)
        {
            case TlvStatus.SUCCESS:
                return TerminalSettingStatus.SUCCESS;
            case TlvStatus.TAG_NOT_FOUND:
                return TerminalSettingStatus.TAG_NOT_FOUND;
            case TlvStatus.INVALID_LENGTH:
                return TerminalSettingStatus.LENGTH_INCORRECT;
            case TlvStatus.INVALID_TLV_FORMAT:
                return TerminalSettingStatus.TLV_INCORRECT;
            case TlvStatus.BOOTLOADER_NOT_SUPPORTED:
                return TerminalSettingStatus.BOOTLOADER_NOT_SUPPORT;
            case TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS:
                return TerminalSettingStatus.TAG_NOT_ALLOWED_TO_ACCESS;
            case TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED:
                return TerminalSettingStatus.USER_DEFINED_DATA_NOT_ENALBLED;
            case TlvStatus.TAG_NOT_WRITTEN_CORRECTLY:
                return TerminalSettingStatus.TAG_NOT_WRITTEN_CORRECTLY;
            default:
                return TerminalSettingStatus.INVALID_VALUE;
        }
    }

    internal static Dictionary<string, TerminalSettingStatus> ToPublic(Dictionary<string, TlvStatus> data)
    {
        Dictionary<string, TerminalSettingStatus> result = new Dictionary<string, TerminalSettingStatus>();
        foreach (KeyValuePair<string, TlvStatus> entry in data)
        {
            result[entry.Key] = ToPublic(entry.Value);
        }
        return result;
    }

    /// <summary>
    /// A copy of data with each TlvStatus value converted; other values are kept as they are.
    /// </summary>
    internal static Dictionary<string, object> ToPublic(Dictionary<string, object> data)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> entry in data)
        {
            result[entry.Key] = entry.Value is TlvStatus ? ToPublic((TlvStatus)entry.Value) : entry.Value;
        }
        return result;
    }

    /// <summary>
    /// Transaction result: CodeN is the public result number N.
    /// </summary>
    internal static TransactionResult ToPublic(ErrorCodeA code)
    {
        return (TransactionResult)(int)code;
    }

    /// <summary>
    /// The prompt kinds raised for a reply flagged pending (we) and for a finished reply that did
    /// not answer the pending request (wf). The public API has no prompt kind; they read as the
    /// two contactless tones, SUCCESS and ALERT, in that order.
    /// </summary>
    internal static ContactlessStatusTone ToPublic(PromptKind prompt)
    {
        return prompt == PromptKind.we ? ContactlessStatusTone.SUCCESS : ContactlessStatusTone.ALERT;
    }

    /// <summary>
    /// The public error for an internal one; internal errors with no public counterpart (result
    /// codes, device faults, battery and illegal-state errors) read as UNKNOWN.
    /// </summary>
    internal static Error ToPublic(ErrorCode4 error)
    {
        if (error == ErrorCode4.DeviceBusy) return Error.DEVICE_BUSY;
        if (error == ErrorCode4.INPUT_INVALID || error == ErrorCode4.INPUT_INVALID_FORMAT || error == ErrorCode4.INPUT_OUT_OF_RANGE || error == ErrorCode4.INVALID_INPUT || error == ErrorCode4.InvalidArgument || error == ErrorCode4.InvalidInput || error == ErrorCode4.tm || error == ErrorCode4.erq || error == ErrorCode4.fze) return Error.INPUT_INVALID;
        if (error == ErrorCode4.CommError || error == ErrorCode4.CommunicationError || error == ErrorCode4.CommLinkUninitialized || error == ErrorCode4.DeviceResponseError || error == ErrorCode4.InvalidResponse || error == ErrorCode4.DeviceReset || error == ErrorCode4.tt) return Error.COMM_ERROR;
        if (error == ErrorCode4.Unsupported || error == ErrorCode4.ILLEGAL_STATE || error == ErrorCode4.DEVICE_NOT_READY) return Error.CMD_NOT_AVAILABLE;
        if (error == ErrorCode4.AUDIO_START_IN_PROGRESS || error == ErrorCode4.AUDIO_ALREADY_STARTED) return Error.AUDIO_IS_STARTING;
        if (error == ErrorCode4.AUDIO_STOP_IN_PROGRESS) return Error.AUDIO_IS_STOPPING;
        if (error == ErrorCode4.BLUETOOTH_CONNECT_IN_PROGRESS) return Error.BLUETOOTH_IS_CONNECTING;
        if (error == ErrorCode4.BLUETOOTH_DISCONNECT_IN_PROGRESS) return Error.BLUETOOTH_IS_DISCONNECTING;
        if (error == ErrorCode4.BluetoothConnectFailed || error == ErrorCode4.SerialConnectFailed) return Error.FAIL_TO_START_BT;
        if (error == ErrorCode4.UsbConnectFailed || error == ErrorCode4.CONNECT_USB_HID_FAILED || error == ErrorCode4.ConnectFailed || error == ErrorCode4.DeviceNotConnected) return Error.FAIL_TO_START_USB;
        return Error.UNKNOWN;
    }

    /// <summary>
    /// A key record as a CAPK, field by field in declaration order (Code to location, Title to
    /// rid, and so on), the pairing RecordConverter uses for these fields.
    /// </summary>
    internal static CAPK ToPublic(ParsedFields fields)
    {
        return new CAPK() { location = fields.Code, rid = fields.Title, index = fields.Author, exponent = fields.Genre, modulus = fields.Summary, checksum = fields.Url, size = fields.Notes };
    }

    /// <summary>
    /// Session error. qj (the session envelope fails its check), ql (no envelope although a
    /// vendor token is set) and the numbered states map in member order; Aborted (the link
    /// aborted the exchange) reads as INVALID_SESSION.
    /// </summary>
    internal static SessionError ToPublic(LegacyEnvelopeState state)
    {
        if (state == LegacyEnvelopeState.qj) return SessionError.FIRMWARE_NOT_SUPPORTED;
        if (state == LegacyEnvelopeState.ql) return SessionError.INVALID_VENDOR_TOKEN;
        if (state == LegacyEnvelopeState.Aborted) return SessionError.INVALID_SESSION;
        return (SessionError)(int)state;
    }

    /// <summary>
    /// NFC card detection result, reader codes 0 to 6 (go to gv) in member order.
    /// </summary>
    internal static NfcDetectCardResult ToPublic(LegacyMode mode)
    {
        return (NfcDetectCardResult)(int)mode;
    }

    /// <summary>
    /// VAS result, qr to qx in member order.
    /// </summary>
    internal static VASResult ToPublic(LevelSource source)
    {
        return (VASResult)(int)source;
    }

    /// <summary>
    /// Account selection result, Priority0 to Priority3 in member order.
    /// </summary>
    internal static AccountSelectionResult ToPublic(PrioritySource source)
    {
        return (AccountSelectionResult)(int)source;
    }

    /// <summary>
    /// Display prompt result by number: 0 (rz, an acknowledged cancel) cancelled by command, then
    /// display end, confirm, cancel and timeout.
    /// </summary>
    internal static DisplayPromptResult ToPublic(OrderSource source)
    {
        return (DisplayPromptResult)(int)source;
    }

    /// <summary>
    /// Firmware update result. The public API has no type for it, so the reader's result code
    /// (1 to 6 for ib to ij) is passed on.
    /// </summary>
    internal static int ToPublic(LevelSource2 result)
    {
        if (result == LevelSource2.ib) return 1;
        if (result == LevelSource2.id) return 2;
        if (result == LevelSource2.ie) return 3;
        if (result == LevelSource2.ig) return 4;
        if (result == LevelSource2.ih) return 5;
        return 6;
    }

    /// <summary>
    /// Device part of a firmware update request. The public API has no type for it, so the
    /// reader's code is passed on: 1 for qd, 2 for qf, 0 for the OFF and ON names, which the
    /// reader never sends.
    /// </summary>
    internal static int ToPublic(FlagSource part)
    {
        if (part == FlagSource.qd) return 1;
        if (part == FlagSource.qf) return 2;
        return 0;
    }

    /// <summary>
    /// Function key: the reader's codes 1 to 4 arrive as the four members in order.
    /// </summary>
    internal static FunctionKey ToPublic(ModeCode key)
    {
        if (key == ModeCode.Success) return FunctionKey.F1;
        if (key == ModeCode.FailedFtl) return FunctionKey.F2;
        if (key == ModeCode.FailedCrc) return FunctionKey.F3;
        return FunctionKey.F4;
    }
}
