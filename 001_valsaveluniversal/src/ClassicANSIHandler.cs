/*
 * Builds device requests and queues them, each under State.syncLock. A handler method first runs
 * the readiness checks on State and returns silently if one fails. The field handlers then read
 * optional values from a dictionary and hex-encode each one with its own tag through HexCodec.
 * They join the encoded values in a fixed order and turn the hex text into the packet payload.
 * Every send sets TerminalController.retryCount to 0 and stores the new Packet in
 * TerminalController.pendingRequest before enqueuing that same object. Bad input is reported once
 * through Session.RaiseError, and then no packet is built.
 */
using System;
using System.Collections.Generic;

#region Classes for Input and Output Commands

/// <summary>
/// Queues a reset request for the device.
/// </summary>
internal sealed class ResetHandler : RequestHandlerBase
{
    /// <summary>
    /// Session, State and Queue are used by the methods below but not declared in this class, so
    /// they come through RequestHandlerBase from the three arguments passed on here.
    /// </summary>
    internal ResetHandler(DeviceController session, TerminalController state, DeviceSession queue)
        : base(session, state, queue)
    {
    }

    /// <summary>
    /// Needs no input. The packet is built with a null payload, so only its command constant,
    /// channel and priority go to the device.
    /// </summary>
    internal void SendReset()
    {
        // The readiness check and the writes to the shared request fields happen together inside
        // the lock. Two callers locking the same object therefore cannot mix one request's retry
        // count with another's pending packet.
        lock (State.syncLock)
        {
            // A failed readiness check returns without raising an error, so the caller gets no
            // sign that nothing was queued.
            if (!State.EnsureReady())
                return;
            // A reset clears the cashback flag, so any later request starts with cashback off
            // unless something turns it on again.
            TerminalController.IsCashbackEnabled = false;
            TerminalController.retryCount = 0;
            // The (byte[])null cast makes it clear which constructor gets the missing payload. The
            // packet is kept in pendingRequest and also enqueued, so both refer to the same
            // instance.
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786976, TerminalController.DefaultChannel, PriorityLevels.Normal, (byte[])null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}

/// <summary>
/// Has no fields or behaviour; its only member is a public parameterless constructor.
/// </summary>
internal sealed class EmptyHandler2
{
    public EmptyHandler2()
    {
    }
}

internal sealed class StringFieldHandler : RequestHandlerBase
{
    internal StringFieldHandler(DeviceController session, TerminalController state, DeviceSession queue)
        : base(session, state, queue)
    {
    }

    /// <summary>
    /// Works in one of two modes. If data holds all three of the first keys, the payload is built
    /// from those three fields and sent with Blob461785909. Otherwise, and also when data is null,
    /// the payload is built from up to four other keys and sent with Blob461784154.
    /// </summary>
    internal void SendStringFields(Dictionary<string, string> data)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
                return;
            // Both checks must pass. The second one runs only after EnsureReady succeeds, and
            // either failure returns quietly.
            if (!State.IsReadyForCommand())
                return;
            string hexValue;
            // Collects encoded fields in the order they are processed, so the order of the blocks
            // below sets the byte order of the payload.
            string outputString = string.Empty;
            object value;
            // The keys only have to be present here; a key whose value comes back null is skipped
            // below. A dictionary with just two of the three keys falls through to the fallback
            // branch, which reads different keys.
            if (data != null && data.ContainsKey(StringTable3.Get(461798975)) && data.ContainsKey(StringTable3.Get(461797861)) && data.ContainsKey(StringTable3.Get(461797873)))
            {
                // Any exception thrown while reading or encoding is turned into the same
                // InvalidInput error, so nothing is queued.
                try
                {
                    object followingDataValue = DictionaryHelper2.GetValue(data, StringTable3.Get(461798975));
                    if (followingDataValue != null)
                    {
                        // A null from EncodeField means the value could not be encoded with this
                        // tag. The whole request is dropped, along with any fields already
                        // collected, rather than sent in part.
                        hexValue = HexCodec.EncodeField(followingDataValue, TagTable.Field52);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            // This branch reports encoding failures with an empty message, so the
                            // caller cannot tell which of the three fields failed.
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                    followingDataValue = DictionaryHelper2.GetValue(data, StringTable3.Get(461797861));
                    if (followingDataValue != null)
                    {
                        // Second field of the three-key mode; it goes right after the first one's
                        // hex text.
                        hexValue = HexCodec.EncodeField(followingDataValue, TagTable.Field53);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                    followingDataValue = DictionaryHelper2.GetValue(data, StringTable3.Get(461797873));
                    if (followingDataValue != null)
                    {
                        // Last field in this mode, so its hex text ends the payload.
                        hexValue = HexCodec.EncodeField(followingDataValue, TagTable.Field64);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    // Same error as a null encoding, and the payload is dropped as well.
                    Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                    return;
                }
                // Reached only when every present value encoded. The retry counter is reset
                // because this is a new request, not a resend.
                TerminalController.retryCount = 0;
                TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785909, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(outputString));
                Queue.Enqueue(TerminalController.pendingRequest);
                // Returning here stops the fallback branch from building and queuing a second
                // packet.
                return;
            }
            // Fallback mode: each of the four keys is optional, and only the non-null values add
            // to the payload, in this order.
            if (data != null)
            {
                try
                {
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825250));
                    if (value != null)
                    {
                        // Same pattern as above: a null from EncodeField aborts the whole request
                        // with an empty InvalidInput message.
                        hexValue = HexCodec.EncodeField(value, TagTable.FallbackField1);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825234));
                    if (value != null)
                    {
                        hexValue = HexCodec.EncodeField(value, TagTable.FallbackField2);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825265));
                    if (value != null)
                    {
                        hexValue = HexCodec.EncodeField(value, TagTable.FallbackField3);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461825025));
                    if (value != null)
                    {
                        // Fourth and last fallback field. An encoding failure still aborts all the
                        // fields before it.
                        hexValue = HexCodec.EncodeField(value, TagTable.FallbackField4);
                        if (hexValue != null)
                        {
                            outputString += hexValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    // Exceptions from the fallback lookups or encodings end the same way as a null
                    // encoding.
                    Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                    return;
                }
            }
            // Also reached when data is null. In that case outputString is still empty, so the
            // packet is built from an empty hex string.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461784154, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(outputString));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}

internal sealed class ObjectFieldHandler : RequestHandlerBase
{
    internal ObjectFieldHandler(DeviceController session, TerminalController state, DeviceSession queue)
        : base(session, state, queue)
    {
    }

    /// <summary>
    /// Gathers up to eleven optional fields in a fixed order. The first accepts any value
    /// EncodeField accepts. Fields two to eleven must be strings that pass IsHexString, and each
    /// reports its own message when they do not. The last three each have a primary key and an
    /// alternative key. The result is sent with Blob461785536.
    /// </summary>
    internal void SendObjectFields(Dictionary<string, object> data)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
                return;
            if (!State.IsReadyForCommand())
                return;
            object value;
            string outputString = string.Empty;
            // One try covers all eleven fields, so an exception in any of them drops the whole
            // request with an empty InvalidInput message.
            try
            {
                // Unlike the later fields, this one gets no type or hex check before encoding.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461822797));
                if (value != null)
                {
                    string hexValue = HexCodec.EncodeField(value, TagTable.ObjectField1);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797887));
                if (value != null)
                {
                    // A value that is not a string is rejected with the same message as a string
                    // that is not valid hex, so the caller sees one error per field for both
                    // cases.
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797649));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797649));
                        return;
                    }
                    // Passing the hex check does not guarantee encoding succeeds. A null here
                    // still aborts, but with an empty message instead of the field-specific one.
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField2);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Third field, checked the same way as the second but reported with its own
                // message key.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797694));
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797714));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797714));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField3);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Fourth field; same string and hex check, then encoding with ObjectField4.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797753));
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797527));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797527));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField4);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Fifth field; it is appended only after the first four have all passed or been
                // skipped.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797568));
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797596));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797596));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField5);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Sixth field; same validation pattern with its own error message.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797395));
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797416));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797416));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField6);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Seventh field; same validation pattern with its own error message.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461797464));
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797493));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797493));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField7);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Eighth field, the last one read from a single key.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798309));
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798347));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798347));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField8);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // The alternative key is read only when the primary lookup gives null. If both are
                // present, the primary value wins and the alternative is ignored.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798396));
                if (value == null)
                {
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798169));
                }
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798207));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798207));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField9);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Same primary and alternative lookup for the tenth field.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798255));
                if (value == null)
                {
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798023));
                }
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798048));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798048));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField10);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }

                // Same primary and alternative lookup for the eleventh field, whose hex text ends
                // the payload.
                value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798099));
                if (value == null)
                {
                    value = DictionaryHelper2.GetValue(data, StringTable3.Get(461798127));
                }
                if (value != null)
                {
                    if (value is String)
                    {
                        if (!HexCodec.IsHexString((String)value))
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797900));
                            return;
                        }
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797900));
                        return;
                    }
                    String hexValue = HexCodec.EncodeField(value, TagTable.ObjectField11);
                    if (hexValue != null)
                    {
                        outputString += hexValue;
                    }
                    else
                    {
                        Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the eleven lookups or encodings ends here, so no partial packet
                // is ever queued.
                Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                return;
            }
            // Reached only when every present field passed validation and encoding. A dictionary
            // whose lookups all give null still sends a packet, built from an empty hex string.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785536, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(outputString));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
#endregion
