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
            strMessage += TagTable.NewLine +
                HexCodec.Spaces(DictionaryHelper2.GetLength(strTemp) / 2) + strTemp;

            TerminalController.lastStatus = 0;
            TerminalController.lastPacket = new Packet(ConstantTable.ByteLiteral244, TerminalController.sessionKey, PriorityLevels.Normal, HexCodec.ToBytes(strMessage));
            Queue.Enqueue(TerminalController.lastPacket);
        }
    }

}
