using System;
using System.Security.Cryptography;

/// <summary>
/// Single DES in CBC mode with a given initial vector and no padding. TripleDesCipher uses it
/// when the three parts of a triple-DES key are equal, which TripleDES refuses as a weak key and
/// which makes triple DES collapse to single DES under the first eight key bytes.
/// </summary>
internal static class DesCipher2
{
    internal static byte[] EncryptCbcWithIv(byte[] data, byte[] key, byte[] initVector)
    {
        byte[] singleKey = new byte[8];
        Array.Copy(key, singleKey, 8);
        byte[] iv = new byte[8];
        Array.Copy(initVector, iv, 8);
        DES des = new DESCryptoServiceProvider();
        des.Padding = PaddingMode.None;
        des.Mode = CipherMode.CBC;
        des.IV = iv;
        des.Key = singleKey;
        return des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
    }
}
