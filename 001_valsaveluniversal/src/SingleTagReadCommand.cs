/*
 * Handles a single-tag read reply. Status 0 counts as success and status 1 as failure. The nodes
 * are decoded into ParsedFields, and RaiseCheckCardResult gets the first decoded entry on success
 * or null otherwise. A missing status, any other status, or any exception raises InvalidResponse.
 */
using System;
using System.Collections.Generic;

internal sealed class SingleTagReadCommand : HandlerBase
{
    internal SingleTagReadCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void Handle(List<TlvNode> nodes, bool silent)
    {
        string statusValue = TlvReader.FindNodeSorted(nodes, TagTable.StatusTag).Value;

        if (statusValue != null)
        {
            try
            {
                Int32 code = Convert.ToInt32(statusValue, 16);
                bool isSuccess;

                switch (code)
                {
                    case 0x0:
                        isSuccess = true;
                        break;
                    case 0x01:
                        isSuccess = false;
                        break;
                    default:
                        resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                        return;
                }

                // Decoding runs even for status 1, so a decode exception turns that failure into
                // InvalidResponse.
                List<ParsedFields> fields = HexCodec.Decode(nodes);

                // A success with nothing decoded is reported as null, the same as a failure.
                if (isSuccess && fields.Count > 0)
                {
                    resultSink.RaiseCheckCardResult(fields[0]);
                }
                else
                {
                    resultSink.RaiseCheckCardResult((ParsedFields)null);
                }
            }
            catch (Exception)
            {
                resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
            }
        }
        else
        {
            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
            return;
        }
    } //--~~~
} //--CLASS END
