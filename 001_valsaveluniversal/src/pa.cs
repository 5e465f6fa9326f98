using System;

/// <summary>
/// Entry of the terminal's RunPaOperation. Its request is probably Blob461786808, the free
/// request next to the page requests of LoadPageTable (its reply Blob461786821 goes to eg), but
/// the fields it writes are not recoverable, so once the terminal is ready it reports the command
/// as not available (ErrorCode4.pz).
/// </summary>
internal sealed class pa : RequestHandlerBase
{
    internal pa(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void dow(Int32 index, String value)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
