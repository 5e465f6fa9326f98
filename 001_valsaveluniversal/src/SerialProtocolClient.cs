/*
 * Runs a serial link for a DeviceSession2 owner in one of two wire formats chosen by isEncrypted:
 * a sequenced frame starting 0x55 with two additive checksums, or raw payloads whose replies
 * arrive either as bare 00 00 frames or delimited by AA…BB with CC escapes. Callers queue messages
 * with Enqueue. A dedicated send thread drains that FIFO under queueLock and uses
 * Monitor.Wait/Pulse to hold each send until the previous encrypted ack or pending CommandMessage
 * is settled. Bytes from DataReceived are buffered, cut into frames and passed to HandleFrame
 * (each on a new thread) or straight to ParseResponse, which unescapes, checks length and checksum
 * and hands results to the session. A System.Timers timer resends the handshake text or the
 * pending command up to four times before reporting failure. The send loop runs only while
 * isConnected is true, and Close clears that flag and joins the thread before releasing the port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;

internal sealed partial class SerialProtocolClient
{
    /// <summary>
    /// Receives parsed frames and responses and is asked to start the error, reset, auth, LED, beep
    /// and power-off tasks.
    /// </summary>
    private DeviceSession2 session;
    private SerialPort port;
    /// <summary>
    /// The send thread loops only while this is set; Close and Detach clear it.
    /// </summary>
    private bool isConnected;
    /// <summary>
    /// True during the handshake: Enqueue drops messages, OnTimeout resends the handshake text, and
    /// a type-2 or matching type-65 frame ends it.
    /// </summary>
    private bool isConnecting;
    /// <summary>
    /// Selects the framing used by SendBytes, OnDataReceived and HandleFrame; HandleFrame clears it
    /// when a framed reply starts with 102.
    /// </summary>
    private bool isEncrypted;
    /// <summary>
    /// 16-bit counter written high byte first into bytes 4–5 of every framed send; it advances only
    /// when an ack carrying the same value arrives.
    /// </summary>
    private int sequence;
    /// <summary>
    /// InitializePort sets this to -1, which no 16-bit sequence can equal, so the first type-66
    /// frame is always parsed.
    /// </summary>
    private int lastExtendedSequence;
    /// <summary>
    /// Set by every framed send and cleared by a matching type-65 ack or by a type-2 frame during
    /// the handshake; in framed mode the send thread waits while it is true.
    /// </summary>
    private bool awaitingAck;
    /// <summary>
    /// Holds bytes not yet cut into frames; each complete frame is removed by replacing the stream
    /// with a new one holding only the remainder.
    /// </summary>
    private MemoryStream receiveBuffer;
    private Thread sendThread;
    private Thread auxThread;
    /// <summary>
    /// In raw mode the send thread waits while this is set, and OnTimeout resends it; it is cleared
    /// by ClearPending, by the connecting branch of HandleFrame and by Close.
    /// </summary>
    private CommandMessage pendingPacket;
    private System.Timers.Timer timeoutTimer;
    /// <summary>
    /// Counts resends for the handshake or the pending command; both paths give up once it reaches
    /// 4.
    /// </summary>
    private int retryCount;
    private DateTime lastReceived;
    /// <summary>
    /// Enqueue and the send thread touch this list under queueLock, which is also the monitor the
    /// send thread waits on.
    /// </summary>
    private List<BaseMessage> sendQueue = new List<BaseMessage>();
    private readonly object queueLock = new object();

    internal SerialProtocolClient(DeviceSession2 owner)
    {
        this.session = owner;
    }

    internal void LogMessage(string message)
    {
    }

    public SerialPort GetPort()
    {
        return this.port;
    }

    internal void ConnectAsync(string portName)
    {
        SendContext context = new SendContext();
        context.owner = this;
        context.message = portName;
        this.LogMessage(StringTable3.gfm(461770004));
        // Enqueue refuses messages while isConnected is false, so nothing is queued until the link
        // is marked up again.
        this.isConnected = false;
        this.isConnecting = false;
        // The context carries the port name and this client, and context.Run runs on its own
        // thread, so ConnectAsync returns at once.
        new Thread(new ThreadStart(context.Run)).Start();
    }

    /// <summary>
    /// Resets the counters and the receive buffer, hooks the port events, starts the send thread
    /// and writes the handshake text directly, bypassing the queue.
    /// </summary>
    private void InitializePort()
    {
        this.LogMessage(StringTable3.gfm(461770020));
        this.sequence = 0;
        this.lastExtendedSequence = -1;
        this.retryCount = 0;
        this.receiveBuffer = new MemoryStream();
        // These handlers are added on each call and removed only by Detach.
        this.port.DataReceived += new SerialDataReceivedEventHandler(this.OnDataReceived);
        this.port.ErrorReceived += new SerialErrorReceivedEventHandler(this.OnErrorReceived);
        this.port.PinChanged += new SerialPinChangedEventHandler(this.OnPinChanged);
        // The thread's loop checks isConnected, so that flag must already be true here or the
        // thread ends immediately.
        this.StartSendThread();
        Thread.Sleep(1000);
        this.WriteRaw(PacketEncoder.EncodeText(StringTable3.gfm(461770041)));
        // StartTimer arms the handshake timeout only when isConnected and isConnecting are both
        // set or a command is pending.
        this.StartTimer();
        this.lastReceived = DateTime.Now;
    }

    /// <summary>
    /// Any control-pin change is treated as a lost link and closes the connection.
    /// </summary>
    private void OnPinChanged(object sender, SerialPinChangedEventArgs e)
    {
        this.LogMessage(StringTable3.gfm(461770070));
        this.Close();
    }

    private void OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
        this.LogMessage(StringTable3.gfm(461770094));
    }

    private void StartSendThread()
    {
        this.LogMessage(StringTable3.gfm(461769867));
        this.sendThread = new Thread(delegate()
        {
            while (this.isConnected)
            {
                BaseMessage message = null;
                lock (this.queueLock)
                {
                    // Waits while the queue is empty, or while framed mode awaits an ack, or while
                    // raw mode has a pending command. Enqueue, ClearPending, HandleFrame and Close
                    // pulse the lock to make it re-check.
                    while ((this.sendQueue.Count <= 0 || (this.isEncrypted && this.awaitingAck || !this.isEncrypted && this.pendingPacket != null)) && this.isConnected)
                    {
                        Monitor.Wait(this.queueLock);
                    }
                    // After Close pulses, isConnected is false, so the woken thread takes nothing
                    // and the outer loop ends.
                    if (this.isConnected)
                    {
                        // Takes the oldest message; the lock is released before Transmit, so
                        // Enqueue is not held up while bytes are written.
                        message = this.sendQueue[0];
                        this.sendQueue.RemoveAt(0);
                    }
                }
                if (message != null)
                {
                    this.Transmit(message);
                }
            }
        });
        this.sendThread.Start();
    }

    private void ResetState()
    {
    }

    internal bool Enqueue(BaseMessage message)
    {
        this.LogMessage(StringTable3.gfm(461769888));
        // While not connected or still connecting, the message is dropped, the session gets an
        // error task, and the call still returns true.
        if (!this.isConnected || this.isConnecting)
        {
            this.session.StartErrorCodeTask(ErrorCode.BLUETOOTH_IS_CONNECTING, string.Empty);
            return true;
        }
        if (this.pendingPacket != null)
        {
            // The check uses exact types: with a command pending, another CommandMessage or
            // PayloadSource is refused with false, while any other message type is still queued.
            if (message.GetType() == typeof(CommandMessage) || message.GetType() == typeof(PayloadSource))
            {
                return false;
            }
        }
        // A newly queued message restarts the retry count and cancels any running timeout,
        // unless a command is still pending.
        if (this.pendingPacket == null)
        {
            this.StopTimer();
            this.retryCount = 0;
        }
        lock (this.queueLock)
        {
            this.sendQueue.Add(message);
            Monitor.Pulse(this.queueLock);
        }
        return true;
    }

    /// <summary>
    /// Writes the bytes unchanged on the calling thread; the handshake text, the framed and raw
    /// sends and the type-66 acks all end here.
    /// </summary>
    private void WriteRaw(byte[] aa)
    {
        this.LogMessage(StringTable3.gfm(461769908) + BitConverter.ToString(aa).Replace(StringTable3.gfm(461799908), string.Empty));
        this.port.Write(aa, 0, aa.Length);
    }

    /// <summary>
    /// Builds the payload and sends it. Only an exact CommandMessage becomes pendingPacket and arms
    /// the timer. Any exception is swallowed, so a message that fails to build or write is dropped
    /// and never retried.
    /// </summary>
    private void Transmit(BaseMessage message)
    {
        this.LogMessage(StringTable3.gfm(461793266));
        try
        {
            byte[] aa = message.BuildPayload();
            this.SendBytes(aa);
            if (message.GetType() == typeof(CommandMessage))
            {
                this.pendingPacket = message as CommandMessage;
                this.StartTimer();
            }
        }
        catch
        {
        }
    }

    private void SendBytes(byte[] aa)
    {
        this.LogMessage(StringTable3.gfm(461771665) + BitConverter.ToString(aa).Replace(StringTable3.gfm(461799908), string.Empty));
        // In framed mode the payload is wrapped as 55, length, 00 43, sequence, four fixed bytes,
        // inner length, three fixed bytes, payload length, payload, payload checksum and outer
        // checksum.
        if (this.isEncrypted)
        {
            // Set before writing, so the send thread holds the next message until a matching
            // type-65 ack clears it.
            this.awaitingAck = true;
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                memoryStream.WriteByte(0x55);
                // Byte 1 is the frame size minus 3. For example, a 4-byte payload gives 18 here
                // and a 21-byte frame, which is the len+3 rule the receive side applies. As single
                // bytes, these length fields hold their values only for payloads up to 241 bytes.
                memoryStream.WriteByte((byte)(aa.Length + 14));//packet len
                memoryStream.WriteByte(0x00);
                memoryStream.WriteByte(0x43);
                // The sequence advances only on a matching ack, so a command resent by OnTimeout
                // carries the same number again.
                memoryStream.WriteByte((byte)(this.sequence >> 8));
                memoryStream.WriteByte((byte)this.sequence);
                memoryStream.WriteByte(0x00);
                memoryStream.WriteByte(0x01);
                memoryStream.WriteByte(0x95);
                memoryStream.WriteByte(0x19);
                memoryStream.WriteByte((byte)(aa.Length + 8));
                memoryStream.WriteByte(0x1b);
                memoryStream.WriteByte(0x12);
                memoryStream.WriteByte(0x82);
                memoryStream.WriteByte((byte)aa.Length);
                memoryStream.Write(aa, 0, aa.Length);
                memoryStream.WriteByte(this.PayloadChecksum(aa));
                // The outer checksum covers every byte already written, including the payload
                // checksum.
                memoryStream.WriteByte(this.OuterChecksum(memoryStream.ToArray()));
                this.WriteRaw(memoryStream.ToArray());
                return;
            }
            finally
            {
                memoryStream.Dispose();
            }
        }
        this.WriteRaw(aa);
    }

    /// <summary>
    /// Makes the bytes plus the result sum to 85 mod 256. For example, a sum of 300 gives 300 % 256
    /// = 44, then 85 - 44 = 41. A sum of 100 gives -15, which the byte cast in the default
    /// unchecked context turns into 241.
    /// </summary>
    private byte OuterChecksum(byte[] aa)
    {
        int num = 0;
        for (int i = 0; i < aa.Length; i++)
        {
            num += (int)aa[i];
        }
        num %= 256;
        num = 85 - num;
        return (byte)(num % 256);
    }

    /// <summary>
    /// Makes the payload sum plus twice its length plus the result equal 117 mod 256. For example,
    /// payload 01 02 03 gives 6 + 3 + 3 = 12, then 117 - 12 = 105.
    /// </summary>
    private byte PayloadChecksum(byte[] aa)
    {
        int num = 0;
        for (int i = 0; i < aa.Length; i++)
        {
            num += (int)aa[i];
        }
        num += aa.Length;
        num += aa.Length;
        num %= 256;
        num = 117 - num;
        return (byte)(num % 256);
    }

    /// <summary>
    /// Unhooks the port events and clears isConnected without pulsing queueLock, so a send thread
    /// parked in Monitor.Wait leaves only after some later pulse.
    /// </summary>
    public void Detach()
    {
        this.LogMessage(StringTable3.gfm(461769946));
        this.port.DataReceived -= new SerialDataReceivedEventHandler(this.OnDataReceived);
        this.port.ErrorReceived -= new SerialErrorReceivedEventHandler(this.OnErrorReceived);
        this.port.PinChanged -= new SerialPinChangedEventHandler(this.OnPinChanged);
        this.isConnected = false;
    }

    /// <summary>
    /// Appends whatever the port holds to receiveBuffer, then cuts out as many complete frames as
    /// the current format allows; incomplete tails stay buffered for the next event.
    /// </summary>
    private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        this.LogMessage(StringTable3.gfm(461769966));
        this.LogMessage(StringTable3.gfm(461769733) + this.port.BytesToRead);
        if (this.port.BytesToRead == 0)
        {
            return;
        }
        this.lastReceived = DateTime.Now;
        if (this.isEncrypted)
        {
            byte[] aa = new byte[this.port.BytesToRead];
            this.port.Read(aa, 0, aa.Length);
            this.LogMessage(StringTable3.gfm(461769777) + BitConverter.ToString(aa).Replace(StringTable3.gfm(461799908), string.Empty));
            this.receiveBuffer.Write(aa, 0, aa.Length);

            while (this.receiveBuffer.Length > 2L)
            {
                byte[] array = this.receiveBuffer.ToArray();
                // Byte 1 is the frame length minus 3, so 06 means a 9-byte frame; the loop needs
                // at least 3 bytes to read it.
                int num = (int)(array[1] & 0xff);
                if (array.Length >= num + 3)
                {
                    byte[] anon = new byte[num + 3];
                    Array.Copy(array, 0, anon, 0, anon.Length);
                    this.receiveBuffer = new MemoryStream();
                    this.receiveBuffer.Write(array, anon.Length, array.Length - anon.Length);

                    // Each frame is checked and handled on its own new thread, so frames from one
                    // read may be processed out of arrival order.
                    new Thread(new ThreadStart(delegate()
                    {
                        this.HandleFrame(anon);
                    })).Start();
                }
                else
                {
                    // An incomplete frame stays in receiveBuffer until more bytes arrive.
                    return;
                }
            }
            return;
        }
        byte[] received = new byte[this.port.BytesToRead];
        this.port.Read(received, 0, received.Length);
        this.LogMessage(StringTable3.gfm(461769777) + BitConverter.ToString(received).Replace(StringTable3.gfm(461799908), string.Empty));
        this.receiveBuffer.Write(received, 0, received.Length);

        byte[] array2 = this.receiveBuffer.ToArray();

        // If fewer than 7 bytes are buffered, they wait for the next event.
        while (array2 != null && array2.Length >= 7)
        {
            // A frame starting 00 00 is unescaped: bytes 2–3 give a big-endian length n, the frame
            // is n+5 bytes, and its last byte must equal Checksum3.Compute over the first n+4. For
            // example, n=2 needs 7 bytes with the checksum at index 6. A failed checksum falls
            // through to the AA scan.
            if (array2[0] == 0 && array2[1] == 0)
            {
                int num2 = (int)((array2[2] & 0xff) << 8 | (array2[3] & 0xff));
                if (array2.Length >= num2 + 5)
                {
                    byte[] array3 = new byte[num2 + 4];
                    Array.Copy(array2, 0, array3, 0, array3.Length);
                    if (Checksum3.Compute(array3) == array2[array3.Length])
                    {
                        // A valid bare frame is rewrapped as AA…BB with CC before every AA, BB or
                        // CC byte, so ParseResponse can read it like a delimited frame.
                        array3 = new byte[num2 + 5];
                        Array.Copy(array2, 0, array3, 0, array3.Length);
                        MemoryStream memoryStream = new MemoryStream();
                        memoryStream.WriteByte(170);//0xAA
                        for (int i = 0; i < array3.Length; i++)
                        {
                            if (array3[i] == 170 || array3[i] == 187 || array3[i] == 204)
                            {
                                memoryStream.WriteByte(204);
                            }
                            memoryStream.WriteByte(array3[i]);
                        }
                        memoryStream.WriteByte(187);

                        this.receiveBuffer = new MemoryStream();
                        this.receiveBuffer.Write(array2, array3.Length, array2.Length - array3.Length);
                        // Parsed on this event thread, then the method returns, so bytes after
                        // this frame wait for the next DataReceived event.
                        this.ParseResponse(memoryStream.ToArray());
                        return;
                    }
                }
                else if (Array.IndexOf(array2, (byte)170) < 0)
                {
                    // A partial bare frame with no AA yet stays buffered for the next event.
                    break;
                }
            }
            // Drops everything before the first AA; if no AA is present, the whole buffer is
            // emptied.
            int num6 = 0;
            while (num6 < array2.Length && array2[num6] != 170)
            { ++num6; }

            if (num6 > 0)
            {
                this.receiveBuffer = new MemoryStream();
                this.receiveBuffer.Write(array2, num6, array2.Length - num6);
                array2 = this.receiveBuffer.ToArray();
            }
            bool flag = false;
            // A BB ends the frame only if an even number of CC bytes precede it: in CC BB the BB
            // is escaped data, while in CC CC BB the CC is escaped and the BB is the real end.
            for (int j = 0; j < array2.Length; j++)
            {
                if (array2[j] == 187)
                {
                    int num5 = 0;
                    for (int i = j - 1; i >= 0; i--)
                    {
                        if (array2[i] != 204)
                        {
                            break;
                        }
                        num5++;
                    }
                    if (num5 % 2 == 0)
                    {
                        flag = true;
                        byte[] anon = new byte[j + 1];
                        Array.Copy(array2, 0, anon, 0, anon.Length);
                        new Thread(new ThreadStart(delegate()
                        {
                            this.HandleFrame(anon);
                        })).Start();

                        // The buffer becomes the bytes after the frame, and the outer loop tries
                        // again with them.
                        this.receiveBuffer = new MemoryStream();
                        if (array2.Length == anon.Length)
                        {
                            array2 = null;
                            break;
                        }
                        this.receiveBuffer.Write(array2, anon.Length, array2.Length - anon.Length);
                        array2 = this.receiveBuffer.ToArray();
                        break;
                    }
                }
            }
            // With no unescaped BB yet, the AA-aligned bytes are kept and the method waits.
            if (!flag)
            {
                break;
            }
        }
    }

    private void HandleFrame(byte[] aa)
    {
        // Everything here sits inside an empty catch, so an exception, for example from indexing a
        // frame too short for its type, drops the frame silently.
        try
        {
            if (this.isEncrypted)
            {
                // The last byte is the outer checksum over all the others; a mismatch discards the
                // frame.
                byte[] array = new byte[aa.Length - 1];
                Array.Copy(aa, array, array.Length);

                if (this.OuterChecksum(array) != aa[array.Length])
                {
                    return;
                }
            }
            if (!this.isEncrypted)
            {
                // Raw frames go straight to ParseResponse, and the pulse then makes the send
                // thread re-check its wait condition.
                this.ParseResponse(aa);
                lock (this.queueLock)
                {
                    Monitor.Pulse(this.queueLock);
                    return;
                }
            }
            // A framed reply starting with 102 switches to raw mode: the handshake ends, pending
            // state is cleared, and a fixed CommandMessage 80 is sent directly, bypassing the
            // queue. Because isEncrypted is already false, that command is written raw and arms
            // its own timer.
            if (aa[0] == 102)
            {
                this.isConnecting = false;
                this.ClearPending();
                this.ResetState();
                this.isEncrypted = false;
                this.Transmit(new CommandMessage(80, new byte[]
                {
                    16,
                    0,
                    250
                }));
            }
            else if (aa[3] == 2)
            {
                // Byte 3 value 2 clears any pending command; during the handshake it also releases
                // the ack wait and asks the session to reset.
                this.ClearPending();
                if (this.isConnecting)
                {
                    this.awaitingAck = false;
                    this.pendingPacket = null;
                    this.session.StartResetTask();
                    this.ResetState();
                    this.isConnecting = false;
                }
            }
            else if (aa[3] == 65)
            {
                // Byte 3 value 65 is an ack. Only one whose bytes 4–5, read big-endian, equal the
                // current sequence counts; any other is ignored.
                if ((int)((aa[4] & 255) << 8 | (aa[5] & 255)) == this.sequence)
                {
                    this.awaitingAck = false;
                    this.NextSequence();
                    if (this.isConnecting)
                    {
                        // Handshake completion runs on a new thread, so this handler goes on
                        // without waiting for the session's reset task.
                        new Thread(new ThreadStart(this.OnHandshakeComplete)).Start();
                        this.isConnecting = false;
                        this.ClearPending();
                    }
                    lock (this.queueLock)
                    {
                        // Wakes the send thread, which waits on awaitingAck, so it can send the
                        // next message.
                        Monitor.Pulse(this.queueLock);
                    }
                }
            }
            else if (aa[3] == 66)
            {
                // Byte 3 value 66 carries data: the payload length n is at byte 15, the payload
                // starts at byte 16, and its checksum follows at 16+n.
                int num = (int)(aa[15] & 255);
                int num3 = (int)((aa[4] & 0xff) << 8 | (aa[5] & 0xff));

                byte[] array2 = new byte[num];

                Array.Copy(aa, 16, array2, 0, array2.Length);

                if (this.PayloadChecksum(array2) == aa[16 + num])
                {
                    // Every valid data frame is answered with a 9-byte ack, repeated frames
                    // included: 55 06 00 02, the echoed sequence, 00 42 and an outer checksum.
                    MemoryStream memoryStream = new MemoryStream();
                    memoryStream.WriteByte(85);
                    memoryStream.WriteByte(6);
                    memoryStream.WriteByte(0);
                    memoryStream.WriteByte(2);
                    memoryStream.WriteByte(aa[4]);
                    memoryStream.WriteByte(aa[5]);
                    memoryStream.WriteByte(0);
                    memoryStream.WriteByte(66);
                    memoryStream.WriteByte(this.OuterChecksum(memoryStream.ToArray()));
                    this.WriteRaw(memoryStream.ToArray());

                    // A frame is parsed only when its sequence differs from the last one accepted,
                    // so a frame resent with sequence 7 is acked twice but parsed once.
                    if (this.lastExtendedSequence != num3)
                    {
                        this.lastExtendedSequence = num3;
                        this.ParseResponse(array2);
                    }
                }
            }
        }
        catch
        {
        }
    }

    private void ParseResponse(byte[] aa)
    {
        this.LogMessage(StringTable3.gfm(461769811) + BitConverter.ToString(aa).Replace(StringTable3.gfm(461799908), string.Empty));
        MemoryStream memoryStream = new MemoryStream();
        // Removes every unescaped AA and BB, and for CC copies the following byte literally, so
        // escaped AA, BB and CC survive as data.
        for (int j = 0; j < aa.Length; j++)
        {
            if (aa[j] != 170 && aa[j] != 187)
            {
                if (aa[j] == 204)
                {
                    j++;
                    memoryStream.WriteByte(aa[j]);
                }
                else
                {
                    memoryStream.WriteByte(aa[j]);
                }
            }
        }
        byte[] array = memoryStream.ToArray();

        byte b = 0;
        if (array.Length >= 4)
        {
            // A reply starting F1 is a fixed 4-byte response whose byte 3 must equal
            // Checksum3.Compute over bytes 0–2; it is cut to 4 bytes either way, and a mismatch
            // marks it 254.
            if (array[0] == 241)//0xF1
            {
                byte[] array2 = new byte[3];
                Array.Copy(array, 0, array2, 0, array2.Length);
                if (Checksum3.Compute(array2) != array[array2.Length])
                {
                    byte[] array3 = new byte[4];
                    Array.Copy(array, 0, array3, 0, 4);
                    array = array3;
                    b = 254;
                }
                else
                {
                    byte[] array4 = new byte[4];
                    Array.Copy(array, 0, array4, 0, 4);
                    array = array4;
                }
            }
            else if (array.Length >= 5)
            {
                // Otherwise bytes 2–3 give a big-endian payload length n; the frame needs n+5
                // bytes, with the checksum at index n+4. Shorter input is marked 253.
                int num = (int)((array[2] & 0xff) << 8 | (array[3] & 0xff));
                if (array.Length >= 5 + num)
                {
                    byte[] array5 = new byte[4 + num];
                    Array.Copy(array, 0, array5, 0, array5.Length);
                    if (Checksum3.Compute(array5) != array[array5.Length])
                    {
                        b = 254;
                    }

                    byte[] array6 = new byte[5 + num];
                    Array.Copy(array, 0, array6, 0, array6.Length);
                    array = array6;
                }
                else
                {
                    b = 253;
                }
            }
            else
            {
                b = 253;
            }
        }
        else
        {
            b = 253;
        }
        // Frames marked 253 (too short) or 254 (bad checksum) are dropped without notice.
        if (b != 253 && b != 254)
        {
            if (array[0] == 241)
            {
                this.session.HandleResponse(new ResponseMessage(array[1], array[2]));
                return;
            }
            try
            {
                byte[] array7 = new byte[(int)((array[2] & 0xff) << 8 | (array[3] & 0xff))];
                Array.Copy(array, 4, array7, 0, array7.Length);
                if ((array[1] & 64) == 64)
                {
                    // When bit 0x40 of byte 1 is set, the payload is decrypted with a key from the
                    // session's device id. The last decrypted byte p then removes itself plus p
                    // bytes, so 16 bytes ending in 03 leave 12.
                    array7 = TripleDesCipher.DesDecrypt(array7, DataCodec.HexToBytes(this.session.GetDeviceId()));
                    int num2 = (int)array7[array7.Length - 1];
                    byte[] array8 = new byte[array7.Length - num2 - 1];
                    Array.Copy(array7, 0, array8, 0, array8.Length);
                    array7 = array8;
                }
                // Byte 0, byte 1 and the payload go to the session as a CommandMessage; any
                // exception in this step drops the frame.
                this.session.QueueFrame(new CommandMessage(array[0], array[1], array7));
            }
            catch
            {
            }
        }
    }

    private void NextSequence()
    {
        // Wraps so the counter always fits in two bytes: 65535 is followed by 0.
        this.sequence = (this.sequence + 1) % 65536;
    }

    /// <summary>
    /// Stops the timer first, so each timeout fires once per attempt, then chooses by state:
    /// handshake retry, handshake failure, command resend, or final fallback.
    /// </summary>
    internal void OnTimeout(object sender, ElapsedEventArgs e)
    {
        this.LogMessage(StringTable3.gfm(461789376));
        this.StopTimer();

        // During the handshake the text is rewritten at most 4 more times, each time with a new
        // timer.
        if (this.isConnected && this.isConnecting && this.retryCount < 4)
        {
            this.retryCount++;
            this.WriteRaw(PacketEncoder.EncodeText(StringTable3.gfm(461770041)));
            this.StartTimer();
            return;
        }
        if (this.isConnected && this.isConnecting && this.retryCount >= 4)
        {
            // Close runs while isConnecting is still true, so it skips the power-off task before
            // the session is told the link failed.
            this.Close();
            this.session.SetLinkMode(ConnectionState.Disconnected);
            this.session.StartErrorCodeTask(ErrorCode.FAIL_TO_START_BTV2, StringTable3.gfm(461769836));
            return;
        }
        // The pending command is resent until retryCount reaches 4, for 5 sends in total. At 2000
        // ms per attempt, that is about 10 s before the fallback below.
        if (this.retryCount < 4 && this.pendingPacket != null)
        {
            this.retryCount++;
            this.Transmit(this.pendingPacket);
            return;
        }

        if (this.pendingPacket != null)
        {
            // When resends run out, command 126 triggers the auth task, 92 triggers the LED or
            // beep task depending on session.Encrypted, and any other command raises COMM_ERROR;
            // then the pending slot is cleared.
            if (this.pendingPacket.Command == 126)
            {
                this.session.StartAuthTask(false);
            }
            else if (this.pendingPacket.Command == 92)
            {
                if (this.session.Encrypted)
                {
                    this.session.StartLedTask(true);
                }
                else
                {
                    this.session.StartBeepTask(true);
                }
            }
            else
            {
                this.session.StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel66);
            }
            this.ClearPending();
        }
    }

    /// <summary>
    /// Returns 0 when nothing is pending, so a caller cannot tell that apart from a pending command
    /// whose id is 0.
    /// </summary>
    internal byte GetPendingId()
    {
        if (this.pendingPacket != null)
        {
            return this.pendingPacket.Command;
        }
        return 0;
    }

    internal void OnAckReceived(ResponseMessage response)
    {
        // Clears the pending command only if the response names the same command; any other
        // response leaves the timer running.
        if (this.pendingPacket != null && response.Command == this.pendingPacket.Command)
        {
            this.ClearPending();
        }
    }

    private void StartTimer()
    {
        this.StopTimer();
        // Because the old timer is already stopped, at most one timer is armed, and only while a
        // command is pending or a handshake is in progress.
        if (this.pendingPacket == null && (!this.isConnected || !this.isConnecting))
        {
            return;
        }
        // The timeout is 2000 ms per attempt, or 18000 ms when CommandMessage.ExtendedTimeout is set.
        int num = 2000;
        if (CommandMessage.ExtendedTimeout)
        {
            num *= 9;
        }
        this.timeoutTimer = new System.Timers.Timer((double)num);
        this.timeoutTimer.Elapsed += new ElapsedEventHandler(this.OnTimeout);
        this.timeoutTimer.Enabled = true;
    }

    /// <summary>
    /// Unhooks and disables the timer; any exception is ignored, so this can be called when no
    /// timer exists.
    /// </summary>
    private void StopTimer()
    {
        try
        {
            if (this.timeoutTimer != null)
            {
                this.timeoutTimer.Elapsed -= new ElapsedEventHandler(this.OnTimeout);
                this.timeoutTimer.Enabled = false;
                this.timeoutTimer = null;
            }
        }
        catch { }
    }

    /// <summary>
    /// Frees the pending slot, cancels its timeout and pulses, so a raw-mode send thread blocked on
    /// pendingPacket can send the next message.
    /// </summary>
    internal void ClearPending()
    {
        this.pendingPacket = null;
        this.StopTimer();
        lock (this.queueLock)
        {
            Monitor.Pulse(this.queueLock);
        }
    }

    internal void Close()
    {
        this.LogMessage(StringTable3.gfm(461770640));
        // isConnected is cleared and the lock pulsed before Join, so a send thread parked in
        // Monitor.Wait wakes, sees the flag and ends; otherwise Join would wait indefinitely.
        this.isConnected = false;
        this.StopTimer();
        lock (this.queueLock)
        {
            Monitor.Pulse(this.queueLock);
        }
        if (this.sendThread != null)
        {
            this.sendThread.Join();
            this.sendThread = null;
        }
        if (this.auxThread != null)
        {
            this.auxThread = null;
        }
        // The queue is cleared only after the send thread has ended, so it cannot take a message
        // mid-close.
        this.sendQueue.Clear();
        if (this.port != null)
        {
            this.port.Close();
            this.port = null;
            Thread.Sleep(3000);
        }
        this.awaitingAck = false;
        this.pendingPacket = null;
        // The power-off task is requested only when the close happens outside a handshake.
        if (!this.isConnecting)
        {
            this.session.StartPowerOffTask();
        }
        this.isConnecting = false;
    }

    private void OnHandshakeComplete()
    {
        this.session.StartResetTask();
        this.ResetState();
    }

    private sealed partial class SendContext
    {
        /// <summary>
        /// Port name handed over by ConnectAsync.
        /// </summary>
        public string message;
        public SerialProtocolClient owner;
    }
}
