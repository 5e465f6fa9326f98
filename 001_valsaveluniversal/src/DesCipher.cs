/*
 * Implements a DES-style 64-bit block cipher that encrypts each 8-byte block independently with
 * the same 8-byte key. The public Encrypt and Decrypt overloads take byte arrays, hex strings or
 * pairs of 32-bit words, convert them to bytes, and funnel them into the byte-array form. That
 * form calls EncryptBlock or DecryptBlock once per block. A block goes through InitialPermutation,
 * then sixteen Round calls with subkeys from CreateSubkeys, then a half swap and FinalPermutation.
 * Decryption differs only in using the subkeys in reverse order. The lookup tables are static and
 * read-only, and calls share no other state.
 */
using System;

internal static class DesCipher
{
    /// <summary>
    /// Bit positions in the permutation tables count from the most significant bit of a byte: a
    /// position p selects byte p / 8 and bit 7 - p % 8 (see PermuteBits). No Pc1Table entry has p %
    /// 8 == 7, so the lowest bit of each key byte is never read.
    /// </summary>
    private static readonly byte[] Pc1Table = new byte[] { 8, 16, 24, 32, 40, 48, 56, 17, 25, 33, 41, 49, 57, 0, 26, 34, 42, 50, 58, 1, 9, 35, 43, 51, 59, 2, 10, 18, 14, 22, 30, 38, 46, 54, 62, 21, 29, 37, 45, 53, 61, 6, 28, 36, 44, 52, 60, 5, 13, 3, 11, 19, 27, 4, 12, 20 };
    private static readonly byte[] Pc2Table = new byte[] { 5, 1, 27, 12, 19, 15, 11, 23, 6, 17, 31, 3, 9, 29, 4, 13, 21, 26, 2, 14, 22, 30, 7, 18, 62, 53, 42, 35, 59, 46, 54, 37, 51, 58, 45, 34, 60, 38, 63, 44, 55, 50, 36, 33, 41, 57, 47, 52 };
    /// <summary>
    /// A nonzero entry adds a second rotation in that round. With four zeros and twelve ones, the
    /// total is 4×1 + 12×2 = 28 rotations, which brings each 28-bit half back to its start.
    /// </summary>
    private static readonly byte[] ShiftTable = new byte[] { 0, 0, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 0 };
    private static readonly byte[] ExpansionTable = new byte[] { 4, 3, 2, 1, 0, 31, 8, 7, 6, 5, 4, 3, 12, 11, 10, 9, 8, 7, 16, 15, 14, 13, 12, 11, 20, 19, 18, 17, 16, 15, 24, 23, 22, 21, 20, 19, 28, 27, 26, 25, 24, 23, 0, 31, 30, 29, 28, 27 };
    private static readonly byte[] PermutationTable = new byte[] { 16, 27, 11, 28, 20, 19, 6, 15, 9, 30, 17, 4, 25, 22, 14, 0, 8, 2, 26, 31, 13, 23, 7, 1, 24, 3, 10, 21, 5, 29, 12, 18 };
    /// <summary>
    /// The "High" tables hold only multiples of 16 and the "Low" tables only values 0 to 15. Adding
    /// a High and a Low entry therefore packs two 4-bit outputs into one byte without overlap. Each
    /// table has 64 entries, one for each 6-bit input.
    /// </summary>
    private static readonly byte[] SBox1High = new byte[] { 224, 0, 64, 240, 208, 112, 16, 64, 32, 224, 240, 32, 176, 208, 128, 16, 48, 160, 160, 96, 96, 192, 192, 176, 80, 144, 144, 80, 0, 48, 112, 128, 64, 240, 16, 192, 224, 128, 128, 32, 208, 64, 96, 144, 32, 16, 176, 112, 240, 80, 192, 176, 144, 48, 112, 224, 48, 160, 160, 0, 80, 96, 0, 208 };
    private static readonly byte[] SBox2Low = new byte[] { 15, 3, 1, 13, 8, 4, 14, 7, 6, 15, 11, 2, 3, 8, 4, 14, 9, 12, 7, 0, 2, 1, 13, 10, 12, 6, 0, 9, 5, 11, 10, 5, 0, 13, 14, 8, 7, 10, 11, 1, 10, 3, 4, 15, 13, 4, 1, 2, 5, 11, 8, 6, 12, 7, 6, 12, 9, 0, 3, 5, 2, 14, 15, 9 };
    private static readonly byte[] SBox3High = new byte[] { 160, 208, 0, 112, 144, 0, 224, 144, 96, 48, 48, 64, 240, 96, 80, 160, 16, 32, 208, 128, 192, 80, 112, 224, 176, 192, 64, 176, 32, 240, 128, 16, 208, 16, 96, 160, 64, 208, 144, 0, 128, 96, 240, 144, 48, 128, 0, 112, 176, 64, 16, 240, 32, 224, 192, 48, 80, 176, 160, 80, 224, 32, 112, 192 };
    private static readonly byte[] SBox4Low = new byte[] { 7, 13, 13, 8, 14, 11, 3, 5, 0, 6, 6, 15, 9, 0, 10, 3, 1, 4, 2, 7, 8, 2, 5, 12, 11, 1, 12, 10, 4, 14, 15, 9, 10, 3, 6, 15, 9, 0, 0, 6, 12, 10, 11, 1, 7, 13, 13, 8, 15, 9, 1, 4, 3, 5, 14, 11, 5, 12, 2, 7, 8, 2, 4, 14 };
    private static readonly byte[] SBox5High = new byte[] { 32, 224, 192, 176, 64, 32, 16, 192, 112, 64, 160, 112, 176, 208, 96, 16, 128, 80, 80, 0, 48, 240, 240, 160, 208, 48, 0, 144, 224, 128, 144, 96, 64, 176, 32, 128, 16, 192, 176, 112, 160, 16, 208, 224, 112, 32, 128, 208, 240, 96, 144, 240, 192, 0, 80, 144, 96, 160, 48, 64, 0, 80, 224, 48 };
    private static readonly byte[] SBox6Low = new byte[] { 12, 10, 1, 15, 10, 4, 15, 2, 9, 7, 2, 12, 6, 9, 8, 5, 0, 6, 13, 1, 3, 13, 4, 14, 14, 0, 7, 11, 5, 3, 11, 8, 9, 4, 14, 3, 15, 2, 5, 12, 2, 9, 8, 5, 12, 15, 3, 10, 7, 11, 0, 14, 4, 1, 10, 7, 1, 6, 13, 0, 11, 8, 6, 13 };
    private static readonly byte[] SBox7High = new byte[] { 64, 208, 176, 0, 32, 176, 224, 112, 240, 64, 0, 144, 128, 16, 208, 160, 48, 224, 192, 48, 144, 80, 112, 192, 80, 32, 160, 240, 96, 128, 16, 96, 16, 96, 64, 176, 176, 208, 208, 128, 192, 16, 48, 64, 112, 160, 224, 112, 160, 144, 240, 80, 96, 0, 128, 240, 0, 224, 80, 32, 144, 48, 32, 192 };
    private static readonly byte[] SBox8Low = new byte[] { 13, 1, 2, 15, 8, 13, 4, 8, 6, 10, 15, 3, 11, 7, 1, 4, 10, 12, 9, 5, 3, 6, 14, 11, 5, 0, 0, 14, 12, 9, 7, 2, 7, 2, 11, 1, 4, 14, 1, 7, 9, 4, 12, 10, 14, 8, 2, 13, 0, 15, 6, 12, 10, 9, 13, 0, 15, 3, 3, 5, 5, 6, 8, 11 };

    internal static bool Encrypt(byte[] input, byte[] key, out byte[] output)
    {
        // Output is allocated before validation, so a false result still leaves a zero-filled
        // array of the input's length. A null input or key throws.
        output = new byte[input.Length];

        if (input.Length == 0 || input.Length % 8 != 0)
        {
            return false;
        }

        if (key.Length != 8)
        {
            return false;
        }

        if (input.Length == 8)
        {
            EncryptBlock(input, output, key);
        }
        else
        {
            // Each block is copied out and back because EncryptBlock works on whole 8-byte arrays;
            // subkeys are rebuilt for every block.
            byte[] block = new byte[8];
            byte[] result = new byte[8];

            for (int index = 0; index < input.Length / 8; index++)
            {
                Array.Copy(input, index * 8, block, 0, 8);
                EncryptBlock(block, result, key);
                Array.Copy(result, 0, output, index * 8, 8);
            }
        }

        return true;
    }

    internal static bool Encrypt(string input, string key, out string output)
    {
        output = string.Empty;
        int length;
        byte[] data;
        length = HexToBytes(input, out data);
        if (length == 0 || length % 8 != 0)
        {
            return false;
        }

        byte[] keyBytes;
        if (HexToBytes(key, out keyBytes) != 8)
        {
            return false;
        }

        byte[] result;
        if (!Encrypt(data, keyBytes, out result))
        {
            return false;
        }

        foreach (byte value in result)
        {
            // Each result byte is appended using the format string returned by StringTable3.gfm.
            output += value.ToString(StringTable3.gfm(461799645));
        }

        return true;
    }

    internal static bool Encrypt(uint dataLow, uint dataHigh, uint keyLow, uint keyHigh, out uint resultLow, out uint resultHigh)
    {
        byte[] data = new byte[8];
        byte[] keyBytes = new byte[8];
        resultLow = 0;
        resultHigh = 0;
        byte[] result;

        for (int index = 0; index < 4; index++)
        {
            // Packs little-endian: dataLow = 0x04030201 gives data[0..3] = 01 02 03 04, and
            // dataHigh fills bytes 4 to 7 the same way.
            data[index] = (byte)((dataLow >> (index * 8)) & 255);
            data[4 + index] = (byte)((dataHigh >> (index * 8)) & 255);
            keyBytes[index] = (byte)((keyLow >> (index * 8)) & 255);
            keyBytes[4 + index] = (byte)((keyHigh >> (index * 8)) & 255);
        }

        if (!Encrypt(data, keyBytes, out result))
        {
            return false;
        }

        for (int index = 0; index < 4; index++)
        {
            // Reads bytes 3 down to 0, shifting left each time, so result[0] ends up in the lowest
            // byte. This is the inverse of the packing above.
            resultLow = resultLow << 8;
            resultLow += result[3 - index];
            resultHigh = resultHigh << 8;
            resultHigh += result[7 - index];
        }

        return true;
    }

    internal static bool Decrypt(byte[] input, byte[] key, out byte[] output)
    {
        output = new byte[input.Length];

        if (input.Length == 0 || input.Length % 8 != 0)
        {
            return false;
        }

        if (key.Length != 8)
        {
            return false;
        }

        if (input.Length == 8)
        {
            DecryptBlock(input, output, key);
        }
        else
        {
            byte[] block = new byte[8];
            byte[] result = new byte[8];

            for (int index = 0; index < input.Length / 8; index++)
            {
                Array.Copy(input, index * 8, block, 0, 8);
                DecryptBlock(block, result, key);
                Array.Copy(result, 0, output, index * 8, 8);
            }
        }

        return true;
    }

    internal static bool Decrypt(string input, string key, out string output)
    {
        output = string.Empty;
        int length;
        byte[] data;
        length = HexToBytes(input, out data);
        if (length == 0 || length % 8 != 0)
        {
            return false;
        }

        byte[] keyBytes;
        if (HexToBytes(key, out keyBytes) != 8)
        {
            return false;
        }

        byte[] result;
        if (!Decrypt(data, keyBytes, out result))
        {
            return false;
        }

        foreach (byte value in result)
        {
            output += value.ToString(StringTable3.gfm(461799645));
        }

        return true;
    }

    internal static bool Decrypt(uint dataLow, uint dataHigh, uint keyLow, uint keyHigh, out uint resultLow, out uint resultHigh)
    {
        byte[] data = new byte[8];
        byte[] keyBytes = new byte[8];
        resultLow = 0;
        resultHigh = 0;
        byte[] result;

        for (int index = 0; index < 4; index++)
        {
            data[index] = (byte)((dataLow >> (index * 8)) & 255);
            data[4 + index] = (byte)((dataHigh >> (index * 8)) & 255);
            keyBytes[index] = (byte)((keyLow >> (index * 8)) & 255);
            keyBytes[4 + index] = (byte)((keyHigh >> (index * 8)) & 255);
        }

        if (!Decrypt(data, keyBytes, out result))
        {
            return false;
        }

        for (int index = 0; index < 4; index++)
        {
            resultLow = resultLow << 8;
            resultLow += result[3 - index];
            resultHigh = resultHigh << 8;
            resultHigh += result[7 - index];
        }

        return true;
    }

    internal static int HexToBytes(string hex, out byte[] bytes)
    {
        int index, count;
        // Characters that are not hex digits are skipped, not rejected. For example, "0A:ff" gives
        // the digits "0Aff" and the bytes {0x0A, 0xFF}, and the method returns 2.
        char[] chars = hex.ToCharArray();
        char[] digits = new char[hex.Length];

        for (index = 0, count = 0; index < hex.Length; index++)
        {
            if (chars[index] >= '0' && chars[index] <= '9')
            {
                digits[count++] = chars[index];
            }
            else if (chars[index] >= 'A' && chars[index] <= 'F')
            {
                digits[count++] = chars[index];
            }
            else if (chars[index] >= 'a' && chars[index] <= 'f')
            {
                digits[count++] = chars[index];
            }
        }

        int length = count / 2;
        bytes = new byte[length];
        // With an odd digit count such as "ABC", the array is still allocated (length 1,
        // zero-filled) but 0 is returned, which the callers treat as failure.
        if (count == 0 || count % 2 != 0)
        {
            return 0;
        }

        for (index = 0; index < count; index += 2)
        {
            // The parse cannot fail, because every character kept above is a hex digit.
            byte.TryParse(digits[index] + digits[index + 1].ToString(),
                System.Globalization.NumberStyles.HexNumber, null, out bytes[index / 2]);
        }

        return length;
    }

    private static void InitialPermutation(byte[] input, byte[] output)
    {
        // Input bytes are fed from last to first. Each call shifts every output byte left once, so
        // input[7]'s bit ends in the most significant position and input[0]'s in the least.
        AddInitialPermutationBits(input[7], output);
        AddInitialPermutationBits(input[6], output);
        AddInitialPermutationBits(input[5], output);
        AddInitialPermutationBits(input[4], output);
        AddInitialPermutationBits(input[3], output);
        AddInitialPermutationBits(input[2], output);
        AddInitialPermutationBits(input[1], output);
        AddInitialPermutationBits(input[0], output);
    }

    private static void AddInitialPermutationBits(byte value, byte[] output)
    {
        for (int index = 0; index < 8; index++)
        {
            // The byte compound shift drops the top bit. After eight calls any earlier contents of
            // output are gone, so it need not be zeroed first.
            output[index] <<= 1;
        }

        // Bits 6, 4, 2 and 0 of each input byte go to output bytes 0 to 3 (the left half). Bits 7,
        // 5, 3 and 1 go to bytes 4 to 7 (the right half).
        if ((value & 64) > 0)
        {
            output[0] |= 1;
        }

        if ((value & 16) > 0)
        {
            output[1] |= 1;
        }

        if ((value & 4) > 0)
        {
            output[2] |= 1;
        }

        if ((value & 1) > 0)
        {
            output[3] |= 1;
        }

        if ((value & 128) > 0)
        {
            output[4] |= 1;
        }

        if ((value & 32) > 0)
        {
            output[5] |= 1;
        }

        if ((value & 8) > 0)
        {
            output[6] |= 1;
        }

        if ((value & 2) > 0)
        {
            output[7] |= 1;
        }
    }

    private static void FinalPermutation(byte[] input, byte[] output)
    {
        // The bytes are fed in the interleaved order 4, 0, 5, 1, 6, 2, 7, 3. Bit i of each byte
        // always lands in output[i], and the first byte fed ends in the most significant position.
        AddFinalPermutationBits(input[4], output);
        AddFinalPermutationBits(input[0], output);
        AddFinalPermutationBits(input[5], output);
        AddFinalPermutationBits(input[1], output);
        AddFinalPermutationBits(input[6], output);
        AddFinalPermutationBits(input[2], output);
        AddFinalPermutationBits(input[7], output);
        AddFinalPermutationBits(input[3], output);
    }

    private static void AddFinalPermutationBits(byte value, byte[] output)
    {
        for (int index = 0; index < 8; index++)
        {
            output[index] <<= 1;

            if ((value & (1 << index)) > 0)
            {
                output[index]++;
            }
        }
    }

    private static void PermutedChoice1(byte[] key, byte[] output)
    {
        // Produces eight 7-bit groups, bytes 0 to 3 for one 28-bit half and 4 to 7 for the other.
        // The top bit of each byte stays 0.
        for (int index = 0; index < 8; index++)
        {
            PermuteBits(7 * index, Pc1Table, ref output[index], key, 7);
        }
    }

    private static void PermutedChoice2(byte[] key, byte[] output)
    {
        // Each subkey byte gets 6 bits in its low positions, so after the XOR in Feistel it stays
        // in 0 to 63, a valid S-box index.
        for (int index = 0; index < 8; index++)
        {
            PermuteBits(6 * index, Pc2Table, ref output[index], key, 6);
        }
    }

    private static void PermuteBits(int offset, byte[] table, ref byte output, byte[] input, int count)
    {
        output = 0;

        for (int index = 0; index < count; index++)
        {
            byte position = table[offset + index];

            byte mask = 1;
            // Shifts 7 - position % 8 times, so position % 8 == 0 gives mask 128 and 7 gives mask
            // 1.
            for (int bit = 7; bit > position % 8; bit--)
            {
                mask <<= 1;
            }

            if ((input[position / 8] & mask) > 0)
            {
                // Selected bits are written from the least significant bit upward, so the table
                // entry at offset + index sets bit index.
                output = (byte)(output | (1 << index));
            }
        }
    }

    private static void RotateKey(byte[] key)
    {
        for (int index = 0; index < 8; index++)
        {
            key[index] <<= 1;
        }

        // Each byte takes, into its freed low bit, the old bit 6 of the next byte, now at 128
        // after the shift. Byte 3 takes it from byte 0 and byte 7 from byte 4. This rotates each
        // 28-bit half left by one.
        if ((key[1] & 128) > 0)
        {
            key[0]++;
        }

        if ((key[2] & 128) > 0)
        {
            key[1]++;
        }

        if ((key[3] & 128) > 0)
        {
            key[2]++;
        }

        if ((key[0] & 128) > 0)
        {
            key[3]++;
        }

        if ((key[5] & 128) > 0)
        {
            key[4]++;
        }

        if ((key[6] & 128) > 0)
        {
            key[5]++;
        }

        if ((key[7] & 128) > 0)
        {
            key[6]++;
        }

        if ((key[4] & 128) > 0)
        {
            key[7]++;
        }

        // Masking must come after the carries above, which read bit 7; masking first would lose
        // them.
        for (int index = 0; index < 8; index++)
        {
            key[index] &= 127;
        }
    }

    private static void CreateSubkeys(byte[] key, byte[][] subkeys)
    {
        byte[] state = new byte[8];

        PermutedChoice1(key, state);

        for (int round = 0; round < 16; round++)
        {
            // Rounds with a zero ShiftTable entry rotate once and the others twice, always before
            // the round's subkey is taken.
            if (ShiftTable[round] > 0)
            {
                RotateKey(state);
            }

            RotateKey(state);
            PermutedChoice2(state, subkeys[round]);
        }
    }

    private static void CreateReversedSubkeys(byte[] key, byte[][] subkeys)
    {
        byte[] state = new byte[8];
        PermutedChoice1(key, state);

        for (int round = 0; round < 16; round++)
        {
            if (ShiftTable[round] > 0)
            {
                RotateKey(state);
            }

            RotateKey(state);
            // Uses the same schedule as CreateSubkeys but stores round r's key at 15 - r, so
            // running the unchanged round loop undoes encryption.
            PermutedChoice2(state, subkeys[15 - round]);
        }
    }

    private static void Feistel(byte[] block, byte[] output, byte[] subkey)
    {
        byte[] expanded = new byte[8];
        byte[] substituted = new byte[4];
        byte[] right = new byte[4];

        // Only the right half (bytes 4 to 7) feeds the function; ExpansionTable positions stay
        // below 32, so they index just these 4 bytes.
        Array.Copy(block, 4, right, 0, 4);
        for (int index = 0; index < 8; index++)
        {
            PermuteBits(index * 6, ExpansionTable, ref expanded[index], right, 6);
        }

        for (int index = 0; index < 8; index++)
        {
            expanded[index] ^= subkey[index];
        }

        substituted[0] = (byte)(SBox1High[expanded[0]] + SBox2Low[expanded[1]]);
        substituted[1] = (byte)(SBox3High[expanded[2]] + SBox4Low[expanded[3]]);
        substituted[2] = (byte)(SBox5High[expanded[4]] + SBox6Low[expanded[5]]);
        substituted[3] = (byte)(SBox7High[expanded[6]] + SBox8Low[expanded[7]]);

        for (int index = 0; index < 4; index++)
        {
            // The 32 substituted bits are permuted into output bytes 0 to 3; Round reads only
            // those four.
            PermuteBits(index * 8, PermutationTable, ref output[index], substituted, 8);
        }
    }

    private static void Round(byte[] input, byte[] output, byte[] subkey)
    {
        byte[] mixed = new byte[4];

        // New left = old right, and new right = old left XOR f(old right). Output must be a
        // different array from input, or bytes 0 to 3 would be overwritten before the XOR reads
        // them.
        Array.Copy(input, 4, output, 0, 4);
        Feistel(input, mixed, subkey);
        output[4] = (byte)(mixed[0] ^ input[0]);
        output[5] = (byte)(mixed[1] ^ input[1]);
        output[6] = (byte)(mixed[2] ^ input[2]);
        output[7] = (byte)(mixed[3] ^ input[3]);
    }

    private static void SwapHalves(byte[] block)
    {
        byte[] left = new byte[4];

        Array.Copy(block, left, 4);
        Array.Copy(block, 4, block, 0, 4);
        Array.Copy(left, 0, block, 4, 4);
    }

    private static void EncryptBlock(byte[] input, byte[] output, byte[] key)
    {
        byte[] state, next;
        byte[][] subkeys = new byte[16][];

        state = new byte[8];
        next = new byte[8];

        for (int index = 0; index < 16; index++)
        {
            subkeys[index] = new byte[8];
        }

        CreateSubkeys(key, subkeys);

        InitialPermutation(input, state);

        // The sixteen rounds alternate between state and next, so after the even count the result
        // is back in state.
        for (int index = 0; index < 8; index++)
        {
            Round(state, next, subkeys[index * 2]);
            Round(next, state, subkeys[(index * 2) + 1]);
        }

        // Swapping undoes the exchange done by the last round, as the Feistel structure requires
        // before the final permutation.
        SwapHalves(state);

        FinalPermutation(state, output);
    }

    private static void DecryptBlock(byte[] input, byte[] output, byte[] key)
    {
        byte[] state, next;
        byte[][] subkeys = new byte[16][];

        state = new byte[8];
        next = new byte[8];

        for (int index = 0; index < 16; index++)
        {
            subkeys[index] = new byte[8];
        }

        // Only the subkey order differs from EncryptBlock, so decrypting with the same key
        // restores the input block.
        CreateReversedSubkeys(key, subkeys);

        InitialPermutation(input, state);

        for (int index = 0; index < 8; index++)
        {
            Round(state, next, subkeys[index * 2]);
            Round(next, state, subkeys[(index * 2) + 1]);
        }

        SwapHalves(state);

        FinalPermutation(state, output);
    }
}
