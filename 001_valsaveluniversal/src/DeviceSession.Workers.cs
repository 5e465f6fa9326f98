using System.Collections.Generic;
using System.Threading;

    sealed partial class DeviceSession
    {
        /// <summary>
        /// The reader ended its encrypted session: encryption is switched off.
        /// </summary>
        internal void Deactivate()
        {
            this.Host.ClearPendingKeyword();
        }

        /// <summary>
        /// Watchdog of a Bluetooth or serial receive buffer, restarted with every read: after
        /// IntervalMs without new bytes it drops an unfinished frame, so the next frame is read
        /// from its start.
        /// </summary>
        private sealed partial class SendQueueWorker2
        {
            private Timer timer;

            internal void Start()
            {
                this.timer = new Timer(Expire, null, SendQueueWorker2.IntervalMs, Timeout.Infinite);
            }

            internal void Stop()
            {
                lock (this)
                {
                    this.isStopped = true;
                    this.timer.Dispose();
                }
            }

            private void Expire(object state)
            {
                lock (this)
                {
                    if (!this.isStopped)
                    {
                        this.session.receiveBuffer.SetLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// The same watchdog for the receive buffer of a USB session.
        /// </summary>
        private sealed partial class ResponseWorker2
        {
            private Timer timer;

            internal void Start()
            {
                this.timer = new Timer(Expire, null, ResponseWorker2.IntervalMs, Timeout.Infinite);
            }

            internal void Stop()
            {
                lock (this)
                {
                    this.isStopped = true;
                    this.timer.Dispose();
                }
            }

            private void Expire(object state)
            {
                lock (this)
                {
                    if (!this.isStopped)
                    {
                        this.session.receiveBuffer.SetLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the queued packets one at a time on its own thread. A packet that goes out as a
        /// request marks the session as awaiting its reply, which refuses further requests; the
        /// next packet goes out once a whole message has come in, or when the reply wait ends
        /// because the reply arrived or the link failed (ReadySignal).
        /// </summary>
        internal sealed partial class ReceiveWorker2
        {
            internal void Start()
            {
                Thread thread = new Thread(Run);
                thread.IsBackground = true;
                thread.Start();
            }

            internal void Stop()
            {
                this.isStopped = true;
                lock (this.session.QueueSignal)
                {
                    Monitor.PulseAll(this.session.QueueSignal);
                }
                lock (this.session.ReadySignal)
                {
                    Monitor.PulseAll(this.session.ReadySignal);
                }
            }

            private void Run()
            {
                while (!this.isStopped)
                {
                    Packet next = null;
                    lock (this.session.QueueSignal)
                    {
                        lock (this.session.queueLock)
                        {
                            if (this.session.pendingPackets.Count > 0)
                            {
                                next = this.session.pendingPackets[0];
                                this.session.pendingPackets.RemoveAt(0);
                            }
                        }
                        if (next == null)
                        {
                            if (!this.isStopped)
                            {
                                Monitor.Wait(this.session.QueueSignal);
                            }
                            continue;
                        }
                    }
                    this.session.awaitingReply = true;
                    List<byte[]> before = this.session.outgoingChunks;
                    this.session.SendPacket(next);
                    lock (this.session.ReadySignal)
                    {
                        List<byte[]> sent = this.session.outgoingChunks;
                        if (sent != null && sent != before)
                        {
                            // A whole message clears awaitingReply without a pulse, so the wait
                            // looks again every 100 ms.
                            while (!this.isStopped && this.session.awaitingReply && this.session.outgoingChunks == sent)
                            {
                                if (Monitor.Wait(this.session.ReadySignal, 100))
                                {
                                    break;
                                }
                            }
                        }
                        this.session.awaitingReply = false;
                    }
                }
            }
        }
    }
