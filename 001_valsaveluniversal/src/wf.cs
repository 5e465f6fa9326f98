using System.Collections.Generic;

/// <summary>
/// Handles the reader message Blob461786616. It is acknowledged with Blob461786373, the pair the
/// terminal uses for this message when the message carries an error. What the message carries and
/// which callback it raised are not recoverable, so nothing else is done.
/// </summary>
internal sealed class wf : HandlerBase
{
    internal wf(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void ggu(List<TlvNode> nodes, bool silent)
    {
        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786373, PriorityLevels.Normal);
    }
}
