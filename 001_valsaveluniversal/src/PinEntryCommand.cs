using valsavel_universal;

/// <summary>
/// Entry of the terminal's SetPinEntryOrientation. Its request code and the way the orientation
/// is written are not recoverable, so once the terminal is ready it reports the command as not
/// available (ErrorCode4.pz).
/// </summary>
internal sealed class PinEntryCommand : RequestHandlerBase
{
    internal PinEntryCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendPinEntry(PinEntryOrientation orientation)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
