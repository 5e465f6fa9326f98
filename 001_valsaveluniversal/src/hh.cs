/// <summary>
/// Sends the request Blob461785146, which has no data. Its reply (Blob461785159) is turned into a
/// name-value map by the terminal; the pair sits next to HexPayloadSender's
/// (Blob461785164/Blob461785177), whose wrapper is this one's neighbour.
/// </summary>
internal sealed class hh : RequestHandlerBase
{
    internal hh(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void cci()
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
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785146, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
