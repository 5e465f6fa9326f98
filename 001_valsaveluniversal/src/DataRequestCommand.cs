using System;

/// <summary>
/// Entry of the terminal's RunViOperation. Its request code and the fields it writes are not
/// recoverable, so once the terminal is ready it reports the command as not available
/// (ErrorCode4.pz).
/// </summary>
internal sealed class DataRequestCommand : RequestHandlerBase
{
    internal DataRequestCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendData(String name, Int32 offset, Int32 length, String data)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
