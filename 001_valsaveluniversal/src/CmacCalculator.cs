/*
 * Computes an 8-byte CBC-style MAC over length bytes of data starting at offset, finishing with
 * one subkey taken from a zero block; every block step runs through TripleDesDecrypt with the same
 * key.
 */
using System;

internal static class CmacCalculator
{
	internal static byte[] ComputeCmac(byte[] data, int offset, int length, byte[] key)
	{
		int i, j;
		byte[] block, subkey;
		byte[] mac = new byte[8];
		block = new byte[8];
		byte[] encryptedZero;

		VelleRex.TripleDesCrypto2.TripleDesDecrypt(block, key, out encryptedZero);

		byte rb;
		// The subkey is the zero-block result shifted left one bit, with 0x1B folded into the last
		// byte when the top bit shifts out.
		if ((encryptedZero[0] & 0x80) == 0x80)
		{
			rb = 0x1B;
		}
		else
		{
			rb = 0;
		}

		subkey = new byte[8];
		for (i = 0; i < 7; i++)
		{
			subkey[i] = (byte)(encryptedZero[i] << 1);
			if ((encryptedZero[i + 1] & 0x80) == 0x80)
			{
				subkey[i] |= 1;
			}
		}
		subkey[7] = (byte)((encryptedZero[7] << 1) ^ rb);

		// This loop chains every block except the last; for length 24 it runs twice and leaves i
		// at 2, so the third block is masked with the subkey below.
		for (i = 0; i < length / 8 - 1; i++)
		{
			Array.Copy(data, offset + i * 8, block, 0, 8);
			for (j = 0; j < 8; j++)
			{
				block[j] ^= mac[j];
			}
			VelleRex.TripleDesCrypto2.TripleDesDecrypt(block, key, out mac);
		}

		Array.Copy(data, offset + i * 8, block, 0, 8);
		for (j = 0; j < 8; j++)
		{
			block[j] ^= (byte)(mac[j] ^ subkey[j]);
		}
		VelleRex.TripleDesCrypto2.TripleDesDecrypt(block, key, out mac);

		return mac;
	}
}
