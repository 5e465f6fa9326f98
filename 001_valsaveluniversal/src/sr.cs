using System;

/// <summary>
/// Asks for one key record by the caller's hex value (Blob461785332). The reply
/// (Blob461785089) is read by SingleTagReadCommand, which reports one ParsedFields record; the
/// request and reply sit next to the key-list pair (Blob461785314/Blob461785327) of
/// ConfigurationRequestHandler. The value field is written as HexPayloadSender writes its own.
/// </summary>
internal sealed class sr : RequestHandlerBase
{
    internal sr(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void fro(String value)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }
            if (!HexCodec.IsHexString(value))
            {
                Session.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            String payload = TagTable.HexPayload + HexCodec.EncodeLength(value.Length / 2) + value;
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785332, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
