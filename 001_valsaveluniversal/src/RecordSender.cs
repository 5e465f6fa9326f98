using System;
using System.Collections.Generic;

internal sealed class RecordSender : RequestHandlerBase
{
	internal RecordSender(DeviceController controller, TerminalController state, DeviceSession session) : base(controller, state, session)
	{
	}
	/// <summary>
	/// Queues a transaction record. The first key is required. The next two keys are optional, but
	/// if present they must format. Any failure reports invalid input and queues nothing.
	/// </summary>
	internal void SendRecord(Dictionary<string, object> record)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}
			string text = string.Empty;
			// Exceptions from lookup or formatting are turned into an invalid-input report instead
			// of escaping the lock.
			try
			{
				object obj = DictionaryHelper2.GetValue(record, StringTable3.GetString(461824286));
				if (obj != null)
				{
					string text2 = HexCodec.FormatField(obj, TagTable.RecordTag1);
					if (text2 != null)
					{
						text += text2;
					}
					else
					{
						Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
						return;
					}
				}
				else
				{
					Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
					return;
				}
				// An absent optional field is skipped. A present value that fails to format aborts
				// the whole record.
				obj = DictionaryHelper2.GetValue(record, ResourceStrings.Text21);
				if (obj != null)
				{
					string text3 = HexCodec.FormatField(obj, TagTable.RecordTag2);
					if (text3 != null)
					{
						text += text3;
					}
					else
					{
						Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text21 + StringTable3.GetString(461825895) + ResourceStrings.Text07);
						return;
					}
				}
				obj = DictionaryHelper2.GetValue(record, ResourceStrings.Text20);
				if (obj != null)
				{
					string text4 = HexCodec.FormatField(obj, TagTable.RecordTag3);
					if (text4 != null)
					{
						text += text4;
					}
					else
					{
						Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text20 + StringTable3.GetString(461825895) + ResourceStrings.Text07);
						return;
					}
				}
			}
			catch (Exception)
			{
				Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
				return;
			}
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785474, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
