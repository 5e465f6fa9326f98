/*
 * Queues a status request under the state lock. After both readiness checks pass, it frames a
 * StringTable3 payload behind StatusRequestTag with its byte length, stores the Packet as the
 * pending request and enqueues it.
 */
using System;

sealed class ReadStatusCommand : RequestHandlerBase
{
    internal ReadStatusCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void SendStatusRequest()
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady()) return;
            if (!State.IsReadyForCommand()) return;

            // Halving the hex length gives the byte count written by FormatLength.
            String command = TagTable.StatusRequestTag + HexCodec.FormatLength((DictionaryHelper2.Length(StringTable3.Get(461825765)) / 2)) + StringTable3.Get(461825765);

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral300, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(command));

            Queue.Enqueue(TerminalController.pendingRequest);
        } //--LOCK END
    } //--~~~
} //--CLASS END
