/// <summary>
/// A message of the audio and HID link of the swipe reader, named by two header bytes.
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

    internal byte GetFirstBlock()
    {
        return this.first;
    }

    internal byte GetSecondBlock()
    {
        return this.second;
    }

    internal abstract byte[] CombineBlocks();
}
