/*
 * Captures microphone audio through NAudio and feeds every 16-bit sample to a PulseDetector2. Each
 * frame the detector completes is checked for length and checksum, trimmed of trailing bytes,
 * logged, and then, if it passed, sent to the IDataListener given at construction as either a
 * control message or a data message. StartRecording calls StopRecording first, so a restart does
 * not leave two captures running.
 */
using System;

using NAudio.Wave;


internal sealed class AudioRecorder
{
    private IDataListener listener;
    private WaveInEvent waveIn;
    /// <summary>
    /// Holds the most recent frame taken from the detector, replaced by its trimmed copy once the
    /// checks pass; it is kept between callbacks.
    /// </summary>
    private byte[] session;
    private PulseDetector2 pulseDetector;

    internal AudioRecorder(IDataListener listener)
    {
        this.listener = listener;
        // The detector is created and configured once here and is reused by every later capture,
        // so its state carries across StartRecording calls.
        pulseDetector = new PulseDetector2();
        pulseDetector.SetSampleRate(0);
        pulseDetector.SetMode(0);
        pulseDetector.SetPower(7350);
    }

    internal void StartRecording()
    {
        StopRecording();

        // Any failure creating or starting the capture device is swallowed, so the recorder stays
        // silent and reports no error.
        try
        {
            waveIn = new WaveInEvent();
            waveIn.WaveFormat = new WaveFormat(44100, 16, 1); // 44100Hz, 16bits, mono
            waveIn.DataAvailable += new EventHandler<WaveInEventArgs>(microphone_DataAvailable);
            waveIn.StartRecording();
        }
        catch (Exception)
        {
        }
    }

    private void microphone_DataAvailable(object sender, WaveInEventArgs e)
    {
        int bytesRecorded = e.BytesRecorded;
        // Each sample takes two bytes, so a 4410-byte buffer becomes 2205 shorts.
        short[] data = new short[bytesRecorded / 2];
        Buffer.BlockCopy(e.Buffer, 0, data, 0, bytesRecorded);

        for (int i = 0; i < data.Length; i++)
        {
            // Samples go in one at a time and the detector keeps its progress between buffers, so
            // one frame may span several callbacks.
            if (pulseDetector.Process(data[i])) // gets a complete protocol message
            {
                session = pulseDetector.GetOutputBytes();

                bool isCorrupt = false;

                // Frames shorter than four bytes are corrupt. A first byte of 0xF1 marks a
                // four-byte control frame: byte 3 must equal the checksum of bytes 0 to 2, and
                // anything after byte 3 is cut off.
                if (session.Length >= 4)
                {
                    if (session[0] == 0xF1)
                    {
                        byte[] temp = new byte[3];
                        Array.Copy(session, temp, temp.Length);
                        if (Checksum2.Compute(temp) != session[temp.Length])
                        {
                            isCorrupt = true;
                        }
                        else
                        {
                            byte[] temp0 = new byte[4];
                            Array.Copy(session, temp0, temp0.Length);
                            session = temp0;
                        }
                    }
                    else if (session.Length >= 5)
                    {
                        // Data frames carry a big-endian payload length in bytes 2 and 3 and total
                        // 5 + length bytes. For length 3, bytes 0 to 6 are checksummed against
                        // byte 7 and the frame is trimmed to 8 bytes.
                        int length = (session[2] & 0xff) << 8 | (session[3] & 0xff);

                        if (session.Length >= 5 + length)
                        {
                            byte[] temp = new byte[5 + length - 1];
                            Array.Copy(session, temp, temp.Length);
                            if (Checksum2.Compute(temp) != session[temp.Length])
                            {
                                isCorrupt = true;
                            }
                            else
                            {
                                byte[] temp2 = new byte[5 + length];
                                Array.Copy(session, temp2, temp2.Length);
                                session = temp2;
                            }
                        }
                        else if (session[0] == 0x51 && (session[1] & 0x80) != 0)
                        {
                            length--;
                            if (session.Length >= 5 + length)
                            {
                                byte[] temp = new byte[5 + length - 1];
                                Array.Copy(session, 0, temp, 0, temp.Length);
                                if (Checksum2.Compute(temp) != session[temp.Length])
                                {
                                    isCorrupt = true;
                                }
                                else
                                {
                                    byte[] temp2 = new byte[5 + length];
                                    Array.Copy(session, 0, temp2, 0, 5 + length);
                                    session = temp2;
                                }
                            }
                            else
                            {
                                isCorrupt = true;
                            }
                        }
                        else
                        {
                            isCorrupt = true;
                        }
                    }
                    else
                    {
                        isCorrupt = true;
                    }
                }
                else
                {
                    isCorrupt = true;
                }

                // Corrupt frames are logged untrimmed, with a marker, and are not dispatched.
                listener.OnLog("Message> " + Codec.GetBytesAsString(session) + (isCorrupt ? " CORRUPT MESSAGE " : string.Empty));
                DebugLog.WriteLog("Message> " + Codec.GetBytesAsString(session) + (isCorrupt ? " CORRUPT MESSAGE " : string.Empty));

                if (!isCorrupt)
                {
                    if (session[0] == 0xF1)
                    {
                        listener.OnControlMessageReceived(new BytePairCombiner(session[1], session[2]));
                    }
                    else
                    {
                        // The payload is bytes 4 onward, sized by the length field, so the
                        // checksum byte is left out.
                        byte [] message = new byte[(session[2] & 0xff) << 8 | session[3] & 0xff];
                        Array.Copy(session, 4, message, 0, message.Length);
                        listener.OnMessageReceived(new OutboundPacket(session[0], session[1], message));
                    }
                }
            }
        }
    }

    internal void StopRecording()
    {
        // Does nothing if recording was never started. The capture object is kept, so the next
        // StartRecording stops it again before creating a new one.
        if (waveIn != null)
        {
            waveIn.StopRecording();
        }
    }
}
