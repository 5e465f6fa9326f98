using System;

/// <summary>
/// Sends two hex values as the request ByteLiteral290; the terminal reports its reply
/// (ByteLiteral291) as a success flag with the reply's detail text. The code follows the order of
/// its family (see ov). The two fields are written as PairCommand writes its own.
/// </summary>
internal sealed class hq : RequestHandlerBase
{
    internal hq(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void cdw(String first, String second)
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
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral290, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
