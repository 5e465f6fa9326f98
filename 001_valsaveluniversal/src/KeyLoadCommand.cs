using System;
using System.Collections.Generic;

/// <summary>
/// Entry of the terminal's RunAdOperation. Its request is probably ByteLiteral238 (the free
/// request just before ConfigRequest's, whose wrapper follows this one; the terminal reports the
/// reply ByteLiteral239 as a success flag with a message), but the keys it reads from the
/// dictionary and their tags are not recoverable, so once the terminal is ready it reports the
/// command as not available (ErrorCode4.pz).
/// </summary>
internal sealed class KeyLoadCommand : RequestHandlerBase
{
    internal KeyLoadCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendKeyLoad(Dictionary<String, String> keys)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
