/// <summary>
/// Sends the request ByteLiteral246, which has no data; the terminal hands the raw data of its
/// reply (ByteLiteral247) to the controller. The reply is dispatched right after the reply of
/// CancelTransactionCommand, whose wrapper precedes this one.
/// </summary>
internal sealed class LogoutRequest : RequestHandlerBase
{
    internal LogoutRequest(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendLogout()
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
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral246, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
