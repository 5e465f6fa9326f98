/*
 * Builds a transaction request from a key-value map and queues it. Under State.syncLock, after
 * State.EnsureReady, the hex message starts with the expected length for the queue's current kind.
 * It then appends, in fixed order, encoded fields for target account type, source account type,
 * the user input group, amount, currency code and account type, each only when its key is present.
 * Any encoder returning null raises INVALID_INPUT and returns before anything is queued.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

internal sealed class TransactionRequestCommand : RequestHandlerBase {


    #region Constructor, Destructor

    internal TransactionRequestCommand(DeviceController o, TerminalController e, DeviceSession af) : base (o, e, af) {
    }

    #endregion //Constructor, Destructor


    #region Internal
    internal void SendTransactionRequest(Dictionary<string, object> data) {
        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }

            var msg = string.Empty;

            // This leading field is always written; DeviceSession.ExpectedLengthByKind is indexed
            // by the result of Queue.GetKind().
            msg += (HexCodec.EncodeField((object)DeviceSession.ExpectedLengthByKind[Queue.GetKind()], TagTable.ecd));


            object targetAccountType;
            if ((targetAccountType = DictionaryHelper2.GetValue(data, StringTable3.gfm(461825025))) != null) {
                var tat = HexCodec.EncodeField(targetAccountType, TagTable.ebh);
                if (tat != null) {
                    msg += (tat);
                }
                else {
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }

            object sourceAccountType;
            if ((sourceAccountType = DictionaryHelper2.GetValue(data, StringTable3.gfm(461825213))) != null) {
                var sat = HexCodec.EncodeField(sourceAccountType, TagTable.dyt);
                if (sat != null) {
                    msg += (sat);
                }
                else {
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }


            object userInput;
            object userInputLength;
            object userInputScheme;

            userInput = DictionaryHelper2.GetValue(data, StringTable3.gfm(461821988));
            userInputLength = DictionaryHelper2.GetValue(data, StringTable3.gfm(461822013));
            userInputScheme = DictionaryHelper2.GetValue(data, StringTable3.gfm(461822043));

            object manualEntry;
            manualEntry = DictionaryHelper2.GetValue(data, StringTable3.gfm(461799093));
            // The four input values are encoded together when any one is present, so absent ones
            // reach EncodeValues as null.
            if (userInput != null || userInputLength != null || userInputScheme != null || manualEntry != null) {
                var result = HexCodec.EncodeValues(userInput, userInputLength, userInputScheme, manualEntry);
                if (result != null) {
                    msg += (result);
                }
                else {
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }


            object amount;
            if ((amount = DictionaryHelper2.GetValue(data, StringTable3.gfm(461800437))) != null) {
                // The companion value is looked up without a presence check, so it may be null
                // when passed along with amount.
                var r1 = HexCodec.EncodeValues(amount, DictionaryHelper2.GetValue(data, StringTable3.gfm(461799109)));
                if (r1 != null) {
                    msg += (r1);
                }
                else {
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }


            object currencyCode;
            if ((currencyCode = DictionaryHelper2.GetValue(data, StringTable3.gfm(461822069))) != null) {
                var r2 = HexCodec.EncodeField(currencyCode, TagTable.edd);
                if (r2 != null) {
                    msg += (r2);
                }
                else {
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }


            object accountType;
            if ((accountType = DictionaryHelper2.GetValue(data, StringTable3.gfm(461799135))) != null) {
                var r3 = HexCodec.EncodeField(accountType, TagTable.ebg);
                if (r3 != null) {
                    msg += (r3);
                }
                else {
                    Session.RaiseError(ErrorCode4.INVALID_INPUT, string.Empty);
                    return;
                }
            }


            TerminalController.retryCount = 0;

            // The message is hex text and is converted to bytes for the packet payload. Entries
            // whose keys are not looked up above never reach it.
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786306, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(msg));


            Queue.Enqueue(TerminalController.pendingRequest);

            return;
        }
    }
    #endregion //Internal

}
