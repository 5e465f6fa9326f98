using System;
using System.Collections.Generic;

/// <summary>
/// Reads the reply ByteLiteral241 to ConfigRequest's request as ValidityHandler reads its reply:
/// only status 0 is success. The result callback is chosen by its parameter types, as one the
/// first commit's callers leave free; it is not known to be the original one.
/// </summary>
internal sealed class ek : HandlerBase
{
    internal ek(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void bfu(List<TlvNode> nodes, bool silent)
    {
        String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        try
        {
            resultSink.RaiseStartAudioSyncResult(IntParser.ParseInt(statusText, 16) == 0);
        }
        catch (Exception)
        {
            resultSink.RaiseStartAudioSyncResult(false);
        }
    }
}
