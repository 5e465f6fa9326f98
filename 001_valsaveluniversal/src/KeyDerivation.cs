/*
 * Builds a 16-byte block from two EncryptBlocks calls on the same input. The first 8 result bytes
 * use a copy of baseKey. The next 8 use that copy with bytes 0–3 and 8–11 XORed with 192.
 */
using System;

internal static class KeyDerivation
{
    internal static byte[] DeriveKeyBlock(byte[] input, byte[] baseKey)
    {
        byte[] derived = new byte[16];
        byte[] inputBlock = new byte[8];
        byte[] encrypted;
        byte[] workingKey = new byte[16];

        // Working on a copy leaves the caller's baseKey unmodified by the XOR steps.
        Array.Copy(baseKey, workingKey, 16);
        Array.Copy(input, inputBlock, 8);

        TripleDesHelper.EncryptBlocks(input, workingKey, out encrypted);
        Array.Copy(encrypted, derived, 8);

        workingKey[0] ^= 192;
        workingKey[1] ^= 192;
        workingKey[2] ^= 192;
        workingKey[3] ^= 192;
        workingKey[8] ^= 192;
        workingKey[9] ^= 192;
        workingKey[10] ^= 192;
        workingKey[11] ^= 192;
        TripleDesHelper.EncryptBlocks(input, workingKey, out encrypted);
        Array.Copy(encrypted, 0, derived, 8, 8);

        return derived;
    }
}
