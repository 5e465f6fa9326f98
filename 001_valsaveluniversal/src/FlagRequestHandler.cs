using System;
using System.Collections.Generic;

/// <summary>
/// Reads the reply Blob461785115 to PairSubmitter's request the way the terminal reads the
/// neighbouring reply Blob461785159: status 0 reports the reply's values as a map, 1 reports no
/// map, anything else an invalid reply. The result callback is chosen by its parameter types, as
/// one the first commit's callers leave free; it is not known to be the original one.
/// </summary>
internal sealed class FlagRequestHandler : HandlerBase
{
    internal FlagRequestHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void ParseFlagRequest(List<TlvNode> nodes, bool silent)
    {
        String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        if (statusText == null)
        {
            resultSink.RaiseError(ErrorCode4.tt, String.Empty);
            return;
        }
        try
        {
            switch (Convert.ToInt32(statusText, 16))
            {
                case 0:
                    resultSink.RaiseKeyUpdateResult(true, HexCodec.ToTagMap(nodes));
                    break;
                case 1:
                    resultSink.RaiseKeyUpdateResult(false, null);
                    break;
                default:
                    resultSink.RaiseError(ErrorCode4.tt, String.Empty);
                    break;
            }
        }
        catch (Exception)
        {
            resultSink.RaiseError(ErrorCode4.tt, String.Empty);
        }
    }
}
