internal sealed class IdleSender : RequestHandlerBase
{
    internal IdleSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendIdle() {
        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }

            TerminalController.lastStatus = 0;
            TerminalController.lastPacket = new Packet(ConstantTable.ByteLiteral260, TerminalController.sessionKey, PriorityLevels.Normal, (byte[])null);
            Queue.Enqueue(TerminalController.lastPacket);
        }
    }
}
