using System.Collections.Generic;

/// <summary>
/// Handles the reader message Blob461786226. It is acknowledged with Blob461786239, the pair the
/// terminal uses for this message when the message carries an error. What the message carries and
/// which callback it raised are not recoverable, so nothing else is done. Not HexFlagCommand: that
/// one reads the reply Blob461786741 and sends no acknowledgement, while this reader message has
/// its own one in the terminal's table.
/// </summary>
internal sealed class FlagSettingCommand : HandlerBase
{
    internal FlagSettingCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void ApplyHexFlag(List<TlvNode> nodes, bool silent)
    {
        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786239, PriorityLevels.Normal);
    }
}
