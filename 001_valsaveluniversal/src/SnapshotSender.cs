/// <summary>
/// Queues a status-snapshot query listing every query tag in a single tag-list field; returns
/// without queuing when the session is not ready.
/// </summary>
internal sealed class SnapshotSender : RequestHandlerBase
{
	internal SnapshotSender(DeviceController controller, TerminalController state, DeviceSession session) : base(controller, state, session)
	{
	}
	internal void SendSnapshot()
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}
			// Payload layout: list tag, byte count of the tag list, then the concatenated tags.
			// The length is half the hex character count.
			string text = string.Empty;
			string text2 = string.Empty;
			// Tag order here is the order the tags go out in the packet.
			text2 += TagTable.QueryTag01;
			text2 += TagTable.QueryTag02;
			text2 += TagTable.QueryTag03;
			text2 += TagTable.QueryTag04;
			text2 += TagTable.QueryTag05;
			text2 += TagTable.QueryTag06;
			text2 += TagTable.QueryTag07;
			text2 += TagTable.QueryTag08;
			text2 += TagTable.QueryTag09;
			text2 += TagTable.QueryTag10;
			text2 += TagTable.QueryTag11;
			text2 += TagTable.QueryTag12;
			text2 += TagTable.QueryTag13;
			text2 += TagTable.QueryTag14;
			text2 += TagTable.QueryTag15;
			text2 += TagTable.QueryTag16;
			text2 += TagTable.QueryTag17;
			text2 += TagTable.QueryTag18;
			text2 += TagTable.QueryTag19;
			text2 += TagTable.QueryTag20;
			text2 += TagTable.QueryTag21;
			text2 += TagTable.QueryTag22;
			text2 += TagTable.QueryTag23;
			text2 += TagTable.QueryTag24;
			text2 += TagTable.QueryTag25;
			text2 += TagTable.QueryTag26;
			text2 += TagTable.QueryTag27;
			text2 += TagTable.QueryTag28;
			text2 += TagTable.QueryTag29;
			text2 += TagTable.QueryTag30;
			text2 += TagTable.QueryTag31;
			text2 += TagTable.QueryTag32;
			text2 += TagTable.QueryTag33;
			text2 += TagTable.QueryTag34;
			text2 += TagTable.QueryTag35;
			text2 += TagTable.QueryTag36;
			text2 += TagTable.QueryTag37;
			text2 += TagTable.QueryTag38;
			text2 += TagTable.QueryTag39;
			text2 += TagTable.QueryTag40;
			text2 += TagTable.QueryTag41;
			text2 += TagTable.QueryTag42;
			text2 += TagTable.QueryTag43;
			text2 += TagTable.QueryTag44;
			text = text + TagTable.TagListTag + HexCodec.LengthToHex(DictionaryHelper2.GetLength(text2) / 2) + text2;
			// Status, card-inserted flag and pending-prompt flag are reset under the same lock
			// that queues the packet, so readers never see the new packet with old flags.
			TerminalController.retryCount = 0;
			TerminalController.IsCardInserted = false;
			TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787839, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
			Queue.Enqueue(TerminalController.pendingRequest);
			TerminalController.HasPendingPrompt = false;
		}
	}
}
