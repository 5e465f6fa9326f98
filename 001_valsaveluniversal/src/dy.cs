using System;
using System.Collections.Generic;

/// <summary>
/// Reads the reply Blob461785487 to RecordSender's request: status 0 is success, 1 failure with
/// the reader's message, anything else an invalid reply. The result callback is chosen by its
/// parameter types, as one the first commit's callers leave free; it is not known to be the
/// original one.
/// </summary>
internal sealed class dy : HandlerBase
{
    internal dy(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void bfm(List<TlvNode> nodes, bool silent)
    {
        String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
        if (statusText == null)
        {
            resultSink.RaiseError(ErrorCode4.tt, String.Empty);
            return;
        }
        try
        {
            Boolean success;
            switch (IntParser.ParseInt(statusText, 16))
            {
                case 0:
                    success = true;
                    break;
                case 1:
                    success = false;
                    break;
                default:
                    resultSink.RaiseError(ErrorCode4.tt, String.Empty);
                    return;
            }
            if (!success && messageText != null)
            {
                resultSink.RaiseInjectKeyResult(false, HexCodec.HexToText(messageText));
            }
            else
            {
                resultSink.RaiseInjectKeyResult(success, String.Empty);
            }
        }
        catch (Exception)
        {
            resultSink.RaiseError(ErrorCode4.tt, String.Empty);
        }
    }
}
