// Stand-in for the card reader itself, which the vendor libraries LORBETIX_USB_HID (usb_hid) and
// LORBETIX_BLUETOOTH (BluetoothPort) reach; no reader is attached here. It answers the reader link
// of the SDK: link frames [H0][H1][length 16][payload][CRC-8] (H0 type in bits 0-2, 0x40 resend;
// H1 last index and index), acknowledged and chunked; the handshake; and packets [code 16][flags]
// [length 16][TLV data][CRC-8] of a sale: device info, start EMV and the amount request, the wait
// for a card, a swiped card, or a chip card with PIN entry, final confirm and the online request,
// the transaction result after the host's online result, and the cancel of the card check.
// Command codes and tags are the SDK's StringTable3 ids, turned into bytes by the rule of the SDK's
// stand-in table (the low 16 bits of the id as hex, two digits below 0x100, else four). What the
// reader presents comes from the JSON file that the environment variable CARDREADER_JSON names,
// read each time the reader needs it (a host looking for it, device info, the start of a sale):
//   {"usb": true, "port": "/dev/rfcomm0",
//    "deviceInfo": {"Tag123": "WP0042", ...},
//    "card": {"type": "swipe", "track1": "...", "track2": "...", "serviceCode": "201", "ksn": "hex"}
//         | {"type": "chip", "emv": "hex TLV", "pin": "ENTERED"} | {"type": "none"}}
// (pin: ENTERED, BYPASS, CANCEL, TIMEOUT, WRONG_PIN_LENGTH, INCORRECT_PIN, or NONE: the reader
// waits at the keypad until the check is cancelled).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace CardReader
{
    /// <summary>
    /// The one reader of the machine. A host opens a link to it over USB or Bluetooth; the link the
    /// host opened last is the one it answers on. Bytes from the host are queued and handled in
    /// order on a thread of the reader's own, which also writes the reader's frames to the host.
    /// </summary>
    public sealed class Reader
    {
        private const string ConfigVariable = "CARDREADER_JSON";

        // USB vendor and product id of the reader's feature-report interface.
        private const int VendorId = 461827552;
        private const int ProductId = 461827547;

        // Command codes.
        private const int DeviceInfoRequest = 461787839;
        private const int DeviceInfoReply = 461787844;
        private const int StartEmv = 461786138;
        private const int AmountRequest = 461786666;
        private const int Amount = 461786200;
        private const int CardCheck = 461827547;
        private const int CheckCardResult = 461786598;
        private const int StartPinEntry = 461786386;
        private const int PinEntryStatus = 461786399;
        private const int PinResult = 461786404;
        private const int FinalConfirmRequest = 461786914;
        private const int FinalConfirmResult = 461786932;
        private const int OnlineRequest = 461786764;
        private const int OnlineResult = 461785350;
        private const int TransactionResult = 461786888;
        private const int CancelCheckCard = 461784446;

        // Tags (the SDK's TagTable fields of the same names).
        private const int FrameSize = 461766833;      // ece
        private const int WaitMode = 461766822;       // eas: 3 is swipe or insert
        private const int CancelResult = 461766832;   // ecb: 0 cancelled, 1 nothing to cancel
        private const int PinStatus = 461766818;      // dzz
        private const int PinSource = 461766843;      // eds: 1 is the keypad
        private const int PinMode = 461766835;        // ecv
        private const int CardType = 461766672;       // 2 is a swiped card
        private const int Track1Data = 461766791;
        private const int Track2Data = 461766793;
        private const int ServiceCode = 461766728;
        private const int Ksn = 461766705;
        private const int ResponseCode = 461766723;   // 0 approved, 1 terminated, 2 declined

        // The device-info fields the reader tells, by the names of the SDK's TagTable fields (those
        // the SDK reports as they come).
        private static readonly Dictionary<string, int> DeviceInfoTags = new Dictionary<string, int>
        {
            { "Tag123", 461766734 }, { "Tag125", 461766736 }, { "Tag137", 461766743 },
            { "Tag138", 461766744 }, { "Tag139", 461766745 }, { "Tag140", 461766746 },
            { "Tag141", 461766747 }
        };

        // PIN outcomes by the reader's codes, in the SDK's order.
        private static readonly string[] PinOutcomes = { "ENTERED", "CANCEL", "TIMEOUT", "WRONG_PIN_LENGTH", "BYPASS", "INCORRECT_PIN" };

        // The reader's frames are 134 bytes: the host's chunks are the SDK's largest for USB, 128
        // bytes, so that its device-info request, which it sends as a priority packet (of which it
        // sends only the first chunk), goes whole. Its own chunks fill a 134-byte feature report
        // ([3][1][header][length][127 bytes][checksum]) or, on Bluetooth, the 250 bytes the host
        // asks for in its handshake.
        private const byte FrameBytes = 134;
        private const int UsbChunk = 127;
        private const int BluetoothChunk = 244;

        private enum Stage { Idle, Amount, Card, Confirm, Online }

        public static readonly Reader Instance = new Reader();

        private readonly object gate = new object();
        private readonly Queue<byte[]> inbox = new Queue<byte[]>();
        private readonly List<byte> received = new List<byte>();
        private readonly List<byte> message = new List<byte>();
        private readonly Queue<byte[]> outgoing = new Queue<byte[]>();
        private Action<byte[]> toHost;
        private int chunkSize;
        private List<byte[]> chunks;
        private int chunkIndex;
        private byte[] lastFrame;
        private byte[] lastPacket;
        private Stage stage;
        private Dictionary<string, object> card;

        private Reader()
        {
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The reader's settings, or null when none are named or the file is missing: then no reader
        /// is attached.
        /// </summary>
        private static Dictionary<string, object> Load()
        {
            string path = Environment.GetEnvironmentVariable(ConfigVariable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            return new JavaScriptSerializer().DeserializeObject(File.ReadAllText(path)) as Dictionary<string, object>;
        }

        private static string Setting(Dictionary<string, object> map, string key)
        {
            object value;
            return map != null && map.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public bool AnswersUsb(string vendorId, string productId)
        {
            Dictionary<string, object> settings = Load();
            return settings != null && !"False".Equals(Setting(settings, "usb"))
                && Text(VendorId).Equals(vendorId, StringComparison.OrdinalIgnoreCase)
                && Text(ProductId).Equals(productId, StringComparison.OrdinalIgnoreCase);
        }

        public bool AnswersPort(string portName)
        {
            string port = Setting(Load(), "port");
            return port != null && port == portName;
        }

        /// <summary>
        /// A host opens its link: the reader's frames go to toHost from now on, and the reader
        /// starts afresh, waiting for the handshake.
        /// </summary>
        public void Connect(bool usb, Action<byte[]> toHost)
        {
            lock (inbox)
            {
                inbox.Clear();
            }
            lock (gate)
            {
                received.Clear();
                message.Clear();
                outgoing.Clear();
                chunks = null;
                lastFrame = null;
                stage = Stage.Idle;
                chunkSize = usb ? UsbChunk : BluetoothChunk;
                this.toHost = toHost;
            }
        }

        public void Disconnect(Action<byte[]> toHost)
        {
            lock (gate)
            {
                if (this.toHost == toHost)
                {
                    this.toHost = null;
                }
            }
        }

        /// <summary>
        /// Bytes the host wrote on its open link.
        /// </summary>
        public void Receive(byte[] data)
        {
            lock (inbox)
            {
                inbox.Enqueue((byte[])data.Clone());
                Monitor.Pulse(inbox);
            }
        }

        private void Run()
        {
            while (true)
            {
                byte[] data;
                lock (inbox)
                {
                    while (inbox.Count == 0)
                    {
                        Monitor.Wait(inbox);
                    }
                    data = inbox.Dequeue();
                }
                lock (gate)
                {
                    received.AddRange(data);
                    ReadFrames();
                }
            }
        }

        /// <summary>
        /// Takes the whole frames off the received bytes: the Bluetooth handshake comes between AA
        /// and BB with CC before each AA, BB or CC inside it; everything else is link frames.
        /// </summary>
        private void ReadFrames()
        {
            while (received.Count > 0)
            {
                if (received[0] == 0xAA)
                {
                    List<byte> inner = new List<byte>();
                    int end = 1;
                    for (; end < received.Count && received[end] != 0xBB; end++)
                    {
                        if (received[end] == 0xCC)
                        {
                            end++;
                        }
                        if (end < received.Count)
                        {
                            inner.Add(received[end]);
                        }
                    }
                    if (end >= received.Count)
                    {
                        return;
                    }
                    received.RemoveRange(0, end + 1);
                    if (inner.Count > 1 && (inner[0] == 0x50 || inner[0] == 0x56) && inner[1] == 0x80)
                    {
                        Handshake();
                    }
                    continue;
                }
                if (received.Count < 4)
                {
                    return;
                }
                int length = (received[2] << 8) | received[3];
                if (received.Count < length + 5)
                {
                    return;
                }
                byte[] frame = received.GetRange(0, length + 5).ToArray();
                received.RemoveRange(0, frame.Length);
                if (Crc(frame, frame.Length - 1) == frame[frame.Length - 1])
                {
                    ReadFrame(frame);
                }
            }
        }

        private void ReadFrame(byte[] frame)
        {
            int type = frame[0] & 0x07;
            int last = frame[1] >> 4;
            int index = frame[1] & 0x0F;
            byte[] payload = new byte[frame.Length - 5];
            Array.Copy(frame, 4, payload, 0, payload.Length);
            if (type == 6)
            {
                chunkIndex = index;
                SendChunk(true);
                return;
            }
            if (type != 0)
            {
                return;
            }
            if (payload.Length == 0)
            {
                // The host took the chunk in flight: the next one follows.
                if (chunks != null && frame[1] == ChunkHeader(chunkIndex))
                {
                    chunkIndex++;
                    if (chunkIndex < chunks.Count)
                    {
                        SendChunk(false);
                    }
                    else
                    {
                        chunks = null;
                        Pump();
                    }
                }
                return;
            }
            // Each chunk of several is acknowledged, and a packet of one chunk when it is a request
            // (its code's second byte even, as the SDK's Packet tells answers from requests); the
            // host's answers of one chunk are not, as the host does not acknowledge the reader's
            // either, and the USB handshake (code D0 00) is answered by the reader's handshake.
            bool request = payload.Length < 2 || ((payload[1] & 0x01) == 0 && !(payload[0] == 0xD0 && payload[1] == 0x00));
            if (last > 0 || request)
            {
                SendFrame(0x00, frame[1], new byte[0]);
            }
            if ((frame[0] & 0x40) != 0 && lastFrame != null && SameChunk(lastFrame, frame))
            {
                return;
            }
            lastFrame = frame;
            if (index == 0)
            {
                message.Clear();
            }
            message.AddRange(payload);
            if (index == last)
            {
                ReadPacket(message.ToArray());
                message.Clear();
            }
        }

        private void ReadPacket(byte[] packet)
        {
            if (packet.Length < 6)
            {
                return;
            }
            int length = (packet[3] << 8) | packet[4];
            string code = Hex(packet, 0, 2);
            if (packet.Length < length + 6 || Crc(packet, length + 5) != packet[length + 5])
            {
                // The host is asked for its packet again.
                Send(code, 15, new byte[0]);
                return;
            }
            if ((packet[2] & 0x0F) == 15)
            {
                if (lastPacket != null)
                {
                    Queue(lastPacket);
                }
                return;
            }
            byte[] data = new byte[length];
            Array.Copy(packet, 5, data, 0, length);
            Answer(code, data);
        }

        /// <summary>
        /// The reader's side of a sale, one host packet at a time.
        /// </summary>
        private void Answer(string code, byte[] data)
        {
            if (code == "D000")
            {
                Handshake();
            }
            else if (code == Text(DeviceInfoRequest))
            {
                List<byte> info = new List<byte>();
                object fields;
                Dictionary<string, object> settings = Load();
                if (settings != null && settings.TryGetValue("deviceInfo", out fields) && fields is Dictionary<string, object>)
                {
                    foreach (KeyValuePair<string, object> field in (Dictionary<string, object>)fields)
                    {
                        if (DeviceInfoTags.ContainsKey(field.Key))
                        {
                            info.AddRange(Tlv(DeviceInfoTags[field.Key], Encoding.ASCII.GetBytes(field.Value.ToString())));
                        }
                    }
                }
                Send(DeviceInfoReply, info.ToArray());
            }
            else if (code == Text(StartEmv))
            {
                Dictionary<string, object> settings = Load();
                object presented = null;
                card = settings != null && settings.TryGetValue("card", out presented) ? presented as Dictionary<string, object> : null;
                // An amount set before the start comes with it (9F02 with its six bytes); the reader
                // then asks for none. The request's other tags are the SDK's own, not all BER.
                if (Enumerable.Range(0, Math.Max(0, data.Length - 2)).Any(i => data[i] == 0x9F && data[i + 1] == 0x02 && data[i + 2] == 6))
                {
                    stage = Stage.Card;
                    Send(CardCheck, Tlv(WaitMode, new byte[] { 3 }));
                    PresentCard();
                }
                else
                {
                    stage = Stage.Amount;
                    Send(AmountRequest, new byte[0]);
                }
            }
            else if (code == Text(Amount) && stage == Stage.Amount)
            {
                stage = Stage.Card;
                Send(CardCheck, Tlv(WaitMode, new byte[] { 3 }));
                PresentCard();
            }
            else if (code == Text(StartPinEntry))
            {
                EnterPin();
            }
            else if (code == Text(FinalConfirmResult) && stage == Stage.Confirm)
            {
                if (data.Length > 0 && data[data.Length - 1] == 0xFE)
                {
                    stage = Stage.Online;
                    Send(OnlineRequest, Bytes(Setting(card, "emv") ?? string.Empty));
                }
                else
                {
                    EndSale(1);
                }
            }
            else if (code == Text(OnlineResult) && stage == Stage.Online)
            {
                // The host's TLV comes behind a wrapping tag of two bytes and a length; its 8A (the
                // authorisation response code) "00" approves the sale, any other declines it.
                byte[] answer = Find(data, 2 + LengthSize(data, 2), 0x8A);
                EndSale(answer != null && answer.Length == 2 && answer[0] == '0' && answer[1] == '0' ? 0 : 2);
            }
            else if (code == Text(CancelCheckCard))
            {
                Send(CardCheck, Tlv(CancelResult, new byte[] { (byte)(stage == Stage.Card ? 0 : 1) }));
                if (stage == Stage.Card)
                {
                    stage = Stage.Idle;
                }
            }
            else if ((Bytes(code)[1] & 0x01) == 0)
            {
                // A command this reader does not take, or not at this stage of the sale.
                Send(code, 13, new byte[0]);
            }
        }

        /// <summary>
        /// A swiped card is read at once; a chip card asks for the PIN, then for the final confirm,
        /// and a PIN not entered ends the sale as terminated; with no card the reader waits until
        /// the check is cancelled.
        /// </summary>
        private void PresentCard()
        {
            string type = Setting(card, "type");
            if (type == "swipe")
            {
                List<byte> read = new List<byte>();
                read.AddRange(Tlv(CardType, new byte[] { 2 }));
                if (Setting(card, "track1") != null)
                {
                    read.AddRange(Tlv(Track1Data, Encoding.ASCII.GetBytes(Setting(card, "track1"))));
                }
                if (Setting(card, "track2") != null)
                {
                    read.AddRange(Tlv(Track2Data, Encoding.ASCII.GetBytes(Setting(card, "track2"))));
                }
                string serviceCode = Setting(card, "serviceCode");
                if (serviceCode != null)
                {
                    // The three digits as hex digits, padded to whole bytes: 201 is 20 10.
                    read.AddRange(Tlv(ServiceCode, Bytes(serviceCode.Length % 2 == 0 ? serviceCode : serviceCode + "0")));
                }
                if (Setting(card, "ksn") != null)
                {
                    read.AddRange(Tlv(Ksn, Bytes(Setting(card, "ksn"))));
                }
                stage = Stage.Online;
                Send(CheckCardResult, read.ToArray());
            }
            else if (type == "chip" && EnterPin())
            {
                stage = Stage.Confirm;
                Send(FinalConfirmRequest, new byte[0]);
            }
        }

        /// <summary>
        /// Asks for the PIN on the keypad and tells the outcome the card names (entered when it
        /// names none); true when the sale goes on. With the outcome NONE no PIN is entered: the
        /// reader waits at the keypad until the check is cancelled.
        /// </summary>
        private bool EnterPin()
        {
            string pin = Setting(card, "pin") ?? PinOutcomes[0];
            Send(PinEntryStatus, Concat(Tlv(PinStatus, new byte[] { 0 }), Tlv(PinSource, new byte[] { 1 })));
            if (pin == "NONE")
            {
                return false;
            }
            int outcome = Math.Max(Array.IndexOf(PinOutcomes, pin), 0);
            Send(PinResult, Tlv(PinMode, new byte[] { (byte)outcome }));
            if (outcome == 0 || PinOutcomes[outcome] == "BYPASS")
            {
                return true;
            }
            if (stage == Stage.Card)
            {
                EndSale(1);
            }
            return false;
        }

        private void EndSale(int result)
        {
            stage = Stage.Idle;
            Send(TransactionResult, Tlv(ResponseCode, new byte[] { (byte)result }));
        }

        private void Handshake()
        {
            Send("5001", 0, Tlv(FrameSize, new byte[] { FrameBytes }));
        }

        private void Send(int code, byte[] data)
        {
            Send(Text(code), 0, data);
        }

        private void Send(string code, int priority, byte[] data)
        {
            List<byte> packet = new List<byte>(Bytes(code));
            packet.Add((byte)priority);
            packet.Add((byte)(data.Length >> 8));
            packet.Add((byte)data.Length);
            packet.AddRange(data);
            packet.Add(Crc(packet.ToArray(), packet.Count));
            lastPacket = packet.ToArray();
            Queue(lastPacket);
        }

        private void Queue(byte[] packet)
        {
            outgoing.Enqueue(packet);
            if (chunks == null)
            {
                Pump();
            }
        }

        /// <summary>
        /// Sends the next packet in chunks of the link's size: one chunk goes at once; of several,
        /// each waits for the host to acknowledge the one before, and the next packet for the last.
        /// </summary>
        private void Pump()
        {
            while (chunks == null && outgoing.Count > 0)
            {
                byte[] packet = outgoing.Dequeue();
                chunks = new List<byte[]>();
                for (int offset = 0; offset < packet.Length; offset += chunkSize)
                {
                    byte[] chunk = new byte[Math.Min(chunkSize, packet.Length - offset)];
                    Array.Copy(packet, offset, chunk, 0, chunk.Length);
                    chunks.Add(chunk);
                }
                chunkIndex = 0;
                SendChunk(false);
                if (chunks.Count == 1)
                {
                    chunks = null;
                }
            }
        }

        private byte ChunkHeader(int index)
        {
            return (byte)(((chunks.Count - 1) << 4) | index);
        }

        private void SendChunk(bool resend)
        {
            if (chunks != null && chunkIndex < chunks.Count)
            {
                SendFrame((byte)(resend ? 0x40 : 0x00), ChunkHeader(chunkIndex), chunks[chunkIndex]);
            }
        }

        private void SendFrame(byte h0, byte h1, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 5];
            frame[0] = h0;
            frame[1] = h1;
            frame[2] = (byte)(payload.Length >> 8);
            frame[3] = (byte)payload.Length;
            Array.Copy(payload, 0, frame, 4, payload.Length);
            frame[frame.Length - 1] = Crc(frame, frame.Length - 1);
            Action<byte[]> sink = toHost;
            if (sink != null)
            {
                sink(frame);
            }
        }

        // ---- codes, TLV and checksum

        /// <summary>
        /// The text of a string id by the rule of the SDK's stand-in table.
        /// </summary>
        private static string Text(int id)
        {
            int low = id & 0xFFFF;
            return low < 0x100 ? low.ToString("X2") : low.ToString("X4");
        }

        private static byte[] Tlv(int tag, byte[] value)
        {
            List<byte> field = new List<byte>(Bytes(Text(tag)));
            if (value.Length > 0xFF)
            {
                field.AddRange(new byte[] { 0x82, (byte)(value.Length >> 8), (byte)value.Length });
            }
            else if (value.Length > 0x7F)
            {
                field.AddRange(new byte[] { 0x81, (byte)value.Length });
            }
            else
            {
                field.Add((byte)value.Length);
            }
            field.AddRange(value);
            return field.ToArray();
        }

        private static int LengthSize(byte[] data, int offset)
        {
            return offset < data.Length && (data[offset] & 0x80) != 0 ? 1 + (data[offset] & 0x7F) : 1;
        }

        /// <summary>
        /// The value of an EMV tag of one byte among the TLV fields from offset on, or null.
        /// </summary>
        private static byte[] Find(byte[] data, int offset, byte tag)
        {
            while (offset < data.Length)
            {
                int tagSize = (data[offset] & 0x1F) == 0x1F ? 2 : 1;
                int lengthAt = offset + tagSize;
                if (lengthAt >= data.Length)
                {
                    return null;
                }
                int size = LengthSize(data, lengthAt);
                int length = 0;
                for (int i = size == 1 ? 0 : 1; i < size; i++)
                {
                    length = (length << 8) | data[lengthAt + i];
                }
                int valueAt = lengthAt + size;
                if (valueAt + length > data.Length)
                {
                    return null;
                }
                if (tagSize == 1 && data[offset] == tag)
                {
                    byte[] value = new byte[length];
                    Array.Copy(data, valueAt, value, 0, length);
                    return value;
                }
                offset = valueAt + length;
            }
            return null;
        }

        /// <summary>
        /// CRC-8 with polynomial 0x07, initial value 0, of the first count bytes.
        /// </summary>
        private static byte Crc(byte[] data, int count)
        {
            byte crc = 0;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
                }
            }
            return crc;
        }

        private static byte[] Bytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return bytes;
        }

        private static string Hex(byte[] data, int offset, int count)
        {
            return BitConverter.ToString(data, offset, count).Replace("-", string.Empty);
        }

        private static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] both = new byte[first.Length + second.Length];
            first.CopyTo(both, 0);
            second.CopyTo(both, first.Length);
            return both;
        }

        /// <summary>
        /// Whether two frames carry the same chunk: all but their first byte (flags) and their last
        /// (checksum).
        /// </summary>
        private static bool SameChunk(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
            {
                return false;
            }
            for (int i = 1; i < first.Length - 1; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
