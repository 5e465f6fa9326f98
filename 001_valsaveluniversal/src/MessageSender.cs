internal sealed class MessageSender : RequestHandlerBase
{
    internal MessageSender(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// The message must be hex. Its byte count, which is half the hex length, is written as one hex
    /// byte between the header tag and the message.
    /// </summary>
    internal void SendCommand(string message)
    {
        lock (State.syncLock)
        {
            if (State.EnsureReady())
            {
                // A non-hex message is reported and not sent.
                if (!HexCodec.IsHex(message))
                {
                    Session.RaiseError(ErrorCode4.Notice, StringTable3.Get(461798568));
                    return;
                }
                var str = string.Empty;
                str = str + TagTable.MessageHeader + HexCodec.ToHexByte(DictionaryHelper2.Length(message) / 2) + message;
                TerminalController.retryCount = 0;
                TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786976, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.ToBytes(str));
                Queue.Enqueue(TerminalController.pendingRequest);
            }
        }
    }
}
