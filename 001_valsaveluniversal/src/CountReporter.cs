internal sealed class CountReporter : RequestHandlerBase
{
	internal CountReporter(DeviceController controller, TerminalController state, DeviceSession session) : base(controller, state, session)
	{
	}
	/// <summary>
	/// Queues a count field. Negative counts, or a count the formatter rejects, are reported as
	/// invalid input and nothing is queued.
	/// </summary>
	internal void ReportCount(int count)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}
			// Both checks must pass. Either failure returns quietly with no error reported.
			if (!State.IsReadyForCommand())
			{
				return;
			}
			string text = string.Empty;
			string text2 = string.Empty;
			if (count >= 0)
			{
				text2 = HexCodec.FormatField(count, TagTable.CountTag);
				if (text2 != null)
				{
					text += text2;
				}
				else
				{
					Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.GetString(461797840) + ResourceStrings.Text07);
					return;
				}
			}
			else
			{
				Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.GetString(461797840) + ResourceStrings.Text07);
				return;
			}
			// Status is cleared only once the field is valid, so a rejected call leaves the
			// previous status and packet as they were.
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(ConstantTable.Blob461784420, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
