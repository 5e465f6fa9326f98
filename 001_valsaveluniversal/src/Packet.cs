using System;
using System.IO;

/// <summary>
/// One message of the reader protocol: a five-byte header (two-byte command code, a flags byte,
/// two-byte big-endian data length), the TLV data, and a CRC-8 over everything before it. The
/// flags byte carries the priority in its low four bits and the channel in its high four bits;
/// the reader reports its status in the channel bits of its replies. A code whose second byte is
/// odd answers a request (the reply to a request code has it one higher).
/// </summary>
internal sealed class Packet
{
    private byte[] code;
    private byte channel;
    private byte priority;
    private byte[] data;

    internal Packet(byte[] code, byte channel, byte priority, byte[] data)
    {
        this.code = new byte[] { code[0], code[1] };
        this.channel = (byte)(channel & 0x0F);
        this.priority = (byte)(priority & 0x0F);
        this.data = data ?? new byte[0];
    }

    /// <summary>
    /// Reads a whole packet as sent on the link. The checksum byte is not checked here; callers
    /// check it before.
    /// </summary>
    internal Packet(byte[] frame)
    {
        this.code = new byte[] { frame[0], frame[1] };
        this.channel = (byte)((frame[2] >> 4) & 0x0F);
        this.priority = (byte)(frame[2] & 0x0F);
        this.data = new byte[((frame[3] & 0xFF) << 8) | (frame[4] & 0xFF)];
        Array.Copy(frame, 5, this.data, 0, this.data.Length);
    }

    internal byte[] GetCode()
    {
        return this.code;
    }

    /// <summary>
    /// Sets the priority; 15 asks the other side to send its last message again.
    /// </summary>
    internal void SetPriority(byte priority)
    {
        this.priority = (byte)(priority & 0x0F);
    }

    internal byte GetPriority()
    {
        return this.priority;
    }

    internal StatusCodes GetStatus()
    {
        return (StatusCodes)this.channel;
    }

    internal bool IsReply()
    {
        return (this.code[1] & 0x01) == 0x01;
    }

    internal Packet Copy()
    {
        return new Packet(this.code, this.channel, this.priority, this.data);
    }

    internal byte[] GetPayload()
    {
        return this.data;
    }

    /// <summary>
    /// The packet as sent: header, data and checksum.
    /// </summary>
    internal byte[] ToBytes()
    {
        MemoryStream frame = new MemoryStream();
        frame.WriteByte(this.code[0]);
        frame.WriteByte(this.code[1]);
        frame.WriteByte((byte)((this.channel << 4) | this.priority));
        frame.WriteByte((byte)((this.data.Length >> 8) & 0xFF));
        frame.WriteByte((byte)(this.data.Length & 0xFF));
        frame.Write(this.data, 0, this.data.Length);
        frame.WriteByte(Checksum.Compute(frame.ToArray()));
        return frame.ToArray();
    }
}
