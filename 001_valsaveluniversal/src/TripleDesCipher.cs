/*
 * Provides DES and Triple-DES encryption and decryption over byte arrays, plus hex-string wrappers
 * that parse input through DataCodec, call the matching byte method, and format the result with
 * BitConverter. Key handling goes through ExpandKey, which turns 8-, 16- or 24-byte keys into the
 * 24-byte form Triple-DES needs. DesEncrypt and DesDecrypt switch to single DES when the key is 8
 * bytes. Each cipher here sets PaddingMode.None, so input must already be a multiple of 8 bytes;
 * PadAndEncrypt is the one method that pads before encrypting.
 */
using System;
using System.Security.Cryptography;

internal static class TripleDesCipher
{
  /// <summary>
  /// BuildDesKey clones this template, so each call gets its own 16-byte buffer and the shared
  /// array is never written.
  /// </summary>
  private static readonly byte[] DefaultKeyPlaceholder = new byte[16];

  /// <summary>
  /// Derives a 16-byte key from an 8-byte seed: the first half is the seed and the second half is
  /// each seed byte XOR 0xFF, so seed byte 0x3C puts 0xC3 at index+8. A seed of any other length
  /// returns an untouched copy of the template.
  /// </summary>
  internal static byte[] BuildDesKey(byte[] seed)
  {
    byte[] key = (byte[]) TripleDesCipher.DefaultKeyPlaceholder.Clone();
    if (seed.Length == 8)
    {
      for (int index = 0; index < 8; ++index)
      {
        key[index] = seed[index];
        key[index + 8] = (byte) ((int) seed[index] ^ (int) byte.MaxValue);
      }
    }
    return key;
  }

  internal static string BuildDesKeyHex(string seed)
  {
    return DataCodec.BytesToHex(TripleDesCipher.BuildDesKey(DataCodec.HexToBytes(seed)));
  }

  /// <summary>
  /// Builds the 24-byte K1|K2|K3 key: an 8-byte key K becomes K|K|K, a 16-byte key A|B becomes
  /// A|B|A, and a 24-byte key is copied whole.
  /// </summary>
  private static byte[] ExpandKey(byte[] key)
  {
    byte[] destinationArray = new byte[24];
    if (key.Length == 8)
    {
      Array.Copy((Array) key, 0, (Array) destinationArray, 0, 8);
      Array.Copy((Array) key, 0, (Array) destinationArray, 8, 8);
      Array.Copy((Array) key, 0, (Array) destinationArray, 16, 8);
    }
    else if (key.Length == 16)
    {
      Array.Copy((Array) key, (Array) destinationArray, 16);
      Array.Copy((Array) key, 0, (Array) destinationArray, 16, 8);
    }
    else if (key.Length == 24)
    {
      Array.Copy((Array) key, (Array) destinationArray, 16);
      Array.Copy((Array) key, 16, (Array) destinationArray, 16, 8);
    }
    return destinationArray;
  }

  internal static string EncryptHexData(string data, string key)
  {
    return DataCodec.BytesToHex(TripleDesCipher.PadAndEncrypt(DataCodec.HexToBytes(data), DataCodec.HexToBytes(key)));
  }

  /// <summary>
  /// Appends 1 to 8 pad bytes, each equal to the pad count, then encrypts with DesEncrypt. For
  /// example, 13 bytes get three 0x03 bytes to reach 16, while 16 bytes get a full extra block of
  /// eight 0x08 bytes.
  /// </summary>
  internal static byte[] PadAndEncrypt(byte[] data, byte[] key)
  {
    int length = 8 - data.Length % 8;
    int num = data.Length + length;
    byte[] destinationArray = new byte[num];
    Array.Copy((Array) data, 0, (Array) destinationArray, 0, data.Length);
    for (int index = 0; index < length; ++index)
      destinationArray[num - 1 - index] = (byte) length;
    return TripleDesCipher.DesEncrypt(destinationArray, key);
  }

  internal static string TripleDesEncryptHex(string data, string key)
  {
    byte[] dataBytes = TripleDesCipher.ParseHex(data);
    byte[] keyBytes = TripleDesCipher.ParseHex(key);
    // BitConverter.ToString renders the bytes as uppercase hex pairs, and the Replace strips the
    // StringTable3.gfm string from that text.
    return BitConverter.ToString(TripleDesCipher.TripleDesEncrypt(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
  }

  /// <summary>
  /// ECB with no padding, so the data length must be a multiple of 8. The IV is set, but ECB does
  /// not use it.
  /// </summary>
  internal static byte[] TripleDesEncrypt(byte[] data, byte[] key)
  {
    TripleDES tripleDes = (TripleDES) new TripleDESCryptoServiceProvider();
    tripleDes.IV = new byte[8];
    tripleDes.Padding = PaddingMode.None;
    tripleDes.Mode = CipherMode.ECB;
    tripleDes.Key = TripleDesCipher.ExpandKey(key);
    return tripleDes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
  }

  internal static byte[] TripleDesDecrypt(byte[] data, byte[] key)
  {
    TripleDES tripleDes = (TripleDES) new TripleDESCryptoServiceProvider();
    tripleDes.IV = new byte[8];
    tripleDes.Padding = PaddingMode.None;
    tripleDes.Mode = CipherMode.ECB;
    tripleDes.Key = TripleDesCipher.ExpandKey(key);
    return tripleDes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
  }

  internal static string TripleDesDecryptHex(string data, string key)
  {
    byte[] dataBytes = TripleDesCipher.ParseHex(data);
    byte[] keyBytes = TripleDesCipher.ParseHex(key);
    return BitConverter.ToString(TripleDesCipher.TripleDesDecrypt(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
  }

  internal static string DesEncryptHex(string data, string key)
  {
    byte[] dataBytes = TripleDesCipher.ParseHex(data);
    byte[] keyBytes = TripleDesCipher.ParseHex(key);
    return BitConverter.ToString(TripleDesCipher.DesEncrypt(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
  }

  /// <summary>
  /// An 8-byte key selects single DES in CBC mode with a zero IV; any other length is expanded by
  /// ExpandKey and run as Triple-DES CBC.
  /// </summary>
  internal static byte[] DesEncrypt(byte[] data, byte[] key)
  {
    if (key.Length == 8)
    {
      DES des = (DES) new DESCryptoServiceProvider();
      des.IV = new byte[8];
      des.Padding = PaddingMode.None;
      des.Mode = CipherMode.CBC;
      des.Key = key;
      return des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
    }
    TripleDES tripleDes = (TripleDES) new TripleDESCryptoServiceProvider();
    tripleDes.IV = new byte[8];
    tripleDes.Padding = PaddingMode.None;
    tripleDes.Mode = CipherMode.CBC;
    tripleDes.Key = TripleDesCipher.ExpandKey(key);
    return tripleDes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
  }

  internal static byte[] RetailMacEncrypt(byte[] data, byte[] key, byte[] initVector)
  {
    TripleDES tripleDes = (TripleDES) new TripleDESCryptoServiceProvider();
    byte[] iv = new byte[8];
    // Only the first 8 bytes of initVector are copied, so it must hold at least 8 bytes.
    Array.Copy((Array) initVector, (Array) iv, 8);
    tripleDes.IV = iv;
    tripleDes.Padding = PaddingMode.None;
    tripleDes.Mode = CipherMode.CBC;
    byte[] expandedKey = TripleDesCipher.ExpandKey(key);
    // The flag stays true only when all three 8-byte parts of the expanded key match, as with any
    // 8-byte key or a 16-byte key with equal halves. Such a key goes to
    // DesCipher2.EncryptCbcWithIv with the original key and IV instead of the TripleDES key
    // setter, which rejects it as weak.
    bool flag = true;
    for (int index = 0; index < 8; ++index)
    {
      if ((int) expandedKey[index] != (int) expandedKey[index + 8] || (int) expandedKey[index] != (int) expandedKey[index + 16] || (int) expandedKey[index + 8] != (int) expandedKey[index + 16])
      {
        flag = false;
        break;
      }
    }
    if (flag)
      return DesCipher2.EncryptCbcWithIv(data, key, initVector);
    tripleDes.Key = expandedKey;
    return tripleDes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
  }

  /// <summary>
  /// Inverse of DesEncrypt with the same key-length rule, so data encrypted there with a given key
  /// decrypts here with that key.
  /// </summary>
  internal static byte[] DesDecrypt(byte[] data, byte[] key)
  {
    if (key.Length == 8)
    {
      DES des = (DES) new DESCryptoServiceProvider();
      des.IV = new byte[8];
      des.Padding = PaddingMode.None;
      des.Mode = CipherMode.CBC;
      des.Key = key;
      return des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
    }
    TripleDES tripleDes = (TripleDES) new TripleDESCryptoServiceProvider();
    tripleDes.IV = new byte[8];
    tripleDes.Padding = PaddingMode.None;
    tripleDes.Mode = CipherMode.CBC;
    tripleDes.Key = TripleDesCipher.ExpandKey(key);
    return tripleDes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
  }

  internal static string DesDecryptHex(string data, string key)
  {
    byte[] dataBytes = TripleDesCipher.ParseHex(data);
    byte[] keyBytes = TripleDesCipher.ParseHex(key);
    return BitConverter.ToString(TripleDesCipher.DesDecrypt(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
  }

  private static byte[] ParseHex(string hex)
  {
    return DataCodec.HexToBytes(hex);
  }
}
