/*
 * Builds one configuration command from up to three optional request entries and queues it for the
 * device. Each entry found is TLV-encoded under its own tag and appended to one hex payload, in a
 * fixed order: terminal, then reader, then transaction. Everything runs under the shared lock. A
 * failed encoding or exception raises INVALID_INPUT and returns before the shared resend state is
 * touched. Only when all entries succeed is the packet stored as the pending request and enqueued.
 */
using System;
using System.Collections.Generic;

internal sealed class ConfigurationWriter : RequestHandlerBase
{
    internal ConfigurationWriter(DeviceController device, TerminalController cmdState, DeviceSession message)
        : base(device, cmdState, message)
    {
    }

    /// <summary>
    /// If either readiness check fails, the method returns without raising any error and queues
    /// nothing.
    /// </summary>
    internal void SendConfiguration(Dictionary<string, object> request)
    {
        // The ready checks and the update of shared retryCount and pendingRequest happen under
        // syncLock, so they stay consistent with other commands.
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
                return;

            if (!State.IsReadyForCommand())
                return;

            // The payload is built as hex text. For example, if the reader and transaction entries
            // encode to "AB" and "CD" and the terminal entry is absent, the payload is "ABCD"
            // before conversion to bytes.
            string payload = string.Empty;
            string encodedValue = string.Empty;
            object value;

            // With a null request, the payload stays empty and a packet with that empty payload is
            // still built and queued.
            if (request != null)
            {
                try
                {
                    value = DictionaryHelper2.GetValue(request, StringTable3.Get(461825178));
                    if (value != null)
                    {
                        // A null encoding rejects the whole request, even when an earlier entry
                        // was already appended, so a partial payload is never sent.
                        encodedValue = HexCodec.EncodeTlv(value, TagTable.TERMINAL_CONFIGURATION_TAG);
                        if (encodedValue != null)
                        {
                            payload += encodedValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                            return;
                        }
                    }

                    value = DictionaryHelper2.GetValue(request, StringTable3.Get(461824206));
                    if (value != null)
                    {
                        encodedValue = HexCodec.EncodeTlv(value, TagTable.READER_CONFIGURATION_TAG);
                        if (encodedValue != null)
                        {
                            payload += encodedValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                            return;
                        }
                    }

                    value = DictionaryHelper2.GetValue(request, StringTable3.Get(461797812));
                    if (value != null)
                    {
                        encodedValue = HexCodec.EncodeTlv(value, TagTable.TRANSACTION_CONFIGURATION_TAG);
                        if (encodedValue != null)
                        {
                            payload += encodedValue;
                        }
                        else
                        {
                            Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from lookup or encoding ends the command the same way as a
                    // null encoding, leaving pendingRequest and retryCount as they were.
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }

            // Resets the resend count before the new packet becomes pendingRequest, so a later resend
            // is counted for this command.
            TerminalController.retryCount = 0;
            // The packet is kept in pendingRequest as well as enqueued, so the same packet object
            // stays available after it is sent.
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785438, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.FromHexString(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
