/*
 * Queues a start command under the state lock. After both readiness checks pass, a decoded
 * constant payload is framed behind ConfigCommandTag with its byte length, stored as the pending
 * Packet and enqueued.
 */
using System;

sealed class StartCommand : RequestHandlerBase
{
    internal StartCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void SendStartCommand()
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady()) return;
            // Unlike the reset command, this one also needs IsReadyForCommand to pass.
            if (!State.IsReadyForCommand()) return;

            String command, payload;
            command = String.Empty;

            payload = HexCodec.Decode(ConstantTable.Blob461786156);

            command = command + TagTable.ConfigCommandTag + HexCodec.FormatLength((payload.Length / 2)) + payload;

            TerminalController.retryCount = 0;

            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785368, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(command));

            Queue.Enqueue(TerminalController.pendingRequest);
        } //--LOCK END
    } //--~~~
} //--CLASS END
