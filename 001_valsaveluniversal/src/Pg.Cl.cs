/*
 * Queues a password packet. Under State.syncLock it checks readiness and rejects non-hex text. It
 * then builds a hex payload of PasswordTag, the byte count and the password, resets retryCount,
 * and stores the packet as TerminalController.pendingRequest before enqueuing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using valsavel_universal;

internal sealed class PasswordCommand : RequestHandlerBase
{
    internal PasswordCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
	{
	}

	internal void SendPassword(string password)
	{
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }

            if (password == null)
            {
                password = string.Empty;
            }

		    if (!password.Equals(string.Empty) && !HexCodec.IsHex(password))
            {
                Session.RaiseError(ErrorCode4.EXCEPTION, StringTable3.Get(461798987));
                return;
            }

		    String payload = string.Empty;
		    // Length / 2 turns hex characters into bytes, so "12AB" gives 2. A null password was
		    // made empty above and gives 0.
		    payload += TagTable.PasswordTag + HexCodec.LengthToHex(password.Length / 2) + password;
		   
		    TerminalController.retryCount = 0;
		    TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787126, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));

		    Queue.Enqueue(TerminalController.pendingRequest);
        }
	}
}
