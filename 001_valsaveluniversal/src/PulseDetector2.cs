/// <summary>
/// Turns a stream of 16-bit audio samples into decoded bits, one sample per Process call. Each
/// sample is sliced against thresholds into a two-level signal. Changes of direction on that signal
/// are timed in samples and compared with decoder.SamplesPerBit to drive a three-stage sync kept in
/// decoder.State: 0 searching, 1 counting preamble pairs, 2 decoding. In stage 2, buffered
/// intervals are matched to half-bit and whole-bit shapes, and the bits go to decoder.WriteBit.
/// Callers check Process's return after each sample, then take bytes with GetOutputBytes. The Set
/// methods configure the decoder and burst handling.
/// </summary>
internal sealed class PulseDetector2 {
    private TapeCodec decoder;

    private int sampleIndex;
    private int edgeIndex;
    /// <summary>
    /// rawSamples, levelSamples, filteredSamples and spareSamples are 64-slot rings indexed by
    /// sampleIndex; levelSamples holds the sliced level, 32767 or -32768, or 0 after Reset.
    /// </summary>
    private double[] rawSamples;
    private double[] levelSamples;
    private long sampleCount;
    private int cycles;
    /// <summary>
    /// Direction of the level at edgeIndex: 1 rising, 2 falling, 0 flat. lastState keeps the
    /// direction of the last counted edge and is 0 only after Reset.
    /// </summary>
    private int currentState;
    /// <summary>
    /// Samples between the last two counted edges; 99999 marks that there was no earlier edge, so
    /// any InRange test that uses it fails.
    /// </summary>
    private int interval;
    private long lastEdgeSample;
    private int lastState;
    private int lastInterval;
    private int preambleCount;
    private int bitCounter;
    private byte outputBit;
    private byte lastBit;
    private bool collecting;
    /// <summary>
    /// Slicer bounds: a fixed ±300 until RecomputeThresholds replaces them with averages taken from
    /// peakMax and peakMin.
    /// </summary>
    private int upperThreshold;
    private int lowerThreshold;
    private int maxIndex;
    private int minIndex;
    private double[] peakMax;
    private double[] peakMin;
    private int overrideMode;
    private double[] filteredSamples;
    private int stage;
    /// <summary>
    /// A 48-slot ring of accepted preamble intervals, with a running sum and average used by the
    /// sync test.
    /// </summary>
    private int[] intervals;
    private int intervalIndex;
    private int intervalSum;
    private double intervalAverage;
    private long startSample;
    /// <summary>
    /// Each delayN holds the ring index N samples before sampleIndex; Process shifts them after
    /// every sample.
    /// </summary>
    private int delay1;
    private int delay2;
    private int delay3;
    private int delay4;
    private int delay5;
    private int delay6;
    private int delay7;
    private int delay8;
    private int holdOff;
    private double[] spareSamples;
    private int delay9;
    private int delay10;
    private int delay11;
    /// <summary>
    /// StartBurst sets burstState to 1 (armed). The first sync moves it to 2, where shortened syncs
    /// are allowed while burstCount lasts.
    /// </summary>
    private int burstCount;
    private int burstState;
    private int sensitivity;
    private int previousEdgeIndex;
    /// <summary>
    /// A 20-slot ring of edge intervals seen in stage 2; the entries from bitReadIndex up to
    /// bitWriteIndex are still undecoded.
    /// </summary>
    private int[] bitIntervals;
    private int bitWriteIndex;
    private int bitReadIndex;
    private int lastSymbol;
    private int cycleCount;
    private int cycleSum;

    internal PulseDetector2() {
        decoder = new TapeCodec();

        rawSamples = new double[64];
        levelSamples = new double[64];
        peakMax = new double[24];
        peakMin = new double[24];
        overrideMode = 0;
        filteredSamples = new double[64];
        intervals = new int[48];

        spareSamples = new double[64];

        sensitivity = 0;

        bitIntervals = new int[20];

        Reset();
    }

    internal string GetVersionString() {
        return StringTable3.GetString(461770960);
    }


    #region Common Functions

    internal void Reset() {
        decoder.ResetState();

        sampleIndex = 0;
        // edgeIndex trails sampleIndex by 10 samples, so the glitch fix in Process can still
        // rewrite a level before the edge test reads it. With sampleIndex 0, edgeIndex starts at
        // 54.
        edgeIndex = OffsetIndex(sampleIndex, 10, 64);

        sampleCount = 0;
        cycles = 0;
        currentState = 0;
        interval = 99999;
        lastEdgeSample = 0;
        lastState = 0;
        lastInterval = 99999;
        preambleCount = 0;

        // 2 means no bit yet; Invert maps 2 to 2, so nothing is emitted as 0 or 1 until a sync
        // sets lastBit.
        outputBit = 2;
        lastBit = 2;

        bitCounter = 0;
        collecting = false;

        for (int i = 0; i < 64; i++) {
            rawSamples[i] = 0;
            levelSamples[i] = 0;
            filteredSamples[i] = 0;
            spareSamples[i] = 0;
        }

        stage = 7;

        startSample = 0;

        ResetWindows(true);
        ResetIntervals();

        // Starting from sampleIndex 0, delay1 is 63, delay2 is 62, and so on.
        delay1 = OffsetIndex(sampleIndex, 1, 64);
        delay2 = OffsetIndex(sampleIndex, 2, 64);
        delay3 = OffsetIndex(sampleIndex, 3, 64);
        delay4 = OffsetIndex(sampleIndex, 4, 64);
        delay5 = OffsetIndex(sampleIndex, 5, 64);
        delay6 = OffsetIndex(sampleIndex, 6, 64);
        delay7 = OffsetIndex(sampleIndex, 7, 64);
        delay8 = OffsetIndex(sampleIndex, 8, 64);

        delay9 = OffsetIndex(sampleIndex, 9, 64);
        delay10 = OffsetIndex(sampleIndex, 10, 64);
        delay11 = OffsetIndex(sampleIndex, 11, 64);

        // Starts at 53, one slot behind edgeIndex.
        previousEdgeIndex = OffsetIndex(edgeIndex, 1, 64);

        holdOff = 0;
        StopBurst();
    }

    /// <summary>
    /// Restores the ±300 slicer and restarts both peak rings at slot 0. With false, the old peak
    /// values stay and are only overwritten as new peaks arrive.
    /// </summary>
    internal void ResetWindows(bool bSignalBuff) {
        upperThreshold = 300;
        lowerThreshold = -300;
        maxIndex = 0;
        minIndex = 0;

        if (bSignalBuff) {
            for (int i = 0; i < 24; i++) {
                peakMax[i] = 0;
                peakMin[i] = 0;
            }
        }
    }

    /// <summary>
    /// In Mode 1 the slicer stays at ±300. Otherwise each bound is half the mean of its 24 peak
    /// slots, in integer arithmetic: 24 maxima of 4000 give 96000/24/2 = 2000. Slots not yet
    /// written count as 0, so 21 maxima of 4000 give 84000/24/2 = 1750.
    /// </summary>
    internal void RecomputeThresholds() {
        if (decoder.Mode == 1) {
            upperThreshold = 300;
            lowerThreshold = -300;
            return;
        }
        upperThreshold = 0;
        lowerThreshold = 0;
        for (int i = 0; i < 24; i++) {
            upperThreshold += (int)peakMax[i];
            lowerThreshold += (int)peakMin[i];
        }
        upperThreshold = upperThreshold / 24 / 2;
        lowerThreshold = lowerThreshold / 24 / 2;
    }

    internal void ResetIntervals() {
        for (int i = 0; i < 48; i++) {
            intervals[i] = 0;
        }
        intervalIndex = 0;
        intervalSum = 0;
        intervalAverage = 0;
    }

    /// <summary>
    /// Adds one interval to the 48-slot running sum. A value outside the window is stored as 9999,
    /// which pulls intervalAverage far above the 0.45–0.55 bit test that sync requires.
    /// </summary>
    internal void RecordInterval(int value) {
        int lower = (int)(decoder.SamplesPerBit * 0.7 / 2.0);
        int upper = (int)(decoder.SamplesPerBit * 1.3 / 2.0);
        int nominal = (int)decoder.SamplesPerBit;

        // With SamplesPerBit 18, lower is 6 and upper starts at 11 but is raised to nominal+2 =
        // 20. So 5 or 21 become 9999, while 6 through 20 are kept.
        if (lower > nominal - 2) {
            lower = nominal - 2;
        }
        if (upper < nominal + 2) {
            upper = nominal + 2;
        }

        if (value < lower || value > upper) {
            value = 9999;
        }

        // The overwritten slot is subtracted first, so the sum always equals the total of all 48
        // slots; unfilled slots count as 0.
        intervalSum -= intervals[intervalIndex];
        intervalSum += value;

        intervals[intervalIndex] = value;
        intervalAverage = intervalSum / 48.0;

        intervalIndex = NextIndex(intervalIndex, 48);
    }

    /// <summary>
    /// On a rising edge (nType 1), scans back SamplesPerBit samples of filteredSamples from
    /// edgeIndex for the minimum; on a falling edge (2), for the maximum. The result goes into the
    /// matching 24-slot ring. Nothing is recorded when overrideMode is 2 or the decoder is in Mode
    /// 1.
    /// </summary>
    internal void RecordPeak(int nType) {
        if (overrideMode == 2 || decoder.Mode == 1) {
            return;
        }

        if (nType == 1) {
            int position = edgeIndex;
            double min = 32767.0;
            for (int i = 0; i < (int)decoder.SamplesPerBit; i++) {
                if (filteredSamples[position] < min) {
                    min = filteredSamples[position];
                }
                position--;
                // Walking backward wraps from 0 to 63; a SamplesPerBit above 64 makes the scan
                // revisit samples.
                if (position < 0) {
                    position = 63;
                }
            }

            peakMin[minIndex] = min;
            minIndex = NextIndex(minIndex, 24);
            return;
        }
        if (nType == 2) {
            int position = edgeIndex;
            double max = -32768.0;
            for (int i = 0; i < (int)decoder.SamplesPerBit; i++) {
                if (filteredSamples[position] > max) {
                    max = filteredSamples[position];
                }
                position--;
                if (position < 0) {
                    position = 63;
                }
            }
            peakMax[maxIndex] = max;
            maxIndex = NextIndex(maxIndex, 24);
        }
    }

    /// <summary>
    /// Empties the stage-2 interval ring by putting both indexes at 0.
    /// </summary>
    internal void ResetCycle() {
        for (int i = 0; i < 20; i++) {
            bitIntervals[i] = 0;
        }
        bitWriteIndex = 0;
        bitReadIndex = 0;
        lastSymbol = 1;
        cycleCount = 0;
        cycleSum = 0;
    }

    #endregion

    #region Processor Core Functions

    /// <summary>
    /// Edges are judged at edgeIndex, 10 samples behind the newest sample, so each edge is timed
    /// with a fixed lag. The return value comes from decoder.BufferReady after the sample is
    /// handled.
    /// </summary>
    internal bool Process(short sample) {
        rawSamples[sampleIndex] = sample;
        // filteredSamples is a plain copy of the raw sample here; RecordPeak reads peaks from it.
        filteredSamples[sampleIndex] = rawSamples[sampleIndex];

        // A slicer with hysteresis: at or above upperThreshold is high, at or below lowerThreshold
        // is low, and anything between repeats the previous sample's level, so noise inside the
        // band makes no edge.
        if (filteredSamples[sampleIndex] >= upperThreshold) {
            levelSamples[sampleIndex] = 32767.0;
        } else if (filteredSamples[sampleIndex] <= lowerThreshold) {
            levelSamples[sampleIndex] = -32768.0;
        } else {
            levelSamples[sampleIndex] = levelSamples[delay1];
        }

        // Below 2500 baud, a one-sample spike between two opposite levels (low-high-low or
        // high-low-high) is flattened at delay1, well before edgeIndex reaches that slot.
        if (decoder.BaudRate < 2500) {
            if (levelSamples[delay2] <= -32768.0 && levelSamples[delay1] >= 32767.0 && levelSamples[sampleIndex] <= -32768.0) {
                levelSamples[delay1] = -32768.0;
            } else if (levelSamples[delay2] >= 32767.0 && levelSamples[delay1] <= -32768.0 && levelSamples[sampleIndex] >= 32767.0) {
                levelSamples[delay1] = 32767.0;
            }
        }

        if (levelSamples[edgeIndex] > levelSamples[previousEdgeIndex]) {
            currentState = 1;
        } else if (levelSamples[edgeIndex] < levelSamples[previousEdgeIndex]) {
            currentState = 2;
        } else {
            currentState = 0;
        }

        // Only an edge opposite in direction to the last counted one is timed. The interval is the
        // sample count since that edge.
        if ((currentState == 1 && lastState == 2) || (currentState == 2 && lastState == 1)) {
            interval = (int)(sampleCount - lastEdgeSample);
            cycles = 0;

            // Searching: two half-bit intervals that add up to about one bit start preamble
            // counting. With SamplesPerBit 18, intervals of 9 and 9 pass: each lies in 4.5–13.5
            // and the sum lies in 13.5–22.5.
            if (decoder.State == 0) {
                if (InRange(interval + lastInterval, 0.75, 1.25) && InRange(interval, 0.25, 0.75) && InRange(lastInterval, 0.25, 0.75)) {
                    decoder.SetState(1);
                    preambleCount = 0;

                    // Peaks and interval history restart together with preambleCount, so 48
                    // counted pairs exactly fill the interval ring before the average is trusted.
                    ResetWindows(true);
                    ResetIntervals();

                    holdOff = 150;
                } else {
                    decoder.SetState(0);
                    ResetWindows(false);
                }
            } else if (decoder.State == 1) {
                // Sync is accepted in three ways. The first is a half-bit then a whole-bit
                // interval, after at least 48 preamble pairs with an average near half a bit. The
                // second is the same half/whole shape alone, while burstState is 2 with count
                // left. The third, at 16000 Hz and 3000 baud or more, is any interval of 0.85–1.25
                // bit after the full preamble checks.
                if (InRange(interval + lastInterval, 1.25, 1.75) && InRange(interval, 0.75, 1.25) && InRange(lastInterval, 0.25, 0.75) && preambleCount >= 48 && InRange(intervalAverage, 0.45, 0.55)
                    || (burstState == 2 && burstCount > 0 && InRange(interval + lastInterval, 1.25, 1.75) && InRange(interval, 0.75, 1.25) && InRange(lastInterval, 0.25, 0.75))
                    || (decoder.SampleRate == 16000 && decoder.BaudRate >= 3000 && InRange(interval, 0.85, 1.25) && preambleCount >= 48 && InRange(intervalAverage, 0.45, 0.55))) {
                    // Seeds lastBit with 1, so the first decoded shapes repeat or invert from 1.
                    lastBit = 1;
                    bitCounter = 0;
                    collecting = false;
                    decoder.SetState(2);

                    // Switches the slicer from ±300 to the preamble's peak averages, except in
                    // Mode 1.
                    RecomputeThresholds();

                    ResetCycle();

                    // For example, StartBurst(2) arms the burst. The first sync gives burstState 2
                    // and count 1; the second sync may take the short path, leaving count 0; the
                    // next sync resets burstState to 0.
                    if (burstState == 1) {
                        burstState = 2;
                    }

                    if (burstCount > 0) {
                        burstCount--;
                    } else {
                        burstState = 0;
                    }
                } else if (InRange(interval + lastInterval, 0.75, 1.25)) {
                    preambleCount++;
                    RecordPeak(currentState);

                    // Recomputes while maxIndex is 21, which happens after 21 maxima since the
                    // ring was reset and again each time the 24-slot ring wraps round.
                    if (maxIndex == 21) {
                        RecomputeThresholds();
                    }
                    RecordInterval(interval);
                } else {
                    decoder.SetState(0);
                    ResetWindows(false);
                }
            } else if (decoder.State == 2) {
                // Each interval is queued at bitWriteIndex. Decoding waits until at least five
                // earlier intervals are buffered, so the four read from bitReadIndex are always
                // filled.
                bitIntervals[bitWriteIndex] = interval;

                int first = bitReadIndex;
                int second = NextIndex(first, 20);
                int third = NextIndex(second, 20);
                int fourth = NextIndex(third, 20);
                int available = 0;

                // Counts buffered entries across the wrap: with write 2 and read 18, there are
                // 2+20-18 = 4.
                if (bitWriteIndex < bitReadIndex) {
                    available = bitWriteIndex + 20 - bitReadIndex;
                } else {
                    available = bitWriteIndex - bitReadIndex;
                }

                // Shapes are read relative to lastBit. A pair of half-bit intervals that adds up
                // to one bit repeats lastBit; a single whole-bit interval emits its inverse, which
                // becomes the new lastBit. Each branch advances bitReadIndex by the intervals it
                // used.
                if (available >= 5) {
                    // Above 3000 baud, the four-halves test uses a tighter 1.875–2.125 window and
                    // runs before the three-interval shapes. At those rates, a group that fits
                    // both a loose four-halves sum and a half-half-whole shape decodes as the
                    // latter.
                    if (decoder.BaudRate > 3000 && InRange(bitIntervals[first] + bitIntervals[second] + bitIntervals[third] + bitIntervals[fourth], 1.875, 2.125)) {
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 0;
                    } else if (decoder.BaudRate > 3000 && InRange(bitIntervals[first] + bitIntervals[second] + bitIntervals[third], 1.75, 2.25) && InRange(bitIntervals[first], 0.2, 0.8) && InRange(bitIntervals[second], 0.2, 0.8) && InRange(bitIntervals[third], 0.7, 1.3)) {
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        lastSymbol = 1;
                    } else if (decoder.BaudRate > 3000 && InRange(bitIntervals[first] + bitIntervals[second] + bitIntervals[third], 1.75, 2.25) && InRange(bitIntervals[first], 0.7, 1.3) && InRange(bitIntervals[second], 0.2, 0.8) && InRange(bitIntervals[third], 0.2, 0.8)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 0;
                    } else if (decoder.BaudRate > 3000 && InRange(bitIntervals[first] + bitIntervals[second], 1.75, 2.25) && InRange(bitIntervals[first], 0.7, 1.3) && InRange(bitIntervals[second], 0.7, 1.3)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 1;
                    } else if (InRange(bitIntervals[first] + bitIntervals[second] + bitIntervals[third] + bitIntervals[fourth], 1.75, 2.25)) {
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 0;
                    } else if (InRange(bitIntervals[first] + bitIntervals[second] + bitIntervals[third], 1.75, 2.25) && InRange(bitIntervals[first], 0.2, 0.8) && InRange(bitIntervals[second], 0.2, 0.8) && InRange(bitIntervals[third], 0.7, 1.3)) {
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        lastSymbol = 1;
                    } else if (InRange(bitIntervals[first] + bitIntervals[second] + bitIntervals[third], 1.75, 2.25) && InRange(bitIntervals[first], 0.7, 1.3) && InRange(bitIntervals[second], 0.2, 0.8) && InRange(bitIntervals[third], 0.2, 0.8)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 0;
                    } else if (InRange(bitIntervals[first] + bitIntervals[second], 1.75, 2.25) && InRange(bitIntervals[first], 0.7, 1.3) && InRange(bitIntervals[second], 0.7, 1.3)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 1;
                    } else if (InRange(bitIntervals[first] + bitIntervals[second], 0.75, 1.25)) {
                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 0;
                    } else if (InRange(bitIntervals[first], 0.75, 1.25)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 1;
                    } else if (InRange(bitIntervals[first], 0.75, 2.0)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 1;
                    } else if (InRange(bitIntervals[second] + bitIntervals[third], 0.75, 1.25)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = lastBit;
                        decoder.WriteBit(outputBit);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 0;
                    } else if (InRange(bitIntervals[second], 0.75, 2.0)) {
                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);

                        outputBit = Invert(lastBit);
                        decoder.WriteBit(outputBit);
                        lastBit = outputBit;
                        bitReadIndex = NextIndex(bitReadIndex, 20);
                        lastSymbol = 1;
                    } else {
                        // No shape fits, so sync is lost; ResetCycle clears the leftover intervals
                        // at the next sync.
                        decoder.SetState(0);
                        ResetWindows(false);
                    }
                }

                // The write index advances after decoding, so the interval just stored joins the
                // count from the next edge on.
                bitWriteIndex = NextIndex(bitWriteIndex, 20);

                // Peaks keep being recorded while decoding, so the thresholds follow changes in
                // signal level.
                RecordPeak(currentState);

                if (maxIndex == 21) {
                    RecomputeThresholds();
                }
            }

            lastEdgeSample = sampleCount;
            lastState = currentState;
            lastInterval = interval;
        } else if (currentState != 0 && lastState == 0) {
            lastEdgeSample = sampleCount;
            lastState = currentState;
            lastInterval = 99999;

            decoder.SetState(0);
            ResetWindows(false);
        }

        // cycles counts samples since the last counted edge. More than six bit times without an
        // edge drops sync; at SamplesPerBit 18 that is 108 samples.
        cycles++;
        if (cycles > decoder.SamplesPerBit * 6.0) {
            cycles = 0;
            decoder.SetState(0);
            ResetWindows(false);
        }

        // Shifts the taps so each delayN still points N samples behind the sampleIndex about to
        // advance.
        delay11 = delay10;
        delay10 = delay9;
        delay9 = delay8;
        delay8 = delay7;
        delay7 = delay6;
        delay6 = delay5;
        delay5 = delay4;
        delay4 = delay3;
        delay3 = delay2;
        delay2 = delay1;
        delay1 = sampleIndex;

        sampleIndex++;
        if (sampleIndex >= 64) {
            sampleIndex = 0;
        }

        previousEdgeIndex = edgeIndex;
        edgeIndex++;
        if (edgeIndex >= 64) {
            edgeIndex = 0;
        }

        sampleCount++;
        return decoder.BufferReady;
    }

    internal byte[] GetOutputBytes() {
        return decoder.TakeBuffer();
    }

    /// <summary>
    /// Returns the decoder's sync stage (0, 1 or 2, as set in Process), not its Mode.
    /// </summary>
    internal int GetMode() {
        return decoder.State;
    }
    #endregion

    #region Utility Functions

    private int NextIndex(int index, int length) {
        index++;
        if (index >= length) {
            index = 0;
        }
        return index;
    }

    /// <summary>
    /// Wraps a backward offset into range: (0-10)%64 is -10, +64 gives 54, %64 keeps 54.
    /// </summary>
    private int OffsetIndex(int index, int offset, int length) {
        return ((index - offset) % length + length) % length;
    }

    /// <summary>
    /// Bounds are fractions of a bit, inclusive: with SamplesPerBit 18, 0.75–1.25 accepts
    /// 13.5–22.5, so 14 through 22.
    /// </summary>
    private bool InRange(double value, double lowRange, double highRange) {
        if (value >= decoder.SamplesPerBit * lowRange && value <= decoder.SamplesPerBit * highRange) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Swaps 0 and 1; any other value, such as the unset 2, stays 2.
    /// </summary>
    private byte Invert(byte nParam) {
        if (nParam == 0) {
            return 1;
        }
        if (nParam == 1) {
            return 0;
        }
        return 2;
    }

    #endregion

    #region Configuration Functions

    /// <summary>
    /// Only 0 and 1 change the decoder; other values are ignored.
    /// </summary>
    internal void SetMode(int nParam) {
        if (nParam == 0) {
            decoder.SetMode(0);
            return;
        }
        if (nParam == 1) {
            decoder.SetMode(1);
        }
    }

    /// <summary>
    /// The baud rate set here picks the glitch fix (below 2500) and the extra sync and shape rules
    /// (3000 and above).
    /// </summary>
    internal void SetPower(int nParam) {
        decoder.SetBaudRate(nParam);
    }

    /// <summary>
    /// A value of 2 stops RecordPeak, so the thresholds are recomputed from the peaks already
    /// stored.
    /// </summary>
    internal void SetOverride(int nParam) {
        overrideMode = nParam;
    }

    /// <summary>
    /// 1 selects 16000 Hz; 0 and every other value select 44100 Hz.
    /// </summary>
    internal void SetSampleRate(int nParam) {
        if (nParam == 0) {
            decoder.SetSampleRate(44100);
            return;
        }
        if (nParam == 1) {
            decoder.SetSampleRate(16000);
            return;
        }
        decoder.SetSampleRate(44100);
    }

    /// <summary>
    /// A count below 1 clears any burst instead of arming one.
    /// </summary>
    internal void StartBurst(int counterParam) {
        if (counterParam < 1) {
            StopBurst();
            return;
        }

        burstState = 1;
        burstCount = counterParam;
    }

    internal void StopBurst() {
        burstState = 0;
        burstCount = 0;
    }

    internal void SetSensitivity(int nParam) {
        sensitivity = nParam;
    }

    #endregion
}
