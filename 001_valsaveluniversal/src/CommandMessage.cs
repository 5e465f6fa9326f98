/// <summary>
/// A command frame of the older reader: a command byte, a flags byte and data. Once the device id
/// is known (Encrypted, with its bytes in Key), data is sent DES-encrypted under that key and flag
/// 0x40 is set, the form in which the link clients decrypt the reader's frames.
/// </summary>
internal sealed class CommandMessage : BaseMessage
{
    internal static bool Encrypted;
    internal static byte[] Key;
    internal static bool ExtendedTimeout;

    internal byte Command;
    internal byte Flags;
    internal byte[] Data;

    internal CommandMessage(byte command, byte[] data)
        : this(command, 0, data)
    {
    }

    internal CommandMessage(byte command, byte flags, byte[] data)
    {
        this.Command = command;
        this.Flags = flags;
        this.Data = data;
    }

    internal byte[] GetData()
    {
        return this.Data;
    }

    /// <summary>
    /// Encrypted data ends with n filler bytes and the count n, so that its length is a multiple
    /// of eight; the receiving side drops the count and n bytes before it.
    /// </summary>
    internal override byte[] BuildPayload()
    {
        byte flags = this.Flags;
        byte[] data = this.Data;
        if (CommandMessage.Encrypted && data != null && data.Length > 0)
        {
            int filler = (8 - (data.Length + 1) % 8) % 8;
            byte[] padded = new byte[data.Length + filler + 1];
            System.Array.Copy(data, padded, data.Length);
            for (int i = data.Length; i < padded.Length; i++)
            {
                padded[i] = (byte)filler;
            }
            data = TripleDesCipher.DesEncrypt(padded, CommandMessage.Key);
            flags |= 0x40;
        }
        return PacketEncoder.BuildPacket(this.Command, flags, data);
    }
}
