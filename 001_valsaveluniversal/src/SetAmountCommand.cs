using System;
using System.Collections.Generic;

/// <summary>
/// Sets the transaction amount. The amount block is encoded from the same keys and by the same
/// encoder as the amount block of the start-EMV request (TransactionCommand). When the reader is
/// already waiting for the amount (it asked with Blob461786666 and no amount was pending), the
/// block goes out at once as Blob461786200; otherwise it is kept in PendingCommandText, which the
/// amount request and the start-EMV request take from there.
/// </summary>
internal sealed class SetAmountCommand : RequestHandlerBase
{
    internal SetAmountCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Returns true when the amount was accepted (sent or kept), false when the terminal is not
    /// ready or no amount is given or the block fails to encode; every failure is reported.
    /// </summary>
    internal bool SetAmount(Dictionary<String, Object> data)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return false;
            }
            String encoded;
            try
            {
                Object firstAmount = DictionaryHelper2.GetValue(data, ResourceStrings.Text73);
                Object secondAmount = DictionaryHelper2.GetValue(data, ResourceStrings.Text75);
                if (firstAmount == null && secondAmount == null)
                {
                    Session.RaiseError(ErrorCode4.INPUT_INVALID, ResourceStrings.Text73 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
                    return false;
                }
                Object currency = DictionaryHelper2.GetValue(data, ResourceStrings.Text72);
                Object extraOption = DictionaryHelper2.GetValue(data, StringTable3.gfm(461826619));
                Object formatOption = DictionaryHelper2.GetValue(data, StringTable3.gfm(461824988));
                // The failure codes of the encoder and their messages are those of TransactionCommand.
                Int32[] errorCodes = new Int32[] { 0 };
                encoded = HexCodec.EncodeField(firstAmount, secondAmount, currency, extraOption, errorCodes, formatOption);
                if (encoded == null)
                {
                    switch (errorCodes[0])
                    {
                        case 1:
                            Session.RaiseError(ErrorCode4.INPUT_INVALID, StringTable3.gfm(461797970));
                            break;
                        case 2:
                            Session.RaiseError(ErrorCode4.EXCEPTION, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
                            break;
                        case 3:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461797997));
                            break;
                        case 4:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461799248));
                            break;
                        case 5:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461799281));
                            break;
                        case 6:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461799066));
                            break;
                        case 7:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461796748));
                            break;
                        case 8:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461796791) + ResourceStrings.Text73 + StringTable3.gfm(461796799) + ResourceStrings.Text09);
                            break;
                        case 9:
                            Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.gfm(461796791) + ResourceStrings.Text75 + StringTable3.gfm(461796799) + ResourceStrings.Text09);
                            break;
                        default:
                            Session.RaiseError(ErrorCode4.EXCEPTION, String.Empty);
                            break;
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                Session.RaiseError(ErrorCode4.EXCEPTION, String.Empty);
                return false;
            }
            if (TerminalController.IsSuspended)
            {
                // The reader asked for the amount before it was known; answer that request now.
                TerminalController.IsSuspended = false;
                TerminalController.retryCount = 0;
                TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786200, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(encoded));
                Queue.Enqueue(TerminalController.pendingRequest);
            }
            else
            {
                TerminalController.PendingCommandText = encoded;
            }
            return true;
        }
    }
}
