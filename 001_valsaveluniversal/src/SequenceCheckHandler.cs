/*
 * Checks a challenge-response value from a parsed TLV list. On the first packet the value goes to
 * the result sink. On later packets, NotifyBootloaderNotInUpdateMode reports whether its bytes
 * count up 0, 1, 2 and so on.
 */
using System.Collections.Generic;

internal sealed class SequenceCheckHandler : HandlerBase
{
	internal SequenceCheckHandler(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void VerifySequence(List<TlvNode> dataList, bool preproc)
	{
		string strChallengeResponse = TlvReader.FindNodeSorted(dataList, TagTable.ChallengeResponse).Value;
		strChallengeResponse = HexCodec.RemoveAll(strChallengeResponse);

		// The flag is cleared before raising, so only one call takes this branch each time the
		// flag is set.
		if (TerminalController.IsFirstPacket)
		{
			TerminalController.IsFirstPacket = false;
			resultSink.RaisePinKey(strChallengeResponse);
			return;
		}

		if (strChallengeResponse == null)
		{
			ProtocolConstants.NotifyBootloaderNotInUpdateMode(false);
		}
		else
		{
			byte[] challengeValue = HexCodec.ConvertHextToByteArray(strChallengeResponse);
			// Example: bytes 00 01 02 pass and report true, while 00 02 stops at index 1 and
			// reports false. Masking the index with 0xFF means index 256 expects 00 again.
			for (int i = 0; i < challengeValue.Length; i++)
			{
				if ((challengeValue[i] & 0xFF) != (i & 0xFF))
				{
					ProtocolConstants.NotifyBootloaderNotInUpdateMode(false);
					return;
				}
			}
			ProtocolConstants.NotifyBootloaderNotInUpdateMode(true);
		}
	}
}
