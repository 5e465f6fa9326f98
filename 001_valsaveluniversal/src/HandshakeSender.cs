/// <summary>
/// Queues a handshake packet under State.syncLock, but only once State reports itself ready and
/// ready for a command; otherwise it returns silently. Before enqueuing, it resets
/// TerminalController.retryCount and stores the packet as the pending request.
/// </summary>
internal sealed class HandshakeSender : RequestHandlerBase
    {
        internal HandshakeSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {; }

        internal void SendHandshake()
        {
            lock (State.syncLock)
            {
                if (!State.EnsureReady())
                    return;

                if (!State.IsReadyForCommand())
                    return;

                string transDetail_sql_value = string.Empty;

                string randomnumber_forUpdatePINkey_Det = HexCodec.BytesToHex(ConstantTable.Blob461785767);
                // Builds one TLV: HandshakeTag, then the value's byte count in hex (hex length /
                // 2, so 16 hex characters give 8), then the constant's hex.
                transDetail_sql_value = transDetail_sql_value + TagTable.HandshakeTag+ HexCodec.LengthToHex(randomnumber_forUpdatePINkey_Det.Length/2) + randomnumber_forUpdatePINkey_Det;
         
                TerminalController.retryCount = 0;
                TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785368, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(transDetail_sql_value));
                Queue.Enqueue(TerminalController.pendingRequest);
            }
        }

    }
