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

            byte[] wire = new Packet(code, 0x02, PriorityLevels.High, data).ToBytes();

            Assert.Equal(new byte[] { 0x81, 0x1C, 0x2D, 0x00, 0x04 }, wire.Take(5).ToArray());
            Assert.Equal(data, wire.Skip(5).Take(4).ToArray());
            Assert.Equal(Checksum.Compute(wire.Take(9).ToArray()), wire[9]);
            Packet read = new Packet(wire);
            Assert.Equal(code, read.GetCode());
            Assert.Equal(PriorityLevels.High, read.GetPriority());
            Assert.Equal(StatusCodes.Done, read.GetStatus());
            Assert.Equal(data, read.GetPayload());
            Assert.Equal(wire, read.ToBytes());

            byte[] empty = new Packet(code, 0, PriorityLevels.Normal, null).ToBytes();
            Assert.Equal(6, empty.Length);
            Assert.Empty(new Packet(empty).GetPayload());
        }

        [Fact]
        public void ResendCopyChangesOnlyThePriority()
        {
            Packet request = new Packet(new byte[] { 0x81, 0x1C }, 0, PriorityLevels.Normal, new byte[] { 1, 2 });

            Packet retry = request.Copy();
            retry.SetPriority(PriorityLevels.Critical);

            Assert.Equal(0x0F, retry.ToBytes()[2]);
            Assert.Equal(0x00, request.ToBytes()[2]);
            Assert.Equal(request.ToBytes().Skip(3).Take(4), retry.ToBytes().Skip(3).Take(4));
            Assert.False(request.IsReply());
            Assert.True(new Packet(new byte[] { 0x01, 0x1D }, 0, 0, null).IsReply());
        }
    }
}
