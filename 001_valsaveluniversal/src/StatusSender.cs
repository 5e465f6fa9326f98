/// <summary>
/// Queues a status packet for the terminal under State.syncLock, but only when State is ready and
/// accepts a command. The text, chosen by bAgain, follows TagTable.NewLine and padding and is
/// turned into bytes by HexCodec.ToBytes.
/// </summary>
internal sealed class StatusSender : RequestHandlerBase {

    internal StatusSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }

    internal void SendStatus(bool bAgain) {
        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }
            if (!State.IsReadyForCommand()) {
                return;
            }
            string strMessage = string.Empty;
            string strTemp;
            if (bAgain) {
                strTemp = StringTable3.GetString(461825765);
            } else {
                strTemp = StringTable3.GetString(461829231);
            }
            // The padding is HexCodec.Spaces of half the text's DictionaryHelper2.GetLength,
            // placed before the text.
            strMessage += TagTable.NewLine +
                HexCodec.Spaces(DictionaryHelper2.GetLength(strTemp) / 2) + strTemp;

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral244, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.ToBytes(strMessage));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }

}
