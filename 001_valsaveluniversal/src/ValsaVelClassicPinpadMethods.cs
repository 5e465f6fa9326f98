/*
 * Two handlers turn parsed TLV responses into results. HexStatusHandler reads a hex result code
 * first and falls back to a status code, reporting success, operation failure or invalid response
 * to resultSink. ResponseCodeHandler maps a hex response code onto ErrorCodeA and sends a status
 * request. That request goes at Normal priority for a known code and AboveNormal for a missing,
 * unknown or unparsable one. It may also raise an extended error, and it raises the mapped code
 * unless preproc is set.
 */
using System;
using System.Collections.Generic;

internal sealed class HexStatusHandler : HandlerBase
{
	internal HexStatusHandler(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void HandleHexStatus(List<TlvNode> dataList, bool preproc)
	{
		string statusCode = TlvReader.FindNodeSorted(dataList, TagTable.StatusCode).Value;
		string resultCode = TlvReader.FindNodeSorted(dataList, TagTable.ResultCode).Value;

		try
		{
			// A result code takes precedence, and when present the status code is ignored: 0 is
			// success, 1 is OperationFailed, anything else is InvalidResponse.
			if (resultCode != null)
			{
				switch (Convert.ToInt32(resultCode, 16))
				{
					case 0:
						resultSink.RaiseResult(qe.Succeeded, String.Empty);
						return;
					case 1:
						resultSink.RaiseError(ErrorCode4.OperationFailed, StringTable3.Get(461795444));
						return;
					default:
						resultSink.RaiseError(ErrorCode4.InvalidResponse, String.Empty);
						return;
				}
			}

			// Status 0 raises nothing, unlike result code 0, which raises Succeeded. When both
			// codes are missing, InvalidResponse is raised, and unparsable hex reaches the catch
			// and does the same.
			if (statusCode != null)
			{
				int status = Convert.ToInt32(statusCode, 16);
				if (status == 1)
				{
					resultSink.RaiseError(ErrorCode4.OperationFailed, StringTable3.Get(461795444));
				}
				else if (status != 0)
				{
					resultSink.RaiseError(ErrorCode4.InvalidResponse, String.Empty);
				}
			}
			else
			{
				resultSink.RaiseError(ErrorCode4.InvalidResponse, String.Empty);
			}
		}
		catch (Exception)
		{
			resultSink.RaiseError(ErrorCode4.InvalidResponse, String.Empty);
		}
	}
}

internal sealed class ResponseCodeHandler : HandlerBase
{
	internal ResponseCodeHandler(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void HandleResponseCode(List<TlvNode> dataList, bool preproc)
	{
		ErrorCodeA result;
		string extendedError, flags, message;
		string responseCode = TlvReader.FindNodeSorted(dataList, TagTable.ResponseCode).Value;
		extendedError = TlvReader.FindNodeSorted(dataList, TagTable.ExtendedError).Value;
		flags = TlvReader.FindNodeSorted(dataList, TagTable.ResponseFlags).Value;
		message = TlvReader.FindNodeSorted(dataList, TagTable.ResponseMessage).Value;
		message = HexCodec.RemoveAll(message);

		bool hasFlags = HexCodec.HasValue(flags);
		flags = HexCodec.RemoveAll(flags);
		// The ready flag is set before the response code is checked, so it is set even when the
		// code is missing.
		if (hasFlags && DictionaryHelper2.AreEqual(flags, StringTable3.Get(461825765)))
		{
			resultSink.usbHost.SetIsReady(true);
		}

		if (responseCode == null)
		{
			statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786901, PriorityLevels.AboveNormal);
			return;
		}

		try
		{
			// The mapping is not in order: "0E" (14) gives Code15 and "14" (20) gives Code14.
			// Codes 15 to 19, 21, 22 and above 24 take the default branch.
			switch (Convert.ToInt32(responseCode, 16))
			{
				case 0: result = ErrorCodeA.Code0; break;
				case 1: result = ErrorCodeA.Code1; break;
				case 2: result = ErrorCodeA.Code2; break;
				case 3: result = ErrorCodeA.Code3; break;
				case 4: result = ErrorCodeA.Code4; break;
				case 5: result = ErrorCodeA.Code5; break;
				case 6: result = ErrorCodeA.Code6; break;
				case 7: result = ErrorCodeA.Code7; break;
				case 8: result = ErrorCodeA.Code8; break;
				case 9: result = ErrorCodeA.Code9; break;
				case 10: result = ErrorCodeA.Code10; break;
				case 11: result = ErrorCodeA.Code11; break;
				case 12: result = ErrorCodeA.Code12; break;
				case 13: result = ErrorCodeA.Code13; break;
				case 14: result = ErrorCodeA.Code15; break;
				case 20: result = ErrorCodeA.Code14; break;
				case 23: result = ErrorCodeA.Code17; break;
				case 24: result = ErrorCodeA.Code18; break;
				default:
					statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786901, PriorityLevels.AboveNormal);
					return;
			}

			statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786901, PriorityLevels.Normal);

			// An extended error is raised only when it parses to a nonzero value; unparsable text
			// stays 0 and is ignored. The raised text is a fixed prefix followed by the raw hex.
			if (extendedError != null && !DictionaryHelper2.AreEqual(extendedError, String.Empty))
			{
				int extendedCode = 0;
				try
				{
					extendedCode = Convert.ToInt32(extendedError, 16);
				}
				catch (Exception)
				{
				}

				if (extendedCode != 0)
				{
					resultSink.RaiseError(ErrorCode4.ExtendedError, StringTable3.Get(461796168) + extendedError);
				}
			}

			// preproc suppresses only the final RaiseErrorA; the status request and any extended
			// error have already gone out. An empty message uses the overload without text.
			if (!preproc)
			{
				if (!DictionaryHelper2.AreEqual(message, String.Empty))
				{
					resultSink.RaiseErrorA(result, message);
				}
				else
				{
					resultSink.RaiseErrorA(result);
				}
			}
		}
		catch (Exception)
		{
			// An exception thrown after the Normal-priority request was sent leads to a second,
			// AboveNormal request here.
			statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786901, PriorityLevels.AboveNormal);
		}
	}
}
