/*
 * Receives each device event declared by IDeviceCallbacks and passes it to the one
 * ValsaVelController held in Controller. The constructor stores that controller, and every
 * forwarding handler dereferences it. Most handlers first call LogEvent with a StringTable3
 * message, and many then call a single controller method. When the device reports an internal enum
 * or status, ConfigBuilder.ToPublic converts it to the controller's type before the call. A few
 * handlers reshape their data on the way: display messages are mapped case by case, TlvStatus
 * values are replaced inside dictionaries, and missing entries get defaults. Other callbacks are
 * only logged, or have an empty body, and reach no controller method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// The interface is implemented explicitly, so every handler can be reached only through an
/// IDeviceCallbacks reference, not as a member of this class. The class keeps no state other than
/// Controller.
/// </summary>
internal sealed class DeviceEventForwarder : IDeviceCallbacks
{
    /// <summary>
    /// Handlers read this field each time an event arrives, so code elsewhere in the assembly that
    /// replaces it redirects the next event, not earlier ones.
    /// </summary>
    internal ValsaVelController Controller;

    /// <summary>
    /// The controller is stored without a null check. If it is null, any handler that forwards
    /// throws NullReferenceException when its event arrives, while log-only handlers still return
    /// normally.
    /// </summary>
    internal DeviceEventForwarder(ValsaVelController controller)
    {
        LogEvent(StringTable3.gfm(461805527));
        this.Controller = controller;
    }

    private void LogEvent(string message)
    {
    }

    void IDeviceCallbacks.OnAudioDevicePlugged()
    {
        LogEvent(StringTable3.gfm(461805562));
        // No event data is passed. The two bool constants select the hhz overload that takes two
        // bool arguments.
        Controller.hhz(false, true);
    }

    void IDeviceCallbacks.OnDeviceDisconnected()
    {
        LogEvent(StringTable3.gfm(461805324));
        Controller.hio();
    }
    void IDeviceCallbacks.OnUnraisedEvent()
    {
        LogEvent(StringTable3.gfm(461805355));
        Controller.hip();
    }

    void IDeviceCallbacks.OnReceiveApduCommands(List<string> items)
    {
        LogEvent(StringTable3.gfm(461805383));
    }

    void IDeviceCallbacks.OnBluetoothConnected()
    {
        LogEvent(StringTable3.gfm(461805415));
        Controller.onBTConnected();
    }

    void IDeviceCallbacks.OnBluetoothDisconnected()
    {
        LogEvent(StringTable3.gfm(461805439));
        Controller.onBTDisconnected();
    }

    void IDeviceCallbacks.OnDevicePluggedIn()
    {
        LogEvent(StringTable3.gfm(461805204));
    }

    void IDeviceCallbacks.OnDeviceUnplugged()
    {
        LogEvent(StringTable3.gfm(461805234));
    }

    void IDeviceCallbacks.OnReceiveMsrData(List<string> items)
    {
        LogEvent(StringTable3.gfm(461805256));
    }

    void IDeviceCallbacks.OnAudioDeviceUnplugged()
    {
        LogEvent(StringTable3.gfm(461805288));
    }

    void IDeviceCallbacks.OnAudioDeviceRemoved()
    {
        LogEvent(StringTable3.gfm(461805056));
    }

    void IDeviceCallbacks.OnAudioDeviceChanged()
    {
        LogEvent(StringTable3.gfm(461805085));
    }

    void IDeviceCallbacks.OnDevicePlugged()
    {
        LogEvent(StringTable3.gfm(461805115));
    }

    void IDeviceCallbacks.OnUsbConnected()
    {
        LogEvent(StringTable3.gfm(461805137));
        // The static flag is set before the controller is notified, so onUsbConnected already sees it set.
        // Because it is static, it is shared by every controller instance in the process and is
        // never cleared here.
        ValsaVelController.usbConnected = true;
        Controller.onUsbConnected();
    }

    void IDeviceCallbacks.OnUsbDisconnected()
    {
        LogEvent(StringTable3.gfm(461805162));
        // Unlike the connect handler, this one leaves the static ValsaVelController.usbConnected
        // flag as it is before notifying the controller.
        Controller.onUsbDisconnected();
    }


    void IDeviceCallbacks.OnRequestCheckCard(valsavel_universal.CheckCardMode mode)
    {
        LogEvent(StringTable3.gfm(461803904));
        // The internal check-card mode goes through ConfigBuilder.ToPublic to become the controller's
        // public type before it is raised.
        Controller.onWaitingForCard(ConfigBuilder.ToPublic(mode));
    }

    void IDeviceCallbacks.OnRequestSelectApplication()
    {
        LogEvent(StringTable3.gfm(461803935));
        Controller.hjd();
    }

    void IDeviceCallbacks.OnRequestOnlineProcess()
    {
        LogEvent(StringTable3.gfm(461803971));
    }

    void IDeviceCallbacks.OnRequestMsrData()
    {
        LogEvent(StringTable3.gfm(461803999));
    }

    void IDeviceCallbacks.OnReceiveInterac()
    {
        LogEvent(StringTable3.gfm(461803779));
    }

    void IDeviceCallbacks.OnReceiveCommandApdu()
    {
        LogEvent(StringTable3.gfm(461803804));
        Controller.hiz();
    }

    void IDeviceCallbacks.OnRequestSelectAccountType(int value)
    {
        LogEvent(StringTable3.gfm(461803838));
    }

    void IDeviceCallbacks.OnRequestDisplayMessage(DisplayMessage message, string text)
    {
        // The log text joins the enum name, a separator string and the raw text. String
        // concatenation turns a null text into an empty string, so this line does not throw on
        // null.
        LogEvent(StringTable3.gfm(461803870) + message + StringTable3.gfm(461819474) + text);
        // Each case forwards the DisplayText of the same name, apart from the two renamed cases
        // below. The switch has no default, so a DisplayMessage value without a case is only
        // logged and the controller is not told.
        switch (message)
        {
            case DisplayMessage.APPROVED:
                {
                    Controller.onRequestDisplayText(DisplayText.APPROVED, text);
                    break;
                }
            case DisplayMessage.CALL_YOUR_BANK:
                {
                    Controller.onRequestDisplayText(DisplayText.CALL_YOUR_BANK, text);
                    break;
                }
            case DisplayMessage.CARD_ERROR:
                {
                    Controller.onRequestDisplayText(DisplayText.CARD_ERROR, text);
                    break;
                }
            case DisplayMessage.DECLINED:
                {
                    Controller.onRequestDisplayText(DisplayText.DECLINED, text);
                    break;
                }
            case DisplayMessage.ENTER_AMOUNT:
                {
                    Controller.onRequestDisplayText(DisplayText.ENTER_AMOUNT, text);
                    break;
                }
            case DisplayMessage.ENTER_PIN:
                {
                    Controller.onRequestDisplayText(DisplayText.ENTER_PIN, text);
                    break;
                }
            case DisplayMessage.INCORRECT_PIN:
                {
                    Controller.onRequestDisplayText(DisplayText.INCORRECT_PIN, text);
                    break;
                }
            case DisplayMessage.INSERT_CARD:
                {
                    Controller.onRequestDisplayText(DisplayText.INSERT_CARD, text);
                    break;
                }
            case DisplayMessage.LAST_PIN_TRY:
                {
                    Controller.onRequestDisplayText(DisplayText.LAST_PIN_TRY, text);
                    break;
                }
            case DisplayMessage.NOT_ACCEPTED:
                {
                    Controller.onRequestDisplayText(DisplayText.NOT_ACCEPTED, text);
                    break;
                }
            case DisplayMessage.PIN_OK:
                {
                    Controller.onRequestDisplayText(DisplayText.PIN_OK, text);
                    break;
                }
            case DisplayMessage.PLEASE_WAIT:
                {
                    Controller.onRequestDisplayText(DisplayText.PLEASE_WAIT, text);
                    break;
                }
            case DisplayMessage.PROCESSING:
                {
                    Controller.onRequestDisplayText(DisplayText.PROCESSING, text);
                    break;
                }
            case DisplayMessage.REFER_TO_YOUR_PAYMENT_DEVICE:
                {
                    Controller.onRequestDisplayText(DisplayText.REFER_TO_YOUR_PAYMENT_DEVICE, text);
                    break;
                }
            case DisplayMessage.REMOVE_CARD:
                {
                    Controller.onRequestDisplayText(DisplayText.REMOVE_CARD, text);
                    break;
                }
            case DisplayMessage.TRANSACTION_TERMINATED:
                {
                    Controller.onRequestDisplayText(DisplayText.TRANSACTION_TERMINATED, text);
                    break;
                }
            case DisplayMessage.TRY_AGAIN:
                {
                    Controller.onRequestDisplayText(DisplayText.TRY_AGAIN, text);
                    break;
                }
            case DisplayMessage.USE_MAG_STRIPE:
                {
                    Controller.onRequestDisplayText(DisplayText.USE_MAG_STRIPE, text);
                    break;
                }
            case DisplayMessage.INSERT_OR_TAP_CARD:
                {
                    // The insert-or-tap prompt is renamed here, because the controller's enum
                    // calls it PRESENT_CARD.
                    Controller.onRequestDisplayText(DisplayText.PRESENT_CARD, text);
                    break;
                }
            case DisplayMessage.SELECT_ACCOUNT:
                {
                    Controller.onRequestDisplayText(DisplayText.SELECT_ACCOUNT, text);
                    break;
                }
            case DisplayMessage.APPROVED_PLEASE_SIGN:
                {
                    Controller.onRequestDisplayText(DisplayText.APPROVED_PLEASE_SIGN, text);
                    break;
                }
            case DisplayMessage.TAP_CARD_AGAIN:
                {
                    // The tap-again prompt likewise becomes PRESENT_CARD_AGAIN instead of keeping
                    // its own name.
                    Controller.onRequestDisplayText(DisplayText.PRESENT_CARD_AGAIN, text);
                    break;
                }
            case DisplayMessage.AUTHORISING:
                {
                    Controller.onRequestDisplayText(DisplayText.AUTHORISING, text);
                    break;
                }
            case DisplayMessage.INSERT_SWIPE_OR_TRY_ANOTHER_CARD:
                {
                    Controller.onRequestDisplayText(DisplayText.INSERT_SWIPE_OR_TRY_ANOTHER_CARD, text);
                    break;
                }
            case DisplayMessage.INSERT_OR_SWIPE_CARD:
                {
                    Controller.onRequestDisplayText(DisplayText.INSERT_OR_SWIPE_CARD, text);
                    break;
                }
            case DisplayMessage.MULTIPLE_CARDS_DETECTED:
                {
                    Controller.onRequestDisplayText(DisplayText.MULTIPLE_CARDS_DETECTED, text);
                    break;
                }
            case DisplayMessage.TIMEOUT:
                {
                    Controller.onRequestDisplayText(DisplayText.TIMEOUT, text);
                    break;
                }
            case DisplayMessage.APPLICATION_EXPIRED:
                {
                    Controller.onRequestDisplayText(DisplayText.APPLICATION_EXPIRED, text);
                    break;
                }
            case DisplayMessage.FINAL_CONFIRM:
                {
                    Controller.onRequestDisplayText(DisplayText.FINAL_CONFIRM, text);
                    break;
                }
            case DisplayMessage.SHOW_THANK_YOU:
                {
                    Controller.onRequestDisplayText(DisplayText.SHOW_THANK_YOU, text);
                    break;
                }
            case DisplayMessage.PIN_TRY_LIMIT_EXCEEDED:
                {
                    Controller.onRequestDisplayText(DisplayText.PIN_TRY_LIMIT_EXCEEDED, text);
                    break;
                }
            case DisplayMessage.NOT_ICC_CARD:
                {
                    Controller.onRequestDisplayText(DisplayText.NOT_ICC_CARD, text);
                    break;
                }
            case DisplayMessage.CARD_INSERTED:
                {
                    Controller.onRequestDisplayText(DisplayText.CARD_INSERTED, text);
                    break;
                }
            case DisplayMessage.CARD_REMOVED:
                {
                    Controller.onRequestDisplayText(DisplayText.CARD_REMOVED, text);
                    break;
                }
            case DisplayMessage.NO_EMV_APPS:
                {
                    Controller.onRequestDisplayText(DisplayText.NO_EMV_APPS, text);
                    break;
                }
            case DisplayMessage.CTL_NO_EMV_APPS:
                {
                    Controller.onRequestDisplayText(DisplayText.CTL_NO_EMV_APPS, text);
                    break;
                }
            case DisplayMessage.CTL_APP_NOT_SUPPORTED:
                {
                    Controller.onRequestDisplayText(DisplayText.CTL_APP_NOT_SUPPORTED, text);
                    break;
                }
            case DisplayMessage.CTL_TRANSACTION_LIMIT_EXCEEDED:
                {
                    Controller.onRequestDisplayText(DisplayText.CTL_TRANSACTION_LIMIT_EXCEEDED, text);
                    break;
                }
            case DisplayMessage.INVALID_INPUT:
                {
                    Controller.onRequestDisplayText(DisplayText.INVALID_INPUT, text);
                    break;
                }
            case DisplayMessage.TOO_MANY_TAPS:
                {
                    Controller.onRequestDisplayText(DisplayText.TOO_MANY_TAPS, text);
                    break;
                }
            case DisplayMessage.INCORRECT_CARD_DATA:
                {
                    Controller.onRequestDisplayText(DisplayText.INCORRECT_CARD_DATA, text);
                    break;
                }
            case DisplayMessage.ERROR_STATUS_WORD:
                {
                    // This is the last case. A new DisplayMessage value needs its own branch above
                    // to reach onRequestDisplayText.
                    Controller.onRequestDisplayText(DisplayText.ERROR_STATUS_WORD, text);
                    break;
                }
        }
    }


    void IDeviceCallbacks.OnRequestPrintTagged()
    {
        LogEvent(StringTable3.gfm(461803658));
        Controller.hja();
    }

    void IDeviceCallbacks.OnReceivePrintData(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461803684));
        Controller.hic(data);
    }


    void IDeviceCallbacks.OnReturnPinKey(string text)
    {
        LogEvent(StringTable3.gfm(461803717) + text);
        Controller.hij(text);
    }
    void IDeviceCallbacks.OnReturnLedStatus(sl source)
    {
        LogEvent(StringTable3.gfm(461803759));
        // Only sl.PHONE and sl.KEYPAD are translated, each to the PinEntrySource member of the
        // same name. Any other value is logged and goes no further, because there is no default
        // branch.
        switch (source)
        {
            case sl.PHONE:
                {
                    Controller.onRequestPinEntry(PinEntrySource.PHONE);
                    break;
                }
            case sl.KEYPAD:
                {
                    Controller.onRequestPinEntry(PinEntrySource.KEYPAD);
                    break;
                }
        }
    }

    void IDeviceCallbacks.OnReturnEnableBypassAmountConfirmation(int value, bool flag)
    {
        LogEvent(StringTable3.gfm(461803525));
        // Both device values go through unconverted to the hhz overload that takes an int followed
        // by a bool.
        Controller.hhz(value, flag);
    }

    void IDeviceCallbacks.OnReturnReadCardResult(List<string> items, bool flag)
    {
        LogEvent(StringTable3.gfm(461803552));
        Controller.onRequestSelectApplication(items);
    }

    void IDeviceCallbacks.OnRequestBypassAmountConfirmation()
    {
        LogEvent(StringTable3.gfm(461803589));
        Controller.hiv();
    }

    void IDeviceCallbacks.OnFirmwareUpdateBatteryCheck()
    {
        LogEvent(StringTable3.gfm(461803626));
        Controller.hiw();
    }

    void IDeviceCallbacks.OnRequestHandleAmountInput(AmountInputType inputType)
    {
        LogEvent(StringTable3.gfm(461804423));
        // AmountInputType is passed without ConfigBuilder.ToPublic, so the controller receives the
        // same enum type the device reported.
        Controller.onRequestSetAmount(inputType);
    }

    void IDeviceCallbacks.OnRequestFinalConfirm()
    {
        LogEvent(StringTable3.gfm(461804450));
        // The parameterless onRequestSetAmount overload is called here, unlike the amount-input
        // handler above, which passes the input type.
        Controller.onRequestSetAmount();
    }

    void IDeviceCallbacks.OnReturnDisplayMessageResult(string text)
    {
        LogEvent(StringTable3.gfm(461804476));
        Controller.onRequestOnlineProcess(text);
    }

    void IDeviceCallbacks.OnReturnEncryptedCardData(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804506));
        // hia is overloaded on the controller. This call takes the single-dictionary form, and
        // later handlers reach other hia overloads through different argument lists (bool and
        // string, bool and dictionary, int, and a four-value form).
        Controller.hia(data);
    }

    void IDeviceCallbacks.OnReturnStartAudioSync(bool success)
    {
        LogEvent(StringTable3.gfm(461804531));
        Controller.hie(success);
    }

    void IDeviceCallbacks.OnReturnMsrData(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804311));
        // A null dictionary is answered with an empty result, so the lookups below never run
        // against null. The controller still receives the success flag.
        if (data == null)
        {
            Controller.onReturnReadDisplaySettingsResult(success, new Dictionary<string, object>());
            return;
        }
        // The entry under this key becomes the reported string. A null lookup result is replaced
        // by String.Empty so that value.Length can be read without throwing.
        var value = DictionaryHelper.Get(data, StringTable3.gfm(461824286));
        value = value == null ? String.Empty : value;
        int length = value.Length;
        bool hasLength = false;
        try
        {
            // The length comes from a second entry only when Convert.ToInt32 succeeds. For
            // example, "12" gives length 12 and sets hasLength. "1x" throws FormatException, so
            // hasLength stays false.
            length = Convert.ToInt32(DictionaryHelper.Get(data, StringTable3.gfm(461824299)));
            hasLength = true;
        }
        catch (Exception)
        {
            // On any conversion failure hasLength remains false, so the result dictionary gets no
            // length entry at all.
            length = value.Length;
        }

        // A new dictionary is built, so the device's dictionary is not changed. The string entry
        // is always put; the length entry is added only after a successful parse.
        var result = new Dictionary<string, object>();
        DictionaryHelper.Put(result, StringTable3.gfm(461824286), (object)value);
        if (hasLength)
        {
            DictionaryHelper.Put(result, StringTable3.gfm(461824299), (object)length);
        }
        Controller.onReturnReadDisplaySettingsResult(success, result);
    }

    void IDeviceCallbacks.OnReturnCaptureScreenData(string text)
    {
        LogEvent(StringTable3.gfm(461804332));
        Controller.hid(text);
    }

    void IDeviceCallbacks.OnReturnStartPairingResult(bool success)
    {
        LogEvent(StringTable3.gfm(461804362));
        Controller.onReturnCancelCheckCardResult(success);
    }

    void IDeviceCallbacks.OnReturnEmvReportResult(ReaderStatusA status, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804396));
        // The reader status is converted, and this call picks the onReturnCheckCardResult overload
        // that takes a dictionary. OnReturnReaderStatus below reaches the overload that takes a
        // string.
        Controller.onReturnCheckCardResult(ConfigBuilder.ToPublic(status), data);
    }

    void IDeviceCallbacks.OnReturnReadMifareUltralightResult(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804172));
        // If the key is missing, a default entry is added to the caller's own dictionary, not to a
        // copy; an existing value is kept. Checking first avoids the ArgumentException that
        // Dictionary.Add throws on a duplicate key. A null dictionary throws
        // NullReferenceException here, before the controller is reached.
        if (!data.ContainsKey(StringTable3.gfm(461804201)))
        {
            data.Add(StringTable3.gfm(461804201), StringTable3.gfm(461804217));
        }
        Controller.onReturnDeviceInfo(data);
    }

    void IDeviceCallbacks.OnReturnGetBatteryLevelResult(bool success)
    {
        LogEvent(StringTable3.gfm(461804230));
        // This is the bool form of hii; OnReturnLog below calls the string form.
        Controller.hii(success);
    }

    void IDeviceCallbacks.OnReturnStartEmvReason(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461804269));
    }

    void IDeviceCallbacks.OnReturnCheckCardResultReason(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461804046));
        // This hia overload is chosen by its bool and string arguments.
        Controller.hia(success, text);
    }

    void IDeviceCallbacks.OnReturnEmvTransactionFailedReason(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461804076));
        Controller.hib(success, text);
    }

    void IDeviceCallbacks.OnReturnDetectedUsbDevices(string[] items)
    {
        LogEvent(StringTable3.gfm(461804110));
    }

    void IDeviceCallbacks.OnReturnCertificateList(string[] items)
    {
        LogEvent(StringTable3.gfm(461804139));
    }

    void IDeviceCallbacks.OnReturnStartLedsFirmwareUpdate(bool success)
    {
        LogEvent(StringTable3.gfm(461802889));
        Controller.hih(success);
    }

    void IDeviceCallbacks.OnReturnDisableAccountResult(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802929));
        // This hia overload takes the success flag followed by the unchanged string dictionary.
        Controller.hia(success, data);
    }

    void IDeviceCallbacks.OnReturnChangePinResult(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802967));
        Controller.hhz(success, data);
    }

    void IDeviceCallbacks.OnReturnPowerOnIccResult(bool success, string ksn, string atr, int atrLength)
    {
        Controller.onReturnPowerOnIccResult(success, ksn, atr, atrLength);
    }

    void IDeviceCallbacks.OnReturnTransactionResult(bool success)
    {
        // This hid overload takes a single bool. Other handlers use hid with a string, or with a
        // bool and a dictionary. No log call is made on this path.
        Controller.hid(success);
    }

    void IDeviceCallbacks.OnReturnSetTerminalSettingResult(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802998));
    }

    void IDeviceCallbacks.OnReturnReaderStatus(ReaderStatusA status, string text)
    {
        LogEvent(StringTable3.gfm(461802762));
        // Same conversion as OnReturnEmvReportResult, but the text selects the string overload of
        // onReturnCheckCardResult.
        Controller.onReturnCheckCardResult(ConfigBuilder.ToPublic(status), text);
    }

    void IDeviceCallbacks.OnUnraisedText(string text)
    {
        LogEvent(StringTable3.gfm(461802798));
    }

    void IDeviceCallbacks.OnReturnResult(qe status, string text)
    {
        LogEvent(StringTable3.gfm(461802820));
        Controller.onReturnPhoneNumber(ConfigBuilder.ToPublic(status), text);
    }

    void IDeviceCallbacks.OnReturnProtocolData(ProtocolMode mode, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802848));
        // INPUT_INVALID becomes a controller error with an empty message, and the data dictionary
        // is not passed on. Every other mode goes through ConfigBuilder.ToPublic and then to
        // onReturnPinEntryResult together with the data.
        switch (mode)
        {
            case ProtocolMode.INPUT_INVALID:
                {
                    Controller.onError(Error.INPUT_INVALID, String.Empty);
                    break;
                }
            default:
                {
                    {
                        Controller.onReturnPinEntryResult(ConfigBuilder.ToPublic(mode), data);
                        break;
                    }
                }
        }
    }

    void IDeviceCallbacks.OnReturnContactlessTransactionCanceled(bool success)
    {
        LogEvent(StringTable3.gfm(461802625));
        Controller.hil(success);
    }

    void IDeviceCallbacks.OnReturnWriteCardDataResult(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802663));
        // Three entries are read by key, and only the middle one is converted to an int.
        var first = DictionaryHelper.Get(data, StringTable3.gfm(461802694));
        // This conversion has no try/catch, unlike the one in OnReturnMsrData. A value such as
        // "abc" raises FormatException out of the callback, and the controller is never called.
        int number = Convert.ToInt32(DictionaryHelper.Get(data, StringTable3.gfm(461802700)));
        var second = DictionaryHelper.Get(data, StringTable3.gfm(461802716));
        // The third value read is passed before the first, so the controller receives them in the
        // order second, first, number.
        Controller.hia(success, second, first, number);
    }

    void IDeviceCallbacks.OnRequestSelection(az value)
    {
        LogEvent(StringTable3.gfm(461802730));
        Controller.onBatteryLow(ConfigBuilder.ToPublic(value));
    }

    void IDeviceCallbacks.OnReturnTlvStatus(TlvStatus status, string text)
    {
        LogEvent(StringTable3.gfm(461802500));
        Controller.onReturnUpdateTerminalSettingResult(ConfigBuilder.ToPublic(status), text);
    }

    void IDeviceCallbacks.OnReturnConfigData(Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461802500));
        Controller.onReturnReadAIDResult(ConfigBuilder.ToPublic(data));
    }

    void IDeviceCallbacks.OnReturnCommandResult(string text)
    {
        LogEvent(StringTable3.gfm(461802546));
        Controller.hif(text);
    }

    void IDeviceCallbacks.OnError(ErrorCodeA error)
    {
        LogEvent(StringTable3.gfm(461802573));
        // The device supplies no text, so an empty string dictionary is created and
        // onReturnTransactionResult receives a non-null dictionary. The two-argument overload
        // below passes the text instead.
        Controller.onReturnTransactionResult(ConfigBuilder.ToPublic(error), new Dictionary<string, string>());
    }

    void IDeviceCallbacks.OnError(ErrorCodeA error, string text)
    {
        LogEvent(StringTable3.gfm(461802573));
        Controller.onReturnTransactionResult(ConfigBuilder.ToPublic(error), text);
    }

    void IDeviceCallbacks.OnReturnTlvStatus(TlvStatus status)
    {
        LogEvent(StringTable3.gfm(461802611));
        // The status-only callback maps to the one-argument onReturnUpdateTerminalSettingResult.
        // The overload with text, earlier, passes both values.
        Controller.onReturnUpdateTerminalSettingResult(ConfigBuilder.ToPublic(status));
    }

    void IDeviceCallbacks.OnReturnTlvUpdateResults(Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461803423));
        Controller.onReturnUpdateAIDResult(ConfigBuilder.ToPublic(data));
    }

    void IDeviceCallbacks.OnReturnIndexedData(Dictionary<int, string> data)
    {
        LogEvent(StringTable3.gfm(461803466));
        // This hhz overload is selected by the Dictionary<int, string> argument.
        Controller.hhz(data);
    }

    void IDeviceCallbacks.OnReturnLog(string text)
    {
        LogEvent(StringTable3.gfm(461803509));
        // This is the string form of hii, distinct from the bool form used for the battery-level
        // result.
        Controller.hii(text);
    }

    void IDeviceCallbacks.OnReturnInjectKeyResult(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461803293));
    }

    void IDeviceCallbacks.OnNotify(dx value)
    {
        LogEvent(StringTable3.gfm(461803327));
    }

    void IDeviceCallbacks.OnReturnUpdateDisplaySettingsProgress(double progress)
    {
        LogEvent(StringTable3.gfm(461803349));
    }

    void IDeviceCallbacks.OnRequestPrompt(PromptKind prompt)
    {
        LogEvent(StringTable3.gfm(461803386));
        Controller.onRequestProduceAudioTone(ConfigBuilder.ToPublic(prompt));
    }

    void IDeviceCallbacks.OnTrackDataCancelled()
    {
        LogEvent(StringTable3.gfm(461803149));
    }

    void IDeviceCallbacks.OnReturnPromptResult(bool success)
    {
        LogEvent(StringTable3.gfm(461803178));
        // This is the bool form of hin; OnReturnQueryResult calls the string form.
        Controller.hin(success);
    }

    void IDeviceCallbacks.OnDisplayDataResult()
    {
        LogEvent(StringTable3.gfm(461803197));
    }

    void IDeviceCallbacks.OnCommandApduResult()
    {
        LogEvent(StringTable3.gfm(461803221));
    }

    void IDeviceCallbacks.OnError(ErrorCode4 error, string text)
    {
        LogEvent(StringTable3.gfm(461803251));
        // This OnError overload takes ErrorCode4 and goes to the controller's onError. The
        // ErrorCodeA overloads go to onReturnTransactionResult instead.
        Controller.onError(ConfigBuilder.ToPublic(error), text);
    }

    void IDeviceCallbacks.OnRequestEnableInputAmount(string text)
    {
        LogEvent(StringTable3.gfm(461803011));
        // hio exists in three forms here: parameterless for device disconnection, string for this
        // request, and bool for the print result.
        Controller.hio(text);
    }

    void IDeviceCallbacks.OnReturnPowerSaveTimer(Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461816584));
        // This hib overload takes the object dictionary. Other handlers call hib with two values
        // (bool and string) or with a single int.
        Controller.hib(data);
    }

    void IDeviceCallbacks.OnRequestPrintData(DataTag tag, string text)
    {
        LogEvent(StringTable3.gfm(461803027));
    }

    void IDeviceCallbacks.OnRequestPrintData(DataTag tag, LegacyMode kind, string text)
    {
        LogEvent(StringTable3.gfm(461803050));
    }

    void IDeviceCallbacks.OnRequestPrintData(DataTag tag, bool flag)
    {
        LogEvent(StringTable3.gfm(461803083));
    }

    void IDeviceCallbacks.OnRequestMerchantSignature()
    {
        LogEvent(StringTable3.gfm(461803108));
        Controller.onRequestFinalConfirm();
    }

    void IDeviceCallbacks.OnReturnContactlessTransactionResult(bool success)
    {
        LogEvent(StringTable3.gfm(461801856));
    }

    void IDeviceCallbacks.OnPeripheralWillSleep()
    {
        LogEvent(StringTable3.gfm(461801895));
        Controller.onEnterStandbyMode();
    }

    void IDeviceCallbacks.OnScanQrCodeResult()
    {
        LogEvent(StringTable3.gfm(461801922));
        Controller.hjc();
    }

    void IDeviceCallbacks.OnReturnCheckCardResult(ParsedFields fields)
    {
        LogEvent(StringTable3.gfm(461801947));
        // A single ParsedFields goes to onReturnCAPKDetail. The list overload below sends
        // converted items to onReturnCAPKList.
        Controller.onReturnCAPKDetail(ConfigBuilder.ToPublic(fields));
    }

    void IDeviceCallbacks.OnReturnCheckCardResult(List<ParsedFields> fieldsList)
    {
        LogEvent(StringTable3.gfm(461801968));
        // Each ParsedFields is converted to a CAPK and appended, so keys matches fieldsList in
        // order and length. An empty list forwards an empty list.
        var keys = new List<CAPK>();
        // Count() is the LINQ extension. On a List it reads the Count property, so calling it on
        // each pass does not re-enumerate. A null list throws here before the controller is
        // called.
        for (int index = 0; index < fieldsList.Count(); ++index)
        {
            keys.Add(ConfigBuilder.ToPublic(fieldsList[index]));
        }
        Controller.onReturnCAPKList(keys);
    }

    void IDeviceCallbacks.OnReturnGetPosInfoResult(string text)
    {
        LogEvent(StringTable3.gfm(461801743));
        Controller.hig(text);
    }

    void IDeviceCallbacks.OnReturnStartAudioOut(bool success)
    {
        LogEvent(StringTable3.gfm(461801770));
        Controller.hij(success);
    }

    void IDeviceCallbacks.OnReturnApiResult(string text)
    {
        LogEvent(StringTable3.gfm(461801801));
        Controller.hih(text);
    }

    void IDeviceCallbacks.OnReturnEmvTagData(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461801831));
        Controller.onReturnEmvReportList(data);
    }

    void IDeviceCallbacks.OnReturnBatchData(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461801601));
        Controller.hic(success, data);
    }

    void IDeviceCallbacks.OnReturnOperationResult(bool success, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461801642));
        // The keys are copied and sorted first, so that entries can be overwritten inside the loop
        // without enumerating the dictionary's own key collection while it changes. The sort only
        // fixes the order in which replacements happen.
        var keys = data.Keys.ToList<string>();
        keys.Sort();
        foreach (var key in keys)
        {
            // Only values whose runtime type is TlvStatus are replaced, in the caller's
            // dictionary, by their public equivalent; other values stay as they are. For example,
            // {"b": a TlvStatus, "a": "x"} is visited as a then b, and only b changes.
            if (DictionaryHelper.Get(data, key) is TlvStatus)
            {
                DictionaryHelper.Put(data, key, (object)ConfigBuilder.ToPublic((TlvStatus)DictionaryHelper.Get(data, key)));
            }
        }
        // The controller receives the same dictionary instance, now holding public statuses
        // instead of TlvStatus values.
        Controller.onReturnApduResult(success, data);
    }

    void IDeviceCallbacks.OnReturnSettingsResult(bool success, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461801683));
        // This is the same in-place TlvStatus conversion as in OnReturnOperationResult, so the two
        // loops need to change together if the rule changes.
        var keys = data.Keys.ToList<string>();
        keys.Sort();
        foreach (var key in keys)
        {
            if (DictionaryHelper.Get(data, key) is TlvStatus)
            {
                DictionaryHelper.Put(data, key, (object)ConfigBuilder.ToPublic((TlvStatus)DictionaryHelper.Get(data, key)));
            }
        }
        Controller.onReturnReadGprsSettingsResult(success, data);
    }

    void IDeviceCallbacks.OnReturnTlvCheckResult(bool success, Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461801716));
        // This dictionary is typed to TlvStatus, so it is passed to ConfigBuilder.ToPublic in one
        // call instead of entry by entry as above.
        Controller.onReturnUpdateGprsSettingsResult(success, ConfigBuilder.ToPublic(data));
    }

    void IDeviceCallbacks.OnReturnTlvUpdateResult(bool success, Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461801507));
        Controller.onReturnUpdateWiFiSettingsResult(success, ConfigBuilder.ToPublic(data));
    }

    void IDeviceCallbacks.OnReturnEncryptDataResult(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461801546));
        // This hhz overload is chosen by its bool and string arguments.
        Controller.hhz(success, text);
    }

    void IDeviceCallbacks.OnReturnKeyUpdateResult(bool success, Dictionary<string, string> data)
    {
        Controller.onReturnInjectSessionKeyResult(success, data);
    }

    void IDeviceCallbacks.OnReturnIccResult(bool success, string first, string second, int number, string third)
    {
        // All five values go straight to an hhz overload in the same order. This path makes no log
        // call.
        Controller.hhz(success, first, second, number, third);
    }

    void IDeviceCallbacks.OnModemSessionMessageResult()
    {
        LogEvent(StringTable3.gfm(461801584));
        Controller.hje();
    }

    void IDeviceCallbacks.OnLegacyEnvelope(LegacyEnvelopeState state, string text)
    {
        LogEvent(StringTable3.gfm(461802387));
        Controller.onSessionError(ConfigBuilder.ToPublic(state), text);
    }

    void IDeviceCallbacks.OnReturnStartBeepResult(int value)
    {
        LogEvent(StringTable3.gfm(461802404));
        // This hib overload is picked by the single int the device returns.
        Controller.hib(value);
    }

    void IDeviceCallbacks.OnReturnReadPairingKeyResult(bool success)
    {
        LogEvent(StringTable3.gfm(461802463));
    }

    void IDeviceCallbacks.OnReturnSetMasterKeyResult(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802245));
    }

    void IDeviceCallbacks.OnReturnUpdateAidResult(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802287));
    }

    void IDeviceCallbacks.OnReturnVerifyEncryptedPinResult(bool success)
    {
        LogEvent(StringTable3.gfm(461802317));
    }

    void IDeviceCallbacks.OnReturnReadStandardCardResult(bool success)
    {
        LogEvent(StringTable3.gfm(461802358));
    }

    void IDeviceCallbacks.OnReturnStartLedsFirmwareUpdateAndCancel(bool success)
    {
        LogEvent(StringTable3.gfm(461802137));
    }

    void IDeviceCallbacks.OnReturnDeviceInfo(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802179));
    }

    void IDeviceCallbacks.OnReturnReadDesfireResult(bool success)
    {
        LogEvent(StringTable3.gfm(461802201));
    }

    void IDeviceCallbacks.OnReturnNfcDataExchangeResult(string text)
    {
        LogEvent(StringTable3.gfm(461801987));
    }

    void IDeviceCallbacks.OnReturnReadCardDataResult(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802019));
        // This hid overload takes the success flag and the string dictionary unchanged.
        Controller.hid(success, data);
    }

    void IDeviceCallbacks.OnReturnLegacyModeData(LegacyMode mode, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461802053));
        Controller.onReturnNfcDetectCardResult(ConfigBuilder.ToPublic(mode), data);
    }

    void IDeviceCallbacks.OnReturnSessionData(Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461802089));
        Controller.onReturnReadTerminalSettingResult(ConfigBuilder.ToPublic(data));
    }

    void IDeviceCallbacks.OnReturnTlvResults(Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461800843));
        Controller.onReturnUpdateTerminalSettingsResult(ConfigBuilder.ToPublic(data));
    }

    void IDeviceCallbacks.OnRequestLedsBeepOption()
    {
        LogEvent(StringTable3.gfm(461800875));
        Controller.hjg();
    }

    void IDeviceCallbacks.OnRequestCardGuideStyle()
    {
        LogEvent(StringTable3.gfm(461800895));
        Controller.hjh();
    }

    void IDeviceCallbacks.OnPowerConnected(PowerSource powerSource, BatteryStatus batteryStatus)
    {
        // PowerSource and BatteryStatus reach the controller unconverted and without a log call.
        Controller.onPowerConnected(powerSource, batteryStatus);
    }

    void IDeviceCallbacks.OnPowerSourceChanged(PowerSource powerSource)
    {
        // This hhz overload is selected by the PowerSource argument alone.
        Controller.hhz(powerSource);
    }

    void IDeviceCallbacks.OnDeviceReset(bool success, DeviceResetReason reason)
    {
        LogEvent(StringTable3.gfm(461800922));
        Controller.onDeviceReset(success, reason);
    }

    void IDeviceCallbacks.OnReturnBluetoothRssi(int value)
    {
        // The int value selects the single-int hia overload. No log call is made.
        Controller.hia(value);
    }

    void IDeviceCallbacks.OnFirmwareUpdateBegin()
    {
        LogEvent(StringTable3.gfm(461800940));
        Controller.hjj();
    }

    void IDeviceCallbacks.OnRequestFinalConfirm(PrioritySource source, int value)
    {
        LogEvent(StringTable3.gfm(461800712));
        Controller.onReturnAccountSelectionResult(ConfigBuilder.ToPublic(source), value);
    }

    void IDeviceCallbacks.OnReturnWaitingForCardResult(bool success)
    {
        LogEvent(StringTable3.gfm(461800753));
        Controller.hig(success);
    }

    void IDeviceCallbacks.OnReturnStartLedsPowerLow(bool success)
    {
        LogEvent(StringTable3.gfm(461800803));
        Controller.hif(success);
    }

    void IDeviceCallbacks.OnPrinterHot()
    {
        LogEvent(StringTable3.gfm(461800590));
        Controller.hit();
    }

    void IDeviceCallbacks.OnRequestAudioSync()
    {
        LogEvent(StringTable3.gfm(461800621));
        Controller.hiu();
    }

    void IDeviceCallbacks.OnRequestPersistentConfigData(OrderSource source)
    {
        LogEvent(StringTable3.gfm(461800653));
        Controller.onReturnDisplayPromptResult(ConfigBuilder.ToPublic(source));
    }

    void IDeviceCallbacks.OnFirmwareUpdateEnd()
    {
        LogEvent(StringTable3.gfm(461800689));
        Controller.hji();
    }

    void IDeviceCallbacks.OnReceiveHmac(bool success, String text)
    {
        LogEvent(StringTable3.gfm(461800462));
        Controller.hig(success, text);
    }

    void IDeviceCallbacks.OnRequestOnlineProcess(LevelSource source, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461800493));
        Controller.onReturnVasResult(ConfigBuilder.ToPublic(source), data);
    }

    void IDeviceCallbacks.OnAudioTimeout()
    {
        LogEvent(StringTable3.gfm(461800523));
        Controller.hjf();
    }

    void IDeviceCallbacks.OnReturnUpdateFirmwareResult(LevelSource2 source)
    {
        // This handler and OnRequestUpdateFirmware both call hhz with a ToPublic result. Which hhz
        // overload runs depends on the type ConfigBuilder.ToPublic returns for each input type.
        Controller.hhz(ConfigBuilder.ToPublic(source));
    }

    void IDeviceCallbacks.OnRequestUpdateFirmware(FlagSource source)
    {
        Controller.hhz(ConfigBuilder.ToPublic(source));
    }

    /// <summary>
    /// The event is accepted with an empty body, so nothing is logged or forwarded. The later empty
    /// handlers behave the same way.
    /// </summary>
    void IDeviceCallbacks.OnReturnStopAudio(bool success)
    {

    }

    void IDeviceCallbacks.OnAudioAutoConfigCompleted(bool success)
    {

    }

    void IDeviceCallbacks.OnEmvCardDataResult(bool success, string text)
    {
        Controller.onReturnEmvCardDataResult(success, text);
    }

    void IDeviceCallbacks.OnReadError(string text)
    {
        
    }

    void IDeviceCallbacks.OnReturnWriteMifareUltralightResult(Dictionary<string, string> data)
    {
        
    }

    void IDeviceCallbacks.OnReturnPrinterError(string text)
    {
        
    }

    void IDeviceCallbacks.OnRequestNfcPpse(ModeCode mode)
    {
        Controller.onReturnFunctionKey(ConfigBuilder.ToPublic(mode));
    }

    void IDeviceCallbacks.OnReturnBatteryStatus(int first, int second, string text)
    {
        // The two ints and the text are forwarded in order to the hhz overload taking int, int and
        // string.
        Controller.hhz(first, second, text);
    }

    void IDeviceCallbacks.OnReturnDisplayTextResult(string text, bool flag)
    {
        
    }

    void IDeviceCallbacks.OnRequestTrackData(string text)
    {
        
    }

    void IDeviceCallbacks.OnReturnLcdDisplayModeResult(string first, string second)
    {
        
    }

    void IDeviceCallbacks.OnReturnKeyValue(string first, string second)
    {
        
    }

    void IDeviceCallbacks.OnReturnPrintResult(bool success)
    {
        // This is the bool form of hio, separate from the parameterless and string forms used
        // above.
        Controller.hio(success);
    }

    void IDeviceCallbacks.OnReturnBarcodeResult(bool success, string text)
    {
        Controller.onReturnControlLEDResult(success, text);
    }

    void IDeviceCallbacks.OnReturnTransferResult(bool success, string first, string second)
    {
        // The two strings keep their order, which selects the hhz overload taking a bool followed
        // by two strings.
        Controller.hhz(success, first, second);
    }

    void IDeviceCallbacks.OnReturnExchangeResult(bool success, string text)
    {
        Controller.onReturnUpdateDisplayStringResult(success, text);
    }

    void IDeviceCallbacks.OnReturnUpdateResult(bool success, string text)
    {
        Controller.onReturnUpdateDisplaySettingsResult(success, text);
    }

    void IDeviceCallbacks.OnReturnSignatureResult(bool success)
    {
        Controller.him(success);
    }

    void IDeviceCallbacks.OnReturnQueryResult(string text)
    {
        // This is the string form of hin, reached without a log call.
        Controller.hin(text);
    }

    void IDeviceCallbacks.OnReturnConnectionInfo(string first, string second, string third)
    {
        
    }

    void IDeviceCallbacks.OnReturnStatusText(string text)
    {
        
    }
    
    void IDeviceCallbacks.OnDeviceReady()
    {
        
    }
    
    void IDeviceCallbacks.OnReturnRecord(string first, string second, string third, string fourth)
    {
        
    }
}
