/// <summary>
/// Check byte of the older serial and USB HID protocol: the XOR of every byte. Its frames log the
/// result as "xor"; an empty run gives 0.
/// </summary>
internal static class Checksum3
{
    internal static byte Compute(byte[] data)
    {
        byte value = 0;
        for (int index = 0; index < data.Length; index++)
        {
            value ^= data[index];
        }
        return value;
    }
}
