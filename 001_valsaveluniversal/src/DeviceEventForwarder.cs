using System;
using System.Collections.Generic;
using System.Linq;
using Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// Receives every callback from the internal device layer and forwards it to Controller, converting
/// internal enums, error codes and dictionaries into the controller's public types first. Callbacks
/// with no matching public event only log their name and go no further.
/// </summary>
internal sealed class DeviceEventForwarder : IDeviceCallbacks
{
    /// <summary>
    /// Set once in the constructor and used by almost every callback with no null check, so a
    /// forwarder built with a null controller throws on the first forwarded event.
    /// </summary>
    internal ValsaVelController Controller;

    internal DeviceEventForwarder(ValsaVelController controller)
    {
        // The log call comes before the assignment, so nothing logged here can depend on
        // Controller being set.
        LogEvent(StringTable3.gfm(461805527));
        this.Controller = controller;
    }

    /// <summary>
    /// The body is empty, so every LogEvent call in this class, along with the string lookup that
    /// builds its argument, has no visible effect. Giving this method a body turns on logging for
    /// every callback at once.
    /// </summary>
    private void LogEvent(string message)
    {
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300()
    {
        LogEvent(StringTable3.gfm(461805562));
        // This parameterless overload hands the controller a fixed pair of flags, false then true,
        // instead of converting a mode, as the overload that takes a CheckCardMode does.
        Controller.hhz(false, true);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5()
    {
        LogEvent(StringTable3.gfm(461805324));
        Controller.hio();
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7()
    {
        LogEvent(StringTable3.gfm(461805355));
        Controller.hip();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(List<string> items)
    {
        // The list is dropped; only the callback's name is logged.
        LogEvent(StringTable3.gfm(461805383));
    }

    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec()
    {
        LogEvent(StringTable3.gfm(461805415));
        Controller.hii();
    }

    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429()
    {
        LogEvent(StringTable3.gfm(461805439));
        Controller.hik();
    }

    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0()
    {
        LogEvent(StringTable3.gfm(461805204));
    }

    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d()
    {
        LogEvent(StringTable3.gfm(461805234));
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(List<string> items)
    {
        LogEvent(StringTable3.gfm(461805256));
    }

    void IDeviceCallbacks.__n347edbba7b152a0585ee159b()
    {
        LogEvent(StringTable3.gfm(461805288));
    }

    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80()
    {
        LogEvent(StringTable3.gfm(461805056));
    }

    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198()
    {
        LogEvent(StringTable3.gfm(461805085));
    }

    void IDeviceCallbacks.__n2b6a0dc9e9ebcdfd8c35788f()
    {
        LogEvent(StringTable3.gfm(461805115));
    }

    void IDeviceCallbacks.__nf97f6aa033e06f8afd096779()
    {
        LogEvent(StringTable3.gfm(461805137));
        // The static flag is set before the controller is notified, so hiq already sees it set.
        // Because it is static, it is shared by every controller instance in the process and is
        // never cleared here.
        ValsaVelController.hhg = true;
        Controller.hiq();
    }

    void IDeviceCallbacks.__n7d4d3453f9da34eac9ca7c26()
    {
        LogEvent(StringTable3.gfm(461805162));
        Controller.hir();
    }


    void IDeviceCallbacks.__n072478294134d72a52dd3300(valsavel_universal.CheckCardMode mode)
    {
        LogEvent(StringTable3.gfm(461803904));
        // The internal check-card mode goes through ConfigBuilder.fny to become the controller's
        // public type before it is raised.
        Controller.hhz(ConfigBuilder.fny(mode));
    }

    void IDeviceCallbacks.__n06ba1548c392521a9d991bb2()
    {
        LogEvent(StringTable3.gfm(461803935));
        Controller.hjd();
    }

    void IDeviceCallbacks.__n7faae0a59f2449d2cd150f57()
    {
        LogEvent(StringTable3.gfm(461803971));
    }

    void IDeviceCallbacks.__nb4c3aea59c20ee759cf09e93()
    {
        LogEvent(StringTable3.gfm(461803999));
    }

    void IDeviceCallbacks.__nf2b019a56a01ef56c2ddadff()
    {
        LogEvent(StringTable3.gfm(461803779));
    }

    void IDeviceCallbacks.__n2b016977cf878e18cfdb0693()
    {
        LogEvent(StringTable3.gfm(461803804));
        Controller.hiz();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(int value)
    {
        LogEvent(StringTable3.gfm(461803838));
    }

    /// <summary>
    /// Converts each internal display message into the public DisplayText value with the same
    /// meaning and passes the accompanying text through unchanged.
    /// </summary>
    void IDeviceCallbacks.__n072478294134d72a52dd3300(DisplayMessage message, string text)
    {
        // The log line joins the enum name and the text, so a null text only adds nothing to the
        // message and does not throw.
        LogEvent(StringTable3.gfm(461803870) + message + StringTable3.gfm(461819474) + text);
        // There is no default branch. A DisplayMessage value not listed below is logged and then
        // dropped without reaching the controller, so every new enum member needs a case of its
        // own here.
        switch (message)
        {
            case DisplayMessage.APPROVED:
                {
                    Controller.hhz(DisplayText.APPROVED, text);
                    break;
                }
            case DisplayMessage.CALL_YOUR_BANK:
                {
                    Controller.hhz(DisplayText.CALL_YOUR_BANK, text);
                    break;
                }
            case DisplayMessage.CARD_ERROR:
                {
                    Controller.hhz(DisplayText.CARD_ERROR, text);
                    break;
                }
            case DisplayMessage.DECLINED:
                {
                    Controller.hhz(DisplayText.DECLINED, text);
                    break;
                }
            case DisplayMessage.ENTER_AMOUNT:
                {
                    Controller.hhz(DisplayText.ENTER_AMOUNT, text);
                    break;
                }
            case DisplayMessage.ENTER_PIN:
                {
                    Controller.hhz(DisplayText.ENTER_PIN, text);
                    break;
                }
            case DisplayMessage.INCORRECT_PIN:
                {
                    Controller.hhz(DisplayText.INCORRECT_PIN, text);
                    break;
                }
            case DisplayMessage.INSERT_CARD:
                {
                    Controller.hhz(DisplayText.INSERT_CARD, text);
                    break;
                }
            case DisplayMessage.LAST_PIN_TRY:
                {
                    Controller.hhz(DisplayText.LAST_PIN_TRY, text);
                    break;
                }
            case DisplayMessage.NOT_ACCEPTED:
                {
                    Controller.hhz(DisplayText.NOT_ACCEPTED, text);
                    break;
                }
            case DisplayMessage.PIN_OK:
                {
                    Controller.hhz(DisplayText.PIN_OK, text);
                    break;
                }
            case DisplayMessage.PLEASE_WAIT:
                {
                    Controller.hhz(DisplayText.PLEASE_WAIT, text);
                    break;
                }
            case DisplayMessage.PROCESSING:
                {
                    Controller.hhz(DisplayText.PROCESSING, text);
                    break;
                }
            case DisplayMessage.REFER_TO_YOUR_PAYMENT_DEVICE:
                {
                    Controller.hhz(DisplayText.REFER_TO_YOUR_PAYMENT_DEVICE, text);
                    break;
                }
            case DisplayMessage.REMOVE_CARD:
                {
                    Controller.hhz(DisplayText.REMOVE_CARD, text);
                    break;
                }
            case DisplayMessage.TRANSACTION_TERMINATED:
                {
                    Controller.hhz(DisplayText.TRANSACTION_TERMINATED, text);
                    break;
                }
            case DisplayMessage.TRY_AGAIN:
                {
                    Controller.hhz(DisplayText.TRY_AGAIN, text);
                    break;
                }
            case DisplayMessage.USE_MAG_STRIPE:
                {
                    Controller.hhz(DisplayText.USE_MAG_STRIPE, text);
                    break;
                }
            // The names differ on purpose here: the internal insert-or-tap prompt is raised as the
            // public PRESENT_CARD value.
            case DisplayMessage.INSERT_OR_TAP_CARD:
                {
                    Controller.hhz(DisplayText.PRESENT_CARD, text);
                    break;
                }
            case DisplayMessage.SELECT_ACCOUNT:
                {
                    Controller.hhz(DisplayText.SELECT_ACCOUNT, text);
                    break;
                }
            case DisplayMessage.APPROVED_PLEASE_SIGN:
                {
                    Controller.hhz(DisplayText.APPROVED_PLEASE_SIGN, text);
                    break;
                }
            // Tap-again is raised as the public PRESENT_CARD_AGAIN, matching how
            // INSERT_OR_TAP_CARD is mapped to PRESENT_CARD above.
            case DisplayMessage.TAP_CARD_AGAIN:
                {
                    Controller.hhz(DisplayText.PRESENT_CARD_AGAIN, text);
                    break;
                }
            case DisplayMessage.AUTHORISING:
                {
                    Controller.hhz(DisplayText.AUTHORISING, text);
                    break;
                }
            case DisplayMessage.INSERT_SWIPE_OR_TRY_ANOTHER_CARD:
                {
                    Controller.hhz(DisplayText.INSERT_SWIPE_OR_TRY_ANOTHER_CARD, text);
                    break;
                }
            case DisplayMessage.INSERT_OR_SWIPE_CARD:
                {
                    Controller.hhz(DisplayText.INSERT_OR_SWIPE_CARD, text);
                    break;
                }
            case DisplayMessage.MULTIPLE_CARDS_DETECTED:
                {
                    Controller.hhz(DisplayText.MULTIPLE_CARDS_DETECTED, text);
                    break;
                }
            case DisplayMessage.TIMEOUT:
                {
                    Controller.hhz(DisplayText.TIMEOUT, text);
                    break;
                }
            case DisplayMessage.APPLICATION_EXPIRED:
                {
                    Controller.hhz(DisplayText.APPLICATION_EXPIRED, text);
                    break;
                }
            case DisplayMessage.FINAL_CONFIRM:
                {
                    Controller.hhz(DisplayText.FINAL_CONFIRM, text);
                    break;
                }
            case DisplayMessage.SHOW_THANK_YOU:
                {
                    Controller.hhz(DisplayText.SHOW_THANK_YOU, text);
                    break;
                }
            case DisplayMessage.PIN_TRY_LIMIT_EXCEEDED:
                {
                    Controller.hhz(DisplayText.PIN_TRY_LIMIT_EXCEEDED, text);
                    break;
                }
            case DisplayMessage.NOT_ICC_CARD:
                {
                    Controller.hhz(DisplayText.NOT_ICC_CARD, text);
                    break;
                }
            case DisplayMessage.CARD_INSERTED:
                {
                    Controller.hhz(DisplayText.CARD_INSERTED, text);
                    break;
                }
            case DisplayMessage.CARD_REMOVED:
                {
                    Controller.hhz(DisplayText.CARD_REMOVED, text);
                    break;
                }
            case DisplayMessage.NO_EMV_APPS:
                {
                    Controller.hhz(DisplayText.NO_EMV_APPS, text);
                    break;
                }
            case DisplayMessage.CTL_NO_EMV_APPS:
                {
                    Controller.hhz(DisplayText.CTL_NO_EMV_APPS, text);
                    break;
                }
            case DisplayMessage.CTL_APP_NOT_SUPPORTED:
                {
                    Controller.hhz(DisplayText.CTL_APP_NOT_SUPPORTED, text);
                    break;
                }
            case DisplayMessage.CTL_TRANSACTION_LIMIT_EXCEEDED:
                {
                    Controller.hhz(DisplayText.CTL_TRANSACTION_LIMIT_EXCEEDED, text);
                    break;
                }
            case DisplayMessage.INVALID_INPUT:
                {
                    Controller.hhz(DisplayText.INVALID_INPUT, text);
                    break;
                }
            case DisplayMessage.TOO_MANY_TAPS:
                {
                    Controller.hhz(DisplayText.TOO_MANY_TAPS, text);
                    break;
                }
            case DisplayMessage.INCORRECT_CARD_DATA:
                {
                    Controller.hhz(DisplayText.INCORRECT_CARD_DATA, text);
                    break;
                }
            case DisplayMessage.ERROR_STATUS_WORD:
                {
                    Controller.hhz(DisplayText.ERROR_STATUS_WORD, text);
                    break;
                }
        }
    }


    void IDeviceCallbacks.__n1b9910f42709328b816e94c9()
    {
        LogEvent(StringTable3.gfm(461803658));
        Controller.hja();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461803684));
        Controller.hic(data);
    }


    void IDeviceCallbacks.__n072478294134d72a52dd3300(string text)
    {
        LogEvent(StringTable3.gfm(461803717) + text);
        Controller.hij(text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(sl source)
    {
        LogEvent(StringTable3.gfm(461803759));
        // Only PHONE and KEYPAD are mapped. Any other source value reaches no controller event.
        switch (source)
        {
            case sl.PHONE:
                {
                    Controller.hhz(PinEntrySource.PHONE);
                    break;
                }
            case sl.KEYPAD:
                {
                    Controller.hhz(PinEntrySource.KEYPAD);
                    break;
                }
        }
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(int value, bool flag)
    {
        LogEvent(StringTable3.gfm(461803525));
        Controller.hhz(value, flag);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(List<string> items, bool flag)
    {
        LogEvent(StringTable3.gfm(461803552));
        // The flag is accepted but not forwarded; the controller gets the list alone.
        Controller.hhz(items);
    }

    void IDeviceCallbacks.__nc45f8e038736c6d5252f4a7b()
    {
        LogEvent(StringTable3.gfm(461803589));
        Controller.hiv();
    }

    void IDeviceCallbacks.__n3789051b3fe5356e25caf979()
    {
        LogEvent(StringTable3.gfm(461803626));
        Controller.hiw();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(AmountInputType inputType)
    {
        LogEvent(StringTable3.gfm(461804423));
        Controller.hhz(inputType);
    }

    void IDeviceCallbacks.__n5e1fb1f5082326ae7121696a()
    {
        LogEvent(StringTable3.gfm(461804450));
        Controller.hiy();
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(string text)
    {
        LogEvent(StringTable3.gfm(461804476));
        Controller.him(text);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804506));
        Controller.hia(data);
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(bool success)
    {
        LogEvent(StringTable3.gfm(461804531));
        Controller.hie(success);
    }

    /// <summary>
    /// Builds the controller's object-valued result from the string data. It always carries the
    /// value under the first key and carries a numeric length under the second key only when the
    /// device sent one that parses.
    /// </summary>
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804311));
        // When data is null, the controller still gets the success flag together with an empty
        // dictionary, never null, so handlers can read from it without a null check.
        if (data == null)
        {
            Controller.hib(success, new Dictionary<string, object>());
            return;
        }
        var value = DictionaryHelper.fkz(data, StringTable3.gfm(461824286));
        // A missing value is turned into an empty string so that reading Length below cannot
        // throw.
        value = value == null ? String.Empty : value;
        // This fallback length is overwritten on every path below: the parsed number on success,
        // or this same value length again in the catch.
        int length = value.Length;
        bool hasLength = false;
        try
        {
            // Any failure while converting the length entry is caught below, including text that
            // is not a number or is outside the Int32 range. A missing entry does not reach the
            // catch if the helper returns null for it, because Convert.ToInt32 turns null into 0.
            // For example, "16" gives a length of 16, while "abc" falls back to the length of the
            // value.
            length = Convert.ToInt32(DictionaryHelper.fkz(data, StringTable3.gfm(461824299)));
            // This is set only after the conversion succeeds, and it decides whether the length
            // key is copied into the result at all.
            hasLength = true;
        }
        catch (Exception)
        {
            // This only resets the local. Because hasLength stays false, the result below omits
            // the length key instead of carrying this fallback.
            length = value.Length;
        }

        var result = new Dictionary<string, object>();
        DictionaryHelper.fkz(result, StringTable3.gfm(461824286), (object)value);
        if (hasLength)
        {
            DictionaryHelper.fkz(result, StringTable3.gfm(461824299), (object)length);
        }
        Controller.hib(success, result);
    }

    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(string text)
    {
        LogEvent(StringTable3.gfm(461804332));
        Controller.hid(text);
    }

    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(bool success)
    {
        LogEvent(StringTable3.gfm(461804362));
        Controller.hic(success);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ReaderStatusA status, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804396));
        Controller.hhz(ConfigBuilder.fny(status), data);
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461804172));
        // Adds a default entry under this key when the device left it out. This changes the
        // caller's dictionary in place before it is forwarded, and it throws when data is null.
        if (!data.ContainsKey(StringTable3.gfm(461804201)))
        {
            data.Add(StringTable3.gfm(461804201), StringTable3.gfm(461804217));
        }
        Controller.hhz(data);
    }

    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(bool success)
    {
        LogEvent(StringTable3.gfm(461804230));
        Controller.hii(success);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461804269));
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461804046));
        Controller.hia(success, text);
    }

    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461804076));
        Controller.hib(success, text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(string[] items)
    {
        LogEvent(StringTable3.gfm(461804110));
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(string[] items)
    {
        LogEvent(StringTable3.gfm(461804139));
    }

    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(bool success)
    {
        LogEvent(StringTable3.gfm(461802889));
        Controller.hih(success);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802929));
        Controller.hia(success, data);
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802967));
        Controller.hhz(success, data);
    }

    void IDeviceCallbacks.OnReturnPowerOnIccResult(bool success, string ksn, string atr, int atrLength)
    {
        Controller.hhz(success, ksn, atr, atrLength);
    }

    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(bool success)
    {
        Controller.hid(success);
    }

    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802998));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ReaderStatusA status, string text)
    {
        LogEvent(StringTable3.gfm(461802762));
        Controller.hhz(ConfigBuilder.fny(status), text);
    }

    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(string text)
    {
        LogEvent(StringTable3.gfm(461802798));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(qe status, string text)
    {
        LogEvent(StringTable3.gfm(461802820));
        Controller.hhz(ConfigBuilder.fny(status), text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ProtocolMode mode, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802848));
        switch (mode)
        {
            // An invalid-input mode is raised as the public Error.INPUT_INVALID with an empty
            // message, and its data is not passed on. Every other mode is converted and forwarded
            // together with its data.
            case ProtocolMode.INPUT_INVALID:
                {
                    Controller.hhz(Error.INPUT_INVALID, String.Empty);
                    break;
                }
            default:
                {
                    {
                        Controller.hhz(ConfigBuilder.fny(mode), data);
                        break;
                    }
                }
        }
    }

    void IDeviceCallbacks.__n2b6a0dc9e9ebcdfd8c35788f(bool success)
    {
        LogEvent(StringTable3.gfm(461802625));
        Controller.hil(success);
    }

    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802663));
        // Convert.ToInt32 throws on a value that is present but not numeric, and nothing here
        // catches it, unlike the length handling above.
        var first = DictionaryHelper.fkz(data, StringTable3.gfm(461802694));
        int number = Convert.ToInt32(DictionaryHelper.fkz(data, StringTable3.gfm(461802700)));
        var second = DictionaryHelper.fkz(data, StringTable3.gfm(461802716));
        // The two strings reach the controller in the reverse of the order they are read from the
        // dictionary: the value read second is passed first.
        Controller.hia(success, second, first, number);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(az value)
    {
        LogEvent(StringTable3.gfm(461802730));
        Controller.hhz(ConfigBuilder.fny(value));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(TlvStatus status, string text)
    {
        LogEvent(StringTable3.gfm(461802500));
        Controller.hhz(ConfigBuilder.fny(status), text);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(Dictionary<string, object> data)
    {
        // This reuses the same log string as the TlvStatus callback just above it, so the two
        // events produce identical log lines.
        LogEvent(StringTable3.gfm(461802500));
        Controller.hia(ConfigBuilder.fny(data));
    }

    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(string text)
    {
        LogEvent(StringTable3.gfm(461802546));
        Controller.hif(text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ErrorCodeA error)
    {
        LogEvent(StringTable3.gfm(461802573));
        // The error-only overload passes an empty dictionary, so the controller gets the same
        // shape as when an error arrives with data.
        Controller.hhz(ConfigBuilder.fny(error), new Dictionary<string, string>());
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ErrorCodeA error, string text)
    {
        LogEvent(StringTable3.gfm(461802573));
        Controller.hhz(ConfigBuilder.fny(error), text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(TlvStatus status)
    {
        LogEvent(StringTable3.gfm(461802611));
        Controller.hhz(ConfigBuilder.fny(status));
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461803423));
        Controller.hia(ConfigBuilder.fny(data));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<int, string> data)
    {
        LogEvent(StringTable3.gfm(461803466));
        Controller.hhz(data);
    }

    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198(string text)
    {
        LogEvent(StringTable3.gfm(461803509));
        Controller.hii(text);
    }

    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461803293));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(dx value)
    {
        LogEvent(StringTable3.gfm(461803327));
    }

    void IDeviceCallbacks.OnReturnUpdateDisplaySettingsProgress(double progress)
    {
        LogEvent(StringTable3.gfm(461803349));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(PromptKind prompt)
    {
        LogEvent(StringTable3.gfm(461803386));
        Controller.hhz(ConfigBuilder.fny(prompt));
    }

    void IDeviceCallbacks.__na3d31dab276119de8c0fc51b()
    {
        LogEvent(StringTable3.gfm(461803149));
    }

    void IDeviceCallbacks.__n7d4d3453f9da34eac9ca7c26(bool success)
    {
        LogEvent(StringTable3.gfm(461803178));
        Controller.hin(success);
    }

    void IDeviceCallbacks.__ne58b0fbe2a41005df01fba50()
    {
        LogEvent(StringTable3.gfm(461803197));
    }

    void IDeviceCallbacks.__n9dae4eb3a346df9dcfcbfaaa()
    {
        LogEvent(StringTable3.gfm(461803221));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ErrorCode4 error, string text)
    {
        LogEvent(StringTable3.gfm(461803251));
        Controller.hhz(ConfigBuilder.fny(error), text);
    }

    void IDeviceCallbacks.__n2b6a0dc9e9ebcdfd8c35788f(string text)
    {
        LogEvent(StringTable3.gfm(461803011));
        Controller.hio(text);
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461816584));
        Controller.hib(data);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(DataTag tag, string text)
    {
        LogEvent(StringTable3.gfm(461803027));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(DataTag tag, gr kind, string text)
    {
        LogEvent(StringTable3.gfm(461803050));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(DataTag tag, bool flag)
    {
        LogEvent(StringTable3.gfm(461803083));
    }

    void IDeviceCallbacks.__n5be1c3208631e199cb722288()
    {
        LogEvent(StringTable3.gfm(461803108));
    }

    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198(bool success)
    {
        LogEvent(StringTable3.gfm(461801856));
    }

    void IDeviceCallbacks.__nf89a2695c63c1240778cd5dd()
    {
        LogEvent(StringTable3.gfm(461801895));
        Controller.hjb();
    }

    void IDeviceCallbacks.__n65242cc5e706f60d5c4b3f24()
    {
        LogEvent(StringTable3.gfm(461801922));
        Controller.hjc();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ParsedFields fields)
    {
        LogEvent(StringTable3.gfm(461801947));
        Controller.hhz(ConfigBuilder.fny(fields));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(List<ParsedFields> fieldsList)
    {
        LogEvent(StringTable3.gfm(461801968));
        // Converts each parsed entry into a CAPK, keeping the order of the incoming list. An empty
        // list forwards an empty list; a null list throws at Count.
        var keys = new List<CAPK>();
        for (int index = 0; index < fieldsList.Count(); ++index)
        {
            keys.Add(ConfigBuilder.fny(fieldsList[index]));
        }
        Controller.hhz(keys);
    }

    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(string text)
    {
        LogEvent(StringTable3.gfm(461801743));
        Controller.hig(text);
    }

    void IDeviceCallbacks.__nf97f6aa033e06f8afd096779(bool success)
    {
        LogEvent(StringTable3.gfm(461801770));
        Controller.hij(success);
    }

    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(string text)
    {
        LogEvent(StringTable3.gfm(461801801));
        Controller.hih(text);
    }

    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461801831));
        Controller.hib(data);
    }

    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461801601));
        Controller.hic(success, data);
    }

    /// <summary>
    /// Replaces every TlvStatus value in data with its public conversion in place, then forwards
    /// that same dictionary. Values of any other type are passed on untouched.
    /// </summary>
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461801642));
        // The keys are copied into a list before the loop because setting values while iterating
        // over Keys directly would invalidate that enumeration. Sorting makes the conversions run
        // in a fixed key order.
        var keys = data.Keys.ToList<string>();
        keys.Sort();
        foreach (var key in keys)
        {
            if (DictionaryHelper.fkz(data, key) is TlvStatus)
            {
                DictionaryHelper.fkz(data, key, (object)ConfigBuilder.fny((TlvStatus)DictionaryHelper.fkz(data, key)));
            }
        }
        Controller.hhz(success, data);
    }

    /// <summary>
    /// Applies the same in-place TlvStatus conversion as the overload above, but forwards the
    /// result to hia instead.
    /// </summary>
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool success, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461801683));
        var keys = data.Keys.ToList<string>();
        keys.Sort();
        foreach (var key in keys)
        {
            if (DictionaryHelper.fkz(data, key) is TlvStatus)
            {
                DictionaryHelper.fkz(data, key, (object)ConfigBuilder.fny((TlvStatus)DictionaryHelper.fkz(data, key)));
            }
        }
        Controller.hia(success, data);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success, Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461801716));
        Controller.hhz(success, ConfigBuilder.fny(data));
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool success, Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461801507));
        Controller.hia(success, ConfigBuilder.fny(data));
    }

    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(bool success, string text)
    {
        LogEvent(StringTable3.gfm(461801546));
        Controller.hhz(success, text);
    }

    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(bool success, Dictionary<string, string> data)
    {
        Controller.hib(success, data);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success, string first, string second, int number, string third)
    {
        Controller.hhz(success, first, second, number, third);
    }

    void IDeviceCallbacks.__nedcc517edfd302815f7e6614()
    {
        LogEvent(StringTable3.gfm(461801584));
        Controller.hje();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(LegacyEnvelopeState state, string text)
    {
        LogEvent(StringTable3.gfm(461802387));
        Controller.hhz(ConfigBuilder.fny(state), text);
    }

    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(int value)
    {
        LogEvent(StringTable3.gfm(461802404));
        Controller.hib(value);
    }

    void IDeviceCallbacks.__n06ba1548c392521a9d991bb2(bool success)
    {
        LogEvent(StringTable3.gfm(461802463));
    }

    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802245));
    }

    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802287));
    }

    void IDeviceCallbacks.__n7faae0a59f2449d2cd150f57(bool success)
    {
        LogEvent(StringTable3.gfm(461802317));
    }

    void IDeviceCallbacks.__nb4c3aea59c20ee759cf09e93(bool success)
    {
        LogEvent(StringTable3.gfm(461802358));
    }

    void IDeviceCallbacks.__nf2b019a56a01ef56c2ddadff(bool success)
    {
        LogEvent(StringTable3.gfm(461802137));
    }

    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802179));
    }

    void IDeviceCallbacks.__n2b016977cf878e18cfdb0693(bool success)
    {
        LogEvent(StringTable3.gfm(461802201));
    }

    void IDeviceCallbacks.__nf97f6aa033e06f8afd096779(string text)
    {
        LogEvent(StringTable3.gfm(461801987));
    }

    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(bool success, Dictionary<string, string> data)
    {
        LogEvent(StringTable3.gfm(461802019));
        Controller.hid(success, data);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(LegacyMode mode, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461802053));
        Controller.hhz(ConfigBuilder.fny(mode), data);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461802089));
        Controller.hhz(ConfigBuilder.fny(data));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<string, TlvStatus> data)
    {
        LogEvent(StringTable3.gfm(461800843));
        Controller.hhz(ConfigBuilder.fny(data));
    }

    void IDeviceCallbacks.__n7ec942943b8f2ca6d999f309()
    {
        LogEvent(StringTable3.gfm(461800875));
        Controller.hjg();
    }

    void IDeviceCallbacks.__n78e20e4ea14373d5e27e9a0b()
    {
        LogEvent(StringTable3.gfm(461800895));
        Controller.hjh();
    }

    void IDeviceCallbacks.OnPowerConnected(PowerSource powerSource, BatteryStatus batteryStatus)
    {
        Controller.hhz(powerSource, batteryStatus);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(PowerSource powerSource)
    {
        Controller.hhz(powerSource);
    }

    void IDeviceCallbacks.OnDeviceReset(bool success, DeviceResetReason reason)
    {
        LogEvent(StringTable3.gfm(461800922));
        Controller.hhz(success, reason);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(int value)
    {
        Controller.hia(value);
    }

    void IDeviceCallbacks.__n539b18f3fbafb2e7d0f492ed()
    {
        LogEvent(StringTable3.gfm(461800940));
        Controller.hjj();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(PrioritySource source, int value)
    {
        LogEvent(StringTable3.gfm(461800712));
        Controller.hhz(ConfigBuilder.fny(source), value);
    }

    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(bool success)
    {
        LogEvent(StringTable3.gfm(461800753));
        Controller.hig(success);
    }

    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(bool success)
    {
        LogEvent(StringTable3.gfm(461800803));
        Controller.hif(success);
    }

    void IDeviceCallbacks.__n4fa090fe8cf62ffd49787b18()
    {
        LogEvent(StringTable3.gfm(461800590));
        Controller.hit();
    }

    void IDeviceCallbacks.__n7b52a3b0749d4476f892e86e()
    {
        LogEvent(StringTable3.gfm(461800621));
        Controller.hiu();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(OrderSource source)
    {
        LogEvent(StringTable3.gfm(461800653));
        Controller.hhz(ConfigBuilder.fny(source));
    }

    void IDeviceCallbacks.__nde1185f5a46c04230e78196c()
    {
        LogEvent(StringTable3.gfm(461800689));
        Controller.hji();
    }

    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(bool success, String text)
    {
        LogEvent(StringTable3.gfm(461800462));
        Controller.hig(success, text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(LevelSource source, Dictionary<string, object> data)
    {
        LogEvent(StringTable3.gfm(461800493));
        Controller.hhz(ConfigBuilder.fny(source), data);
    }

    void IDeviceCallbacks.__n61cf7d6c023c764291e92d0a()
    {
        LogEvent(StringTable3.gfm(461800523));
        Controller.hjf();
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(LevelSource2 source)
    {
        Controller.hhz(ConfigBuilder.fny(source));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(FlagSource source)
    {
        Controller.hhz(ConfigBuilder.fny(source));
    }

    /// <summary>
    /// These bodies are deliberately empty: the callbacks have no public counterpart, so their
    /// arguments are discarded without even being logged.
    /// </summary>
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success)
    {

    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool success)
    {

    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success, string text)
    {
        Controller.hic(success, text);
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(string text)
    {
        
    }

    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(Dictionary<string, string> data)
    {
        
    }

    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(string text)
    {
        
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(ModeCode mode)
    {
        Controller.hhz(ConfigBuilder.fny(mode));
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(int first, int second, string text)
    {
        Controller.hhz(first, second, text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(string text, bool flag)
    {
        
    }

    void IDeviceCallbacks.__n7d4d3453f9da34eac9ca7c26(string text)
    {
        
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(string first, string second)
    {
        
    }

    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(string first, string second)
    {
        
    }

    void IDeviceCallbacks.__n1b9910f42709328b816e94c9(bool success)
    {
        Controller.hio(success);
    }

    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(bool success, string text)
    {
        Controller.hid(success, text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool success, string first, string second)
    {
        Controller.hhz(success, first, second);
    }

    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(bool success, string text)
    {
        Controller.hie(success, text);
    }

    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198(bool success, string text)
    {
        Controller.hif(success, text);
    }

    void IDeviceCallbacks.__n5be1c3208631e199cb722288(bool success)
    {
        Controller.him(success);
    }

    void IDeviceCallbacks.__n06ba1548c392521a9d991bb2(string text)
    {
        Controller.hin(text);
    }

    void IDeviceCallbacks.__n072478294134d72a52dd3300(string first, string second, string third)
    {
        
    }

    void IDeviceCallbacks.__n7faae0a59f2449d2cd150f57(string text)
    {
        
    }
    
    void IDeviceCallbacks.__n33c3c20029c88439a0142df8()
    {
        
    }
    
    void IDeviceCallbacks.__n072478294134d72a52dd3300(string first, string second, string third, string fourth)
    {
        
    }
}
