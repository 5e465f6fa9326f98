/*
 * Drives a USB HID device. OpenDevice detects and opens it, starts a send thread that drains a
 * FIFO message queue, hooks device-change messages, writes an initial command and arms the reply
 * timer. Data goes out as checksummed feature-report frames spaced at least writeInterval
 * milliseconds apart. At most one OutboundPacket is outstanding from the queue: sending one sets
 * pendingPacket and starts a 2-second timer. The send thread then holds the queue until
 * ClearPendingPacket or the timeout clears it. isRunning and queueLock coordinate shutdown in
 * CloseDevice, which wakes and joins the send thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Exchanges data with the device over a USB HID link
/// </summary>
internal sealed class UsbHidSession2
{
    private IDataListener listener;
    private bool isRunning;
    private Thread sendThread;
    private OutboundPacket pendingPacket;
    private System.Timers.Timer responseTimer;
    private int outputReportSize;
    private LORBETIX_USB_HID.usb_hid device;
    private DateTime lastWriteTime;
    private readonly string deviceVendorId = StringTable3.Get(461827578);
    private readonly string deviceProductId = StringTable3.Get(461827565);
    /// <summary>
    /// Guarded by queueLock and consumed oldest first by ProcessQueue.
    /// </summary>
    private List<BinaryCommandBase> messageQueue = new List<BinaryCommandBase>();
    private readonly object queueLock = new object();
    private readonly object readLock = new object();
    private readonly object writeLock = new object();
    /// <summary>
    /// Minimum gap in milliseconds between two feature-report writes.
    /// </summary>
    private readonly int writeInterval = 70;

    internal UsbHidSession2(IDataListener listener)
    {
        this.listener = listener;
    }

    public void WaitForReadTimeout(int timeout)
    {
        lock (readLock)
        {
            Monitor.Wait(readLock, timeout);
        }
    }

    /// <summary>
    /// Acts as a timed sleep of up to timeout milliseconds. It returns early only if writeLock is
    /// pulsed.
    /// </summary>
    public void WaitForWriteTimeout(int timeout)
    {
        lock (writeLock)
        {
            Monitor.Wait(writeLock, timeout);
        }
    }

    /// <summary>
    /// Detects and opens the device, then starts the session
    /// </summary>
    internal void OpenDevice()
    {
        // Cleared first so that a failed open leaves the session stopped.
        isRunning = false;
        device = new LORBETIX_USB_HID.usb_hid();
        device.Async_mode = false;
        if (!LORBETIX_USB_HID.usb_hid.USB_HID_Detect(deviceVendorId, deviceProductId))
        {
            listener.Notify(ErrorCode3.DeviceNotFound, string.Empty);
            return;
        }

        if (LORBETIX_USB_HID.usb_hid.USB_HID_Detect(deviceVendorId, deviceProductId) && device.USB_HID_Dev_Open(deviceVendorId, deviceProductId) == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_OPENED)
        {
            isRunning = true;
            // Set one second in the past so the first frame is not delayed by pacing, since 1000
            // ms is more than 70.
            lastWriteTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
            // Frames write up to index 6 + 58 = 64, so this report size must be at least 65.
            outputReportSize = device.Get_OutputReportSize();
            StartSession();
            return;
        }

        // Reached when detection succeeds but opening does not.
        listener.Notify(LegacySwipeMode.Disabled);
        listener.Notify(ErrorCode3.FailToStart, string.Empty);
    }

    private void StartSession()
    {
        StartSendThread();
        try
        {
            // Failures to hook device-change messages are ignored, so the session runs on without
            // unplug detection.
            MessageWindow2.StartWindowThread();
            MessageWindow2.AddMessageHandler(new MessageWindow2.MessageHandler(HandleDeviceChange));
        }
        catch (Exception)
        {
        }

        // If the initial command cannot be written, the session is torn down and the device is
        // reported as missing.
        if (!WriteFrames(Codec.ToBytes(StringTable3.Get(461771002))))
        {
            isRunning = false;
            CloseDevice();
            listener.Notify(ErrorCode3.DeviceNotFound, string.Empty);
            return;
        }

        // At this point the timer is armed only if a packet is already pending.
        StartTimer();
    }

    private void StartSendThread()
    {
        sendThread = new Thread(new ThreadStart(ProcessQueue));
        sendThread.Start();
    }

    /// <summary>
    /// Queues a message for sending
    /// </summary>
    /// <param name="message">The message to send</param>
    /// <returns>False if a packet is still awaiting its reply</returns>
    internal bool EnqueueMessage(BinaryCommandBase message)
    {
        // Only OutboundPacket is refused while one is pending. Other messages are still queued,
        // but ProcessQueue holds them until the pending packet clears. This check is made outside
        // the lock.
        if (pendingPacket != null && message.GetType() == typeof(OutboundPacket))
        {
            return false;
        }

        lock (queueLock)
        {
            messageQueue.Add(message);
            Monitor.Pulse(queueLock);
        }

        return true;
    }

    /// <summary>
    /// Splits data into feature reports of up to 58 bytes and writes them
    /// </summary>
    /// <param name="data">The data to write</param>
    /// <returns>True if every report was written</returns>
    private bool WriteFrames(byte[] data)
    {
        byte[] report;
        int length, offset, index, checksumIndex;
        byte frameIndex;
        byte[] checksumData;
        // A 130-byte message gives 3 frames carrying 58, 58 and 14 bytes. The count and index are
        // single bytes.
        byte frameCount = (byte)Math.Ceiling(data.Length / 58d);
        frameIndex = 0;
        length = 0;
        for (offset = 0; offset < data.Length; offset += 58)
        {
            TimeSpan elapsed = DateTime.Now - lastWriteTime;
            if (elapsed.TotalMilliseconds < writeInterval)
            {
                WaitForWriteTimeout(writeInterval - (int)elapsed.TotalMilliseconds);
            }

            if (offset + 58 < data.Length)
            {
                length = 58;
            }
            else
            {
                length = data.Length - offset;
            }

            report = new byte[outputReportSize];
            // Each report holds 0, 179, 0, the frame count, a 1-based frame number and the data
            // length, then the data from byte 6, then the checksum.
            report[0] = 0;
            report[1] = 179;
            report[2] = 0;
            report[3] = frameCount;
            report[4] = (byte)(frameIndex + 1);
            report[5] = (byte)length;
            for (index = 0; index < length; index++)
            {
                report[6 + index] = data[offset + index];
            }

            // The checksum covers bytes 1 through 5 + length. With 14 data bytes that is
            // report[1..19], and the checksum goes into report[20].
            checksumData = new byte[5 + length];
            for (checksumIndex = 0; checksumIndex < checksumData.Length; checksumIndex++)
            {
                checksumData[checksumIndex] = report[checksumIndex + 1];
            }

            report[6 + length] = Checksum2.Compute(checksumData);
            frameIndex++;
            bool written = device.USB_WriteFeatureReport(ref report);
            // Writing stops at the first failed frame, so the remaining frames are never sent.
            lastWriteTime = DateTime.Now;
            if (!written)
            {
                return false;
            }
        }

        return true;
    }

    private void SendMessage(BinaryCommandBase message)
    {
        try
        {
            // Exceptions are swallowed so one bad message cannot end the send thread. WriteData
            // discards the write result, so a failed write still marks the packet pending and
            // starts the timer.
            byte[] data = message.CombineBlocks();
            WriteData(data);
            if (message.GetType() == typeof(OutboundPacket))
            {
                pendingPacket = message as OutboundPacket;
                StartTimer();
            }
        }
        catch
        {
        }
    }

    private void WriteData(byte[] data)
    {
        WriteFrames(data);
    }

    internal void OnRetryTimer(object sender, System.Timers.ElapsedEventArgs e)
    {
        // On timeout the pending packet is dropped, which also lets the queue resume, and Timeout
        // is reported.
        StopTimer();
        ClearPendingPacket();
        listener.Notify(ErrorCode3.Timeout, ClientLabels.ClientLabel64);
    }

    internal byte GetStatusByte()
    {
        return 0;
    }

    internal void HandleNotification(BytePairCombiner notification)
    {
    }

    private void StartTimer()
    {
        StopTimer();
        if (pendingPacket == null)
        {
            return;
        }

        // Armed only while a packet awaits its reply; the handler stops the timer on its first
        // tick.
        responseTimer = new System.Timers.Timer(2000d);
        responseTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnRetryTimer);
        responseTimer.Enabled = true;
    }

    private void StopTimer()
    {
        try
        {
            if (responseTimer != null)
            {
                // A fresh delegate unsubscribes correctly because delegates compare equal by
                // target and method.
                responseTimer.Elapsed -= new System.Timers.ElapsedEventHandler(OnRetryTimer);
                responseTimer.Enabled = false;
                responseTimer = null;
            }
        }
        catch
        {
        }
    }

    internal void ClearPendingPacket()
    {
        pendingPacket = null;
        StopTimer();
        lock (queueLock)
        {
            // The pulse makes ProcessQueue re-check its wait condition now that no packet is
            // pending.
            Monitor.Pulse(queueLock);
        }
    }

    /// <summary>
    /// Closes the device and stops the send thread
    /// </summary>
    internal void CloseDevice()
    {
        device.USB_HID_Dev_Close();
        // isRunning is cleared before the pulse, so the woken send thread leaves both its wait and
        // its loop before Join.
        isRunning = false;
        lock (queueLock)
        {
            Monitor.Pulse(queueLock);
        }

        try
        {
            MessageWindow2.StopWindowThread();
        }
        catch (Exception)
        {
        }

        if (sendThread != null)
        {
            sendThread.Join();
            sendThread = null;
        }

        messageQueue.Clear();
        pendingPacket = null;
    }

    internal void HandleDeviceChange(Message message)
    {
        // Any device-change message closes the session once the device is no longer detected.
        if (!LORBETIX_USB_HID.usb_hid.USB_HID_Detect(deviceVendorId, deviceProductId))
        {
            CloseDevice();
            return;
        }
    }

    private void ProcessQueue()
    {
        while (isRunning)
        {
            lock (queueLock)
            {
                // The thread sleeps while the queue is empty or a packet awaits its reply, and
                // wakes early on shutdown.
                while ((messageQueue.Count <= 0 || pendingPacket != null) && isRunning)
                {
                    Monitor.Wait(queueLock);
                }
            }

            // Checked again because CloseDevice wakes the thread only to stop it.
            if (isRunning)
            {
                BinaryCommandBase message;
                lock (queueLock)
                {
                    // The lock is released before SendMessage, so EnqueueMessage is not blocked
                    // while frames are paced out.
                    message = messageQueue[0];
                    messageQueue.RemoveAt(0);
                }
                SendMessage(message);
            }
        }
    }
}
