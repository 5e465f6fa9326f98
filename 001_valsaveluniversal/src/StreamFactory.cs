using System.IO;

/// <summary>
/// Each call returns a new, empty stream that the caller owns and must dispose.
/// </summary>
internal sealed class StreamFactory
{
	internal MemoryStream CreateStream()
	{
		return new MemoryStream();
	}
	internal MemoryStream CreateBufferStream()
	{
		return new MemoryStream();
	}
	public void ResetState()
	{
	}
}
