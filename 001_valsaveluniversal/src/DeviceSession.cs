using LORBETIX_BLUETOOTH;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

    sealed partial class DeviceSession
    {
        /// <summary>
        /// Enqueue pulses this once after it queues a packet, or after a null packet.
        /// OnDataReceived pulses it again once a complete incoming message has been joined from its
        /// chunks.
        /// </summary>
        internal object QueueSignal = new object();
        /// <summary>
        /// Handshake sends its frame while holding this lock and then waits on it. OnDataReceived
        /// pulses it after a wakeup reply, a 0x51 refusal or an accepted configuration reply, and
        /// Handshake then reads IsReady to decide the outcome.
        /// </summary>
        internal object ReplyLock = new object();
        /// <summary>
        /// Guards the frameSender hand-offs made by CancelFrameWait, SaveFrameSender and
        /// RestoreFrameSender.
        /// </summary>
        internal object FrameLock = new object();
        /// <summary>
        /// Guards pendingPackets in Enqueue and Reset.
        /// </summary>
        private object queueLock = new object();
        /// <summary>
        /// Woken with PulseAll on Disconnect, on abort, reset and error frames, and in
        /// ClearReplyBuffer, so every thread waiting on it is released in each of these cases.
        /// </summary>
        internal object ReadySignal = new object();
        /// <summary>
        /// Holds the packets that Enqueue does not send at once. Reset empties the list.
        /// </summary>
        private List<Packet> pendingPackets = new List<Packet>();
        /// <summary>
        /// Static and false by default. When set, SendBytes and OnDataReceived report every raw
        /// frame as hex with a time stamp through RaiseRequestEnableInputAmount.
        /// </summary>
        private static bool logFrames = false;
        /// <summary>
        /// When set, SendPacket reports each plain outgoing payload and OnDataReceived reports each
        /// reassembled incoming message, both as hex.
        /// </summary>
        private static bool logPayloads = false;
        /// <summary>
        /// Expected frame length per kind, filled by the static constructor. The handshake,
        /// text-command and init builders write it big-endian, and a value of zero or less makes
        /// them give up.
        /// </summary>
        internal static readonly Dictionary<ConnectionKind, int> ExpectedLengthByKind = new Dictionary<ConnectionKind, int>();
        /// <summary>
        /// Upper bound on the chunk size the request builder receives once the device reports its
        /// frame size. SendPacket splits payloads by that chunk size.
        /// </summary>
        internal static readonly Dictionary<ConnectionKind, int> MaxChunkSizeByKind = new Dictionary<ConnectionKind, int>();
        /// <summary>
        /// Base resend timeout in milliseconds per kind. GetReplyTimeout scales it per packet code,
        /// while the handshake and chunk-to-chunk resends use it unscaled.
        /// </summary>
        internal static readonly Dictionary<ConnectionKind, int> ReplyTimeoutByKind = new Dictionary<ConnectionKind, int>();
        internal static readonly int InitialRetryLimit = 4;
        /// <summary>
        /// On Audio, the number of consecutive bad or incomplete frames at which CommError is
        /// raised. Any frame whose checksum matches sets the counter back to zero.
        /// </summary>
        private static readonly int MaxFrameErrors = 3;
        /// <summary>
        /// Set by the constructor and cleared to None by Disconnect. Nearly every framing decision
        /// below branches on it.
        /// </summary>
        internal ConnectionKind ConnectionKind;
        private TerminalController terminal;
        /// <summary>
        /// Carries outgoing bytes: every frame sent through SendBytes ends in its HandleResponse.
        /// </summary>
        private ResponseHandlerBase responseHandler;
        private CommandBase command;
        private EmptyHandler handler;
        /// <summary>
        /// Bytes received on Bluetooth, Serial or USB that have not yet formed a full frame.
        /// OnDataReceived appends to it, and after cutting off a frame it keeps only the bytes
        /// behind that frame's checksum.
        /// </summary>
        private MemoryStream receiveBuffer;
        private object configWait;
        private ReceiveWorker2 receiveWorker;
        /// <summary>
        /// Timer that resends the last frame until something stops it. StartFrameSend stops any
        /// earlier one before assigning, so at most one is active.
        /// </summary>
        private DelayedSender frameSender;
        /// <summary>
        /// Copy made by SaveFrameSender that keeps only the payload and timeout. RestoreFrameSender
        /// starts a fresh sender from it.
        /// </summary>
        private DelayedSender savedFrameSender;
        private SendQueueWorker2 sendQueueWorker;
        private ResponseWorker2 responseWorker;
        /// <summary>
        /// Controller that receives every event and error raised by this session. Its usbHost
        /// request builder holds the chunk size and the device settings.
        /// </summary>
        internal DeviceController Host;
        /// <summary>
        /// While true, Enqueue rejects every packet with DeviceBusy. Reset and the completion of an
        /// incoming message set it back to false.
        /// </summary>
        private bool awaitingReply;
        /// <summary>
        /// Set when a checksummed 0x66 reply arrives before the session is ready. Handshake
        /// disconnects a link that needed a wakeup but did not get this flag.
        /// </summary>
        private bool wakeupAcknowledged;
        /// <summary>
        /// Switches OnDataReceived between handshake parsing and chunk-protocol parsing. While it
        /// is false, SendPacket runs Handshake before sending anything.
        /// </summary>
        internal bool IsReady;
        /// <summary>
        /// Decides whether Bluetooth and Serial links send a wakeup frame and wait for its reply
        /// before the configuration request. Handshake clears it for every other kind.
        /// </summary>
        private bool requiresWakeup;
        /// <summary>
        /// Chunks of the current outgoing request, walked by outgoingIndex as acknowledgements
        /// arrive. ClearReplyBuffer drops the list when a reply packet is received.
        /// </summary>
        private List<byte[]> outgoingChunks;
        /// <summary>
        /// Chunks of the outgoing reply packet, numbered by priorityIndex in the same header format
        /// as request chunks.
        /// </summary>
        private List<byte[]> priorityChunks;
        /// <summary>
        /// Chunks of the incoming message, stored by chunk index. The list is null between
        /// messages.
        /// </summary>
        private List<byte[]> incomingChunks;
        /// <summary>
        /// Index of the request chunk in flight. Acknowledgements advance it, and resend requests
        /// set it to the index the device names.
        /// </summary>
        private int outgoingIndex;
        private int priorityIndex;
        /// <summary>
        /// StartFrameSend sets it to zero when asked to. Resends started by acknowledgements or
        /// resend requests keep the current count.
        /// </summary>
        internal int RetryCount;
        /// <summary>
        /// Used on Audio only; counts bad frames since the last good one.
        /// </summary>
        private int frameErrorCount;
        /// <summary>
        /// One-shot guards so each of the three Audio events fires only once. They are static, so
        /// they hold across sessions until ResetFlags runs.
        /// </summary>
        private static bool firstEventRaised = false;
        private static bool secondEventRaised = false;
        private static bool thirdEventRaised = false;
        /// <summary>
        /// SendPacket sets both card flags from the code and one TLV field of every packet it sends
        /// once the session is ready.
        /// </summary>
        internal static bool IsCardTransaction = false;
        internal static bool IsCardPinRequired = false;
        /// <summary>
        /// Payload of the last frame whose checksum matched, shared across sessions. A
        /// resend-flagged frame carrying the same bytes is marked as a duplicate.
        /// </summary>
        private static byte[] lastPayload = new byte[0];

        /// <summary>
        /// When true, outgoing payloads get a checksum byte and are encrypted with EncryptionKey,
        /// and bit 0x80 is set in the header of every chunk frame and acknowledgement.
        /// </summary>
        internal static bool IsEncrypted = false;
        internal static byte[] EncryptionKey = null;

        /// <summary>
        /// Fills the per-kind tables. For example, a USB session resends after 3000 ms, splits
        /// payloads into chunks of at most 128 bytes and announces an expected length of 58
        /// (written 0x00 0x3A). None gets zeros everywhere, which the frame builders treat as an
        /// error.
        /// </summary>
        static DeviceSession()
        {
            DeviceSession.ReplyTimeoutByKind[ConnectionKind.None] = 0;
            DeviceSession.ReplyTimeoutByKind[ConnectionKind.Audio] = 2000;
            DeviceSession.ReplyTimeoutByKind[ConnectionKind.Bluetooth] = 2000;
            DeviceSession.ReplyTimeoutByKind[ConnectionKind.Serial] = 2000;
            DeviceSession.ReplyTimeoutByKind[ConnectionKind.Usb] = 3000;
            DeviceSession.MaxChunkSizeByKind[ConnectionKind.None] = 0;
            DeviceSession.MaxChunkSizeByKind[ConnectionKind.Audio] = 65535;
            DeviceSession.MaxChunkSizeByKind[ConnectionKind.Bluetooth] = 65535;
            DeviceSession.MaxChunkSizeByKind[ConnectionKind.Serial] = 256;
            DeviceSession.MaxChunkSizeByKind[ConnectionKind.Usb] = 128;
            DeviceSession.ExpectedLengthByKind[ConnectionKind.None] = 0;
            DeviceSession.ExpectedLengthByKind[ConnectionKind.Audio] = 250;
            DeviceSession.ExpectedLengthByKind[ConnectionKind.Bluetooth] = 250;
            DeviceSession.ExpectedLengthByKind[ConnectionKind.Serial] = 150;
            DeviceSession.ExpectedLengthByKind[ConnectionKind.Usb] = 58;
        }
        /// <summary>
        /// Picks the transport objects per kind: responseHandler carries outgoing bytes and command
        /// is started with Execute. A failed precondition raises CommLinkUninitialized and returns
        /// before the receive worker exists. On success the receive worker starts, and for the
        /// framed kinds the handshake runs on a thread-pool task, so the constructor returns
        /// without waiting for the device.
        /// </summary>
        internal DeviceSession(DeviceController controller, TerminalController terminal, ConnectionKind kind, MemoryStream writeStream, MemoryStream readStream, MemoryStream flushStream, EmptyHandler eventHandler, ChannelOptions options, ResponseCallback callback, bool requiresWakeup, object state, Dictionary<string, string> settings, string connectionName, string connectionPort, string connectionAddress, ContextState context, BluetoothPort bluetoothPort, DeviceProfile profile)
        {
            this.Host = controller;
            this.terminal = terminal;
            this.ConnectionKind = kind;
            this.requiresWakeup = requiresWakeup;
            IsReady = false;
            switch (kind)
            {
                // Bluetooth takes, in this order of preference, a write stream with a read stream,
                // a write stream with a flush stream, or a port. With none of these it reports the
                // error, disconnects Bluetooth and returns.
                case ConnectionKind.Bluetooth:
                    if (writeStream != null && readStream != null)
                    {
                        wakeupAcknowledged = false;
                        this.receiveBuffer = new MemoryStream();
                        this.responseHandler = new BluetoothWriter(controller, this, writeStream);
                        this.command = new BluetoothReader(controller, this, readStream);
                        // In each transport branch, the writer's Complete is called before the
                        // reader's Execute.
                        this.responseHandler.Complete();
                        this.command.Execute();
                    }
                    else if (writeStream != null && flushStream != null)
                    {
                        wakeupAcknowledged = false;
                        this.receiveBuffer = new MemoryStream();
                        this.responseHandler = new BluetoothWriter(controller, this, writeStream);
                        this.command = new BufferFlushWorker(controller, this, flushStream);
                        this.responseHandler.Complete();
                        this.command.Execute();
                    }
                    else if(bluetoothPort != null) {
                        this.receiveBuffer = new MemoryStream();
                        this.responseHandler = new BluetoothWriter(controller, this, bluetoothPort);
                        this.command = new BluetoothReader(controller, this, bluetoothPort);
                        this.responseHandler.Complete();
                        this.command.Execute();
                    }
                    else
                    {
                        // Returning here skips creating the receive worker and the handshake task.
                        controller.RaiseError(ErrorCode4.CommLinkUninitialized, String.Empty);
                        controller.DisconnectBluetooth();
                        return;
                    }
                    break;
                // Audio runs no handshake. It publishes its controller, terminal and transport
                // objects through ProtocolConstants statics, and when settings are given it marks
                // itself ready and takes the serial number and chunk size from them.
                case ConnectionKind.Audio:
                    this.responseHandler = new PlaybackDevice(controller, this, connectionName, connectionPort, connectionAddress, context);
                    this.command = new WorkerTask(controller, this, connectionName, connectionPort, connectionAddress, context);
                    this.responseHandler.Complete();
                    this.command.Execute();
                    ProtocolConstants.AudioController = controller;
                    ProtocolConstants.AudioTerminal = terminal;
                    ProtocolConstants.AudioPlayback = (PlaybackDevice)this.responseHandler;
                    ProtocolConstants.AudioTask = (WorkerTask)this.command;
                    if (settings != null)
                    {
                        // The dictionary indexer throws for a missing key, so every key read here
                        // must be present in settings.
                        _ = settings[UiText.LookupText132];
                        String deviceInfo = settings[StringTable3.gfm(461804201)];
                        _ = settings[StringTable3.gfm(461792367)];
                        String frameSize = settings[StringTable3.gfm(461793154)];
                        this.IsReady = true;
                        controller.usbHost.GetRequestBuilder().SetSerialNumber(HexCodec.EmptyIfNull(deviceInfo));
                        // The frame size setting is hex: "80" gives 128 − 6 = 122, below the Audio
                        // cap of 65535, so chunks are 122 bytes long.
                        controller.usbHost.GetRequestBuilder().SetChunkSize(System.Math.Min(IntParser.ParseInt(frameSize, 16) - 6, DictionaryHelper2.GetValue(DeviceSession.MaxChunkSizeByKind, kind)));
                    }
                    break;
                // USB needs a device profile. Only the command is executed here; the forwarder
                // gets no Complete call.
                case ConnectionKind.Usb:
                    if (profile == null)
                    {
                        controller.RaiseError(ErrorCode4.CommLinkUninitialized, String.Empty);
                        controller.DisconnectUsb();
                        return;
                    }
                    this.receiveBuffer = new MemoryStream();
                    this.responseHandler = new ResponseForwarder(this, profile);
                    this.command = new LegacyResponseChannel(this, profile);
                    this.command.Execute();
                    break;
                // Any other kind, Serial included because it has no case of its own here, reports
                // the error and closes the session at the terminal.
                default:
                    controller.RaiseError(ErrorCode4.CommLinkUninitialized, String.Empty);
                    terminal.CloseSession(kind);
                    return;
            }
            // Reached only after a transport branch succeeded.
            this.receiveWorker = new ReceiveWorker2(this);
            this.receiveWorker.Start();
            // Audio gets no handshake task; its readiness comes from the settings above.
            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial || this.ConnectionKind == ConnectionKind.Usb)
            {
                Task.Factory.StartNew(RunHandshake);
            }
        }
        private void Log(String message)
        {
        }
        /// <summary>
        /// Clears the three static one-shot flags so the Audio events keyed by payload bytes DF 3B,
        /// DF 3C and DF 3D can fire again.
        /// </summary>
        internal void ResetFlags()
        {
            DeviceSession.firstEventRaised = false;
            DeviceSession.secondEventRaised = false;
            DeviceSession.thirdEventRaised = false;
        }
        /// <summary>
        /// Returns the session to the not-ready state. The resend timer stops, queued packets are
        /// dropped, and the next SendPacket runs Handshake again.
        /// </summary>
        internal void Reset()
        {
            StopFrameSender();
            lock (this.queueLock)
            {
                this.pendingPackets.Clear();
            }
            this.awaitingReply = false;
            this.IsReady = false;
        }
        /// <summary>
        /// Tears down in this order: Reset, release ReadySignal waiters before the receive worker
        /// is stopped, stop the timer again, query both transport objects and discard their values,
        /// then set the kind to None. It always returns 0.
        /// </summary>
        internal int Disconnect()
        {
            Reset();
            if (this.receiveWorker != null)
            {
                lock (this.ReadySignal)
                {
                    Monitor.PulseAll(this.ReadySignal);
                }
                this.receiveWorker.Stop();
            }
            StopFrameSender();
            Log(StringTable3.gfm(461793178));
            this.responseHandler.GetResponseLength();
            this.command.GetResultCode();
            Log(StringTable3.gfm(461793200));
            // This condition holds only for Serial with a handler set.
            if (this.ConnectionKind != ConnectionKind.Bluetooth && this.ConnectionKind == ConnectionKind.Serial && this.handler != null)
            {
                this.handler.Ping();
            }
            // From here on GetKind reports None.
            this.ConnectionKind = ConnectionKind.None;
            return 0;
        }
        internal ConnectionKind GetKind()
        {
            return this.ConnectionKind;
        }
        /// <summary>
        /// Routes a packet. While a reply is awaited, every packet is rejected with DeviceBusy.
        /// While an Audio exchange runs, only replies and Blob461786510 packets get through.
        /// Replies and Blob461785687 packets go straight to SendPacket on the caller's thread, and
        /// all others are queued. A null packet queues nothing but still pulses QueueSignal.
        /// </summary>
        internal void Enqueue(Packet packet)
        {
            Log(StringTable3.gfm(461793230));
            if (this.awaitingReply)
            {
                this.Host.RaiseError(ErrorCode4.DeviceBusy, String.Empty);
            }
            else
            {
                if (packet != null)
                {
                    // Replies always pass this test because it requires !IsReply.
                    if (!ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786510) && !packet.IsReply() && ProtocolConstants.AudioExchangeRunning)
                    {
                        this.Host.RaiseError(ErrorCode4.DeviceBusy, String.Empty);
                        return;
                    }
                    else if (packet.IsReply())
                    {
                        SendPacket(packet);
                        return;
                    }
                    else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785687))
                    {
                        SendPacket(packet);
                        return;
                    }
                    else
                    {
                        // Queued under queueLock; one waiter on QueueSignal is then woken below.
                        lock (this.queueLock)
                        {
                            this.pendingPackets.Add(packet);
                        }
                    }
                }
                lock (this.QueueSignal)
                {
                    Monitor.Pulse(this.QueueSignal);
                }
            }
        }
        /// <summary>
        /// Builds one chunk frame: [protocol byte on Audio] header0 header1 lenHi lenLo chunk
        /// checksum, with the checksum over every byte before it. It returns null when the chosen
        /// chunk list was never built. Example: not encrypted, resend, type 0, chunk 1 of 3 holding
        /// 300 bytes gives header0 0x40, header1 0x21 and length bytes 0x01 0x2C.
        /// </summary>
        private byte[] BuildFrame(bool isResend, byte frameType, bool usePriority)
        {
            byte[] chunk;
            if (usePriority)
            {
                if (this.priorityChunks == null) return null;
                chunk = DictionaryHelper2.ElementAt(this.priorityChunks, this.priorityIndex);
            }
            else
            {
                if (this.outgoingChunks == null) return null;
                chunk = DictionaryHelper2.ElementAt(this.outgoingChunks, this.outgoingIndex);
            }
            byte[] header = new byte[2];
            // Bit 7 flags encryption, bit 6 marks a resend and bits 0–2 hold the frame type.
            // OnDataReceived decodes the same bits from data[0].
            if (DeviceSession.IsEncrypted)
            {
                header[0] |= (0x80);
            }
            if (isResend)
            {
                header[0] |= (0x40);
            }
            header[0] |= (byte)((frameType & 0x07));
            // The high nibble holds the last index (count − 1) and the low nibble this chunk's
            // index, so only sixteen chunks can be numbered distinctly.
            if (usePriority)
            {
                header[1] |= (byte)(((this.priorityChunks.Count - 1) & 0x0F) << 4);
                header[1] |= (byte)((this.priorityIndex & 0x0F));
            }
            else
            {
                header[1] |= (byte)(((this.outgoingChunks.Count - 1) & 0x0F) << 4);
                header[1] |= (byte)((this.outgoingIndex & 0x0F));
            }
            MemoryStream frame = new MemoryStream();
            // Audio frames start with the protocol byte, which is why SendBytes reads frame[1] for
            // the resend bit on Audio.
            if (this.ConnectionKind == ConnectionKind.Audio)
            {
                frame.WriteByte(ProtocolConstants.ProtocolByte);
            }    
            frame.Write(header, 0, header.Length);
            frame.WriteByte((byte)((chunk.Length >> 8) & 0xFF));
            frame.WriteByte((byte)((chunk.Length) & 0xFF));
            frame.Write(chunk, 0, chunk.Length);

            // The checksum also covers the Audio prefix when present.
            byte checksum = Checksum.Compute(frame.ToArray());
            frame.WriteByte(checksum);
            return frame.ToArray();
        }
        /// <summary>
        /// Sends an empty chunk frame: BuildFrame's header without the resend bit, length 0x00
        /// 0x00, then the checksum. OnDataReceived uses type Code0 to confirm a received chunk and
        /// Code6 to ask the peer to resend from index.
        /// </summary>
        private void SendAck(byte frameType, byte lastIndex, byte index)
        {
            Log(StringTable3.gfm(461793250));
            byte[] header = new byte[2];
            if (DeviceSession.IsEncrypted)
            {
                header[0] |= (0x80);
            }
            // frameType is ORed in without the 0x07 mask that BuildFrame applies.
            header[0] |= (byte)(frameType);
            header[1] |= (byte)(((lastIndex) & 0x0F) << 4);
            header[1] |= (byte)((index & 0x0F));
            MemoryStream frame = new MemoryStream();
            if (this.ConnectionKind == ConnectionKind.Audio)
            {
                frame.WriteByte(ProtocolConstants.ProtocolByte);
            }   
            frame.Write(header, 0, header.Length);
            // A zero length marks the frame as an acknowledgement rather than a data chunk.
            frame.WriteByte((byte)0x00);
            frame.WriteByte((byte)0x00);
            byte checksum = Checksum.Compute(frame.ToArray());
            frame.WriteByte(checksum);
            SendBytes(frame.ToArray());
        }
        /// <summary>
        /// Sends one packet as chunk frames. If the session is not ready, it first runs Handshake
        /// synchronously, and when a prompt was pending it only reports whether the handshake
        /// succeeded and sends nothing. It then records the card flags, encrypts if needed, chunks
        /// the bytes, sends chunk 0 and, for requests, arms the resend timer. Later chunks go out
        /// from OnDataReceived as each Code0 acknowledgement arrives.
        /// </summary>
        private void SendPacket(Packet packet)
        {
            Log(StringTable3.gfm(461793266));
            if (!this.IsReady)
            {
                // Handshake is synchronized on this object, so a handshake already running on the
                // constructor's task finishes first and this call then runs another.
                Handshake();
                if (TerminalController.HasPendingPrompt)
                {
                    this.terminal.ClearPendingRequest();
                    if (this.IsReady)
                    {
                        this.Host.RaisePromptResult(true);
                        return;
                    }
                    else
                    {
                        this.Host.RaisePromptResult(false);
                        return;
                    }
                }
            }
            // Still false after a failed handshake, in which case nothing is sent.
            if (this.IsReady)
            {
                // Blob461785412 always sets IsCardTransaction, and sets IsCardPinRequired for
                // either of two values of the TLV field. Blob461784860 sets IsCardTransaction for
                // one field value and never requires a PIN. Any other code clears both flags.
                if (packet != null && ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785412))
                {
                    DeviceSession.IsCardTransaction = true;
                    TlvNode node = TlvReader.FindNodeSorted(TlvReader.ReadNodes(packet.GetPayload()), StringTable3.gfm(461793277));
                    if (node.Value != null)
                    {
                        if (DictionaryHelper2.AreEqual(node.Value, StringTable3.gfm(461793034)) || DictionaryHelper2.AreEqual(node.Value, StringTable3.gfm(461793047)))
                        {
                            DeviceSession.IsCardPinRequired = true;
                        }
                        else
                        {
                            DeviceSession.IsCardPinRequired = false;
                        }
                    }
                    else
                    {
                        DeviceSession.IsCardPinRequired = false;
                    }
                }
                else if (packet != null && ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784860))
                {
                    TlvNode node = TlvReader.FindNodeSorted(TlvReader.ReadNodes(packet.GetPayload()), StringTable3.gfm(461793277));
                    if (node.Value != null && DictionaryHelper2.AreEqual(node.Value, StringTable3.gfm(461793052)))
                    {
                        DeviceSession.IsCardTransaction = true;
                    }
                    else
                    {
                        DeviceSession.IsCardTransaction = false;
                    }
                    DeviceSession.IsCardPinRequired = false;
                }
                else
                {
                    DeviceSession.IsCardTransaction = false;
                    DeviceSession.IsCardPinRequired = false;
                }
                // The plain packet bytes. All further steps, including encryption, work on this
                // array.
                byte[] payload = packet.ToBytes();
                if (DeviceSession.logPayloads)
                {
                    this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461793065) + HexCodec.BytesToHex(payload));
                }
                // The encrypted form is PadAndEncrypt(payload + checksum) with the static key, so
                // a 10-byte payload becomes 11 bytes before padding.
                if(DeviceSession.IsEncrypted && payload != null)
                {
                    byte checksum = Checksum.Compute(payload);
                    byte[] withChecksum = new byte[payload.Length + 1];
                    Array.Copy(payload, 0, withChecksum, 0, payload.Length);
                    withChecksum[payload.Length] = checksum;

                    payload = CryptoHelper.PadAndEncrypt(withChecksum, DeviceSession.EncryptionKey);
                }
                // Replies and requests keep separate chunk lists, so sending a reply does not
                // disturb the indexes of a request still in progress.
                if (packet.IsReply())
                {
                    this.priorityChunks = new List<byte[]>();
                }
                else
                {
                    this.outgoingChunks = new List<byte[]>();
                }
                // The chunk size is read again on each pass. With a size of 122 and 300 bytes,
                // offsets 0, 122 and 244 give chunks of 122, 122 and 56 bytes, whose header1 bytes
                // are 0x20, 0x21 and 0x22.
                for (int offset = 0; offset < payload.Length; offset += this.Host.usbHost.GetRequestBuilder().GetChunkSize())
                {
                    byte[] chunk = new byte[Math.Min(this.Host.usbHost.GetRequestBuilder().GetChunkSize(), payload.Length - offset)];
                    Array.Copy(payload, offset, chunk, 0, chunk.Length);
                    if (packet.IsReply())
                    {
                        DictionaryHelper2.Add(this.priorityChunks, chunk);
                    }
                    else
                    {
                        DictionaryHelper2.Add(this.outgoingChunks, chunk);
                    }
                }
                // The index is reset to 0 so BuildFrame takes the first chunk.
                if (packet.IsReply())
                {
                    this.priorityIndex = 0;
                    payload = BuildFrame(false, ByteConstants.Code0, true);
                }
                else
                {
                    this.outgoingIndex = 0;
                    payload = BuildFrame(false, ByteConstants.Code0, false);
                }
                // Null means BuildFrame found no chunk list, so nothing is sent.
                if (payload == null) return;
                // Requests other than Blob461785687 get a resend timer that carries a
                // resend-flagged copy of chunk 0 and a timeout chosen by packet code; replies and
                // Blob461785687 are sent only once. Arming the timer before SendBytes means a
                // reply arriving during the send finds a timer to stop.
                if (!packet.IsReply() && !ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785687))
                {
                    byte[] resendFrame = BuildFrame(true, ByteConstants.Code0, false);
                    int timeout = GetReplyTimeout(packet);
                    StartFrameSend(resendFrame, timeout, true);
                }
                SendBytes(payload);
            }
        }
        /// <summary>
        /// Every outgoing byte sequence ends here and is handed to responseHandler.HandleResponse.
        /// With logFrames on, the frame is first reported as hex with a time stamp, and Audio
        /// resends are marked.
        /// </summary>
        internal void SendBytes(byte[] frame)
        {
            Log(StringTable3.gfm(461793085) + BitConverter.ToString(frame));
            if (DeviceSession.logFrames)
            {
                bool isResend = false;
                // On Audio, byte 0 is the protocol prefix, so the header with the resend bit is at
                // index 1.
                if (this.ConnectionKind == ConnectionKind.Audio && (frame[1] & (0x40)) != 0)
                {
                    isResend = true;
                }
                this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461805452) + HexCodec.CurrentTime() + StringTable3.gfm(461793105) + HexCodec.BytesToHex(frame) + (isResend ? StringTable3.gfm(461793131) : String.Empty));
            }
            this.responseHandler.HandleResponse(frame);
        }
        /// <summary>
        /// Computes the resend timeout in milliseconds: the base value for the kind, times a factor
        /// picked by packet code (the first match wins), plus on Audio a term from byte count and
        /// bit rate, capped at 15000. Example: a Bluetooth base of 2000 with Blob461785120 gives
        /// 14000, and with Blob461785350 it gives 24000, which is capped to 15000. A null packet
        /// gets the base value.
        /// </summary>
        private int GetReplyTimeout(Packet packet)
        {
            // The dictionary indexer needs an entry for the current kind. The None entry is 0, and
            // any multiple of 0 stays 0.
            int timeout = DeviceSession.ReplyTimeoutByKind[this.ConnectionKind];
            if (packet == null)
            {
                return timeout;
            }
            if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785120))
            {
                timeout *= 7;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785314))
            {
                timeout *= 4;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785332))
            {
                timeout *= 4;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785102))
            {
                timeout *= 4;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785350))
            {
                // In uml25 check-card mode this code is multiplied by 48 in total, which always
                // exceeds the cap for the non-zero base timeouts in the table.
                timeout *= 12;
                if (this.Host.checkCardMode == ResponseMode.uml25)
                {
                    timeout *= 4;
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785146))
            {
                timeout *= 3;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785164))
            {
                timeout *= 2;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786108))
            {
                timeout *= 2;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785909))
            {
                timeout *= 4;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786492))
            {
                timeout *= 10;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786510))
            {
                timeout *= 5;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787839))
            {
                timeout *= 2;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784376))
            {
                timeout *= 3;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784278))
            {
                timeout *= 4;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), HexCodec.HexToBytes(ResourceKeys.ResourceKey01)))
            {
                timeout *= 3;
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), HexCodec.HexToBytes(ResourceKeys.ResourceKey03)))
            {
                timeout *= 3;
            }
            // Adds byteCount × 8 / AudioBitRate, truncated to an int. Above 11000 the lead-in and
            // lead-out counts are scaled by 3.675 and rounded up, so 20 lead-in bytes count as
            // ceil(73.5) = 74. Any exception is swallowed before the addition, leaving the timeout
            // unchanged.
            if (this.ConnectionKind == ConnectionKind.Audio)
            {
                try
                {
                    int byteCount = packet.GetPayload().Length;
                    if (ProtocolConstants.AudioBitRate > 11000)
                    {
                        byteCount += (int)Math.Ceiling(ProtocolConstants.LeadInBytes * 3.675) + (int)Math.Ceiling(ProtocolConstants.LeadOutBytes * 3.675);
                    }
                    else
                    {
                        byteCount += ProtocolConstants.LeadInBytes + ProtocolConstants.LeadOutBytes;
                    }
                    // Calculating approx time message will get to Audio in ms
                    timeout += (int)(byteCount * 8.0 / ProtocolConstants.AudioBitRate);
                }
                catch (System.Exception)
                { }
            }
            // The cap applies after all multipliers and after the Audio term.
            if (timeout > 15000)
            {
                timeout = 15000;
            }
            return timeout;
        }
        /// <summary>
        /// Synchronized locks on this object, so the constructor's background handshake and one
        /// started by SendPacket run one after the other. The steps are: an optional wakeup
        /// exchange on Bluetooth and Serial, a configuration request built per kind, a wait for
        /// OnDataReceived to pulse ReplyLock, then a connected or failed report according to
        /// IsReady.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void Handshake()
        {
            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial)
            {
                if (this.requiresWakeup)
                {
                    byte[] wakeup = HexCodec.HexToBytes(StringTable3.gfm(461793140));
                    // The resend timer is armed before the wakeup is sent. SendBytes runs inside
                    // ReplyLock, so OnDataReceived cannot pulse until Monitor.Wait releases the
                    // lock, and the pulse cannot be lost. The wait has no time limit.
                    StartFrameSend(wakeup, DictionaryHelper2.GetValue(DeviceSession.ReplyTimeoutByKind, this.ConnectionKind), true);
                    lock (this.ReplyLock)
                    {
                        try
                        {
                            Log(StringTable3.gfm(461792913));
                            SendBytes(wakeup);
                            Monitor.Wait(this.ReplyLock);
                            Log(StringTable3.gfm(461792970));
                        }
                        catch (System.Exception)
                        { }
                    }
                }
            }
            // A missing wakeup acknowledgement calls DisconnectBluetooth on both Bluetooth and
            // Serial links and skips the configuration request.
            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial)
            {
                if (this.requiresWakeup && !this.wakeupAcknowledged)
                {
                    this.Host.DisconnectBluetooth();
                    return;
                }
            }
            else
            {
                this.requiresWakeup = false;
            }

            MemoryStream frame = new MemoryStream();
            // USB sends a fixed eleven-byte request with no byte stuffing.
            if (this.ConnectionKind == ConnectionKind.Usb)
            {
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x06);
                frame.WriteByte((byte)0xD0);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x6d);
                frame.WriteByte((byte)0xCC);
            }
            else if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial)
            {
                // The length byte counts the bytes between the four-byte header and the checksum:
                // protocol byte, two length bytes and the five-byte tag entry, 8 in all. A
                // Bluetooth expected length of 250 is written 0x00 0xFA.
                frame.WriteByte((byte)0x50);// TLV
                frame.WriteByte((byte)0x80); // Tag
                frame.WriteByte((byte)0x00); // Options byte
                frame.WriteByte((byte)0x08); // Length
                frame.WriteByte(ProtocolConstants.ProtocolByte);
                int expectedLength = DeviceSession.ExpectedLengthByKind[this.ConnectionKind];
                if (expectedLength <= 0)
                {
                    this.Host.RaiseError(ErrorCode4.CommLinkUninitialized, String.Empty);
                    // Returning here sends nothing and reports no connection result.
                    return;
                }
                frame.WriteByte((byte)((expectedLength >> 8) & 0xFF));
                frame.WriteByte((byte)((expectedLength) & 0xFF));
                frame.WriteByte((byte)0xDF);
                frame.WriteByte((byte)0x85);
                frame.WriteByte((byte)0x2C);//44
                frame.WriteByte((byte)0x01);//1
                frame.WriteByte((byte)0x00);//0
                frame.WriteByte((byte)Checksum.Compute(frame.ToArray()));
            }
            else
            {
                // The remaining kind, Audio, sends only the protocol byte and the expected length,
                // 3 bytes.
                frame.WriteByte((byte)0x50);// TLV
                frame.WriteByte((byte)0x80); // Tag
                frame.WriteByte((byte)0x00); // Options byte
                frame.WriteByte((byte)0x03); // Length
                frame.WriteByte(ProtocolConstants.ProtocolByte);
                int expectedLength = DeviceSession.ExpectedLengthByKind[this.ConnectionKind];
                if (expectedLength <= 0)
                {
                    this.Host.RaiseError(ErrorCode4.CommLinkUninitialized, String.Empty);
                    return;
                }
                frame.WriteByte((byte)((expectedLength >> 8) & 0xFF));
                frame.WriteByte((byte)((expectedLength) & 0xFF));
                frame.WriteByte((byte)Checksum.Compute(frame.ToArray()));
            }
            // Byte stuffing for Bluetooth and Serial: 0xAA opens the frame, 0xBB closes it, and
            // each 0xAA, 0xBB or 0xCC inside is preceded by 0xCC. Raw bytes 50 AA 10 become AA 50
            // CC AA 10 BB. The checksum is computed before stuffing, so it covers the raw bytes.
            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial)
            {
                byte[] raw = frame.ToArray();
                frame.SetLength(0);
                frame.WriteByte((byte)0xAA);
                for (int position = 0; position < raw.Length; position++)
                {
                    if (raw[position] == (byte)0xAA || raw[position] == (byte)0xBB || raw[position] == (byte)0xCC)
                    {
                        frame.WriteByte((byte)0xCC);
                    }
                    frame.WriteByte(raw[position]);
                }
                frame.WriteByte((byte)0xBB);
            }
            // Same order as the wakeup: arm the timer, send under ReplyLock, then wait until
            // OnDataReceived accepts or refuses the configuration and pulses.
            StartFrameSend(frame.ToArray(), DictionaryHelper2.GetValue(DeviceSession.ReplyTimeoutByKind, this.ConnectionKind), true);
            lock (this.ReplyLock)
            {
                try
                {
                    Log(StringTable3.gfm(461792913));
                    SendBytes(frame.ToArray());
                    Monitor.Wait(this.ReplyLock);
                    Log(StringTable3.gfm(461792970));
                }
                catch (System.Exception)
                { }
            }
            // IsReady is set by the configuration reply before the pulse. A pulse from a 0x51
            // refusal leaves it false, so the kind-specific failure is raised and the terminal
            // closes the session.
            if (this.ConnectionKind == ConnectionKind.Bluetooth)
            {
                if (this.IsReady)
                {
                    this.Host.HandleBluetoothConnected();
                    return;
                }
                this.Host.RaiseError(ErrorCode4.BluetoothConnectFailed, StringTable3.gfm(461793021));
                this.terminal.CloseSession(this.ConnectionKind);
            }
            else if (this.ConnectionKind == ConnectionKind.Serial)
            {
                if (this.IsReady)
                {
                    this.Host.HandleAudioRemoved();
                    return;
                }
                this.Host.RaiseError(ErrorCode4.SerialConnectFailed, StringTable3.gfm(461792797));
                this.terminal.CloseSession(this.ConnectionKind);
            }
            else if (this.ConnectionKind == ConnectionKind.Usb)
            {
                if (this.IsReady)
                {
                    this.Host.HandleUsbConnected();
                    return;
                }
                this.Host.RaiseError(ErrorCode4.UsbConnectFailed, StringTable3.gfm(461792819));
                this.terminal.CloseSession(this.ConnectionKind);
            }
        }
        /// <summary>
        /// Sends one command frame outside the chunk protocol and arms the resend timer without
        /// waiting for a reply. The payload bytes come from HexCodec.EncodeField applied to a fixed
        /// table value. The text argument is only stored through SetPendingInput, and that step is
        /// skipped when encoding fails.
        /// </summary>
        internal void SendTextCommand(String text)
        {
            MemoryStream frame = new MemoryStream();
            MemoryStream inner = new MemoryStream();
            // USB frames start with a four-byte prefix followed by an inner record. The payload is
            // later written into both, so the inner record's checksum can be written before the
            // frame's closing one, and USB frames end with two checksums.
            if (this.ConnectionKind == ConnectionKind.Usb)
            {
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x00);
                frame.WriteByte((byte)0x0B);

                inner.WriteByte((byte)0xD0);
                inner.WriteByte((byte)0x00);
                inner.WriteByte((byte)0x00);
                inner.WriteByte((byte)0x00);
                inner.WriteByte((byte)0x05);
                try
                {
                    byte[] innerBytes = inner.ToArray();
                    frame.Write(innerBytes, 0, innerBytes.Length);
                }
                catch (System.IO.IOException)
                {
                }
            }
            else
            {
                // Other kinds reuse Handshake's TLV header with length byte 0x08 and the expected
                // length.
                frame.WriteByte((byte)0x50);// TLV
                frame.WriteByte((byte)0x80); // Tag
                frame.WriteByte((byte)0x00); // Options byte
                frame.WriteByte((byte)0x08); // Length
                frame.WriteByte(ProtocolConstants.ProtocolByte);
                int expectedLength = DeviceSession.ExpectedLengthByKind[this.ConnectionKind];
                if (expectedLength <= 0)
                {
                    this.Host.RaiseError(ErrorCode4.CommLinkUninitialized, String.Empty);
                    return;
                }
                frame.WriteByte((byte)((expectedLength >> 8) & 0xFF));
                frame.WriteByte((byte)((expectedLength) & 0xFF));
            }


            string hexPayload = String.Empty;
            string encoded = String.Empty;
            try
            {
                // A null result or an exception reports InvalidInput and returns before anything
                // is sent or stored.
                encoded = HexCodec.EncodeField((object)StringTable3.gfm(461829231), TagTable.efw);
                if (encoded != null)
                {
                    hexPayload += encoded;
                }
                else
                {
                    this.Host.RaiseError(ErrorCode4.InvalidInput, String.Empty);
                    return;
                }
            }
            catch (System.Exception)
            {
                this.Host.RaiseError(ErrorCode4.InvalidInput, String.Empty);
                return;
            }
            this.Host.SetPendingInput(text);
            // An IOException here is reported as InvalidInput, but the frame is still finished and
            // sent.
            try
            {
                byte[] payload = HexCodec.HexToBytes(hexPayload);
                frame.Write(payload, 0, payload.Length);
            }
            catch (System.IO.IOException)
            {
                this.Host.RaiseError(ErrorCode4.InvalidInput, String.Empty);
            }

            if (this.ConnectionKind == ConnectionKind.Usb)
            {
                try
                {
                    byte[] payload = HexCodec.HexToBytes(hexPayload);
                    inner.Write(payload, 0, payload.Length);
                    frame.WriteByte(Checksum.Compute(inner.ToArray()));
                }
                catch (System.IO.IOException)
                {
                }
            }

            // The closing checksum covers everything written so far, including the USB inner
            // checksum.
            frame.WriteByte(Checksum.Compute(frame.ToArray()));
            // Uses the same 0xAA/0xBB/0xCC stuffing as Handshake.
            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial)
            {
                byte[] raw = frame.ToArray();
                frame.SetLength(0);
                frame.WriteByte((byte)0xAA);
                for (int position = 0; position < raw.Length; position++)
                {
                    if (raw[position] == (byte)0xAA || raw[position] == (byte)0xBB || raw[position] == (byte)0xCC)
                    {
                        frame.WriteByte((byte)0xCC);
                    }
                    frame.WriteByte(raw[position]);
                }
                frame.WriteByte((byte)0xBB);
            }
            // resetRetries is true, so RetryCount starts again from 0.
            StartFrameSend(frame.ToArray(), DictionaryHelper2.GetValue(DeviceSession.ReplyTimeoutByKind, this.ConnectionKind), true);
            SendBytes(frame.ToArray());
        }
        /// <summary>
        /// Handles each chunk of received bytes and parses at most one frame per call. When bytes
        /// remain after that frame's checksum, it calls itself with an empty array to parse them.
        /// In passthrough mode it only forwards non-empty data as hex. Before IsReady it accepts
        /// handshake-phase replies; afterwards it runs the chunk protocol: acknowledgements, resend
        /// requests, abort, reset and error types, and reassembly.
        /// </summary>
        internal void OnDataReceived(byte[] data)
        {
            Log(StringTable3.gfm(461792833) + BitConverter.ToString(data));
            if (DeviceSession.logFrames)
            {
                this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461805452) + HexCodec.CurrentTime() + StringTable3.gfm(461792857) + HexCodec.BytesToHex(data));
            }
            if (this.Host.usbHost.GetTransactionResult() == TransactionContext.TransactionResultCode.Passthrough)
            {
                if (data != null && data.Length != 0)
                {
                    this.Host.RaiseQueryResult(HexCodec.BytesToHex(data));
                }
                return;
            }
            // Bluetooth, Serial and USB append to receiveBuffer and parse its whole contents, so a
            // frame split over several reads completes later. Each read also replaces the
            // send-queue worker (Bluetooth and Serial) or the response worker (USB). Audio data is
            // parsed as given and not kept.
            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial)
            {
                this.receiveBuffer.Write(data, 0, data.Length);
                data = this.receiveBuffer.ToArray();
                StartSendQueue();
            }
            else if (this.ConnectionKind == ConnectionKind.Usb)
            {
                this.receiveBuffer.Write(data, 0, data.Length);
                data = this.receiveBuffer.ToArray();
                StartResponseWorker();
            }
            // Empty input, such as an empty Audio read, ends here.
            if (data.Length == 0) return;
            bool hasRemainder = false;
            if (!this.IsReady)
            {
                // A 0x51 refusal has a two-byte length at data[2..3], a four-byte header, the body
                // and one checksum byte, so length + 5 bytes are needed. With length 3, eight
                // bytes are needed: the frame is data[0..6] and the checksum is data[7].
                if (data[0] == (byte)0x51)
                {
                    if (data.Length >= 4)
                    {
                        int length = ((data[2] & 0xFF) << 8) | (data[3] & 0xFF);
                        if (data.Length >= length + 5)
                        {
                            byte[] frame = new byte[length + 4];
                            Array.Copy(data, 0, frame, 0, frame.Length);
                            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial || this.ConnectionKind == ConnectionKind.Usb)
                            {
                                // Only the bytes after the checksum stay buffered, and
                                // hasRemainder triggers the recursive parse at the end. While the
                                // frame is incomplete nothing is cut, so the buffer grows until it
                                // is complete.
                                this.receiveBuffer.SetLength(0);
                                this.receiveBuffer.Write(data, frame.Length + 1, data.Length - frame.Length - 1);
                                hasRemainder = true;
                            }
                            // A valid 0x51 stops the timer, raises DeviceResponseError and pulses
                            // ReplyLock while IsReady stays false, so Handshake reports a failed
                            // connection.
                            if (Checksum.Compute(frame) == data[frame.Length])
                            {
                                StopFrameSender();
                                this.Host.RaiseError(ErrorCode4.DeviceResponseError, StringTable3.gfm(461792876));
                                lock (this.ReplyLock)
                                {
                                    Monitor.Pulse(this.ReplyLock);
                                }
                            }
                            else
                            {
                                this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791620));
                            }
                        }
                        else
                        {
                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791640));
                        }
                    }
                }
                else if (data[0] == (byte)0x66)
                {
                    if (data.Length > 2)
                    {
                        int length = (data[1] & 0xFF);
                        if (data.Length >= length + 3)
                        {
                            byte[] frame = new byte[length + 2];
                            Array.Copy(data, 0, frame, 0, frame.Length);
                            if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial || this.ConnectionKind == ConnectionKind.Usb)
                            {
                                this.receiveBuffer.SetLength(0);
                                this.receiveBuffer.Write(data, frame.Length + 1, data.Length - frame.Length - 1);
                                hasRemainder = true;
                            }
                            if (Checksum3.Compute(frame) == data[frame.Length])
                            {
                                StopFrameSender();
                                this.wakeupAcknowledged = true;
                                lock (this.ReplyLock)
                                {
                                    Monitor.Pulse(this.ReplyLock);
                                }
                            }
                        }
                        else
                        {
                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791669));
                        }

                    }
                }
                else if (data.Length >= 4)
                {
                    int length = ((data[2] & 0xFF) << 8) | (data[3] & 0xFF);
                    if (data.Length >= length + 5)
                    {
                        byte[] frame = new byte[length + 4];
                        Array.Copy(data, 0, frame, 0, frame.Length);
                        if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial || this.ConnectionKind == ConnectionKind.Usb)
                        {
                            this.receiveBuffer.SetLength(0);
                            this.receiveBuffer.Write(data, frame.Length + 1, data.Length - frame.Length - 1);
                            hasRemainder = true;
                        }
                        if (Checksum.Compute(frame) == data[frame.Length])
                        {
                            byte[] body = new byte[length];
                            Array.Copy(data, 4, body, 0, body.Length);
                            if (body.Length > 2)
                            {
                                if (body[0] == 0x50 && body[1] == 0x01)
                                {
                                    // The record needs length + 6 bytes. With an inner length of
                                    // 10, the checksum over body[0..14] is compared with body[15],
                                    // and the TLV value is body[5..14].
                                    if (body.Length >= 5)
                                    {
                                        length = ((body[3] & 0xFF) << 8) | (body[4] & 0xFF);
                                        if (body.Length >= length + 6)
                                        {
                                            frame = new byte[length + 5];
                                            Array.Copy(body, 0, frame, 0, frame.Length);
                                            if (Checksum.Compute(frame) == body[frame.Length])
                                            {
                                                byte[] value = new byte[length];
                                                Array.Copy(body, 5, value, 0, value.Length);
                                                List<TlvNode> nodes = TlvReader.ReadNodes(value);
                                                String errorText = TlvReader.FindNodeSorted(nodes, TagTable.elk).Value;
                                                // A non-empty error field ends this attempt with
                                                // CommLinkUninitialized. IsReady stays false,
                                                // ReplyLock is not pulsed, and the rest of the
                                                // buffer is not parsed in this call.
                                                if (errorText != null && !DictionaryHelper2.AreEqual(errorText, String.Empty))
                                                {
                                                    this.Host.RaiseError(ErrorCode4.CommLinkUninitialized, StringTable3.gfm(461791698) + errorText);
                                                    return;
                                                }
                                                String versionHex = TlvReader.FindNodeSorted(nodes, TagTable.dzp).Value;
                                                String deviceInfo = TlvReader.FindNodeSorted(nodes, TagTable.dzh).Value;
                                                _ = TlvReader.FindNodeSorted(nodes, TagTable.dzj).Value;
                                                String frameSizeText = TlvReader.FindNodeSorted(nodes, TagTable.ece).Value;
                                                String limitText = TlvReader.FindNodeSorted(nodes, TagTable.eit).Value;
                                                String amountText = TlvReader.FindNodeSorted(nodes, TagTable.eiu).Value;
                                                String optionText = TlvReader.FindNodeSorted(nodes, TagTable.ekg).Value;
                                                String flagText = TlvReader.FindNodeSorted(nodes, TagTable.ekk).Value;
                                                String countText = TlvReader.FindNodeSorted(nodes, TagTable.ekl).Value;
                                                String marker = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                                                String capabilities = TlvReader.FindNodeSorted(nodes, TagTable.eno).Value;
                                                // The remaining fields go to the request builder.
                                                // The limit first takes the terminal default and is
                                                // replaced only when the device sends one; the
                                                // handler and a PlaceholderCommand writer then
                                                // receive the final limit.
                                                this.Host.usbHost.GetRequestBuilder().SetSerialNumber(HexCodec.EmptyIfNull(deviceInfo));
                                                if (versionHex != null)
                                                {
                                                    this.Host.usbHost.GetRequestBuilder().SetFirmwareVersion(HexCodec.BytesToString(HexCodec.HexToBytes(versionHex)));
                                                }
                                                else
                                                {
                                                    this.Host.usbHost.GetRequestBuilder().SetFirmwareVersion(String.Empty);
                                                }
                                                this.Host.usbHost.GetRequestBuilder().SetLimit(TerminalController.DefaultLimit);
                                                if (amountText != null)
                                                {
                                                    // The field is hex, so "64" parses to 100 before
                                                    // HexCodec.ToAmount converts it.
                                                    this.Host.usbHost.GetRequestBuilder().SetAmount(HexCodec.ToAmount(IntParser.ParseInt(amountText, 16)));
                                                }
                                                else
                                                {
                                                    this.Host.usbHost.GetRequestBuilder().SetAmount((MoneyAmount)0);

                                                }
                                                if (limitText != null)
                                                {
                                                    this.Host.usbHost.GetRequestBuilder().SetLimit(IntParser.ParseInt(limitText, 16));
                                                }
                                                if (this.handler != null)
                                                {
                                                    this.handler.PingWithCode(this.Host.usbHost.GetRequestBuilder().GetLimit());
                                                }
                                                if (this.responseHandler is PlaceholderCommand)
                                                {
                                                    ((PlaceholderCommand)this.responseHandler).SetPriority(this.Host.usbHost.GetRequestBuilder().GetLimit());
                                                }
                                                // When configWait is set, applying the remaining
                                                // settings pauses for up to 500 ms or until it is
                                                // pulsed; exceptions from the wait are swallowed.
                                                if (this.configWait != null)
                                                {
                                                    lock (this.configWait)
                                                    {
                                                        try
                                                        {
                                                            Monitor.Wait(this.configWait, 500);
                                                        }
                                                        catch (System.Exception)
                                                        { }
                                                    }
                                                }
                                                if (optionText != null)
                                                {
                                                    try
                                                    {
                                                        this.Host.usbHost.GetRequestBuilder().SetOption(IntParser.ParseInt(optionText, 16));
                                                    }
                                                    catch (System.Exception)
                                                    { }
                                                }
                                                // Flag and count are set to false and 0 first, so a
                                                // missing or unparsable field leaves those defaults.
                                                // Parse failures in option, flag and count are
                                                // swallowed.
                                                this.Host.usbHost.GetRequestBuilder().SetFlag(false);
                                                if (flagText != null)
                                                {
                                                    try
                                                    {
                                                        if (IntParser.ParseInt(flagText, 16) > 0)
                                                        {
                                                            this.Host.usbHost.GetRequestBuilder().SetFlag(true);
                                                        }
                                                    }
                                                    catch (System.Exception)
                                                    { }
                                                }
                                                this.Host.usbHost.GetRequestBuilder().SetCount(0);
                                                if (countText != null)
                                                {
                                                    try
                                                    {
                                                        int count = IntParser.ParseInt(countText, 16);
                                                        if (count > 0)
                                                        {
                                                            this.Host.usbHost.GetRequestBuilder().SetCount(count);
                                                        }
                                                    }
                                                    catch (System.Exception)
                                                    { }
                                                }
                                                // The outcome code is 1 when the marker tag is
                                                // present and 0 when it is absent.
                                                if (marker == null)
                                                {
                                                    this.Host.usbHost.SetOutcomeFromCode(0);
                                                }
                                                else
                                                {
                                                    this.Host.usbHost.SetOutcomeFromCode(1);
                                                }
                                                // Only the two low bits of the last byte are read.
                                                // "0103" has last byte 0x03, which sets both
                                                // capabilities, and "02" sets only the second.
                                                if (HexCodec.IsNotEmpty(capabilities))
                                                {
                                                    byte[] capabilityBytes = HexCodec.HexToBytes(capabilities);
                                                    if ((capabilityBytes[capabilityBytes.Length - 1] & 0x01) == 0x01)
                                                    {
                                                        this.Host.usbHost.GetRequestBuilder().SetFirstCapability(true);
                                                    }
                                                    else
                                                    {
                                                        this.Host.usbHost.GetRequestBuilder().SetFirstCapability(false);
                                                    }

                                                    if (((capabilityBytes[capabilityBytes.Length - 1] >> 1) & 0x01) == 0x01)
                                                    {
                                                        this.Host.usbHost.GetRequestBuilder().SetSecondCapability(true);
                                                    }
                                                    else
                                                    {
                                                        this.Host.usbHost.GetRequestBuilder().SetSecondCapability(false);

                                                    }
                                                }
                                                // IsReady is set before the pulse below so Handshake
                                                // sees it when it wakes.
                                                this.IsReady = true;
                                                // The chunk size is the reported frame size minus 6,
                                                // capped by kind. "80" gives 128 − 6 = 122, under
                                                // the USB cap of 128, while a Serial device
                                                // reporting "0200" gives 506, capped to 256. Without
                                                // the field the cap itself is used.
                                                if (frameSizeText != null)
                                                {
                                                    this.Host.usbHost.GetRequestBuilder().SetChunkSize(System.Math.Min(IntParser.ParseInt(frameSizeText, 16) - 6, DictionaryHelper2.GetValue(DeviceSession.MaxChunkSizeByKind, ConnectionKind)));
                                                }
                                                else
                                                {
                                                    this.Host.usbHost.GetRequestBuilder().SetChunkSize(DictionaryHelper2.GetValue(DeviceSession.MaxChunkSizeByKind, ConnectionKind));
                                                }
                                                StopFrameSender();
                                                lock (this.ReplyLock)
                                                {
                                                    Monitor.Pulse(this.ReplyLock);
                                                }
                                            }
                                            else
                                            {
                                                this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791739));
                                            }

                                        }
                                        else
                                        {
                                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791503));
                                        }
                                    }
                                }
                                else if (body[0] == 0x0C && body[1] == 0x96)
                                {
                                    if (body.Length >= 5)
                                    {
                                        length = ((body[3] & 0xFF) << 8) | (body[4] & 0xFF);
                                        if (body.Length >= length + 6)
                                        {
                                            frame = new byte[length + 5];
                                            Array.Copy(body, 0, frame, 0, frame.Length);
                                            if (Checksum.Compute(frame) == body[frame.Length])
                                            {
                                                byte[] value = new byte[length];
                                                Array.Copy(body, 5, value, 0, value.Length);
                                                List<TlvNode> nodes = TlvReader.ReadNodes(value);
                                                String first = TlvReader.FindNodeSorted(nodes, TagTable.ejp).Value;
                                                String second = TlvReader.FindNodeSorted(nodes, TagTable.ejq).Value;
                                                String third = TlvReader.FindNodeSorted(nodes, TagTable.ejr).Value;

                                                String message = StringTable3.gfm(461791524) + first + StringTable3.gfm(461791551) + second + StringTable3.gfm(461791574) + third;
                                                this.Host.usbHost.SetIsProcessing(true);
                                                this.Host.usbHost.SetErrorMessage(message);
                                                this.Host.RaiseError(ErrorCode4.DeviceFault, message);
                                            }
                                            else
                                            {
                                                this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791599));
                                            }
                                        }
                                        else
                                        {
                                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791363));
                                        }

                                    }
                                }
                                else if (body[0] == 0x2C && body[1] == 0x96)
                                {
                                    if (body.Length >= 5)
                                    {
                                        length = ((body[3] & 0xFF) << 8) | (body[4] & 0xFF);
                                        if (body.Length >= length + 6)
                                        {
                                            frame = new byte[length + 5];
                                            Array.Copy(body, 0, frame, 0, frame.Length);
                                            if (Checksum.Compute(frame) == body[frame.Length])
                                            {
                                                byte[] value = new byte[length];
                                                Array.Copy(body, 5, value, 0, value.Length);
                                                List<TlvNode> nodes = TlvReader.ReadNodes(value);
                                                String first = TlvReader.FindNodeSorted(nodes, TagTable.ejp).Value;
                                                String second = TlvReader.FindNodeSorted(nodes, TagTable.ejq).Value;
                                                String third = TlvReader.FindNodeSorted(nodes, TagTable.ejr).Value;
                                                String message = String.Empty;
                                                if (first != null && !DictionaryHelper2.IsEmpty(first))
                                                {
                                                    message += StringTable3.gfm(461791524) + first;
                                                }
                                                if (second != null && !DictionaryHelper2.IsEmpty(second))
                                                {
                                                    if (!DictionaryHelper2.IsEmpty(message))
                                                    {
                                                        message += StringTable3.gfm(461799583);
                                                    }
                                                    message += StringTable3.gfm(461791384) + second;
                                                }
                                                if (third != null && !DictionaryHelper2.IsEmpty(third))
                                                {
                                                    if (!DictionaryHelper2.IsEmpty(message))
                                                    {
                                                        message += StringTable3.gfm(461799583);
                                                    }
                                                    message += StringTable3.gfm(461791409) + third;
                                                }
                                                this.Host.usbHost.SetIsProcessing(true);
                                                this.Host.usbHost.SetErrorMessage(message);
                                                this.Host.RaiseError(ErrorCode4.DeviceFault, message);
                                            }
                                            else
                                            {
                                                this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791428));
                                            }
                                        }
                                        else
                                        {
                                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791448));
                                        }

                                    }
                                }
                                else if (body[0] == 0x50 && body[1] == 0x09)
                                {
                                    StopFrameSender();
                                }
                            }
                        }
                        else
                        {
                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791477));
                        }
                    }
                }
            }
            else
            {
                // Ready state. The frame layout is header0, header1, a two-byte length, the
                // payload and a checksum over everything before it.
                if (data.Length >= 4)
                {
                    int length = ((data[2] & 0xFF) << 8) | (data[3] & 0xFF);
                    if (data.Length >= length + 5)
                    {
                        byte[] frame = new byte[length + 4];
                        Array.Copy(data, 0, frame, 0, frame.Length);
                        if (this.ConnectionKind == ConnectionKind.Bluetooth || this.ConnectionKind == ConnectionKind.Serial || this.ConnectionKind == ConnectionKind.Usb)
                        {
                            this.receiveBuffer.SetLength(0);
                            this.receiveBuffer.Write(data, frame.Length + 1, data.Length - frame.Length - 1);
                            hasRemainder = true;
                        }
                        if (Checksum.Compute(frame) == data[frame.Length])
                        {
                            // A good checksum clears the Audio error count.
                            this.frameErrorCount = 0;

                            // Example: data[0] 0x40 and data[1] 0x21 decode as not encrypted,
                            // resend, type 0, last index 2, index 1.
                            bool isEncryptedFrame = (data[0] >> 7 & 0x01) == 0x01;
                            bool isResend = ((data[0] >> 6) & 0x01) == 0x01;
                            byte frameType = (byte)(data[0] & 0x07);
                            byte lastIndex = (byte)((data[1] >> 4) & 0x0F);
                            byte index = (byte)((data[1]) & 0x0F);

                            byte[] payload = new byte[length];
                            Array.Copy(data, 4, payload, 0, payload.Length);
                            // A frame is a duplicate when the resend bit is set and its payload
                            // equals the previous frame's. lastPayload is replaced on every good
                            // frame, duplicates included. The duplicate flag travels with the
                            // message to ProcessIncomingFrame and suppresses the Audio events.
                            bool isDuplicate = false;
                            if (isResend && lastPayload != null && ByteArrayComparer2.CompareBytes(lastPayload, payload))
                            {
                                isDuplicate = true;
                            }
                            DeviceSession.lastPayload = payload;
                            // On Audio, first chunks whose byte 5 is DF raise one of three events
                            // chosen by byte 6, each only once until ResetFlags.
                            if (this.ConnectionKind == ConnectionKind.Audio && index == 0 && payload.Length >= 7 && !isDuplicate)
                            {
                                if (payload[5] == 0xDF)
                                {
                                    if (payload[6] == 0x3B && !DeviceSession.firstEventRaised)
                                    {
                                        this.Host.RaiseReceiveInterac();
                                        DeviceSession.firstEventRaised = true;
                                    }
                                    else if (payload[6] == 0x3C && !DeviceSession.secondEventRaised)
                                    {
                                        this.Host.RaiseRequestMsrData();
                                        DeviceSession.secondEventRaised = true;
                                    }
                                    else if (payload[6] == 0x3D && !DeviceSession.thirdEventRaised)
                                    {
                                        this.Host.RaiseReceiveCommandApdu();
                                        DeviceSession.thirdEventRaised = true;
                                    }
                                }
                            }
                            // Code3, Code5 and Code7 end the exchange: ReadySignal waiters are
                            // released, the timer stops and the matching event is raised. These
                            // branches return before the remainder check, so buffered bytes wait
                            // for the next read.
                            if (frameType == ByteConstants.Code3)
                            {
                                lock (this.ReadySignal)
                                {
                                    Monitor.PulseAll(this.ReadySignal);
                                }
                                StopFrameSender();
                                this.Host.RaiseLegacyEnvelope(LegacyEnvelopeState.Aborted, String.Empty);
                                return;
                            }
                            else if (frameType == ByteConstants.Code5)
                            {
                                lock (this.ReadySignal)
                                {
                                    Monitor.PulseAll(this.ReadySignal);
                                }
                                StopFrameSender();
                                this.Host.RaiseError(ErrorCode4.DeviceReset, String.Empty);
                                return;
                            }
                            else if (frameType == ByteConstants.Code7)
                            {
                                lock (this.ReadySignal)
                                {
                                    Monitor.PulseAll(this.ReadySignal);
                                }
                                StopFrameSender();
                                this.Host.RaiseError(ErrorCode4.CommError, ServiceLabels.ServiceLabel14);
                                return;
                            }
                            else if (frameType == ByteConstants.Code6)
                            {
                                StopFrameSender();
                                this.outgoingIndex = index;
                                byte[] resendFrame = BuildFrame(true, ByteConstants.Code0, false);
                                if (resendFrame == null)
                                {
                                    if(hasRemainder && this.receiveBuffer.Length > 0)
                                    {
                                        OnDataReceived(new byte[0]);
                                    }
                                    return;
                                }
                                StartFrameSend(resendFrame, DictionaryHelper2.GetValue(DeviceSession.ReplyTimeoutByKind, this.ConnectionKind), false);
                                SendBytes(resendFrame);
                                if (hasRemainder && this.receiveBuffer.Length > 0)
                                {
                                    OnDataReceived(new byte[0]);
                                }
                                return;
                            }
                            else if(frameType != ByteConstants.Code0)
                            {
                                if(hasRemainder && this.receiveBuffer.Length > 0)
                                {
                                    OnDataReceived(new byte[0]);
                                }
                                return;
                            }
                            else if (frameType == ByteConstants.Code0 && length == 0)
                            {
                                this.outgoingIndex++;
                                StopFrameSender();
                                if (this.outgoingChunks != null && this.outgoingIndex < this.outgoingChunks.Count)
                                {
                                    data = BuildFrame(false, ByteConstants.Code0, false);
                                    if (data == null)
                                    {
                                        if (hasRemainder && this.receiveBuffer.Length > 0)
                                        {
                                            OnDataReceived(new byte[0]);
                                        }
                                        return;
                                    }
                                    byte[] resendFrame = BuildFrame(true, ByteConstants.Code0, false);
                                    StartFrameSend(resendFrame, DictionaryHelper2.GetValue(DeviceSession.ReplyTimeoutByKind, this.ConnectionKind), false);
                                    SendBytes(data);
                                }                              
                                if (hasRemainder && this.receiveBuffer.Length > 0)
                                {
                                    OnDataReceived(new byte[0]);
                                }
                                return;
                            }
                            else
                            {
                                // Code0 with a payload is a chunk of an incoming message. Index 0
                                // starts a list if none exists, and a later index arriving without
                                // a list gets a Code6 asking for index 0.
                                if (index == 0)
                                {
                                    if (this.incomingChunks == null)
                                    {
                                        this.incomingChunks = new List<byte[]>();
                                    }
                                }
                                else if (this.incomingChunks == null)
                                {
                                    SendAck(ByteConstants.Code6, lastIndex, (byte)0);
                                    if (hasRemainder && this.receiveBuffer.Length > 0)
                                    {
                                        OnDataReceived(new byte[0]);
                                    }
                                    return;
                                }
                                // A chunk already held (index below the count) replaces the stored
                                // one, the next expected index is appended, and a gap gets a Code6
                                // naming the first missing index: with 2 stored, index 4 yields
                                // Code6 with index 2. Code0 acknowledgements go out only for
                                // multi-chunk messages, where lastIndex > 0.
                                if (this.incomingChunks.Count > index)
                                {
                                    this.incomingChunks.RemoveAt(index);
                                    this.incomingChunks.Insert(index, payload);
                                    if (lastIndex > 0)
                                    {
                                        SendAck(ByteConstants.Code0, lastIndex, index);
                                    }
                                }
                                else if (this.incomingChunks.Count == index)
                                {
                                    this.incomingChunks.Add(payload);
                                    if (lastIndex > 0)
                                    {
                                        SendAck(ByteConstants.Code0, lastIndex, index);
                                    }
                                }
                                else
                                {
                                    SendAck(ByteConstants.Code6, lastIndex, (byte)this.incomingChunks.Count);
                                    if (hasRemainder && this.receiveBuffer.Length > 0)
                                    {
                                        OnDataReceived(new byte[0]);
                                    }
                                    return;
                                }
                                // On the last chunk, chunks 0..lastIndex are joined, awaitingReply
                                // is cleared, one QueueSignal waiter is woken and the list is
                                // reset, all before the message is decoded.
                                if (index == lastIndex)
                                {
                                    MemoryStream assembled = new MemoryStream();
                                    for (int i = 0; i < this.incomingChunks.Count && i <= lastIndex; i++)
                                    {
                                        byte[] part = this.incomingChunks[i];
                                        assembled.Write(part, 0, part.Length);
                                    }
                                    this.awaitingReply = false;
                                    lock (this.QueueSignal)
                                    {
                                        Monitor.Pulse(this.QueueSignal);
                                    }
                                    this.incomingChunks = null;
                                    byte[] message = assembled.ToArray();
                                    byte[] failedPlain = new byte[0];
                                    try
                                    {
                                        // Decryption needs both the session flag and bit 7 of this
                                        // frame, and uses the host's pending keyword as a hex key.
                                        // The last byte gives the padding length to strip, so 16
                                        // decrypted bytes ending 0x03 leave 13. On failure a
                                        // diagnostic is raised and processing continues with
                                        // message as it stands.
                                        if (DeviceSession.IsEncrypted && isEncryptedFrame)
                                        {
                                            message = CryptoHelper.DecryptDesBytes(message, HexCodec.HexToBytes(this.Host.GetPendingKeyword()));
                                            int padding = message[message.Length - 1];
                                            if (padding > 8 || padding < 0)
                                            {
                                                failedPlain = CryptoHelper.DecryptDesBytes(message, HexCodec.HexToBytes(this.Host.GetPendingKeyword()));
                                                throw new System.Exception();
                                            }
                                            byte[] unpadded = new byte[message.Length - padding];
                                            Array.Copy(message, 0, unpadded, 0, unpadded.Length);
                                            message = unpadded;
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                        this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791241) + HexCodec.BytesToHex(failedPlain));
                                    }

                                    if (DeviceSession.logPayloads)
                                    {
                                        this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791273) + HexCodec.BytesToHex(message));
                                    }
                                    // The message has a five-byte header with its length at bytes
                                    // 3..4, then a checksum. If it checks out and parses as a
                                    // reply packet, ClearReplyBuffer ends the outgoing request.
                                    if (message.Length > 5)
                                    {
                                        int messageLength = ((message[3] & 0xFF) << 8) | (message[4] & 0xFF);
                                        if (message.Length >= messageLength + 6)
                                        {
                                            byte[] checkedPart = new byte[messageLength + 5];
                                            Array.Copy(message, 0, checkedPart, 0, checkedPart.Length);
                                            if (Checksum.Compute(checkedPart) == message[checkedPart.Length])
                                            {
                                                if (new Packet(message).IsReply())
                                                {
                                                    ClearReplyBuffer();
                                                }
                                            }
                                        }
                                    }
                                    // Every non-empty message reaches the terminal controller with
                                    // its duplicate flag, whether or not the inner check above
                                    // passed.
                                    if (message != null && message.Length != 0)
                                    {
                                        this.terminal.ProcessIncomingFrame(message, isDuplicate);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A bad checksum is counted only on Audio. CommError is raised when
                            // the count equals MaxFrameErrors, so the third consecutive error
                            // reports once and later ones stay silent until a good frame resets
                            // the counter.
                            this.Host.RaiseRequestEnableInputAmount(StringTable3.gfm(461791294));
                            if (this.ConnectionKind == ConnectionKind.Audio)
                            {
                                this.frameErrorCount++;
                                if (this.frameErrorCount == DeviceSession.MaxFrameErrors)
                                {
                                    this.Host.RaiseError(ErrorCode4.CommError, ServiceLabels.ServiceLabel18);
                                }

                            }
                        }
                    }
                    else if (this.ConnectionKind == ConnectionKind.Audio)
                    {
                        this.Host.RaiseRequestEnableInputAmount(ServiceLabels.ServiceLabel15);
                        this.frameErrorCount++;
                        if (this.frameErrorCount == DeviceSession.MaxFrameErrors)
                        {
                            this.Host.RaiseError(ErrorCode4.CommError, ServiceLabels.ServiceLabel15);
                        }
                    }
                }
                else if (this.ConnectionKind == ConnectionKind.Audio)
                {
                    this.Host.RaiseRequestEnableInputAmount(ServiceLabels.ServiceLabel16);
                    this.frameErrorCount++;
                    if (this.frameErrorCount == DeviceSession.MaxFrameErrors)
                    {
                        this.Host.RaiseError(ErrorCode4.CommError, ServiceLabels.ServiceLabel16);
                    }
                }
            }
            // The recursive call appends nothing and parses the leftover buffered bytes, so
            // several frames in one read are handled one per call.
            if (hasRemainder && this.receiveBuffer.Length > 0)
            {
                OnDataReceived(new byte[0]);
            }
        }
        /// <summary>
        /// Keeps at most one resend timer by stopping the current one first. New exchanges pass
        /// true to restart RetryCount, while resends within an exchange pass false.
        /// </summary>
        internal void StartFrameSend(byte[] frame, int timeout, bool resetRetries)
        {
            StopFrameSender();
            if (resetRetries)
            {
                this.RetryCount = 0;
            }
            this.frameSender = new DelayedSender(frame, timeout, this);
            this.frameSender.Start();
        }
        /// <summary>
        /// Sets an extra wait on the active sender under FrameLock; does nothing when there is
        /// none.
        /// </summary>
        internal void CancelFrameWait(int extraWait)
        {
            lock (this.FrameLock)
            {
                if (this.frameSender != null)
                {
                    this.frameSender.SetExtraWait(extraWait);
                }
            }
        }
        /// <summary>
        /// Cancels and forgets the active sender, and does nothing when there is none.
        /// </summary>
        internal void StopFrameSender()
        {
            if (this.frameSender != null)
            {
                this.frameSender.Cancel();
                this.frameSender = null;
            }
        }
        /// <summary>
        /// Runs when a reply packet arrives. It stops the timer and drops outgoingChunks, so later
        /// request resends from BuildFrame return null, then wakes every ReadySignal waiter.
        /// </summary>
        internal void ClearReplyBuffer()
        {
            StopFrameSender();
            this.outgoingChunks = null;
            lock (this.ReadySignal)
            {
                Monitor.PulseAll(this.ReadySignal);
            }
        }
        /// <summary>
        /// Pairs with RestoreFrameSender. It copies the active sender's payload and timeout into an
        /// unstarted sender and stops the active one. With no active sender, any earlier saved copy
        /// stays as it is.
        /// </summary>
        internal void SaveFrameSender()
        {
            lock (this.FrameLock)
            {
                if (this.frameSender != null)
                {
                    this.savedFrameSender = new DelayedSender(this.frameSender.payload, this.frameSender.timeoutMs, this);
                    StopFrameSender();
                }
            }

        }
        /// <summary>
        /// Restarts the saved frame without resetting RetryCount and clears the saved copy. It does
        /// nothing if nothing was saved.
        /// </summary>
        internal void RestoreFrameSender()
        {
            lock (this.FrameLock)
            {
                if (this.savedFrameSender != null)
                {
                    this.StartFrameSend(this.savedFrameSender.payload, this.savedFrameSender.timeoutMs, false);
                    this.savedFrameSender = null;
                }
            }
        }
        /// <summary>
        /// Stops the old send-queue worker and starts a new one on each Bluetooth or Serial read.
        /// </summary>
        internal void StartSendQueue()
        {
            if (this.sendQueueWorker != null)
            {
                this.sendQueueWorker.Stop();
            }
            this.sendQueueWorker = new SendQueueWorker2(this);
            this.sendQueueWorker.Start();
        }
        /// <summary>
        /// USB counterpart of StartSendQueue, called on each USB read.
        /// </summary>
        internal void StartResponseWorker()
        {
            if (this.responseWorker != null)
            {
                this.responseWorker.Stop();
            }
            this.responseWorker = new ResponseWorker2(this);
            this.responseWorker.Start();
        }
        /// <summary>
        /// USB and USB HID return fixed hex from resources. Bluetooth and Serial build a stuffed
        /// TLV frame with lead byte 0x56, the protocol byte, the expected length and two five-byte
        /// tag entries, so the length byte is 0x0D = 1 + 2 + 5 + 5. It returns null for other kinds
        /// or a non-positive expected length.
        /// </summary>
        internal byte[] BuildInitCommand(ConnectionKind kind)
        {
            if (kind == ConnectionKind.Usb)
            {
                return HexCodec.HexToBytes(ResourceStrings.Text79);
            }
            else if (kind == ConnectionKind.UsbHid)
            {
                return HexCodec.HexToBytes(ResourceStrings.Text80);
            }
            else if (kind == ConnectionKind.Bluetooth || kind == ConnectionKind.Serial)
            {
                MemoryStream frame = new MemoryStream();
                frame.WriteByte((byte)0x56); // TLV
                frame.WriteByte((byte)0x80); // Tag
                frame.WriteByte((byte)0x00); // Options byte
                frame.WriteByte((byte)0x0D); // Length
                frame.WriteByte(ProtocolConstants.ProtocolByte);
                int expectedLength = DictionaryHelper2.GetValue(DeviceSession.ExpectedLengthByKind, kind);
                if (expectedLength <= 0)
                {
                    return null;
                }
                frame.WriteByte((byte)((expectedLength >> 8) & 0xFF));
                frame.WriteByte((byte)((expectedLength) & 0xFF));
                frame.WriteByte((byte)0xDF);
                frame.WriteByte((byte)0x85);
                frame.WriteByte((byte)0x2C);//44
                frame.WriteByte((byte)0x01);//1
                frame.WriteByte((byte)0x00);//0

                frame.WriteByte((byte)0xDF);
                frame.WriteByte((byte)0x87);
                frame.WriteByte((byte)0x58);//88
                frame.WriteByte((byte)0x01);//1
                frame.WriteByte((byte)0x00);//0

                // The checksum covers the raw bytes and is itself stuffed below if it equals 0xAA,
                // 0xBB or 0xCC.
                frame.WriteByte((byte)Checksum.Compute(frame.ToArray()));
                byte[] raw = frame.ToArray();
                frame.SetLength(0);
                frame.WriteByte((byte)0xAA);
                for (int position = 0; position < raw.Length; position++)
                {
                    if (raw[position] == (byte)0xAA || raw[position] == (byte)0xBB || raw[position] == (byte)0xCC)
                    {
                        frame.WriteByte((byte)0xCC);
                    }
                    frame.WriteByte(raw[position]);
                }
                frame.WriteByte((byte)0xBB);
                return frame.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Entry point for the thread-pool task started by the constructor.
        /// </summary>
        private void RunHandshake()
        {
            Handshake();
        }
        private sealed partial class SendQueueWorker2
        {
            private static readonly int IntervalMs = 500;
            /// <summary>
            /// Holds the owning session and a stop flag. StartSendQueue stops the old instance and
            /// starts a new one on each Bluetooth or Serial read.
            /// </summary>
            private bool isStopped = false;
            private DeviceSession session;

            internal SendQueueWorker2(DeviceSession session)
            {
                this.session = session;
            }
        }
        internal sealed partial class ReceiveWorker2
        {
            /// <summary>
            /// Started once by the constructor. Disconnect pulses ReadySignal just before calling
            /// Stop.
            /// </summary>
            private bool isStopped = false;
            private DeviceSession session;

            internal ReceiveWorker2(DeviceSession session)
            {
                this.session = session;
            }
        }
        private sealed partial class ResponseWorker2
        {
            private static readonly int IntervalMs = 500;
            /// <summary>
            /// USB counterpart of the send-queue worker, replaced by StartResponseWorker on each
            /// USB read.
            /// </summary>
            private bool isStopped = false;
            private DeviceSession session;

            internal ResponseWorker2(DeviceSession session)
            {
                this.session = session;
            }
        }
    }
