using System;
using System.Collections.Generic;

/// <summary>
/// Reads the values of the caller's tags. It sends the device-information request
/// (Blob461787839) as TerminalInfoCommand does, with the caller's tag ids in place of the fixed
/// list, so the reply (Blob461787844) is reported by StatusReportSender.
/// </summary>
internal sealed class OptionsRequest : RequestHandlerBase
{
    internal OptionsRequest(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Each option is one hex tag id; they are sent in the caller's order as one list element.
    /// </summary>
    internal void SendOptionsRequest(List<String> options)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }
            if (options == null || options.Count == 0)
            {
                Session.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            String tags = String.Concat(options);
            String payload = TagTable.eao + HexCodec.EncodeLength(tags.Length / 2) + tags;
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787839, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            Queue.Enqueue(TerminalController.pendingRequest);
            TerminalController.HasPendingPrompt = false;
            TerminalController.IsCardInserted = false;
        }
    }
}
