/*
 * Turns a power-response TLV list into an ICC result on resultSink. A hex format value of 0 means
 * power-up: it forwards the two track texts and a hex-parsed number from the ksn tag. A value of 1
 * means power-down: it forwards only the text decoded from the icr value, when present. A missing
 * format, any other format value, or an exception each raise COMMAND_FAILED with its own
 * ServiceLabel.
 */
using System;
using System.Collections.Generic;

internal sealed class EmvResponseHandler : HandlerBase {


    #region Constructor, Destructor

    internal EmvResponseHandler(DeviceController o, TerminalController e, DeviceSession af) : base (o, e, af) {
    }

    #endregion //Constructor, Destructor


    internal void HandlePowerResponse(List<TlvNode> data, bool isVersion3) {
        var powerUp = false;

        var fmt = TlvReader.FindNodeSorted(data, TagTable.dzz).Value;
        var icr = TlvReader.FindNodeSorted(data, TagTable.edy).Value;
        var ksn = TlvReader.FindNodeSorted(data, TagTable.emh).Value;
        var msgTrackII = TlvReader.FindNodeSorted(data, TagTable.emi).Value;
        var msgTrackIII = TlvReader.FindNodeSorted(data, TagTable.emg).Value;

        // Both track values pass through HexCodec.EmptyIfNull before either branch uses them.
        msgTrackII = HexCodec.EmptyIfNull(msgTrackII);
        msgTrackIII = HexCodec.EmptyIfNull(msgTrackIII);

        if (fmt != null) {
            try {
                // Example: "00" gives power-up and "01" power-down; any other value raises an
                // error with ServiceLabel22 and returns.
                switch (IntParser.ParseInt(fmt, 16)) {
                case 00:
                    powerUp = true;
                    break;
                case 01:
                    powerUp = false;
                    break;
                default:
                    resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, ServiceLabels.ServiceLabel22);
                    return;
                }


                if (powerUp) {
                    resultSink.RaiseIccResult(powerUp, msgTrackII, msgTrackIII, IntParser.ParseInt(ksn, 16), string.Empty);
                }
                else {
                    if (icr != null) {
                        resultSink.RaiseIccResult(powerUp, string.Empty, string.Empty, 0, HexCodec.HexToText(icr));
                    }
                    else {
                        resultSink.RaiseIccResult(powerUp, string.Empty, string.Empty, 0, string.Empty);
                    }
                }
            }
            catch (Exception) {
                // Exceptions from the parsing or from the sink calls inside the try all map to
                // ServiceLabel23.
                resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, ServiceLabels.ServiceLabel23);
            }

        }
        else {
            resultSink.RaiseError(ErrorCode4.COMMAND_FAILED, ServiceLabels.ServiceLabel24);
            return;
        }
    }

}
