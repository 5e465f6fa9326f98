using System;

/// <summary>
/// Sends one hex value as the request ByteLiteral286; the terminal reports its reply
/// (ByteLiteral287) with the returned value and detail text. The code follows the order of its
/// family (see ov). The field is written as FieldSender, its neighbour, writes its first one.
/// </summary>
internal sealed class TextRequestSender : RequestHandlerBase
{
    internal TextRequestSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendText(String text)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }
            if (!State.IsReadyForCommand())
            {
                return;
            }
            String payload = TagTable.FieldTag1 + HexCodec.EncodeLength(DictionaryHelper2.GetLength(text) / 2) + text;
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral286, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
