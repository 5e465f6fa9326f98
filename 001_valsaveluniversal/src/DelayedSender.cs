using System;
using System.Threading;

/// <summary>
/// The resend timer of a device session: when no answer stops it within timeoutMs, it sends the
/// frame again, up to DeviceSession.InitialRetryLimit times per session retry count. After that
/// it gives up: during the handshake it releases the waiting handshake, which then fails; on a
/// ready link it ends the wait for the reply as a link error does.
/// </summary>
internal sealed class DelayedSender
{
    internal byte[] payload;
    internal int timeoutMs;
    private DeviceSession session;
    private Timer timer;
    private bool cancelled;

    internal DelayedSender(byte[] payload, int timeoutMs, DeviceSession session)
    {
        this.payload = payload;
        this.timeoutMs = timeoutMs;
        this.session = session;
    }

    internal void Start()
    {
        lock (this)
        {
            this.timer = new Timer(Elapsed, null, this.timeoutMs, Timeout.Infinite);
        }
    }

    internal void Cancel()
    {
        lock (this)
        {
            this.cancelled = true;
            if (this.timer != null)
            {
                this.timer.Dispose();
            }
        }
    }

    /// <summary>
    /// Moves the next resend to the full timeout plus extraWait from now.
    /// </summary>
    internal void SetExtraWait(int extraWait)
    {
        lock (this)
        {
            if (!this.cancelled && this.timer != null)
            {
                this.timer.Change(this.timeoutMs + extraWait, Timeout.Infinite);
            }
        }
    }

    private void Elapsed(object state)
    {
        lock (this)
        {
            if (this.cancelled)
            {
                return;
            }
        }
        if (this.session.RetryCount < DeviceSession.InitialRetryLimit)
        {
            this.session.RetryCount++;
            this.session.SendBytes(this.payload);
            lock (this)
            {
                if (!this.cancelled)
                {
                    this.timer.Change(this.timeoutMs, Timeout.Infinite);
                }
            }
            return;
        }
        Cancel();
        if (!this.session.IsReady)
        {
            lock (this.session.ReplyLock)
            {
                Monitor.PulseAll(this.session.ReplyLock);
            }
            return;
        }
        lock (this.session.ReadySignal)
        {
            Monitor.PulseAll(this.session.ReadySignal);
        }
        this.session.Host.RaiseError(ErrorCode4.CommError, String.Empty);
    }
}
