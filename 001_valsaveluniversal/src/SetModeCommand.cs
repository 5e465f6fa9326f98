/*
 * Handles the reply to a mode request. It reads the ModeResultTag value, sends the same raw
 * request back through statusNotifier on every path, and reports the mode outcome to resultSink. A
 * missing, unknown or unparsable value sends that request at AboveNormal priority instead of
 * Normal and raises InvalidResponse.
 */
using System;
using System.Collections.Generic;

sealed class SetModeCommand : HandlerBase
{
    internal SetModeCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void SetMode(List<TlvNode> nodes, bool silent)
    {
        string modeValue = TlvReader.FindNodeSorted(nodes, TagTable.ModeResultTag).Value;

        // With no mode value there is nothing to parse, so this error path runs outside the try.
        if (modeValue == null)
        {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.AboveNormal);
            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
            return;
        } //--IF END

        try
        {
            // The hex value maps 1 to Success, 2 to FailedFtl, 3 to FailedCrc and 4 to
            // IntegrityFail; 0 and anything above 4 fall to the default.
            switch (IntParser.ParseInt(modeValue, 16))
            {
                case 0x01:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.Normal);
                    // silent suppresses only the notification; the raw request is sent either way.
                    if (!silent)
                    {
                        resultSink.RaiseRequestNfcPpse(ModeCode.Success);
                    } ////--IF END
                    break;
                case 0x02:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.Normal);
                    if (!silent)
                    {
                        resultSink.RaiseRequestNfcPpse(ModeCode.FailedFtl);
                    } ////--IF END

                    break;
                case 0x03:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.Normal);
                    if (!silent)
                    {
                        resultSink.RaiseRequestNfcPpse(ModeCode.FailedCrc);
                    } ////--IF END
                    break;
                case 0x04:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.Normal);
                    if (!silent)
                    {
                        resultSink.RaiseRequestNfcPpse(ModeCode.IntegrityFail);
                    } ////--IF END
                    break;
                default:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.AboveNormal);
                    resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
                    break;
            } ////--SWITCH..CASE END
        } ////--TRY
        catch (Exception)
        {
            // An exception from any call in the try, including the notification that follows a
            // Normal send, lands here and sends the request again at AboveNormal.
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784469, PriorityLevels.AboveNormal);
            resultSink.RaiseError(ErrorCode4.InvalidResponse, string.Empty);
        } ////--TRY..CATCH END
    } //--~~~
} //--CLASS END
