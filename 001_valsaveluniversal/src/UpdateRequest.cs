internal sealed class UpdateRequest : RequestHandlerBase {
    internal UpdateRequest(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {}
    /// <summary>
    /// Builds a tag-list request and makes it the pending request. The whole step runs under the
    /// shared lock, so the retry count, card flag and pending packet change together with the
    /// enqueue.
    /// </summary>
    internal void Send(bool cardInserted) {
        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }
            System.String message = string.Empty;
            System.String payload = string.Empty;
            payload = payload + TagTable.Tag01 + TagTable.Tag02 + TagTable.Tag03 + TagTable.Tag04 + TagTable.Tag05 + TagTable.Tag06 + TagTable.Tag07 + TagTable.Tag08 + TagTable.Tag09 + TagTable.Tag10 + TagTable.Tag11 + TagTable.Tag12;
            // The length field counts bytes, so the hex payload length is halved: 24 hex
            // characters give 12.
            message = message + TagTable.HeaderTag + HexCodec.IntToHex(DictionaryHelper2.GetLength(payload) / 2) + payload;
            // Resetting the retry count here ties retries to this new pending packet.
            TerminalController.retryCount = 0;
            TerminalController.IsCardInserted = cardInserted;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787857, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.FromHex(message));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
