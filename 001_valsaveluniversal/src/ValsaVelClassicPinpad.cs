/*
 * Four request builders share one pattern. Each takes State.syncLock, checks EnsureReady, encodes
 * its input as hex TLV elements and resets retryCount. It then wraps the bytes in a Packet with a
 * fixed header on DefaultChannel at Normal priority, stores it as pendingRequest and enqueues it.
 * They differ in what they encode: two values, a key pair, a fixed tag list with a payload, or a
 * raw hex string.
 */
using System;
using System.Collections.Generic;

internal sealed class ValueSubmitter : RequestHandlerBase
{
	internal ValueSubmitter(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	/// <summary>
	/// Requires both EnsureReady and IsReadyForCommand. Both the primary and secondary values are
	/// mandatory, and if either is missing or fails to encode, InvalidArgument is raised with empty
	/// text and nothing is queued.
	/// </summary>
	internal void SubmitValues(Dictionary<string, object> values)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}

			if (!State.IsReadyForCommand())
			{
				return;
			}

			object stdTemp;
			string stdTemp2 = String.Empty;

			// The primary value may arrive under either of two keys; the first key wins when both
			// are present.
			stdTemp = DictionaryHelper2.GetValueFromDictionary(values, StringTable3.Get(461798469));
			if (stdTemp == null)
			{
				stdTemp = DictionaryHelper2.GetValueFromDictionary(values, StringTable3.Get(461798498));
			}

			if (stdTemp != null)
			{
				string strReq = HexCodec.CreateDataElement(stdTemp, TagTable.PrimaryValue);
				if (strReq != null)
				{
					stdTemp2 += strReq;
				}
				else
				{
					Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
					return;
				}
			}
			else
			{
				Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
				return;
			}

			stdTemp = DictionaryHelper2.GetValueFromDictionary(values, StringTable3.Get(461798520));
			if (stdTemp != null)
			{
				string strReq = HexCodec.CreateDataElement(stdTemp, TagTable.SecondaryValue);
				if (strReq != null)
				{
					stdTemp2 += strReq;
				}
				else
				{
					Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
					return;
				}
			}
			else
			{
				Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
				return;
			}

			// retryCount is reset before the new pendingRequest is stored, so retries count from
			// zero for this packet.
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(
				ConstantTable.Blob461785767,
				TerminalController.DefaultChannel,
				PriorityLevels.Normal,
				HexCodec.ConvertHextToByteArray(stdTemp2));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}

internal sealed class PairSubmitter : RequestHandlerBase
{
	internal PairSubmitter(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	/// <summary>
	/// Both pair entries are optional, so a pair with neither key, or a null pair that passes
	/// HasValidEntries, queues an empty payload.
	/// </summary>
	internal void SubmitPair(Dictionary<string, string> pair)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}

			if (!HexCodec.HasValidEntries(pair))
			{
				Session.RaiseError(ErrorCode4.InvalidArgument, StringTable3.Get(461798941));
				return;
			}

			string stdTemp2 = String.Empty;

			if (pair != null)
			{
				try
				{
					string strReq;
					object stdTemp = DictionaryHelper2.GetValueFromDictionary(pair, StringTable3.Get(461798961));
					if (stdTemp != null)
					{
						strReq = HexCodec.CreateDataElement(stdTemp, TagTable.PairFirst);
						if (strReq != null)
						{
							stdTemp2 += strReq;
						}
						else
						{
							Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
							return;
						}
					}

					stdTemp = DictionaryHelper2.GetValueFromDictionary(pair, StringTable3.Get(461798975));
					if (stdTemp != null)
					{
						strReq = HexCodec.CreateDataElement(stdTemp, TagTable.PairSecond);
						if (strReq != null)
						{
							stdTemp2 += strReq;
						}
						else
						{
							Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
							return;
						}
					}
				}
				catch (Exception)
				{
					// An exception while reading or encoding either entry raises InvalidArgument
					// and queues nothing.
					Session.RaiseError(ErrorCode4.InvalidArgument, String.Empty);
					return;
				}
			}

			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(
				ConstantTable.Blob461785102,
				TerminalController.DefaultChannel,
				PriorityLevels.Normal,
				HexCodec.ConvertHextToByteArray(stdTemp2));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}

internal sealed class PayloadBuilder : RequestHandlerBase
{
	internal PayloadBuilder(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	/// <summary>
	/// Builds two elements by hand, each as tag, byte length from DivideToHexLength, then value.
	/// The byte length is half the character count, so a 6-character payload gets length 3. The
	/// payload itself is not checked as hex here.
	/// </summary>
	internal void SendPayload(string payload)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}

			string stdTemp2 = String.Empty;
			string[] requestedTags =
			{
				TagTable.RequestedTag01, TagTable.RequestedTag02, TagTable.RequestedTag03, TagTable.RequestedTag04, TagTable.RequestedTag05,
				TagTable.RequestedTag06, TagTable.RequestedTag07, TagTable.RequestedTag08, TagTable.RequestedTag09, TagTable.RequestedTag10,
				TagTable.RequestedTag11, TagTable.RequestedTag12, TagTable.RequestedTag13, TagTable.RequestedTag14, TagTable.RequestedTag15,
				TagTable.RequestedTag16, TagTable.RequestedTag17, TagTable.RequestedTag18, TagTable.RequestedTag19, TagTable.RequestedTag20,
				TagTable.RequestedTag21, TagTable.RequestedTag22, TagTable.RequestedTag23, TagTable.RequestedTag24, TagTable.RequestedTag25,
				TagTable.RequestedTag26, TagTable.RequestedTag27, TagTable.RequestedTag28, TagTable.RequestedTag29, TagTable.RequestedTag30,
				TagTable.RequestedTag31, TagTable.RequestedTag32, TagTable.RequestedTag33, TagTable.RequestedTag34, TagTable.RequestedTag35
			};
			// The order of requestedTags is the order the tags appear in the tag-list value.
			string tagList = String.Concat(requestedTags);

			stdTemp2 = stdTemp2 + TagTable.TagList + HexCodec.DivideToHexLength(DictionaryHelper2.GetLength(tagList) / 2) + tagList;
			stdTemp2 = stdTemp2 + TagTable.PayloadData + HexCodec.DivideToHexLength(DictionaryHelper2.GetLength(payload) / 2) + payload;

			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(
				ConstantTable.Blob461787839,
				TerminalController.DefaultChannel,
				PriorityLevels.Normal,
				HexCodec.ConvertHextToByteArray(stdTemp2));
			Queue.Enqueue(TerminalController.pendingRequest);
			// Both flags are cleared after enqueueing but still inside the lock.
			TerminalController.HasPendingPrompt = false;
			TerminalController.IsCardInserted = false;
		}
	}
}

internal sealed class HexPayloadSender : RequestHandlerBase
{
	internal HexPayloadSender(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void SendHexPayload(string hexCharacters)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}

			// Non-hex input is rejected before anything is built. The length is the character
			// count halved, so "A1B2" gets length 2.
			if (!HexCodec.IsHexString(hexCharacters))
			{
				Session.RaiseError(ErrorCode4.InvalidArgument, StringTable3.Get(461798987));
				return;
			}

			string stdTemp2 = String.Empty;
			string hexChars = hexCharacters;

			stdTemp2 = stdTemp2 + TagTable.HexPayload + HexCodec.DivideToHexLength(hexChars.Length / 2) + hexChars;

			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(
				ConstantTable.Blob461785164,
				TerminalController.DefaultChannel,
				PriorityLevels.Normal,
				HexCodec.ConvertHextToByteArray(stdTemp2));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
