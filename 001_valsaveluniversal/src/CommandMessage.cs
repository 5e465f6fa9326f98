/// <summary>
/// A command frame of the older reader: command byte dlu, flags byte dlv and data cdm. Once the
/// device id is known (cdn, key cdo), data is sent DES-encrypted under that key and flag 0x40 is
/// set, the form in which the link clients decrypt the reader's frames.
/// </summary>
internal sealed class CommandMessage : BaseMessage
{
    internal static bool cdn;
    internal static byte[] cdo;
    internal static bool cdp;

    internal byte dlu;
    internal byte dlv;
    internal byte[] cdm;

    internal CommandMessage(byte command, byte[] data)
        : this(command, 0, data)
    {
    }

    internal CommandMessage(byte command, byte flags, byte[] data)
    {
        this.dlu = command;
        this.dlv = flags;
        this.cdm = data;
    }

    internal byte[] cdq()
    {
        return this.cdm;
    }

    /// <summary>
    /// Encrypted data ends with n filler bytes and the count n, so that its length is a multiple
    /// of eight; the receiving side drops the count and n bytes before it.
    /// </summary>
    internal override byte[] BuildPayload()
    {
        byte flags = this.dlv;
        byte[] data = this.cdm;
        if (CommandMessage.cdn && data != null && data.Length > 0)
        {
            int filler = (8 - (data.Length + 1) % 8) % 8;
            byte[] padded = new byte[data.Length + filler + 1];
            System.Array.Copy(data, padded, data.Length);
            for (int i = data.Length; i < padded.Length; i++)
            {
                padded[i] = (byte)filler;
            }
            data = TripleDesCipher.DesEncrypt(padded, CommandMessage.cdo);
            flags |= 0x40;
        }
        return PacketEncoder.BuildPacket(this.dlu, flags, data);
    }
}
