/// <summary>
/// Sends the request Blob461784128, which has no data; the terminal reports its reply
/// (Blob461784141) as a success flag. The code is the one free request between those of its
/// neighbouring terminal methods (Blob461784110 before it, Blob461784154 after it).
/// </summary>
internal sealed class ef : RequestHandlerBase
{
    internal ef(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void bfr()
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
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461784128, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
