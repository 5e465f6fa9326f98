using System.Collections.Generic;

/// <summary>
/// Handles the reader message Blob461786684. It is acknowledged with Blob461786697, the pair the
/// terminal uses for this message when the message carries an error. What the message carries and
/// which callback it raised are not recoverable, so nothing else is done. The terminal's error
/// table lists this message among the reader requests that wait for an answer from the host; what
/// that answer is, is not recoverable either.
/// </summary>
internal sealed class ConnectionRequestHandler : HandlerBase
{
    internal ConnectionRequestHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void HandleRequest(List<TlvNode> nodes, bool silent)
    {
        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786697, PriorityLevels.Normal);
    }
}
