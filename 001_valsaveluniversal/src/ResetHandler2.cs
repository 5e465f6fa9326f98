/*
 * Handles a device-reset report. It reads the reset reason from the TLV nodes, sends a fixed
 * request with no data, and, unless told not to, raises a device-reset event with the decoded
 * reason.
 */
using System.Collections.Generic;

using Lorbetix.ValsaVel.ClassicDesktop;

internal sealed class ResetHandler2 : HandlerBase
{
    internal ResetHandler2(DeviceController session, TerminalController state, DeviceSession queue) : base(session, state, queue)
    {
    }

    internal void HandleDeviceReset(List<TlvNode> nodes, bool suppressResult)
    {
        string reasonHex = TlvReader.FindNodeSorted(nodes, TagTable.ResetReason).Value;
        DeviceResetReason reason = DeviceResetReason.UNKNOWN;

        // The reason is parsed as hex: 0, 1 and 2 map to app reset, firmware self-test and
        // recovery attempt. Any other number, or text that is not hex, stays UNKNOWN.
        if (HexCodec.IsHexString(reasonHex))
        {
            int reasonCode = IntParser.ParseInt(reasonHex, 16);
            if (reasonCode == 0)
            {
                reason = DeviceResetReason.APP_RESET_DEVICE;
            }
            else if (reasonCode == 1)
            {
                reason = DeviceResetReason.FIRMWARE_SELF_TEST;
            }
            else if (reasonCode == 2)
            {
                reason = DeviceResetReason.RECOVERY_ATTEMPT;
            }
        }

        // This request is sent even when suppressResult is true; only the event is skipped.
        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461785966, PriorityLevels.Normal);

        if (!suppressResult)
        {
            resultSink.RaiseDeviceReset(true, reason);
        }
    }
}
