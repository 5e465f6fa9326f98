/*
 * Queues requests on the terminal's default channel, either with no body or with a body encoded
 * from one entry of a caller's dictionary. Both methods hold State.syncLock for the whole
 * operation and return quietly when State.EnsureReady reports false. Each resets
 * TerminalController.retryCount and keeps the new packet in TerminalController.pendingRequest as
 * well as queuing it.
 */
using System;
using System.Collections.Generic;

internal sealed class ClientRequestSender : RequestHandlerBase
{
    internal ClientRequestSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendDefault()
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }

            // The retry counter is reset and pendingRequest replaced together, under the lock, so
            // the two always refer to the same request.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786728, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }

    internal void SendPayload(Dictionary<string, object> data)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }

            // Stays empty when data is null or the entry is absent; the packet is still sent in
            // that case.
            string payload = string.Empty;

            string encoded = string.Empty;

            if (data != null)
            {
                try
                {
                    object value = DictionaryHelper2.GetValue(data, ResourceStrings.Text20);

                    if (value != null)
                    {
                        encoded = HexCodec.EncodeField(value, TagTable.ehj);
                        if (encoded != null)
                        {
                            payload += encoded;
                        }
                        else
                        {
                            // A null encoding aborts before anything is queued, so retryCount and
                            // pendingRequest keep their previous values.
                            Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text20 + StringTable3.gfm(461825895) + ResourceStrings.Text07);
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from the lookup or the encoding is reported with an empty
                    // message, and nothing is queued.
                    Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                    return;
                }
            }

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786728, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
