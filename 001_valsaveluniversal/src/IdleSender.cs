/// <summary>
/// Queues a packet built from ConstantTable.ByteLiteral260 with no payload, under State.syncLock
/// and only when State.EnsureReady succeeds, after setting TerminalController.retryCount to 0 and
/// storing the packet as pendingRequest.
/// </summary>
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

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral260, TerminalController.DefaultChannel, PriorityLevels.Normal, (byte[])null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
