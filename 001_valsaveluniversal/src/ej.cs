using System;
using System.Collections.Generic;

/// <summary>
/// Entry of the terminal's RunEjOperation. Its request code and the keys it reads from the
/// dictionary are not recoverable, so once the terminal is ready it reports the command as not
/// available (ErrorCode4.pz).
/// </summary>
internal sealed class ej : RequestHandlerBase
{
    internal ej(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void bft(Dictionary<String, Object> data)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
