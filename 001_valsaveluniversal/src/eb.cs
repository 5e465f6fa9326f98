/// <summary>
/// Entry of the terminal's RunEbOperation. Which request it sends is not recoverable: its call
/// site passes nothing, and no free request code can be tied to it, so once the terminal is ready
/// it reports the command as not available (ErrorCode4.pz).
/// </summary>
internal sealed class eb : RequestHandlerBase
{
    internal eb(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void bfp()
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
