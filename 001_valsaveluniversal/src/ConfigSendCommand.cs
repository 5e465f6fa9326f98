/*
 * Under the shared state lock, builds a hex config command from a decoded constant payload, stores
 * it as the terminal's pending Packet and queues it; if EnsureReady fails, nothing is built or
 * queued.
 */
using System;

sealed class ConfigSendCommand : RequestHandlerBase
{
    internal ConfigSendCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void SendResetCommand()
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady()) return;

            String command, payload;
            command = String.Empty;

            payload = HexCodec.Decode(ConstantTable.Blob461787038);

            // FormatLength gets the payload's byte count, two hex characters per byte, so a
            // 12-character payload gives 6.
            command = command + TagTable.ConfigCommandTag + HexCodec.FormatLength((payload.Length / 2)) + payload;

            TerminalController.retryCount = 0;

            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785368, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(command));

            Queue.Enqueue(TerminalController.pendingRequest);
        } //--LOCK END
    } //--~~~
} //--CLASS END
