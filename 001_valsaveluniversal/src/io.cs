using System.Collections.Generic;

/// <summary>
/// Handles the reader message ByteLiteral258. It is acknowledged with ByteLiteral259, the pair the
/// terminal uses for this message when the message carries an error. What the message carries and
/// which callback it raised are not recoverable, so nothing else is done.
/// </summary>
internal sealed class io : HandlerBase
{
    internal io(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void cjy(List<TlvNode> nodes, bool silent)
    {
        statusNotifier.SendRawRequestWithoutData(ConstantTable.ByteLiteral259, PriorityLevels.Normal);
    }
}
