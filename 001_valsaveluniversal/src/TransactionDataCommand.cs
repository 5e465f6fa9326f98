/// <summary>
/// Entry of the terminal's RunVnOperation. It sends one key record (ParsedFields, the type the
/// key-record replies carry), probably as Blob461785120, whose reply HexFlagErrorCommand reports;
/// the tags of the record's fields are not recoverable, so once the terminal is ready it reports
/// the command as not available (ErrorCode4.pz).
/// </summary>
internal sealed class TransactionDataCommand : RequestHandlerBase
{
    internal TransactionDataCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
    {
    }

    internal void SendTransactionData(ParsedFields fields)
    {
        if (State.EnsureReady())
        {
            Session.RaiseError(ErrorCode4.pz, string.Empty);
        }
    }
}
