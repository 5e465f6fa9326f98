/// <summary>
/// Check byte of the EmvSwipe-compatible stack's USB, audio and record frames. That stack frames
/// like the older protocol (0xF1 control frames, UsbHidSession2 being UsbHidSession's twin), so
/// the check is the same XOR of every byte as Checksum3.
/// </summary>
internal static class Checksum2
{
    internal static byte Compute(byte[] data)
    {
        return Checksum3.Compute(data);
    }
}
