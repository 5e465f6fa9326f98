using System;
using System.Linq;
using Xunit;

namespace Security.Tests.Sdk
{
    /// <summary>
    /// Packet as TerminalController builds requests and reads replies: five-byte header, data,
    /// CRC-8 over both.
    /// </summary>
    public class PacketTests
    {
        [Fact]
        public void BuildAndParseAreSymmetric()
        {
            byte[] code = { 0x81, 0x1C };
            byte[] data = { 0x9F, 0x02, 0x01, 0x55 };

            byte[] wire = new Packet(code, 0x02, PriorityLevels.High, data).dpe();

            Assert.Equal(new byte[] { 0x81, 0x1C, 0x2D, 0x00, 0x04 }, wire.Take(5).ToArray());
            Assert.Equal(data, wire.Skip(5).Take(4).ToArray());
            Assert.Equal(Checksum.afl(wire.Take(9).ToArray()), wire[9]);
            Packet read = new Packet(wire);
            Assert.Equal(code, read.dpc());
            Assert.Equal(PriorityLevels.High, read.dpd());
            Assert.Equal(StatusCodes.Done, read.ibs());
            Assert.Equal(data, read.ibv());
            Assert.Equal(wire, read.dpe());

            byte[] empty = new Packet(code, 0, PriorityLevels.Normal, null).dpe();
            Assert.Equal(6, empty.Length);
            Assert.Empty(new Packet(empty).ibv());
        }

        [Fact]
        public void ResendCopyChangesOnlyThePriority()
        {
            Packet request = new Packet(new byte[] { 0x81, 0x1C }, 0, PriorityLevels.Normal, new byte[] { 1, 2 });

            Packet retry = request.ibu();
            retry.dpc(PriorityLevels.Critical);

            Assert.Equal(0x0F, retry.dpe()[2]);
            Assert.Equal(0x00, request.dpe()[2]);
            Assert.Equal(request.dpe().Skip(3).Take(4), retry.dpe().Skip(3).Take(4));
            Assert.False(request.ibt());
            Assert.True(new Packet(new byte[] { 0x01, 0x1D }, 0, 0, null).ibt());
        }
    }
}
