/*
 * Encrypts with AES through RijndaelManaged with no padding mode, in two forms: single-pass ECB,
 * and CBC chained by hand over a raw ECB transform. The hex variants decode both input and key
 * from hex with HexCodec, call the byte version and return the ciphertext as hex.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal sealed class AesCipher
{

	#region aes
	//AES ECB, zero-padded to one block
	internal static Byte[] EncryptEcb(Byte[] src, Byte[] key)
	{
		using (RijndaelManaged AesFixed = new RijndaelManaged())
		{
			AesFixed.Key = key;
			AesFixed.Padding = PaddingMode.None;
			AesFixed.Mode = CipherMode.ECB;
			ICryptoTransform ct = AesFixed.CreateEncryptor(AesFixed.Key, AesFixed.IV);

			using (MemoryStream msEncrypt = new MemoryStream())
			{
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, ct, CryptoStreamMode.Write))
				{
					csEncrypt.Write(src, 0, src.Length);
					// Zero-fill applies only to inputs under 16 bytes; longer inputs must already
					// be a whole number of blocks, because PaddingMode.None makes FlushFinalBlock
					// reject a partial last block.
					if (src.Length < 16)
					{
						for (Int32 i = src.Length; i < 16; i++)
						{
							csEncrypt.WriteByte(0x0);
						}
					}
					csEncrypt.FlushFinalBlock();
					return msEncrypt.ToArray();
				}
			}
		}
	}

	//AES ECB
	internal static String EncryptEcbHex(String encode, String key)
	{
		Byte[] bSrc = HexCodec.HexToBytes(encode);
		Byte[] bKey = HexCodec.HexToBytes(key);
		return HexCodec.BytesToHex(EncryptEcb(bSrc, bKey));
	}

	//AES CBC
	internal static Byte[] EncryptCbc(Byte[] src, Byte[] key)
	{
		Int32 i, j;
		Byte[] resultfull = new Byte[src.Length];
		Byte[] ctx = new Byte[16];
		Byte[] result = new Byte[16];

		using (RijndaelManaged AesCbc = new RijndaelManaged())
		{
			AesCbc.Key = key;
			AesCbc.Padding = PaddingMode.None;
			AesCbc.Mode = CipherMode.ECB;
			ICryptoTransform ct = AesCbc.CreateEncryptor(AesCbc.Key, AesCbc.IV);

			// Each 16-byte block is XORed with the previous ciphertext block held in result, which
			// is all zeros before the first block, then encrypted in ECB. src is therefore read in
			// whole blocks and should be a multiple of 16 bytes, and the output has the same
			// length.
			for (i = 0; i < src.Length; i = i + 16)
			{
				for (j = 0; j < 16; j++)
				{
					ctx[j] = (Byte)(src[i + j] ^ result[j]);
				}
				ct.TransformBlock(ctx, 0, 16, result, 0);

				for (Int32 k = 0; k < 16; k++)
				{
					resultfull[i + k] = result[k];
				}

			}
			return resultfull;
		}
	}

	//AES CBC
	internal static String EncryptCbcHex(String encode, String key)
	{
		Byte[] bSrc = HexCodec.HexToBytes(encode);
		Byte[] bKey = HexCodec.HexToBytes(key);
		Byte[] clearcontent = EncryptCbc(bSrc, bKey);
		return HexCodec.BytesToHex(clearcontent);
	}
	#endregion
}
