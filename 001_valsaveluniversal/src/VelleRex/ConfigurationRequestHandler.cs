/*
 * Stages a configuration request packet under State.syncLock after only the EnsureReady check, and
 * resets State.Revision and State.ConfigItems to match the payload sent.
 */
namespace VelleRex
{
	internal sealed class ConfigurationRequestHandler : RequestHandlerBase
	{
		internal ConfigurationRequestHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
		{
		}

		internal void SendConfigurationRequest()
		{
			lock (State.syncLock)
			{
				if (!State.EnsureReady())
				{
					return;
				}
				TerminalController.retryCount = 0;
				// For session state fxd, Revision becomes 1 and the payload is tag eel, then the
				// byte length of hex string s, then s; any other state sends Revision 0 and no
				// payload.
				if (State.GetSessionState() == ConnectionKind.fxd)
				{
					State.Revision = 1;
					State.ConfigItems = null;
					string s = StringTable3.gfm(461829231);
					// The length is in bytes: a 6-character hex string gives EncodeLength(3).
					string text = TagTable.eel + HexCodec.EncodeLength(s.Length / 2) + s;
					TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785314, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
				}
				else
				{
					State.Revision = 0;
					State.ConfigItems = null;
					TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785314, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
				}
				Queue.Enqueue(TerminalController.pendingRequest);
			}
		}
	}
}
