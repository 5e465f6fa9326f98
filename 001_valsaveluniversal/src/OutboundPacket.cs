using System.IO;

/// <summary>
/// A data message of the swipe reader: command, sub-command, big-endian length, data and a
/// checksum over all of it, the layout in which AudioRecorder reads the reader's messages.
/// </summary>
internal sealed class OutboundPacket : BinaryCommandBase
{
    private byte[] data;

    internal OutboundPacket(byte command, byte subCommand, byte[] data)
        : base(command, subCommand)
    {
        this.data = data ?? new byte[0];
    }

    internal byte[] ToBytes()
    {
        MemoryStream message = new MemoryStream();
        message.Write(GetFirstBlock(), 0, 1);
        message.Write(GetSecondBlock(), 0, 1);
        message.WriteByte((byte)((this.data.Length >> 8) & 0xFF));
        message.WriteByte((byte)(this.data.Length & 0xFF));
        message.Write(this.data, 0, this.data.Length);
        message.WriteByte(Checksum2.Compute(message.ToArray()));
        return message.ToArray();
    }

    internal override byte[] CombineBlocks()
    {
        return ToBytes();
    }
}
