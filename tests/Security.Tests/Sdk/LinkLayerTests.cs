using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Security.Tests.Sdk
{
    /// <summary>
    /// The link layer (DeviceSession) over a Bluetooth stream session, opened the way
    /// TerminalController opens one; the test plays the reader: it reads the frames the host
    /// writes and hands its own frames to the session as the transport's receiver does.
    /// </summary>
    public class LinkLayerTests
    {
        private static readonly byte[] Code = { 0x81, 0x1C };

        [Fact]
        public void RequestGoesOutInChecksummedChunksEachSentAfterTheAck()
        {
            using (ReaderSide reader = new ReaderSide(0x0A))
            {
                byte[] data = { 1, 2, 3, 4, 5, 6 };
                byte[] packet = new Packet(Code, 0, PriorityLevels.Normal, data).ToBytes();

                reader.Terminal.SendRawRequest(Code, PriorityLevels.Normal, data);

                byte[] first = reader.NextFrame(0x00, 0x20);
                reader.AssertSilent();
                reader.Send(0x00, 0x20, new byte[0]);
                byte[] second = reader.NextFrame(0x00, 0x21);
                // The reader asks again from chunk 1: it comes marked as a resend.
                reader.Send(0x06, 0x21, new byte[0]);
                Assert.Equal(second, reader.NextFrame(0x40, 0x21));
                reader.Send(0x00, 0x21, new byte[0]);
                byte[] third = reader.NextFrame(0x00, 0x22);

                Assert.Equal(packet, first.Concat(second).Concat(third).ToArray());
            }
        }

        [Fact]
        public void ReplyChunksAreAcknowledgedAndABadChecksumResendsTheRequest()
        {
            using (ReaderSide reader = new ReaderSide(0x40))
            {
                byte[] data = { 1, 2, 3 };
                TerminalController.retryCount = 0;
                reader.Terminal.SendRawRequest(Code, PriorityLevels.Normal, data);
                Assert.Equal(new Packet(Code, 0, PriorityLevels.Normal, data).ToBytes(), reader.NextFrame(0x00, 0x00));

                byte[] reply = new Packet(new byte[] { 0x01, 0x1D }, 0, PriorityLevels.Normal, new byte[] { 0x0A, 0x0B, 0x0C, 0x0D }).ToBytes();
                reply[reply.Length - 1] ^= 0xFF;
                byte[] head = reply.Take(5).ToArray();

                // A frame with a wrong link checksum is dropped without an acknowledgement.
                byte[] corrupt = ReaderSide.Frame(0x00, 0x10, head);
                corrupt[corrupt.Length - 1] ^= 0x01;
                reader.Session.OnDataReceived(corrupt);
                reader.AssertSilent();

                reader.Send(0x00, 0x10, head);
                Assert.Empty(reader.NextFrame(0x00, 0x10));
                reader.Send(0x00, 0x11, reply.Skip(5).ToArray());
                Assert.Empty(reader.NextFrame(0x00, 0x11));

                // The whole reply fails its packet checksum: the request goes again with priority 15.
                byte[] resent = reader.NextFrame(0x00, 0x00);
                Assert.Equal(new byte[] { 0x81, 0x1C, 0x0F, 0x00, 0x03, 1, 2, 3 }, resent.Take(8).ToArray());
            }
        }

        /// <summary>
        /// Opens the session, checks the handshake frame and answers it with the given frame size,
        /// which makes the chunk size six bytes less.
        /// </summary>
        private sealed class ReaderSide : IDisposable
        {
            internal readonly TerminalController Terminal;
            internal readonly DeviceSession Session;
            private readonly MemoryStream wire = new MemoryStream();
            private readonly List<byte> pending = new List<byte>();

            internal ReaderSide(byte frameSize)
            {
                DeviceController controller = DeviceController.GetInstance(new TransactionContext(null, new ErrorDetails()));
                Terminal = new TerminalController(controller);
                Terminal.CreateSession(ConnectionKind.Bluetooth, wire, new MemoryStream(), null, null, null, null, false, null, null, null, null);
                Session = (DeviceSession)typeof(TerminalController).GetField("session", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

                byte[] hello = Unescape(Take(b => b.Count > 0 && b[b.Count - 1] == 0xBB, b => b.Count));
                Assert.Equal(new byte[] { 0x50, 0x80, 0x00, 0x08, ProtocolConstants.ProtocolByte, 0x00, 0xFA }, hello.Take(7).ToArray());
                Assert.Equal(Checksum.Compute(hello.Take(hello.Length - 1).ToArray()), hello[hello.Length - 1]);

                string tlv = TagTable.dzh + "0130" + TagTable.ece + "01" + frameSize.ToString("X2") + TagTable.eno + "0100";
                byte[] value = Enumerable.Range(0, tlv.Length / 2).Select(i => Convert.ToByte(tlv.Substring(i * 2, 2), 16)).ToArray();
                List<byte> body = new List<byte> { 0x50, 0x01, 0x00, 0x00, (byte)value.Length };
                body.AddRange(value);
                body.Add(Checksum.Compute(body.ToArray()));
                Send(0x00, 0x00, body.ToArray());
                Assert.True(Session.IsReady);
            }

            internal static byte[] Frame(byte h0, byte h1, byte[] payload)
            {
                List<byte> frame = new List<byte> { h0, h1, (byte)(payload.Length >> 8), (byte)payload.Length };
                frame.AddRange(payload);
                frame.Add(Checksum.Compute(frame.ToArray()));
                return frame.ToArray();
            }

            internal void Send(byte h0, byte h1, byte[] payload)
            {
                Session.OnDataReceived(Frame(h0, h1, payload));
            }

            /// <summary>
            /// The next frame the host wrote: checks its header and checksum, returns its payload.
            /// </summary>
            internal byte[] NextFrame(byte h0, byte h1)
            {
                byte[] frame = Take(b => b.Count >= 4 && b.Count >= ((b[2] << 8) | b[3]) + 5, b => ((b[2] << 8) | b[3]) + 5);
                Assert.Equal(h0, frame[0]);
                Assert.Equal(h1, frame[1]);
                Assert.Equal(Checksum.Compute(frame.Take(frame.Length - 1).ToArray()), frame[frame.Length - 1]);
                return frame.Skip(4).Take(frame.Length - 5).ToArray();
            }

            internal void AssertSilent()
            {
                Thread.Sleep(300);
                Collect();
                Assert.Empty(pending);
            }

            private byte[] Take(Func<List<byte>, bool> complete, Func<List<byte>, int> length)
            {
                DateTime end = DateTime.Now.AddSeconds(3);
                while (!complete(pending))
                {
                    Assert.True(DateTime.Now < end, "the host wrote no frame");
                    Thread.Sleep(10);
                    Collect();
                }
                int count = length(pending);
                byte[] taken = pending.Take(count).ToArray();
                pending.RemoveRange(0, count);
                return taken;
            }

            private void Collect()
            {
                lock (wire)
                {
                    pending.AddRange(wire.ToArray());
                    wire.SetLength(0);
                }
            }

            private static byte[] Unescape(byte[] framed)
            {
                List<byte> inner = new List<byte>();
                for (int i = 1; i < framed.Length - 1; i++)
                {
                    if (framed[i] == 0xCC)
                    {
                        i++;
                    }
                    inner.Add(framed[i]);
                }
                return inner.ToArray();
            }

            public void Dispose()
            {
                Terminal.CloseSession(ConnectionKind.Bluetooth);
            }
        }
    }
}
