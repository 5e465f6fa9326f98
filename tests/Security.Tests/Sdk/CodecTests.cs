using System;
using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;
using Xunit;

namespace Security.Tests.Sdk
{
    /// <summary>
    /// The codec rules the link layer and the request builders rest on: the link checksum, hex,
    /// TLV fields, amounts, parameter-map fields, and key records read from a reply.
    /// </summary>
    public class CodecTests
    {
        [Fact]
        public void LinkChecksumIsCrc8OfTheFixedHandshakeFrames()
        {
            Assert.Equal(0x6D, Checksum.Compute(new byte[] { 0xD0, 0x00, 0x00, 0x00, 0x00 }));
            Assert.Equal(0xCC, Checksum.Compute(new byte[] { 0x00, 0x00, 0x00, 0x06, 0xD0, 0x00, 0x00, 0x00, 0x00, 0x6D }));
            // The 0x66 reply to the wake-up string is checked the older way, by XOR.
            Assert.Equal(0x66 ^ 0x02 ^ 0x10 ^ 0x01, Checksum3.Compute(new byte[] { 0x66, 0x02, 0x10, 0x01 }));
        }

        [Fact]
        public void HexRoundTripsAndRefusesBadInput()
        {
            byte[] bytes = { 0x00, 0x0A, 0x9F, 0xFF };
            Assert.Equal("000A9FFF", HexCodec.BytesToHex(bytes));
            Assert.Equal(bytes, HexCodec.HexToBytes("000a9fFF"));
            Assert.Equal(bytes, HexCodec.HexToBytes(HexCodec.BytesToHex(bytes)));

            Assert.Throws<FormatException>(() => HexCodec.HexToBytes("ABC"));
            Assert.Throws<FormatException>(() => HexCodec.HexToBytes("0G"));
            Assert.False(HexCodec.IsHexString(""));
            Assert.False(HexCodec.IsHexString("ABC"));
            Assert.False(HexCodec.IsHexString("0G"));
            Assert.True(HexCodec.IsHexString("0a"));

            Assert.Equal(new List<string> { "9F02", "5A", "DF8101" }, HexCodec.SplitTags("9F025ADF8101"));
        }

        [Fact]
        public void TlvFieldsCarryTagByteLengthAndValue()
        {
            Assert.Equal("05", HexCodec.EncodeLength(5));
            Assert.Equal("7F", HexCodec.EncodeLength(127));
            Assert.Equal("81C8", HexCodec.EncodeLength(200));
            Assert.Equal("82012C", HexCodec.EncodeLength(300));
            Assert.StartsWith("DF0281C8", HexCodec.BuildTlv("DF02", new string('0', 400)));

            Assert.Equal("9F1A02012C", HexCodec.EncodeField(300, "9F1A"));
            Assert.Equal("DF01020ABC", HexCodec.EncodeField("abc", "DF01"));
            Assert.Equal("C10101", HexCodec.EncodeField(true, "C1"));
            Assert.Equal("C20102", HexCodec.EncodeField((object)valsavel_universal.CheckCardMode.TAP, "C2"));
            Assert.Null(HexCodec.EncodeField(-1, "C3"));
            Assert.Null(HexCodec.EncodeField("XYZ", "C3"));
            Assert.Null(HexCodec.EncodeField(1.5, "C3"));
            Assert.Null(HexCodec.EncodeField(string.Empty, "C3"));
            Assert.Equal("0C", HexCodec.EncodeField((object)"12", typeof(int)));
        }

        [Fact]
        public void AmountsGoInMinorUnitsAndTheFailureIsNamed()
        {
            int[] error = { 0 };
            Assert.Equal("9F0206000000001250" + "5F2A020840" + "5F360102",
                HexCodec.EncodeField("12,5", null, "840", null, error, null));
            Assert.Equal("9F0206000000000003" + "9F0306000000000001" + "5F2A020978" + "5F360100" + "9C0109",
                HexCodec.EncodeField(3, "1", "0978", 9, error, 0));

            Assert.Null(HexCodec.EncodeField("12.345", null, "840", null, error, null));
            Assert.Equal(1, error[0]);
            Assert.Null(HexCodec.EncodeField("1", null, "84X", null, error, null));
            Assert.Equal(2, error[0]);

            Assert.Equal("DF4006000000000700", HexCodec.EncodeField("7", "DF40", "0978", null, error));
            Assert.Null(HexCodec.EncodeField("7", "DF40", "0978", 5, error));
            Assert.Equal(5, error[0]);
            Assert.Null(HexCodec.EncodeField("7", "DF40", "0978", "x", error));
            Assert.Equal(4, error[0]);
            Assert.Null(HexCodec.EncodeField("-7", "DF40", "0978", 0, error));
            Assert.Equal(6, error[0]);
        }

        [Fact]
        public void ParameterMapFieldIsCheckedBeforeItIsAdded()
        {
            DeviceController controller = DeviceController.GetInstance(new TransactionContext(null, new ErrorDetails()));
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "a", "0a1b" }, { "b", "12G4" } };

            ResultInfo added = HexCodec.FieldFromParameter(parameters, "a", "DF51", true, true, 0, controller);
            Assert.Equal(ResultInfo.OutcomeCode.ha, added.GetStatus());
            Assert.Equal("DF51020A1B", added.GetMessage());
            Assert.Equal(ResultInfo.OutcomeCode.Unknown, HexCodec.FieldFromParameter(parameters, "c", "DF52", true, true, 0, controller).GetStatus());
            Assert.Equal(ResultInfo.OutcomeCode.hb, HexCodec.FieldFromParameter(parameters, "b", "DF53", true, true, 0, controller).GetStatus());
            Assert.Equal(ResultInfo.OutcomeCode.hb, HexCodec.FieldFromParameter(parameters, "a", "DF54", true, true, 1, controller).GetStatus());
        }

        [Fact]
        public void KeyListReplyBecomesCapkRecords()
        {
            // Two constructed records; their children fill the key fields in tag order.
            List<TlvNode> nodes = TlvReader.ParseNodes("E115C10101C20102C30103C40104C50105C60106C70107" + "E206C10109C2010A");

            List<ParsedFields> records = HexCodec.ParseRecords(nodes);

            Assert.Equal(2, records.Count);
            CAPK key = ConfigBuilder.ToPublic(records[0]);
            Assert.Equal(new[] { "01", "02", "03", "04", "05", "06", "07" },
                new[] { key.location, key.rid, key.index, key.exponent, key.modulus, key.checksum, key.size });
            Assert.Equal("09", records[1].Code);
            Assert.Equal("0A", records[1].Title);
            Assert.Equal(string.Empty, records[1].Notes);
        }
    }
}
