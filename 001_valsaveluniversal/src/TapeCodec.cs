using System;

/// <summary>
/// Bit-level frame assembler for the audio reader. It fills one of two 2048-byte buffers
/// alternately, so a finished frame can be read while the next one is being written.
/// </summary>
internal sealed class TapeCodec
{
    internal int Mode;
    internal int SampleRate;
    internal int BaudRate;
    internal double SamplesPerBit;
    internal int State;
    internal byte[] BufferA;
    internal byte[] BufferB;
    internal byte[] ActiveBuffer;
    internal byte[] PreviousBuffer;
    internal int BufferPosition;
    internal int ReadyLength;
    internal int PayloadLength;
    internal int BlockType;
    internal int HeaderLength;
    internal byte BitMask;
    internal bool BufferReady;
    internal double QuarterPeriod;
    internal double TwoFifthsPeriod;
    internal double FortyFivePercentPeriod;
    internal double FiftyFivePercentPeriod;
    internal double SixTenthsPeriod;
    internal double ThreeQuartersPeriod;
    internal double OneAndQuarterPeriod;
    internal double OneAndThreeQuartersPeriod;
    internal double TwoAndQuarterPeriod;
    internal double SixPeriod;
    internal byte LastByte;
    internal bool HasLastByte;

    /// <summary>
    /// The defaults of 44100 samples per second and 4000 baud give 11.025 samples per bit.
    /// </summary>
    internal TapeCodec()
    {
        this.Mode = 0;
        this.SampleRate = 44100;
        this.SetBaudRate(4000);
        this.ResetState();
    }

    internal void ResetState()
    {
        this.State = 0;
        this.BufferA = new byte[0x800];
        this.BufferB = new byte[0x800];
        this.ActiveBuffer = this.BufferA;
        this.PreviousBuffer = null;
        this.BufferPosition = 0;
        this.ReadyLength = 0;
        this.BitMask = 0x80;
        this.BufferReady = false;
        this.PayloadLength = 0;
        this.BlockType = 0;
        this.HeaderLength = 0;
        this.LastByte = 0;
        this.HasLastByte = false;
    }

    /// <summary>
    /// Bits are written most-significant first into the current byte. Any value other than 0 or 1
    /// leaves that bit unchanged but still advances the mask.
    /// </summary>
    internal void WriteBit(byte A_0)
    {
        if (A_0 == 0)
        {
            this.ActiveBuffer[this.BufferPosition] = (byte)(this.ActiveBuffer[this.BufferPosition] & ~this.BitMask);
        }
        else if (A_0 == 1)
        {
            this.ActiveBuffer[this.BufferPosition] = (byte)(this.ActiveBuffer[this.BufferPosition] | this.BitMask);
        }
        this.BitMask = (byte)(this.BitMask >> 1);
        // Masking with 0x7f keeps the mask from carrying a sign bit, so after 0x01 it becomes 0,
        // which marks the byte as complete.
        this.BitMask &= 0x7f;
        if (this.BufferPosition < 2)
        {
            if (this.BufferPosition == 0)
            {
                this.LastByte = 0;
                this.HasLastByte = false;
            }
            else if (this.BufferPosition == 1)
            {
                this.LastByte = this.ActiveBuffer[0];
                this.HasLastByte = true;
            }
        }
        if (this.BitMask == 0)
        {
            this.BitMask = 0x80;
            // The position stops at 0x7ff, so extra bytes overwrite the last slot instead of
            // running past the 2048-byte buffer.
            if (this.BufferPosition < 0x7ff)
            {
                this.BufferPosition++;
            }
            // Only mode 1 parses block headers byte by byte. Mode 0 finishes a frame when the
            // state drops from 2 to 0.
            if (this.Mode != 0)
            {
                if (this.Mode == 1)
                {
                    this.TryAdvanceBlock();
                }
            }
        }
    }

    internal void SetState(int A_0)
    {
        int num = this.State;
        if (A_0 != this.State)
        {
            this.State = A_0;
            if (this.State == 0)
            {
                // In mode 0, leaving state 2 publishes the bytes written so far, but only if the
                // previous frame has already been taken.
                if (((this.Mode == 0) && (num == 2)) && !this.BufferReady)
                {
                    if (this.ActiveBuffer == this.BufferA)
                    {
                        this.ActiveBuffer = this.BufferB;
                        this.PreviousBuffer = this.BufferA;
                    }
                    else
                    {
                        this.ActiveBuffer = this.BufferA;
                        this.PreviousBuffer = this.BufferB;
                    }
                    this.BufferReady = true;
                    this.ReadyLength = this.BufferPosition;
                    this.BufferPosition = 0;
                    this.BitMask = 0x80;
                }
                this.BufferPosition = 0;
                this.BitMask = 0x80;
            }
            else if (this.State == 1)
            {
                this.BufferReady = false;
                this.PayloadLength = 0;
                this.HeaderLength = 0;
                this.BlockType = 0;
                this.BufferPosition = 0;
                this.BitMask = 0x80;
            }
            else if (this.State == 2)
            {
                this.LastByte = 0;
                this.HasLastByte = false;
            }
        }
    }

    /// <summary>
    /// Called after each complete byte in mode 1. Byte 0 picks the header length, bytes 1 to 3 give
    /// the little-endian payload length, and the frame is published once the header plus payload
    /// has arrived.
    /// </summary>
    internal bool TryAdvanceBlock()
    {
        if (this.BufferPosition == 1)
        {
            this.BlockType = this.ActiveBuffer[0];
            if (this.BlockType == 0x15)
            {
                this.HeaderLength = 4;
            }
            else if (this.BlockType == 0x16)
            {
                this.HeaderLength = 4;
            }
            else if (this.BlockType == 0x17)
            {
                this.HeaderLength = 4;
            }
            else if (this.BlockType == 0x18)
            {
                this.HeaderLength = 4;
            }
            else if (this.BlockType == 0x19)
            {
                this.HeaderLength = 4;
            }
            else if (this.BlockType == 0xf1)
            {
                this.HeaderLength = 3;
            }
            else if (this.BlockType == 0x55)
            {
                this.HeaderLength = 6;
            }
            else
            {
                this.SetState(0);
            }
        }
        if (this.BufferPosition == 4)
        {
            if (this.BlockType == 0x15)
            {
                this.PayloadLength = this.ActiveBuffer[1] & 0xff;
                this.PayloadLength |= (this.ActiveBuffer[2] & 0xff) << 8;
            }
            else if (this.BlockType == 0x16)
            {
                this.PayloadLength = this.ActiveBuffer[1] & 0xff;
                this.PayloadLength |= (this.ActiveBuffer[2] & 0xff) << 8;
            }
            else if (this.BlockType == 0x17)
            {
                this.PayloadLength = this.ActiveBuffer[1] & 0xff;
                this.PayloadLength |= (this.ActiveBuffer[2] & 0xff) << 8;
            }
            else if (this.BlockType == 0x18)
            {
                this.PayloadLength = this.ActiveBuffer[1] & 0xff;
                this.PayloadLength |= (this.ActiveBuffer[2] & 0xff) << 8;
            }
            else if (this.BlockType == 0x19)
            {
                this.PayloadLength = this.ActiveBuffer[1] & 0xff;
                this.PayloadLength |= (this.ActiveBuffer[2] & 0xff) << 8;
            }
            else if (this.BlockType == 0xf1)
            {
                this.PayloadLength = this.ActiveBuffer[1] & 0xff;
            }
            else if (this.BlockType == 0x55)
            {
                this.PayloadLength = this.ActiveBuffer[2] & 0xff;
                this.PayloadLength |= (this.ActiveBuffer[3] & 0xff) << 8;
            }
            // The payload is capped at 400 bytes. A declared length of 0x0500 (1280), for example,
            // is treated as 400.
            if (this.PayloadLength > 400)
            {
                this.PayloadLength = 400;
            }
        }
        else if ((this.BufferPosition > 4) && (this.BufferPosition >= (this.HeaderLength + this.PayloadLength)))
        {
            this.SetState(0);
            // If the previous frame has not been taken, the new frame is dropped and the same
            // buffer is reused.
            if (!this.BufferReady)
            {
                if (this.ActiveBuffer == this.BufferA)
                {
                    this.ActiveBuffer = this.BufferB;
                    this.PreviousBuffer = this.BufferA;
                }
                else
                {
                    this.ActiveBuffer = this.BufferA;
                    this.PreviousBuffer = this.BufferB;
                }
                this.BufferReady = true;
                this.BufferPosition = 0;
                this.BitMask = 0x80;
                this.ReadyLength = this.HeaderLength + this.PayloadLength;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a copy of the last published frame and frees the slot for the next one. It should
    /// only be called while BufferReady is true, since PreviousBuffer is null until a frame has
    /// been published.
    /// </summary>
    internal Byte[] TakeBuffer()
    {
        Byte[] numArray = new Byte[this.ReadyLength];
        Array.Copy(this.PreviousBuffer, numArray, numArray.Length);
        this.BufferReady = false;
        return numArray;
    }

    internal void SetMode(int A_0)
    {
        this.Mode = A_0;
    }

    internal void SetBaudRate(int A_0)
    {
        this.BaudRate = A_0;
        this.SamplesPerBit = ((double)this.SampleRate) / ((double)this.BaudRate);
        this.RecalculateTimings();
    }

    internal void SetSampleRate(int A_0)
    {
        this.SampleRate = A_0;
        this.SamplesPerBit = ((double)this.SampleRate) / ((double)this.BaudRate);
        this.RecalculateTimings();
    }

    /// <summary>
    /// These thresholds are fractions of one bit period, for example 0.25 × 11.025 ≈ 2.76 samples,
    /// and must be recomputed whenever the rate or baud changes.
    /// </summary>
    internal void RecalculateTimings()
    {
        this.QuarterPeriod = this.SamplesPerBit * 0.25;
        this.TwoFifthsPeriod = this.SamplesPerBit * 0.4;
        this.FortyFivePercentPeriod = this.SamplesPerBit * 0.45;
        this.FiftyFivePercentPeriod = this.SamplesPerBit * 0.55;
        this.SixTenthsPeriod = this.SamplesPerBit * 0.6;
        this.ThreeQuartersPeriod = this.SamplesPerBit * 0.75;
        this.OneAndQuarterPeriod = this.SamplesPerBit * 1.25;
        this.OneAndThreeQuartersPeriod = this.SamplesPerBit * 1.75;
        this.TwoAndQuarterPeriod = this.SamplesPerBit * 2.25;
        this.SixPeriod = this.SamplesPerBit * 6.0;
    }

    internal static string ToHexString(byte[] A_0)
    {
        return BitConverter.ToString(A_0).Replace(StringTable3.Get(461799908), string.Empty).ToUpper();
    }

    internal string GetDescription()
    {
        return StringTable3.Get(461784609);
    }
}
