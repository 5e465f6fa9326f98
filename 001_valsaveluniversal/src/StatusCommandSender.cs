/// <summary>
/// Sends one integer to the device. Under the controller's sync lock it checks readiness, formats
/// the value as hex TLV text with TagTable.ValueFormat, resets the retry counter and queues the
/// packet as the pending request. If formatting returns null, it raises InvalidInput and returns
/// without queuing; a controller that is not ready returns without any error.
/// </summary>
internal sealed class StatusCommandSender : RequestHandlerBase
{
    internal StatusCommandSender(DeviceController session, TerminalController state, DeviceSession queue) : base(session, state, queue)
    {
    }

    internal void SendInteger(int value)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }

            string tlv = string.Empty;

            string tlvVariableLength = HexCodec.ToHexString((object)value, TagTable.ValueFormat);
            if (tlvVariableLength != null)
            {
                tlv += tlvVariableLength;
            }
            else
            {
                Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461797179));
                return;
            }

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral256, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.FromHexString(tlv));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
