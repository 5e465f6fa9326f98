using System;
using System.Collections.Generic;

/// <summary>
/// Sends the request Blob461786710, whose reply (Blob461786723) DeviceStatusHandler reports. It is
/// the sibling of ClientRequestSender (Blob461786728/Blob461786741): the same two forms, blank or
/// with the one optional field that ClientRequestSender reads, and the neighbouring code pair.
/// </summary>
internal sealed class DictRequestSender : RequestHandlerBase
{
    internal DictRequestSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendBlank()
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786710, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }

    internal void SendWithParams(Dictionary<String, Object> data)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            if (data != null)
            {
                try
                {
                    Object value = DictionaryHelper2.GetValue(data, ResourceStrings.Text20);
                    if (value != null)
                    {
                        String encoded = HexCodec.EncodeField(value, TagTable.ehj);
                        if (encoded == null)
                        {
                            Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text20 + StringTable3.gfm(461825895) + ResourceStrings.Text07);
                            return;
                        }
                        payload += encoded;
                    }
                }
                catch (Exception)
                {
                    Session.RaiseError(ErrorCode4.InvalidInput, String.Empty);
                    return;
                }
            }
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786710, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
