/*
 * A MemoryStream subclass that adds only a parameterless constructor.
 */
using System.IO;
internal class BufferStream : MemoryStream
    {
        public BufferStream() { }
    }
