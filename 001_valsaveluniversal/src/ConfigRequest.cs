/// <summary>
/// Checks a configuration string and queues it as a packet for the terminal, all under the shared
/// State.syncLock. Input must be non-null, hex, have a DictionaryHelper2.GetLength of 8, and give a
/// non-null HexCodec.Lookup result under TagTable.ConfigTag. Only then are the shared retry count
/// and pending request set and the packet enqueued.
/// </summary>
internal sealed class ConfigRequest : RequestHandlerBase {
	internal ConfigRequest(DeviceController template, TerminalController session, DeviceSession userCb) 
	: base(template, session, userCb) {
	}

	internal void ApplyConfig(string input) {
		lock (State.syncLock) {
			// Leaves without raising any error when State.EnsureReady fails.
			if (!State.EnsureReady()) {
				return;
			}
			string data;
			var decodedInput = string.Empty;
			data = input;
			if (data != null) {
				if (!HexCodec.IsHexString(data) || DictionaryHelper2.GetLength(data) != 8) {
					Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text08);
					return;
				}
				string selected_token_value_ = HexCodec.Lookup((object)data, TagTable.ConfigTag);
				// A null lookup is reported with the same error as a badly formed input.
				if (selected_token_value_ != null) {
					decodedInput += selected_token_value_;
				} else {
					Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text08);
					return;
				}
			} else {
				Session.RaiseError(ErrorCode4.InvalidInput, ResourceStrings.Text07 + StringTable3.Get(461825895) + ResourceStrings.Text08);
				return;
			}
			// The static pendingRequest holds the same packet object that is enqueued, and its
			// retry count starts again at zero.
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral240, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(decodedInput));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
