/*
 * Handles a check-card-mode message. It reads one hexadecimal TLV value, maps it to a
 * CheckCardMode and acknowledges through statusNotifier. Unless the call comes from internal code,
 * it also raises RequestCheckCard on resultSink. Missing, unparsable or unlisted values get the
 * same raw request at AboveNormal priority instead of Normal, and no mode is raised.
 */
using System;
using System.Collections.Generic;

internal sealed class CheckCardModeHandler : HandlerBase {
    #region Constructor, Destructor

    internal CheckCardModeHandler(DeviceController o, TerminalController e, DeviceSession af) : base (o, e, af) {
    }

    #endregion //Constructor, Destructor



    internal void HandleCheckCardMode(List<TlvNode> data, bool isInternalCode) {
        string checkCardMode = TlvReader.FindNodeSorted(data, TagTable.eas).Value;


        if (checkCardMode != null) {
            try {
                // The value is parsed as hex, so "0a" gives 10 (QR_CODE). 0x08, zero and values
                // above 0x0a fall to default, and parse failures land in the catch below.
                var m = Convert.ToInt32(checkCardMode, 16);
                valsavel_universal.CheckCardMode cardMode;
                switch (m) {
                case 0x01:
                    cardMode = valsavel_universal.CheckCardMode.SWIPE;
                    break;
                case 0x02:
                    cardMode = valsavel_universal.CheckCardMode.INSERT;
                    break;
                case 0x03:
                    cardMode = valsavel_universal.CheckCardMode.SWIPE_OR_INSERT;
                    break;
                case 0x04:
                    cardMode = valsavel_universal.CheckCardMode.TAP;
                    break;
                case 0x05:
                    cardMode = valsavel_universal.CheckCardMode.SWIPE_OR_TAP;
                    break;
                case 0x06:
                    cardMode = valsavel_universal.CheckCardMode.INSERT_OR_TAP;
                    break;
                case 0x07:
                    cardMode = valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP;
                    break;
                case 0x09:
                    cardMode = valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY;
                    break;
                case 0x0a:
                    cardMode = valsavel_universal.CheckCardMode.QR_CODE;
                    break;
                default:
                    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786653, PriorityLevels.AboveNormal);
                    return;
                }

                // Success is acknowledged with the same blob as the failure paths; only the
                // priority differs.
                statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786653, PriorityLevels.Normal);

                // When isInternalCode is true, the message is acknowledged but the mode is not
                // raised to the caller.
                if (!isInternalCode) {
                    resultSink.RaiseRequestCheckCard(cardMode);
                }
            }
            catch (Exception) {
                statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786653, PriorityLevels.AboveNormal);
            }
        }
        else {
            statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786653, PriorityLevels.AboveNormal);
            return;
        }
    }
}
