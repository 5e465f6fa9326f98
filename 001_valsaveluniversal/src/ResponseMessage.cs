/// <summary>
/// The short acknowledgement frame of the older reader: lead byte 0xF1, the command it answers
/// (Command) and a status byte (Status).
/// </summary>
internal sealed class ResponseMessage : BaseMessage
{
    internal byte Command;
    internal byte Status;

    internal ResponseMessage(byte command, byte status)
    {
        this.Command = command;
        this.Status = status;
    }

    internal byte GetCommand()
    {
        return this.Command;
    }

    internal byte GetStatus()
    {
        return this.Status;
    }

    internal override byte[] BuildPayload()
    {
        return PacketEncoder.BuildShortPacket(this.Command, this.Status);
    }
}
