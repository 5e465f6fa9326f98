internal sealed class FieldSender : RequestHandlerBase
{
	internal FieldSender(DeviceController controller, TerminalController state, DeviceSession session) : base(controller, state, session)
	{
	}
	/// <summary>
	/// Each argument is hex text. Its byte count is half its character count, so an odd-length
	/// string loses its last nibble from the count.
	/// </summary>
	internal void SendFields(string first, string second, string third)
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
			string text = string.Empty;
			text = text + TagTable.FieldTag1 + HexCodec.LengthToHex(DictionaryHelper2.GetLength(first) / 2) + first;
			text = text + TagTable.FieldTag2 + HexCodec.LengthToHex(DictionaryHelper2.GetLength(second) / 2) + second;
			text = text + TagTable.FieldTag3 + HexCodec.LengthToHex(DictionaryHelper2.GetLength(third) / 2) + third;
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral288, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
