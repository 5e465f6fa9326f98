/*
 * Builds Triple DES on the single-DES routines of DesCipher3. Encryption runs encrypt with the
 * first key, decrypt with the second and encrypt with the third; decryption runs the inverse steps
 * in reverse order. Byte keys of 8, 16 or 24 bytes are split into three 8-byte keys. The text
 * variants parse hex, check the parsed lengths and format the output bytes. The word variants
 * handle one 64-bit block held as two uints with a two-key schedule, and MacBlocks chains
 * EncryptBlocks over the data.
 */
using System;

internal static class TripleDesHelper {
    internal static bool EncryptBlocks(byte[] data, byte[] key, out byte[] result) {
        result = new byte[data.Length];
        // result is allocated before the checks, so a false return still leaves a zero-filled
        // array of data.Length bytes.
        if (data.Length == 0 || data.Length % 8 != 0) {
            return false;
        }
        if (key.Length != 8 && key.Length != 16 && key.Length != 24) {
            return false;
        }

        byte[] firstKey = new byte[8];
        byte[] secondKey = new byte[8];
        byte[] thirdKey = new byte[8];
        Array.Copy(key, firstKey, 8);
        // An 8-byte key fills all three slots, so encrypt-decrypt-encrypt reduces to single DES. A
        // 16-byte key gives K1, K2, K1, and a 24-byte key gives K1, K2, K3.
        if (key.Length == 8) {
            Array.Copy(key, secondKey, 8);
        } else {
            Array.Copy(key, 8, secondKey, 0, 8);
        }
        if (key.Length == 24) {
            Array.Copy(key, 16, thirdKey, 0, 8);
        } else {
            Array.Copy(key, thirdKey, 8);
        }

        byte[] afterFirst;
        DesCipher3.Encrypt(data, firstKey, out afterFirst);
        byte[] afterSecond;
        DesCipher3.Decrypt(afterFirst, secondKey, out afterSecond);
        DesCipher3.Encrypt(afterSecond, thirdKey, out result);
        return true;
    }

    internal static bool EncryptText(string dataHex, string keyHex, out string result) {
        result = string.Empty;

        byte[] data;
        // The byte count returned by ParseHex, not the string length, is checked: data must be a
        // non-empty multiple of 8 bytes.
        int length = DesCipher3.ParseHex(dataHex, out data);
        if (length == 0 || length % 8 != 0) {
            return false;
        }

        byte[] key;
        length = DesCipher3.ParseHex(keyHex, out key);
        if (length != 8 && length != 16 && length != 24) {
            return false;
        }

        byte[] encrypted;
        if (!EncryptBlocks(data, key, out encrypted)) {
            return false;
        }
        foreach (byte value in encrypted) {
            // Each output byte is appended using a format string taken from StringTable3.
            result = result + value.ToString(StringTable3.GetString(461799645));
        }
        return true;
    }

    /// <summary>
    /// Handles a single block as left and right halves: encrypt with the first key pair, decrypt
    /// with the second, then encrypt with the first again. It returns true in every case.
    /// </summary>
    internal static bool EncryptWords(uint dataLeft, uint dataRight, uint firstKeyLeft, uint firstKeyRight, uint secondKeyLeft, uint secondKeyRight, out uint resultLeft, out uint resultRight) {
        uint stepLeft, stepRight;
        DesCipher3.EncryptBlock(dataLeft, dataRight, firstKeyLeft, firstKeyRight, out stepLeft, out stepRight);
        uint middleLeft, middleRight;
        DesCipher3.DecryptBlock(stepLeft, stepRight, secondKeyLeft, secondKeyRight, out middleLeft, out middleRight);
        DesCipher3.EncryptBlock(middleLeft, middleRight, firstKeyLeft, firstKeyRight, out resultLeft, out resultRight);
        return true;
    }

    /// <summary>
    /// Works like a CBC MAC: each 8-byte block is XORed with the previous cipher block, starting
    /// from zeros, then encrypted with EncryptBlocks, and the last cipher block is the result.
    /// Bytes past the last full block are not included, and empty data yields eight zero bytes.
    /// </summary>
    internal static bool MacBlocks(byte[] data, byte[] key, out byte[] result) {
        byte[] block = new byte[8];
        byte[] chain = new byte[8];
        Array.Clear(chain, 0, 8);

        int blockCount = data.Length / 8;
        for (int blockIndex = 0; blockIndex < blockCount; blockIndex++) {
            Array.Copy(data, blockIndex * 8, block, 0, 8);
            for (int i = 0; i < 8; i++) {
                block[i] ^= chain[i];
            }
            EncryptBlocks(block, key, out chain);
        }

        result = new byte[8];
        Array.Copy(chain, result, 8);
        return true;
    }

    internal static bool DecryptBlocks(byte[] data, byte[] key, out byte[] result) {
        result = new byte[data.Length];
        if (data.Length == 0 || data.Length % 8 != 0) {
            return false;
        }
        if (key.Length != 8 && key.Length != 16 && key.Length != 24) {
            return false;
        }

        byte[] firstKey = new byte[8];
        byte[] secondKey = new byte[8];
        byte[] thirdKey = new byte[8];
        Array.Copy(key, firstKey, 8);
        if (key.Length == 8) {
            Array.Copy(key, secondKey, 8);
        } else {
            Array.Copy(key, 8, secondKey, 0, 8);
        }
        if (key.Length == 24) {
            Array.Copy(key, 16, thirdKey, 0, 8);
        } else {
            Array.Copy(key, thirdKey, 8);
        }

        byte[] afterFirst;
        // Undoes EncryptBlocks by reversing the passes: decrypt with the third key, encrypt with
        // the second, decrypt with the first.
        DesCipher3.Decrypt(data, thirdKey, out afterFirst);
        byte[] afterSecond;
        DesCipher3.Encrypt(afterFirst, secondKey, out afterSecond);
        DesCipher3.Decrypt(afterSecond, firstKey, out result);
        return true;
    }

    /// <summary>
    /// Mirrors EncryptText with the same hex parsing, length checks and output format, but calls
    /// DecryptBlocks.
    /// </summary>
    internal static bool DecryptText(string dataHex, string keyHex, out string result) {
        result = string.Empty;

        byte[] data;
        int length = DesCipher3.ParseHex(dataHex, out data);
        if (length == 0 || length % 8 != 0) {
            return false;
        }

        byte[] key;
        length = DesCipher3.ParseHex(keyHex, out key);
        if (length != 8 && length != 16 && length != 24) {
            return false;
        }

        byte[] decrypted;
        if (!DecryptBlocks(data, key, out decrypted)) {
            return false;
        }
        foreach (byte value in decrypted) {
            result = result + value.ToString(StringTable3.GetString(461799645));
        }
        return true;
    }

    /// <summary>
    /// Inverse of EncryptWords, with the first key pair used for the outer two steps.
    /// </summary>
    internal static bool DecryptWords(uint dataLeft, uint dataRight, uint firstKeyLeft, uint firstKeyRight, uint secondKeyLeft, uint secondKeyRight, out uint resultLeft, out uint resultRight) {
        uint stepLeft, stepRight;
        DesCipher3.DecryptBlock(dataLeft, dataRight, firstKeyLeft, firstKeyRight, out stepLeft, out stepRight);
        uint middleLeft, middleRight;
        DesCipher3.EncryptBlock(stepLeft, stepRight, secondKeyLeft, secondKeyRight, out middleLeft, out middleRight);
        DesCipher3.DecryptBlock(middleLeft, middleRight, firstKeyLeft, firstKeyRight, out resultLeft, out resultRight);
        return true;
    }
}
