/*
 * Turns a terminal's user-interface request, given as a list of TLV nodes, into a display-message
 * event and acknowledges it. It reads the message-code, language, currency-symbol and date-time
 * nodes, may switch on the currency symbol on the USB host, then maps the hex message code onto a
 * DisplayMessage value. Each path ends by sending the same raw request through statusNotifier.
 * That request goes at Normal priority when the code is handled or skipped, and at AboveNormal
 * when the code is unknown or an exception is thrown. Only a known code, outside an auto response,
 * raises an event on resultSink.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The resultSink and statusNotifier fields used below are not declared here, so they come from
/// HandlerBase.
/// </summary>
internal sealed class TerminalMessageHandler : HandlerBase
{
	internal TerminalMessageHandler(DeviceController deviceController, TerminalController terminalController, DeviceSession session)
		: base(deviceController, terminalController, session)
	{
	}

	/// <summary>
	/// When isAutoResponse is true, the method still sends the acknowledgement and runs the
	/// currency-symbol step, but raises no display event.
	/// </summary>
	internal void ApplyUserInterfaceMessage(List<TlvNode> d, bool isAutoResponse)
	{
		try
		{
			DisplayMessage displayMessage;
			// The code is parsed as hexadecimal, so a value of "1F" gives 31 (LAST_PIN_TRY) and
			// "0A" gives 10 (INCORRECT_PIN), not the decimal readings.
			int num = IntParser.ParseInt(TlvReader.FindNodeSorted(d, TagTable.DisplayMessage).Value, 16);
			string sourceString = HexCodec.ToText(TlvReader.FindNodeSorted(d, TagTable.LanguagePreference).Value);
			string sourceString2 = TlvReader.FindNodeSorted(d, TagTable.CurrencySymbol).Value;
			string sourceString3 = TlvReader.FindNodeSorted(d, TagTable.DateTime).Value;
			// Presence is checked on the raw value before trimming; the symbol is only ever
			// switched on here, never off.
			bool flag = HexCodec.HasValue(sourceString2);
			sourceString2 = HexCodec.Trim(sourceString2);
			if (flag && DictionaryHelper2.AreEqual(sourceString2, StringTable3.Get(461825765)))
			{
				resultSink.usbHost.EnableCurrencySymbol(true);
			}
			// When the date-time value matches the terminal's application id, the request is
			// acknowledged and dropped before the code is mapped, so no event follows; the
			// currency step above has already run.
			bool flag2 = HexCodec.HasValue(sourceString3);
			sourceString3 = HexCodec.Trim(sourceString3);
			if (flag2 && DictionaryHelper2.AreEqual(sourceString3, TerminalController.ApplicationId))
			{
				statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787671, PriorityLevels.Normal);
				return;
			}
			// A language value that fails the check is replaced by a fixed default from the string
			// table.
			if (!HexCodec.IsValid(sourceString))
			{
				sourceString = StringTable3.Get(461819408);
			}
			// Several codes share one message: 16, 36 and 47 give REMOVE_CARD, 17 and 38 give
			// INSERT_SWIPE_OR_TRY_ANOTHER_CARD, and 26 and 40 give MULTIPLE_CARDS_DETECTED;
			// unlisted codes such as 28 to 30, 41, 42 and 53 fall to the default.
			switch (num)
			{
			case 1:
				displayMessage = DisplayMessage.AMOUNT;
				break;
			case 2:
				displayMessage = DisplayMessage.AMOUNT_OK_OR_NOT;
				break;
			case 3:
				displayMessage = DisplayMessage.APPROVED;
				break;
			case 4:
				displayMessage = DisplayMessage.CALL_YOUR_BANK;
				break;
			case 5:
				displayMessage = DisplayMessage.CANCEL_OR_ENTER;
				break;
			case 6:
				displayMessage = DisplayMessage.CARD_ERROR;
				break;
			case 7:
				displayMessage = DisplayMessage.DECLINED;
				break;
			case 8:
				displayMessage = DisplayMessage.ENTER_AMOUNT;
				break;
			case 9:
				// ENTER_PIN is suppressed for a device whose serial number matches a string-table
				// entry: the request is acknowledged at Normal priority and no event is raised.
				if (DictionaryHelper2.Matches(resultSink.usbHost.GetRequestBuilder().GetSerialNumber(), StringTable3.Get(461795765)))
				{
					statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787671, PriorityLevels.Normal);
					return;
				}
				displayMessage = DisplayMessage.ENTER_PIN;
				break;
			case 10:
				displayMessage = DisplayMessage.INCORRECT_PIN;
				break;
			case 11:
				displayMessage = DisplayMessage.INSERT_CARD;
				break;
			case 12:
				displayMessage = DisplayMessage.NOT_ACCEPTED;
				break;
			case 13:
				displayMessage = DisplayMessage.PIN_OK;
				break;
			case 14:
				displayMessage = DisplayMessage.PLEASE_WAIT;
				break;
			case 15:
				displayMessage = DisplayMessage.PROCESSING_ERROR;
				break;
			case 16:
				displayMessage = DisplayMessage.REMOVE_CARD;
				break;
			case 17:
				displayMessage = DisplayMessage.INSERT_SWIPE_OR_TRY_ANOTHER_CARD;
				break;
			case 18:
				displayMessage = DisplayMessage.USE_MAG_STRIPE;
				break;
			case 19:
				displayMessage = DisplayMessage.TRY_AGAIN;
				break;
			case 20:
				displayMessage = DisplayMessage.REFER_TO_YOUR_PAYMENT_DEVICE;
				break;
			case 21:
				displayMessage = DisplayMessage.TRANSACTION_TERMINATED;
				break;
			case 22:
				displayMessage = DisplayMessage.TRY_ANOTHER_INTERFACE;
				break;
			case 23:
				displayMessage = DisplayMessage.ONLINE_REQUIRED;
				break;
			case 24:
				displayMessage = DisplayMessage.PROCESSING;
				break;
			case 25:
				displayMessage = DisplayMessage.WELCOME;
				break;
			case 26:
				displayMessage = DisplayMessage.MULTIPLE_CARDS_DETECTED;
				break;
			case 27:
				displayMessage = DisplayMessage.CAPK_LOADING_FAILED;
				break;
			case 31:
				displayMessage = DisplayMessage.LAST_PIN_TRY;
				break;
			case 32:
				displayMessage = DisplayMessage.INSERT_OR_TAP_CARD;
				break;
			case 33:
				displayMessage = DisplayMessage.SELECT_ACCOUNT;
				break;
			case 34:
				displayMessage = DisplayMessage.APPROVED_PLEASE_SIGN;
				break;
			case 35:
				displayMessage = DisplayMessage.TAP_CARD_AGAIN;
				break;
			case 36:
				displayMessage = DisplayMessage.REMOVE_CARD;
				break;
			case 37:
				displayMessage = DisplayMessage.AUTHORISING;
				break;
			case 38:
				displayMessage = DisplayMessage.INSERT_SWIPE_OR_TRY_ANOTHER_CARD;
				break;
			case 39:
				displayMessage = DisplayMessage.INSERT_OR_SWIPE_CARD;
				break;
			case 40:
				displayMessage = DisplayMessage.MULTIPLE_CARDS_DETECTED;
				break;
			case 43:
				displayMessage = DisplayMessage.TIMEOUT;
				break;
			case 44:
				displayMessage = DisplayMessage.APPLICATION_EXPIRED;
				break;
			case 45:
				displayMessage = DisplayMessage.FINAL_CONFIRM;
				break;
			case 46:
				displayMessage = DisplayMessage.SHOW_THANK_YOU;
				break;
			case 47:
				displayMessage = DisplayMessage.REMOVE_CARD;
				break;
			case 48:
				displayMessage = DisplayMessage.PIN_TRY_LIMIT_EXCEEDED;
				break;
			case 49:
				displayMessage = DisplayMessage.NOT_ICC_CARD;
				break;
			case 50:
				displayMessage = DisplayMessage.CARD_INSERTED;
				break;
			case 51:
				displayMessage = DisplayMessage.CARD_REMOVED;
				break;
			case 52:
				displayMessage = DisplayMessage.NO_EMV_APPS;
				break;
			case 54:
				displayMessage = DisplayMessage.TOO_MANY_TAPS;
				break;
			case 55:
				displayMessage = DisplayMessage.INCORRECT_CARD_DATA;
				break;
			case 56:
				displayMessage = DisplayMessage.ERROR_STATUS_WORD;
				break;
			case 57:
				displayMessage = DisplayMessage.CTL_NO_EMV_APPS;
				break;
			case 58:
				displayMessage = DisplayMessage.CTL_APP_NOT_SUPPORTED;
				break;
			case 59:
				displayMessage = DisplayMessage.CTL_TRANSACTION_LIMIT_EXCEEDED;
				break;
			case 60:
				displayMessage = DisplayMessage.INVALID_INPUT;
				break;
			default:
				// Unknown codes are acknowledged at AboveNormal priority and return without any
				// event.
				statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787671, PriorityLevels.AboveNormal);
				return;
			}
			// The acknowledgement goes out before the event is raised; if raising throws, the
			// catch below sends a second one at AboveNormal.
			statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787671, PriorityLevels.Normal);
			if (!isAutoResponse)
			{
				resultSink.RaiseDisplayMessage(displayMessage, sourceString);
			}
		}
		catch (Exception)
		{
			// Any failure while reading, parsing or raising ends here with an AboveNormal
			// acknowledgement.
			statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787671, PriorityLevels.AboveNormal);
		}
	}
}
