/// <summary>
/// Entry of the terminal's RunAppOperation; not PacketSendCommand, whose SendPacket already serves
/// RunSfOperation (no command method serves two terminal wrappers). Like that namesake it is
/// probably a Blob461785368 request naming another command, but which one is not recoverable, so
/// once the terminal is ready it reports the command as not available (ErrorCode4.pz).
/// </summary>
internal sealed class PacketSender : RequestHandlerBase
{
    internal PacketSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendPacket()
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
