using System;
using System.Collections.Generic;

/// <summary>
/// Entry of the terminal's StartPinEntry, the PIN entry request: it sends Blob461786386, the
/// request that nothing else sends and whose reply Blob461786399 the terminal reads as the PIN
/// entry's progress and result. The keys of the dictionary that the request would carry are not
/// recoverable, so it goes without data.
/// </summary>
internal sealed class PinEntryRequest : RequestHandlerBase
{
    internal PinEntryRequest(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void StartPinEntry(Dictionary<String, Object> data)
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
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786386, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
