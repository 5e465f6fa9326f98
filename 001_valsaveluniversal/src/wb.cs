using System.Collections.Generic;

/// <summary>
/// Handles the reader message Blob461785785. It is acknowledged with Blob461785798, the pair the
/// terminal uses for this message when the message carries an error. What the message carries and
/// which callback it raised are not recoverable, so nothing else is done.
/// </summary>
internal sealed class wb : HandlerBase
{
    internal wb(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void ggs(List<TlvNode> nodes, bool silent)
    {
        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461785798, PriorityLevels.Normal);
    }
}
