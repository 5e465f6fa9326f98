/*
 * Runs a background loop that, every 100 ms, moves whatever has built up in a shared MemoryStream
 * into DeviceSession.OnDataReceived. Execute starts the loop and GetResultCode stops it.
 */
using System;
using System.IO;
using System.Threading;

internal sealed class BufferFlushWorker : CommandBase
{
    private DeviceSession session;
    private DeviceController controller;
    private MemoryStream buffer;
    private bool running;

    internal BufferFlushWorker(DeviceController controller, DeviceSession session, MemoryStream buffer)
    {
        this.controller = controller;
        this.session = session;
        this.buffer = buffer;
        running = false;
    }

    internal override void Execute()
    {
        running = true;
        new Thread(new ThreadStart(FlushLoop)).Start();
    }

    internal override int GetResultCode()
    {
        // Clearing the flag ends the loop after its current pass and sleep; the returned code is
        // always 0.
        running = false;
        return 0;
    }

    private void FlushLoop()
    {
        while (running)
        {
            try
            {
                if (buffer.Length > 0L)
                {
                    lock (this)
                    {
                        // The stream is copied and then emptied before the session sees the bytes.
                        byte[] pending = buffer.ToArray();
                        buffer.SetLength(0L);
                        session.OnDataReceived(pending);
                    }
                }
            }
            catch (Exception)
            {
            }
            Thread.Sleep(100);
        }
    }
}
