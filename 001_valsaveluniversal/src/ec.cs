using System;
using System.Collections.Generic;

/// <summary>
/// Reports the reply Blob461787870 to UpdateRequest's tag-list request as a map of the returned
/// tags. As at the end of StatusReportSender, the card flag UpdateRequest stored picks between the
/// inserted-card and the plain result; the two callbacks are chosen by their parameter types, as
/// the ones the first commit's callers leave free, and are not known to be the original ones.
/// </summary>
internal sealed class ec : HandlerBase
{
    internal ec(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void bfq(List<TlvNode> nodes, bool silent)
    {
        try
        {
            Dictionary<String, String> values = HexCodec.ToTagMap(nodes);
            if (TerminalController.IsCardInserted)
            {
                resultSink.RaiseEncryptedCardData(values);
            }
            else
            {
                resultSink.RaiseDeviceInfo(values);
            }
        }
        catch (Exception)
        {
            resultSink.RaiseError(ErrorCode4.tt, String.Empty);
        }
    }
}
