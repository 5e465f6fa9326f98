using System;
using System.Linq;
using Xunit;

namespace Security.Tests.Sdk
{
    /// <summary>
    /// DES (DesCipher3) and 3DES EDE (TripleDesHelper, and TripleDesCrypto2's decrypt), which the
    /// session key envelope and the derived keys rest on, against published vectors: FIPS 46
    /// examples, the NIST SP 800-67 three-key example and the ANSI X9.24 DUKPT two-key example.
    /// </summary>
    public class CipherTests
    {
        private static byte[] Hex(string s)
        {
            return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();
        }

        [Fact]
        public void DesMatchesKnownVectors()
        {
            byte[] cipher;
            Assert.True(DesCipher3.Encrypt(Hex("0123456789ABCDEF"), Hex("133457799BBCDFF1"), out cipher));
            Assert.Equal(Hex("85E813540F0AB405"), cipher);
            byte[] plain;
            Assert.True(DesCipher3.Decrypt(cipher, Hex("133457799BBCDFF1"), out plain));
            Assert.Equal(Hex("0123456789ABCDEF"), plain);

            // Longer data is ECB: each block on its own.
            Assert.True(DesCipher3.Encrypt(Hex("4E6F7720697320740123456789ABCDEF"), Hex("0123456789ABCDEF"), out cipher));
            byte[] second;
            DesCipher3.Encrypt(Hex("0123456789ABCDEF"), Hex("0123456789ABCDEF"), out second);
            Assert.Equal(Hex("3FA40E8A984D4815").Concat(second), cipher);

            // The word form packs each half little-endian.
            uint left, right;
            Assert.True(DesCipher3.EncryptBlock(0x67452301, 0xEFCDAB89, 0x79573413, 0xF1DFBC9B, out left, out right));
            Assert.Equal(0x5413E885u, left);
            Assert.Equal(0x05B40A0Fu, right);
        }

        [Fact]
        public void TripleDesMatchesKnownVectors()
        {
            byte[] bdk = Hex("0123456789ABCDEFFEDCBA9876543210");
            byte[] cipher;
            Assert.True(TripleDesHelper.EncryptBlocks(Hex("FFFF9876543210E0"), bdk, out cipher));
            Assert.Equal(Hex("6AC292FAA1315B4D"), cipher);
            byte[] plain;
            Assert.True(TripleDesHelper.DecryptBlocks(cipher, bdk, out plain));
            Assert.Equal(Hex("FFFF9876543210E0"), plain);

            Assert.True(TripleDesHelper.EncryptBlocks(Hex("5468652071756663"), Hex("0123456789ABCDEF23456789ABCDEF01456789ABCDEF0123"), out cipher));
            Assert.Equal(Hex("A826FD8CE53B855F"), cipher);
            Assert.True(TripleDesHelper.DecryptBlocks(cipher, Hex("0123456789ABCDEF23456789ABCDEF01456789ABCDEF0123"), out plain));
            Assert.Equal(Hex("5468652071756663"), plain);
            Assert.True(VelleRex.TripleDesCrypto2.TripleDesDecrypt(cipher, Hex("0123456789ABCDEF23456789ABCDEF01456789ABCDEF0123"), out plain));
            Assert.Equal(Hex("5468652071756663"), plain);

            // A single DES key is used three times, which is plain DES.
            Assert.True(TripleDesHelper.EncryptBlocks(Hex("0123456789ABCDEF"), Hex("133457799BBCDFF1"), out cipher));
            Assert.Equal(Hex("85E813540F0AB405"), cipher);

            // The MAC chains the blocks (CBC from a zero vector) and keeps the last one.
            byte[] mac;
            Assert.True(TripleDesHelper.MacBlocks(Hex("4E6F77206973207468652074696D6520"), bdk, out mac));
            Assert.Equal(Hex("319E5E68C3E8891B"), mac);

            uint left, right;
            Assert.True(TripleDesHelper.EncryptWords(0x7698FFFF, 0xE0103254, 0x67452301, 0xEFCDAB89, 0x98BADCFE, 0x10325476, out left, out right));
            Assert.Equal(0xFA92C26Au, left);
            Assert.Equal(0x4D5B31A1u, right);
        }

        [Fact]
        public void CiphersRefuseBadLengths()
        {
            byte[] result;
            Assert.False(DesCipher3.Encrypt(new byte[7], new byte[8], out result));
            Assert.False(DesCipher3.Encrypt(new byte[8], new byte[16], out result));
            Assert.False(DesCipher3.Decrypt(new byte[0], new byte[8], out result));
            Assert.False(TripleDesHelper.EncryptBlocks(new byte[8], new byte[12], out result));
            Assert.False(TripleDesHelper.EncryptBlocks(new byte[9], new byte[16], out result));
            Assert.False(TripleDesHelper.DecryptBlocks(new byte[0], new byte[24], out result));
        }
    }
}
