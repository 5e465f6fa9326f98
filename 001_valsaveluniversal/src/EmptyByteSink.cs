/// <summary>
/// Accepts a byte array and discards it, because Consume has an empty body.
/// </summary>
internal sealed class EmptyByteSink
{
	internal static void Consume(byte[] data)
	{
	}
}
