using System;

/// <summary>
/// Sends two hex values as the request ByteLiteral284; the terminal reports its reply
/// (ByteLiteral285) as a success flag with the reply's detail text. The code follows the order of
/// its family: ov, TextRequestSender, FieldSender (ByteLiteral288), hq, PairCommand
/// (ByteLiteral292). The two fields are written as PairCommand writes its own.
/// </summary>
internal sealed class ov : RequestHandlerBase
{
    internal ov(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void dmc(String first, String second)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            payload = payload + TagTable.PairKeyTag + HexCodec.EncodeLength(DictionaryHelper2.GetLength(first) / 2) + first;
            payload = payload + TagTable.PairValueTag + HexCodec.EncodeLength(DictionaryHelper2.GetLength(second) / 2) + second;
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral284, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
