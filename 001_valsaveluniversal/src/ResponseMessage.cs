/// <summary>
/// The short acknowledgement frame of the older reader: lead byte 0xF1, the command it answers
/// (dlu) and a status byte (dlv).
/// </summary>
internal sealed class ResponseMessage : BaseMessage
{
    internal byte dlu;
    internal byte dlv;

    internal ResponseMessage(byte command, byte status)
    {
        this.dlu = command;
        this.dlv = status;
    }

    internal byte dlw()
    {
        return this.dlu;
    }

    internal byte dlx()
    {
        return this.dlv;
    }

    internal override byte[] BuildPayload()
    {
        return PacketEncoder.BuildShortPacket(this.dlu, this.dlv);
    }
}
