/// <summary>
/// Check bytes of the reader link. The frame and packet checksum is a CRC-8 with polynomial 0x07,
/// initial value 0, no reflection and no final XOR: D0 00 00 00 00 gives 6D, and the fixed USB
/// handshake 00 00 00 06 D0 00 00 00 00 6D gives CC.
/// </summary>
internal static class Checksum
{
    internal static byte Compute(byte[] data)
    {
        byte crc = 0;
        for (int index = 0; index < data.Length; index++)
        {
            crc ^= data[index];
            for (int bit = 0; bit < 8; bit++)
            {
                // The top bit is shifted out; when it was set, the polynomial is folded in.
                crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
            }
        }
        return crc;
    }
}
