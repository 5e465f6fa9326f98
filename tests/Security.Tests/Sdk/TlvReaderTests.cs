using System.Collections.Generic;
using Xunit;

namespace Security.Tests.Sdk
{
    /// <summary>
    /// TlvReader, through which every reply of the reader is read: BER tags and lengths, nested
    /// templates, the sorted lookup, and the tag map that decodeTlv returns. One-byte values only,
    /// because value texts are built with a separator that comes from the hidden strings.
    /// </summary>
    public class TlvReaderTests
    {
        [Fact]
        public void ReadsNodesSortedWithNestedTemplates()
        {
            // 82 01 19 | 5A 01 12 | 70 06 (57 01 34, 50 01 77)
            List<TlvNode> nodes = TlvReader.ReadNodes(new byte[] { 0x82, 0x01, 0x19, 0x5A, 0x01, 0x12, 0x70, 0x06, 0x57, 0x01, 0x34, 0x50, 0x01, 0x77 });

            Assert.Equal(new[] { "5A", "70", "82" }, nodes.ConvertAll(n => n.Id));
            Assert.Equal("12", TlvReader.FindNodeSorted(nodes, "5A").Value);
            Assert.Equal("19", TlvReader.FindNodeSorted(nodes, "82").Value);
            TlvNode template = TlvReader.FindNodeSorted(nodes, "70");
            Assert.True(template.IsNested);
            Assert.Equal(new[] { "50", "57" }, template.Children.ConvertAll(n => n.Id));
            Assert.Null(TlvReader.FindNodeSorted(nodes, "57").Value);
            Assert.Equal("34", TlvReader.FindNodeRecursive(nodes, "57").Value);
            Assert.Null(TlvReader.FindNodeRecursive(nodes, "9A"));
        }

        [Fact]
        public void LengthsAndEndsOfTheWalk()
        {
            // A two-byte tag and a long-form length are stepped over whole.
            byte[] data = new byte[3 + 1 + 3 + 128 + 3];
            data[0] = 0x9F; data[1] = 0x02; data[2] = 0x01;
            data[4] = 0xC1; data[5] = 0x81; data[6] = 0x80;
            data[135] = 0x5A; data[136] = 0x01; data[137] = 0x12;
            List<TlvNode> nodes = TlvReader.ReadNodes(data);
            Assert.Equal(3, nodes.Count);
            Assert.Equal("12", TlvReader.FindNodeSorted(nodes, "5A").Value);

            // A value running past the end is cut to the bytes left.
            Assert.Equal("12", TlvReader.FindNodeSorted(TlvReader.ReadNodes(new byte[] { 0x5A, 0x05, 0x12 }), "5A").Value);

            // A zero tag byte is padding: nothing after it is read.
            nodes = TlvReader.ReadNodes(new byte[] { 0x5A, 0x01, 0x12, 0x00, 0x57, 0x01, 0x34 });
            Assert.Single(nodes);

            // A tag with no length left ends the walk with the nodes read so far.
            Assert.Single(TlvReader.ReadNodes(new byte[] { 0x5A, 0x01, 0x12, 0x57 }));
        }

        [Fact]
        public void TagMapHoldsBothCasesAndNeverNull()
        {
            Dictionary<string, string> map = TlvReader.ParseTagMap("5A01ab9a0112");

            Assert.Equal("AB", map["5A"]);
            Assert.Equal("AB", map["5a"]);
            Assert.Equal("12", map["9A"]);
            Assert.Equal("12", map["9a"]);
            Assert.Empty(TlvReader.ParseTagMap("5A0"));
            Assert.Null(TlvReader.ParseNodes("5A0"));
        }
    }
}
