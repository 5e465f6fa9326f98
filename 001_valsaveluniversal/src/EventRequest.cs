/*
 * Builds one hex payload from up to three optional input entries, each encoded with its own tag,
 * and queues it as the terminal controller's new pending packet, all while holding the state lock.
 */
using System;
using System.Collections.Generic;

internal sealed class EventRequest : RequestHandlerBase
{
	internal EventRequest(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
	{
	}

	internal void Submit(Dictionary<string, object> input)
	{
		// The whole check-and-queue runs under State.syncLock, so resetting the collected values
		// and retry count and replacing the pending request happen as one step.
		lock (State.syncLock)
		{
			if (State.EnsureReady())
			{
				if (State.IsReadyForCommand())
				{
					// Hex parts are appended in a fixed order (first, second, third tag) and
					// absent entries are skipped, so a null input, or one with no matching
					// entries, still queues a packet built from an empty hex string.
					string text = string.Empty;
					object obj = null;
					string str = string.Empty;
					if (input != null)
					{
						try
						{
							obj = DictionaryHelper2.GetValue(input, StringTable3.Get(461825178));
							if (obj != null)
							{
								str = HexCodec.ToHexString(obj, TagTable.FirstTag);
								// A part that cannot be encoded aborts the whole request with
								// InvalidInput, and parts already appended are dropped.
								if (str == null)
								{
									this.Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
									return;
								}
								text += str;
							}
							obj = DictionaryHelper2.GetValue(input, StringTable3.Get(461824206));
							if (obj != null)
							{
								str = HexCodec.ToHexString(obj, TagTable.SecondTag);
								if (str == null)
								{
									this.Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
									return;
								}
								text += str;
							}
							obj = DictionaryHelper2.GetValue(input, StringTable3.Get(461797812));
							if (obj != null)
							{
								str = HexCodec.ToHexString(obj, TagTable.ThirdTag);
								if (str == null)
								{
									this.Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
									return;
								}
								text += str;
							}
						}
						catch (Exception)
						{
							// Any exception from the lookups or encodings also ends as
							// InvalidInput with nothing queued.
							this.Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
							return;
						}
					}
					TerminalController.CollectedValues = new List<string>();
					TerminalController.retryCount = 0;
					TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785270, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
					this.Queue.Enqueue(TerminalController.pendingRequest);
				}
			}
		}
	}
}
