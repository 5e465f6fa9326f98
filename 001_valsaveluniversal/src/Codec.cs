using System;

/// <summary>
/// Byte and hex helpers of the EmvSwipe-compatible stack (swipe records, audio and USB frames).
/// The hex work is HexCodec's; the names here are the ones that stack calls.
/// </summary>
internal static class Codec
{
    internal static string ToHex(byte[] data)
    {
        return HexCodec.BytesToHex(data);
    }

    internal static string GetBytesAsString(byte[] data)
    {
        return HexCodec.BytesToHex(data);
    }

    internal static string HexConvert(byte value)
    {
        return HexCodec.ByteToHex(value);
    }

    internal static byte[] HexConvert(string hex)
    {
        return HexCodec.HexToBytes(hex);
    }

    internal static byte[] ToBytes(string hex)
    {
        return HexCodec.HexToBytes(hex);
    }

    internal static string ToAscii(byte[] data)
    {
        return HexCodec.ToAscii(data);
    }

    /// <summary>
    /// The first block followed by the second.
    /// </summary>
    internal static byte[] CombineBytes(byte[] first, byte[] second)
    {
        byte[] result = new byte[first.Length + second.Length];
        Array.Copy(first, result, first.Length);
        Array.Copy(second, 0, result, first.Length, second.Length);
        return result;
    }
}
