/*
 * Triple DES built from DesCipher3's single-DES routines in encrypt-decrypt-encrypt order, over
 * byte arrays, hex strings and single 64-bit blocks held as two uint halves. The byte-array forms
 * split an 8-, 16- or 24-byte key into three 8-byte subkeys and return false for bad data or key
 * lengths. The hex forms parse both strings, apply the same checks and rebuild the result as hex.
 * ComputeMac chains TripleDesEncrypt over 8-byte blocks, and the block forms take two keys and
 * return true.
 */
namespace VelleRex
{
	internal static class TripleDesCrypto2
	{
		internal static bool TripleDesEncrypt(byte[] data, byte[] key, out byte[] result)
		{
			// result is allocated before validation, so a false return still leaves a zero-filled
			// array of data's length.
			result = new byte[data.Length];
			if (data.Length == 0 || data.Length % 8 != 0)
			{
				return false;
			}
			if (key.Length != 8 && key.Length != 16 && key.Length != 24)
			{
				return false;
			}
			byte[] array = new byte[8];
			byte[] array2 = new byte[8];
			byte[] array3 = new byte[8];
			// Subkey split: an 8-byte key gives K1=K2=K3; 16 bytes gives K1, K2 and K3=K1; 24
			// bytes gives three separate subkeys.
			System.Array.Copy(key, array, 8);
			if (key.Length == 8)
			{
				System.Array.Copy(key, array2, 8);
			}
			else
			{
				System.Array.Copy(key, 8, array2, 0, 8);
			}
			if (key.Length == 24)
			{
				System.Array.Copy(key, 16, array3, 0, 8);
			}
			else
			{
				System.Array.Copy(key, array3, 8);
			}
			byte[] array4;
			DesCipher3.Encrypt(data, array, out array4);
			byte[] array5;
			DesCipher3.Decrypt(array4, array2, out array5);
			DesCipher3.Encrypt(array5, array3, out result);
			return true;
		}

		internal static bool TripleDesEncryptHex(string s, string keyHex, out string result)
		{
			result = string.Empty;
			// ParseHex returns the byte count, which must be a nonzero multiple of 8 before the
			// key is parsed.
			int length = DesCipher3.ParseHex(s, out byte[] array);
			if (length == 0 || length % 8 != 0)
			{
				return false;
			}
			length = DesCipher3.ParseHex(keyHex, out byte[] array2);
			switch (length)
			{
				case 8:
				case 16:
				case 24:
					if (!TripleDesEncrypt(array, array2, out byte[] array3))
					{
						return false;
					}
					foreach (byte b in array3)
					{
						// Each result byte is appended using the format string from StringTable3;
						// a false return leaves result empty.
						result += b.ToString(StringTable3.gfm(461799645));
					}
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Two-key form on a single block: encrypt with key 1, decrypt with key 2, then encrypt
		/// with key 1 again.
		/// </summary>
		internal static bool TripleDesEncryptBlock(uint dataHigh, uint dataLow, uint key1High, uint key1Low,
			uint key2High, uint key2Low, out uint resultHigh, out uint resultLow)
		{
			DesCipher3.EncryptBlock(dataHigh, dataLow, key1High, key1Low, out uint num, out uint num2);
			DesCipher3.DecryptBlock(num, num2, key2High, key2Low, out num, out num2);
			DesCipher3.EncryptBlock(num, num2, key1High, key1Low, out resultHigh, out resultLow);
			return true;
		}

		/// <summary>
		/// Chains over data: each 8-byte block is XORed with the previous output (zeros for the
		/// first block) and triple-DES encrypted, and the last output is the result. With 16 bytes,
		/// block 2 is XORed with the encryption of block 1 before it is encrypted.
		/// </summary>
		internal static bool ComputeMac(byte[] data, byte[] key, out byte[] result)
		{
			byte[] array = new byte[8];
			byte[] array2 = new byte[8];
			System.Array.Clear(array2, 0, 8);
			// Integer division, so bytes past the last full block are not used, and data shorter
			// than 8 bytes yields eight zero bytes.
			int num = data.Length / 8;
			for (int i = 0; i < num; i++)
			{
				System.Array.Copy(data, i * 8, array, 0, 8);
				for (int j = 0; j < 8; j++)
				{
					array[j] ^= array2[j];
				}
				TripleDesEncrypt(array, key, out array2);
			}
			result = new byte[8];
			System.Array.Copy(array2, result, 8);
			return true;
		}

		/// <summary>
		/// Inverse of TripleDesEncrypt: the subkeys are applied in reverse order (third, second,
		/// first), with the direction of each step reversed.
		/// </summary>
		internal static bool TripleDesDecrypt(byte[] data, byte[] key, out byte[] result)
		{
			result = new byte[data.Length];
			if (data.Length == 0 || data.Length % 8 != 0)
			{
				return false;
			}
			if (key.Length != 8 && key.Length != 16 && key.Length != 24)
			{
				return false;
			}
			byte[] array = new byte[8];
			byte[] array2 = new byte[8];
			byte[] array3 = new byte[8];
			System.Array.Copy(key, array, 8);
			if (key.Length == 8)
			{
				System.Array.Copy(key, array2, 8);
			}
			else
			{
				System.Array.Copy(key, 8, array2, 0, 8);
			}
			if (key.Length == 24)
			{
				System.Array.Copy(key, 16, array3, 0, 8);
			}
			else
			{
				System.Array.Copy(key, array3, 8);
			}
			byte[] array4;
			DesCipher3.Decrypt(data, array3, out array4);
			byte[] array5;
			DesCipher3.Encrypt(array4, array2, out array5);
			DesCipher3.Decrypt(array5, array, out result);
			return true;
		}

		internal static bool TripleDesDecryptHex(string s, string keyHex, out string result)
		{
			result = string.Empty;
			int length = DesCipher3.ParseHex(s, out byte[] array);
			if (length == 0 || length % 8 != 0)
			{
				return false;
			}
			length = DesCipher3.ParseHex(keyHex, out byte[] array2);
			switch (length)
			{
				case 8:
				case 16:
				case 24:
					if (!TripleDesDecrypt(array, array2, out byte[] array3))
					{
						return false;
					}
					foreach (byte b in array3)
					{
						result += b.ToString(StringTable3.gfm(461799645));
					}
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Inverse of TripleDesEncryptBlock: decrypt with key 1, encrypt with key 2, then decrypt
		/// with key 1.
		/// </summary>
		internal static bool TripleDesDecryptBlock(uint dataHigh, uint dataLow, uint key1High, uint key1Low,
			uint key2High, uint key2Low, out uint resultHigh, out uint resultLow)
		{
			DesCipher3.DecryptBlock(dataHigh, dataLow, key1High, key1Low, out uint num, out uint num2);
			DesCipher3.EncryptBlock(num, num2, key2High, key2Low, out num, out num2);
			DesCipher3.DecryptBlock(num, num2, key1High, key1Low, out resultHigh, out resultLow);
			return true;
		}
	}
}
