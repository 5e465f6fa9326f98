/*
 * Adds no members; behaves as the MemoryStream it derives from.
 */
using System.IO;

namespace VelleRex
{
	internal sealed class BufferedMemoryStream : MemoryStream
	{
	}
}
