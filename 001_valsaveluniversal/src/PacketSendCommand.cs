/// <summary>
/// Builds and queues a data request packet
/// </summary>
internal sealed class PacketSendCommand : RequestHandlerBase
{
    /// <summary>
    /// Takes the same three collaborators as every handler and passes them to the base class.
    /// </summary>
    internal PacketSendCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Sends the request if the terminal is ready
    /// </summary>
    internal void SendPacket()
    {
        // The readiness checks, the retry reset and the replacement of the pending request happen
        // as one step under the shared state lock.
        lock (State.syncLock)
        {
            // Either failed check returns silently, so nothing is queued.
            if (!State.EnsureReady())
            {
                return;
            }

            if (!State.IsReadyForCommand())
            {
                return;
            }

            string data = string.Empty;
            string value = HexCodec.ToHexString(ConstantTable.Blob461785692);
            // The payload is the tag, then the value length in bytes (hex characters divided by
            // two), then the value itself. A 3-byte value gives 6 hex characters and a length of
            // 3.
            data = data + TagTable.RequestData + HexCodec.ToLengthHex(value.Length / 2) + value;
            // Retries are counted afresh for the new request.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785368, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.FromHex(data));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
