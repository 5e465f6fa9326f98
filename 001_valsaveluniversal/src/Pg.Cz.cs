/*
 * Turns a dictionary of optional transaction fields into one hex payload and queues it as a
 * packet. SendTransaction holds State.syncLock and writes a kind-length field first. It then
 * appends each field that is present, in a fixed order, through HexCodec.EncodeField, so the
 * payload follows the order of the blocks below. Any field that fails to encode raises an error
 * and returns before the packet is built. Three list keys are first spread into up to three slot
 * keys of the same dictionary, which the caller sees afterwards. On success it resets flags, then
 * stores and enqueues the packet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using valsavel_universal;

internal sealed class TransactionCommand : RequestHandlerBase
{
    /// <summary>
    /// The class keeps no fields of its own; the constructor only forwards its arguments to
    /// RequestHandlerBase.
    /// </summary>
    internal TransactionCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Any field whose lookup gives null is skipped. A value EncodeField cannot encode raises an
    /// error through Session.RaiseError and ends the call with nothing queued. Apart from clearing
    /// PendingCommandText and expanding the list keys, no shared state changes until every field
    /// has encoded.
    /// </summary>
    internal void SendTransaction(Dictionary<String, Object> data)
    {
        // The lock serializes this method with other handlers, such as PasswordCommand, that also
        // overwrite retryCount and pendingRequest under State.syncLock.
        lock (State.syncLock)
        {
            // When EnsureReady fails, the call returns without raising an error here and without
            // touching the payload or any shared state.
            if (!State.EnsureReady())
            {
                return;
            }

            // payload accumulates hex text. encoded is reused for every field's encoding result
            // and is checked for null after each call.
            String encoded, payload = string.Empty;
            Object value;
		    // The first field is always written: the expected length for the queue's current kind,
		    // under KindTag. It runs before the try block, so an exception here is not turned into
		    // a RaiseError call.
		    encoded = HexCodec.EncodeField(DeviceSession.ExpectedLengthByKind[Queue.GetKind()], TagTable.KindTag);
		    payload += encoded;

		    // Every step from here to the last field sits inside one try. Any exception, including
		    // a failed cast in the list handling below, is reported as EXCEPTION with an empty
		    // message, and nothing is queued.
		    try 
            {
                // Each simple field follows one pattern: look up its key, skip it when null,
                // encode it with its own tag, then append on success or raise an error and return.
                // The blocks must keep this order because payload is built by plain concatenation,
                // so each field lands right after the previous one.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824356));
                if (value != null) 
                {
                    // A null from EncodeField means the value could not be encoded. A field that
                    // is present but cannot be encoded is an error, not a skip.
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag01);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796705));
                        return;
                    }
                }

                // If this second field fails, the encoding of the first is discarded along with
                // the local payload, since nothing has been sent yet.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825203));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag02);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798687));
                        return;
                    }
                }

                // A key that is present but holds null is treated exactly like a missing key.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825213));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag03);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798705));
                        return;
                    }
                }

                // Fields are independent: any subset may be supplied, and the payload simply omits
                // the rest with no placeholder.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824162));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag04);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796730));
                        return;
                    }
                }

                // A failing field also stops every later field, so the payload is either complete
                // for the supplied data or not sent at all.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825158));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag05);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798882));
                        return;
                    }
                }

                // When a field is skipped, the next present field's encoding follows directly
                // after the last one appended.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825178));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag06);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798910));
                        return;
                    }
                }

                // Each error path returns right after RaiseError while still holding the lock, so
                // the caller learns of a failure only through Session.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824180));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag07);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796500));
                        return;
                    }
                }
                
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824206));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag08);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796534));
                        return;
                    }
                }

                // FieldTag09 to FieldTag11 follow the same pattern; only the lookup key, tag and
                // error-message key differ.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824239));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag09);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461799189));
                        return;
                    }
                }
                
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824000));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag10);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796575));
                        return;
                    }
                }
                
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824029));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag11);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796604));
                        return;
                    }
                }

                // Keys from here on may come from ResourceStrings or UiText. The error text is
                // assembled from Text07, a StringTable3 entry and the key itself, so the message
                // names the rejected key.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text77);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag12);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text77);
                        return;
                    }
                }

                // Mirrors the Text77 block above, using FieldTag13 and naming Text78 in its
                // message.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text78);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag13);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text78);
                        return;
                    }
                }

                // The two amounts share one encoding. When either is present, both go to a single
                // EncodeField call with the currency (Text72), extraOption and formatOption, so a
                // missing amount is passed as null rather than skipped.
                Object firstAmount = DictionaryHelper2.GetValue(data, ResourceStrings.Text73);
                Object secondAmount = DictionaryHelper2.GetValue(data, ResourceStrings.Text75);

                if (firstAmount != null || secondAmount != null) 
                {
                    Object currency = DictionaryHelper2.GetValue(data, ResourceStrings.Text72);
                    Object extraOption = DictionaryHelper2.GetValue(data, StringTable3.Get(461826619));
                    Object formatOption = DictionaryHelper2.GetValue(data, StringTable3.Get(461824988));
                    // errorCodes is a one-element array that EncodeField can write a reason code
                    // into. It starts at 0, so if the slot is left untouched a null result falls
                    // to the empty-message branch.
                    int[] errorCodes = new int[] { 0 };

                    encoded = HexCodec.EncodeField(firstAmount, secondAmount, currency, extraOption, errorCodes, formatOption);

                    // Reason codes are checked only when encoded is null. Code 1 is reported as
                    // INPUT_INVALID, codes 2 to 9 as EXCEPTION with their own messages, and any
                    // other code with an empty message. A non-null result is accepted whatever
                    // code was written.
                    if (encoded == null && errorCodes[0] == 1) 
                    {
                        Session.RaiseError(ErrorCode4.INPUT_INVALID, StringTable3.Get(461797970));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 2) 
                    {
                        // Code 2 builds its message around the currency key Text72, the same text
                        // the list slots below use for their code 2.
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 3)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461797997));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461799248));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461799281));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461799066));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 7) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796748));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 8) 
                    {
                        // Codes 8 and 9 put the first (Text73) and second (Text75) amount key into
                        // the same message frame, so the error names which amount was rejected.
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796791) + ResourceStrings.Text73 + StringTable3.Get(461796799) + ResourceStrings.Text09);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 9)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796791) + ResourceStrings.Text75 + StringTable3.Get(461796799) + ResourceStrings.Text09);
                        return;
                    }
                    else if (encoded == null)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, string.Empty);
                        return;
                    } else
                    {
                        payload += encoded;
                        // Once explicit amounts are encoded, any stored PendingCommandText is
                        // discarded so a later call cannot append it.
                        TerminalController.PendingCommandText = string.Empty;
                    }
                }
                else if (TerminalController.PendingCommandText != null && !TerminalController.PendingCommandText.Equals(string.Empty))
                {
                    // With no amount given, a non-empty PendingCommandText takes the amounts'
                    // place in the payload and is then cleared, so it is used at most once. Null
                    // and empty both append nothing. The clear happens even if a later field fails
                    // and the packet is never sent.
                    payload += TerminalController.PendingCommandText;
                    TerminalController.PendingCommandText = string.Empty;
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824059));
                if (value != null)
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag14);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796386));
                        return;
                    }
                }

                // This field has two possible tags. FieldTag15Alt is chosen when the firmware
                // version from the USB host's request builder is empty or, after
                // HexCodec.Normalize, matches Text27 or Text28. Any other version keeps
                // FieldTag15.
                Object versionDependentValue = DictionaryHelper2.GetValue(data, StringTable3.Get(461826671));
                if (versionDependentValue != null) 
                {
                    String versionTag = TagTable.FieldTag15;

                    // GetFirmwareVersion is called up to three times. The || short-circuits, so an
                    // empty version stops after the first check.
                    if (DictionaryHelper2.AreEqual(Session.usbHost.GetRequestBuilder().GetFirmwareVersion(), string.Empty) || DictionaryHelper2.Matches(HexCodec.Normalize(Session.usbHost.GetRequestBuilder().GetFirmwareVersion()), ResourceStrings.Text27)
                        || DictionaryHelper2.Matches(HexCodec.Normalize(Session.usbHost.GetRequestBuilder().GetFirmwareVersion()), ResourceStrings.Text28))
                    {
                        versionTag = TagTable.FieldTag15Alt;
                    }

                    // Whichever tag was chosen, the encoding and its failure message are the same.
                    encoded = HexCodec.EncodeField(versionDependentValue, versionTag);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461825414));
                        return;
                    }
                }

                // Follows the simple-field pattern with its own local variable and FieldTag16.
                Object additionalValue = DictionaryHelper2.GetValue(data, StringTable3.Get(461824072));
                if (additionalValue != null) 
                {
                    encoded = HexCodec.EncodeField(additionalValue, TagTable.FieldTag16);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796415));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461796447));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag17);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461796468));
                        return;
                    }
                }
                
                // FieldTag18 and FieldTag19 each look up their key and name their error through
                // separate StringTable3 entries.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797273));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag18);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461797298));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797331));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag19);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461797353));
                        return;
                    }
                }

                // FieldTag20 to FieldTag24 repeat the simple pattern; each can only add its
                // encoding or stop the whole call.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825234));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag20);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798734));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825250));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag21);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798758));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825265));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag22);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798781));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825025));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag23);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798568));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824952));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag24);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461797135));
                        return;
                    }
                }

                // Text120 takes precedence over Text119. The second key is read only when the
                // first gives null, and both encode under FieldTag25, so at most one of them is
                // appended.
                value = DictionaryHelper2.GetValue(data, UiText.LookupText120);
                if (value != null)
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag25);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, UiText.LookupText67 + StringTable3.Get(461825895) + UiText.LookupText120);
                        return;
                    }
                }
                else
                {
                    value = DictionaryHelper2.GetValue(data, UiText.LookupText119);
                    if (value != null)
                    {
                        encoded = HexCodec.EncodeField(value, TagTable.FieldTag25);
                        if (encoded != null) 
                        {
                            payload += encoded;
                        }
                        else 
                        {
                            Session.RaiseError(ErrorCode4.EXCEPTION, UiText.LookupText67 + StringTable3.Get(461825895) + UiText.LookupText119);
                            return;
                        }
                    }
                }

                // These three fields raise EXCEPTION with an empty message on failure, so the
                // error does not say which of them was rejected.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825038));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag26);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, string.Empty);
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825013));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag27);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, string.Empty);
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461824786));
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag28);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, string.Empty);
                        return;
                    }
                }

                // FieldTag29 goes back to messages that name the key, using UiText.LookupText67 as
                // the prefix.
                value = DictionaryHelper2.GetValue(data, UiText.LookupText204);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag29);
                    if (encoded != null) 
                    {
                        payload += encoded;
                    }
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, UiText.LookupText67 + StringTable3.Get(461825895) + UiText.LookupText204);
                        return;
                    }
                }

                // inputType stays null unless the value parses to 0 through 3. The chained
                // comparisons below then reject the null case.
                AmountInputType? inputType = null;

                value = DictionaryHelper2.GetValue(data, UiText.LookupText113);
                if (value != null) 
                {
                    // The value is first encoded as int text without a tag, then read back by
                    // IntParser.ParseInt with 16 as the second argument; for example, a result of
                    // 3 selects AMOUNT_AND_TIPS_IN_PERCENTAGE. If this encoding gives null, the
                    // whole input-type field is silently skipped rather than reported.
                    String typeText = HexCodec.EncodeField(value, typeof(int));
                    if (typeText != null) 
                    {
                        int parsedType = IntParser.ParseInt(typeText, 16);
                        if (parsedType == 0) 
                        {
                            inputType = AmountInputType.AMOUNT_ONLY;
                        }
                        else if (parsedType == 1) 
                        {
                            inputType = AmountInputType.AMOUNT_AND_CASHBACK;
                        }
                        else if (parsedType == 2) 
                        {
                            inputType = AmountInputType.AMOUNT_AND_TIPS;
                        }
                        else if (parsedType == 3) 
                        {
                            inputType = AmountInputType.AMOUNT_AND_TIPS_IN_PERCENTAGE;
                        }

                        AmountInputType? amountInputType = inputType;
                        AmountInputType amountInputType2 = AmountInputType.AMOUNT_ONLY;

                        // The HasValue check makes each test true only when inputType is non-null
                        // and equals the named member. The chain therefore reaches the error only
                        // for a null inputType, for example a parsed 4.
                        if (!((amountInputType.GetValueOrDefault() == amountInputType2 ? amountInputType.HasValue : false)))
                        {
                            amountInputType = inputType;
                            amountInputType2 = AmountInputType.AMOUNT_AND_TIPS;
                            if (!((amountInputType.GetValueOrDefault() == amountInputType2 ? amountInputType.HasValue : false)))
                            {
                                amountInputType = inputType;
                                amountInputType2 = AmountInputType.AMOUNT_AND_TIPS_IN_PERCENTAGE;
                                if (!((amountInputType.GetValueOrDefault() == amountInputType2 ? amountInputType.HasValue : false)))
                                {
                                    amountInputType = inputType;
                                    amountInputType2 = AmountInputType.AMOUNT_AND_CASHBACK;
                                    if (!((amountInputType.GetValueOrDefault() == amountInputType2 ? amountInputType.HasValue : false)))
                                    {
                                        Session.RaiseError(ErrorCode4.EXCEPTION, UiText.LookupText67 + StringTable3.Get(461825895) + ResourceStrings.Text62);
                                        return;
                                    }
                                }
                            }
                        }

                        // inputType.Value cannot throw here because the null case has already
                        // returned. The enum value itself is encoded under AmountInputTypeTag.
                        encoded = HexCodec.EncodeField(inputType.Value, TagTable.AmountInputTypeTag);
                        if (encoded != null) 
                        {
                            payload += encoded;
                        }
                        else 
                        {
                            Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text62);
                            return;
                        }
                    }
                }

                // When this list key is present, it replaces the slot keys Text66 to Text68 in the
                // caller's dictionary. Direct slot values are ignored whenever the list key holds
                // a usable array.
                if (DictionaryHelper2.ContainsKey(data, UiText.LookupText111)) 
                {
                    value = DictionaryHelper2.GetValue(data, UiText.LookupText111);
                    // A null value throws on GetType, and an array that is not a reference-type
                    // array, such as int[], fails the cast. Both land in the catch with an empty
                    // message. A string[] casts through array covariance.
                    if (value.GetType().IsArray) 
                    {
                        Object[] items = (Object[])value;

                        // An empty array is reported as an error, not skipped.
                        if (items.Length == 0) 
                        {
                            Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText111);
                            return;
                        } 
                        else 
                        {
                            // The slots are removed before filling, so a caller's old slot values
                            // cannot survive alongside fewer list items.
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text66);
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text67);
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text68);

                            int count = 0;

                            for (int index = 0; index < items.Length; index++) 
                            {
                                // Only empty strings are skipped. Null items and non-string items
                                // still take a slot, and a null item leaves its slot null, so that
                                // slot's field is skipped below.
                                if (items[index] == null || !(items[index] is String) 
                                    || !DictionaryHelper2.AreEqual(((String)items[index]), string.Empty)) 
                                {
                                    // Slots fill in order, and items after the third accepted one
                                    // are ignored. For example, {"", "A", "B", "C", "D"} gives A,
                                    // B, C and drops D.
                                    if (count == 0) 
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text66, items[index]);
                                        count++;
                                    }
                                    else if (count == 1) 
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text67, items[index]);
                                        count++;
                                    }
                                    else if (count == 2) 
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text68, items[index]);
                                        count++;
                                    }
                                }
                            }

                            // Here every item was an empty string, so nothing was filled; this is
                            // reported the same way as an empty array.
                            if (count == 0) 
                            {
                                Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText111);
                                return;
                            }
                        }
                    } 
                    else 
                    {
                        // A non-array value under the list key is rejected with the same message
                        // as an empty list.
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText111);
                        return;
                    }
                }

                // Each first-list slot is encoded with the currency (Text72), Text76 and its own
                // errorCodes array. The slots are independent, so when the list key is absent a
                // caller may set Text67 without Text66.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text66);
                if (value != null) 
                {
                    int[] errorCodes = new int[] { 0 };

                    encoded = HexCodec.EncodeField(value, TagTable.FirstListTag1, DictionaryHelper2.GetValue(data, ResourceStrings.Text72), DictionaryHelper2.GetValue(data, ResourceStrings.Text76), errorCodes);

                    // Only codes 2, 4, 5 and 6 have specific messages here. Code 1, 0 or any other
                    // code falls to the final Text07 message.
                    if (encoded == null && errorCodes[0] == 2) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text76);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text76 + StringTable3.Get(461799313));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799338));
                        return;
                    }
                    else if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799367));
                        return;
                    }
                }

                // Same handling as the first slot, using FirstListTag2. The messages are
                // identical, so an error does not tell which slot failed.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text67);
                if (value != null) 
                {
                    int[] errorCodes = new int[] { 0 };

                    encoded = HexCodec.EncodeField(value, TagTable.FirstListTag2, DictionaryHelper2.GetValue(data, ResourceStrings.Text72), DictionaryHelper2.GetValue(data, ResourceStrings.Text76), errorCodes);

                    if (encoded == null && errorCodes[0] == 2)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text76);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text76 + StringTable3.Get(461799313));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799338));
                        return;
                    }
                    else if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799367));
                        return;
                    }
                }

                // The third slot of the first list uses FirstListTag3 and the same reason-code
                // mapping.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text68);
                if (value != null) 
                {
                    int[] errorCodes = new int[] { 0 };

                    encoded = HexCodec.EncodeField(value, TagTable.FirstListTag3, DictionaryHelper2.GetValue(data, ResourceStrings.Text72), DictionaryHelper2.GetValue(data, ResourceStrings.Text76), errorCodes);

                    if (encoded == null && errorCodes[0] == 2)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text76);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text76 + StringTable3.Get(461799313));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799338));
                        return;
                    }
                    else if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799367));
                        return;
                    }
                }

                // The second list is expanded the same way into Text69 to Text71, with the same
                // rules for empty strings, nulls, non-arrays and the three-slot limit.
                if (DictionaryHelper2.ContainsKey(data, UiText.LookupText112)) 
                {
                    value = DictionaryHelper2.GetValue(data, UiText.LookupText112);
                    if (value.GetType().IsArray) 
                    {
                        Object[] items = (Object[])value;
                        if (items.Length == 0) 
                        {
                            Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText112);
                            return;
                        } 
                        else 
                        {
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text69);
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text70);
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text71);

                            int count = 0;

                            for (int index = 0; index < items.Length; index++) 
                            {
                                if (items[index] == null || !(items[index] is String) 
                                    || !DictionaryHelper2.AreEqual(((String)items[index]), string.Empty))
                                {
                                    if (count == 0) 
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text69, items[index]);
                                        count++;
                                    }
                                    else if (count == 1)
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text70, items[index]);
                                        count++;
                                    }
                                    else if (count == 2)
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text71, items[index]);
                                        count++;
                                    }
                                }
                            }

                            // If no slot was filled, the error names the list key LookupText112,
                            // as it does for an empty or non-array value.
                            if (count == 0) 
                            {
                                Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText112);
                                return;
                            }
                        }
                    } 
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText112);
                        return;
                    }
                }

                // Second-list slots are encoded by tag alone, without currency or reason codes,
                // and all three share one error message.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text69);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.SecondListTag1);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799380));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text70);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.SecondListTag2);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799380));
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text71);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.SecondListTag3);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799380));
                        return;
                    }
                }

                // The third list is expanded just before its slots are encoded, so list processing
                // follows the payload order. It fills Text63 to Text65 by the same rules.
                if (DictionaryHelper2.ContainsKey(data, UiText.LookupText110)) 
                {
                    value = DictionaryHelper2.GetValue(data, UiText.LookupText110);
                    if (value.GetType().IsArray) 
                    {
                        Object[] items = (Object[])value;
                        if (items.Length == 0) 
                        {
                            Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText110);
                            return;
                        }
                        else 
                        {
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text63);
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text64);
                            DictionaryHelper2.RemoveKey(data, ResourceStrings.Text65);
                        
                            int count = 0;

                            for (int index = 0; index < items.Length; index++) 
                            {
                                if (items[index] == null || !(items[index] is String) 
                                    || !DictionaryHelper2.AreEqual(((String)items[index]), string.Empty))
                                {
                                    if (count == 0)
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text63, items[index]);
                                        count++;
                                    }
                                    else if (count == 1)
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text64, items[index]);
                                        count++;
                                    }
                                    else if (count == 2)
                                    {
                                        DictionaryHelper2.PutValue(data, ResourceStrings.Text65, items[index]);
                                        count++;
                                    }
                                }
                            }

                            if (count == 0) 
                            {
                                Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText110);
                                return;
                            }
                        }
                    } 
                    else 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText110);
                        return;
                    }
                }

                // Third-list slots take the currency and reason codes like the first list. Code 6
                // and the fallback case use their own StringTable3 messages.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text63);
                if (value != null) 
                {
                    int[] errorCodes = new int[] { 0 };
                    encoded = HexCodec.EncodeField(value, TagTable.ThirdListTag1, DictionaryHelper2.GetValue(data, ResourceStrings.Text72), DictionaryHelper2.GetValue(data, ResourceStrings.Text76), errorCodes);
                    
                    if (encoded == null && errorCodes[0] == 2) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text76);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text76 + StringTable3.Get(461799313));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799405));
                        return;
                    }
                    else if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799173));
                        return;
                    }
                }

                // Second slot of the third list, under ThirdListTag2, with identical error
                // handling.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text64);
                if (value != null) 
                {
                    int[] errorCodes = new int[] { 0 };
                    encoded = HexCodec.EncodeField(value, TagTable.ThirdListTag2, DictionaryHelper2.GetValue(data, ResourceStrings.Text72), DictionaryHelper2.GetValue(data, ResourceStrings.Text76), errorCodes);
                    
                    if (encoded == null && errorCodes[0] == 2)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text76);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text76 + StringTable3.Get(461799313));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6)
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799405));
                        return;
                    }
                    else if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799173));
                        return;
                    }
                }

                // Third slot of the third list, under ThirdListTag3. Any list items beyond this
                // slot were already dropped during expansion.
                value = DictionaryHelper2.GetValue(data, ResourceStrings.Text65);
                if (value != null) 
                {
                    int[] errorCodes = new int[] { 0 };
                    encoded = HexCodec.EncodeField(value, TagTable.ThirdListTag3, DictionaryHelper2.GetValue(data, ResourceStrings.Text72), DictionaryHelper2.GetValue(data, ResourceStrings.Text76), errorCodes);
                    
                    if (encoded == null && errorCodes[0] == 2) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.Get(461825895) + ResourceStrings.Text06);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 4) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text76);
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 5) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text76 + StringTable3.Get(461799313));
                        return;
                    }
                    else if (encoded == null && errorCodes[0] == 6) 
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799405));
                        return;
                    }
                    else if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461799173));
                        return;
                    }
                }

                // This is the final field. After it the payload is complete, and control leaves
                // the try block.
                value = DictionaryHelper2.GetValue(data, UiText.LookupText115);
                if (value != null) 
                {
                    encoded = HexCodec.EncodeField(value, TagTable.FieldTag30);
                    if (encoded != null)
                    {
                        payload += encoded;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text07 + StringTable3.Get(461825895) + UiText.LookupText115);
                        return;
                    }
                }
            }
            catch (Exception) 
            {
                // Every exception from the field steps ends here. Whatever was appended is dropped
                // with the local payload, but dictionary changes from list expansion and a cleared
                // PendingCommandText remain.
                Session.RaiseError(ErrorCode4.EXCEPTION, string.Empty);
                return;
            }

            // Reached only when every present field encoded. The two TerminalController flags and
            // the queue's flags are reset before the new request is queued.
            TerminalController.IsPoweredOn = false;
            TerminalController.IsCashbackEnabled = false;

            Queue.ResetFlags();

            // As in PasswordCommand, retryCount is reset, and the packet is kept in pendingRequest
            // as well as enqueued. The whole hex payload is converted to bytes once, here.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786138, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));

            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
