/// <summary>
/// A message of the audio and HID link of the swipe reader, named by two header bytes, which it
/// hands out as one-byte blocks.
/// </summary>
internal abstract class BinaryCommandBase
{
    private byte first;
    private byte second;

    internal BinaryCommandBase(byte first, byte second)
    {
        this.first = first;
        this.second = second;
    }

    internal byte[] GetFirstBlock()
    {
        return new byte[] { this.first };
    }

    internal byte[] GetSecondBlock()
    {
        return new byte[] { this.second };
    }

    internal abstract byte[] CombineBlocks();
}
