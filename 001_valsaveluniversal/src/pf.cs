using System;

/// <summary>
/// Entry of the terminal's RunPfOperation. Its request code and field are not recoverable, so
/// once the terminal is ready it reports the command as not available (ErrorCode4.pz).
/// </summary>
internal sealed class pf : RequestHandlerBase
{
    internal pf(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void dpg(String value)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
