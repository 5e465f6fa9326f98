/*
 * Encrypts and decrypts data with a 16-round Feistel block cipher that follows the DES layout,
 * using 8-byte blocks and an 8-byte key. The entry points take byte arrays, hex strings or pairs
 * of uints and check lengths. Each 8-byte block then goes on its own to EncryptEightBytes or
 * DecryptEightBytes, so equal plaintext blocks give equal ciphertext blocks. Each block call
 * builds 16 subkeys from the key (EnCrypt, or DeCrypt in reverse order), applies an initial bit
 * shuffle, runs 16 rounds through Fuction and RoundFunction, swaps the halves and applies a final
 * shuffle. Every table-driven bit selection goes through Expansion, and nothing is kept between
 * calls.
 */
using System;


internal static class DesCipher3
{
    /// <summary>
    /// Bit-selection tables read by Expansion, where each entry is a bit position counted from the
    /// most significant bit of byte 0 of the input, so entry 8 means bit 0x80 of input[1]. ip gives
    /// IPPermuteInit 7 entries per output byte, ip1 gives IPPermuteInverse 6 per byte, pc2 drives
    /// the 32-to-48-bit step in RoundFunction and PER the 32-bit shuffle at its end.
    /// </summary>
    private static readonly byte[] ip = {
				8,16,24,32,40,48,56,17,
            25,33,41,49,57, 0,26,34,
            42,50,58, 1, 9,35,43,51,
            59, 2,10,18,14,22,30,38,
            46,54,62,21,29,37,45,53,
            61, 6,28,36,44,52,60, 5,
            13, 3,11,19,27, 4,12,20
        },
        ip1 = {
				5, 1,27,12,19,15,11,23,
            6,17,31, 3, 9,29, 4,13,
            21,26, 2,14,22,30, 7,18,
            62,53,42,35,59,46,54,37,
            51,58,45,34,60,38,63,44,
            55,50,36,33,41,57,47,52
        },
        bits = { // numbers of left shifts
		   0, 0, 1, 1, 1, 1, 1, 1,
            0, 1, 1, 1, 1, 1, 1, 0
        },
        pc2 = {
			4, 3, 2, 1, 0,31, 8, 7,
            6, 5, 4, 3,12,11,10, 9,
            8, 7,16,15,14,13,12,11,
            20,19,18,17,16,15,24,23,
            22,21,20,19,28,27,26,25,
            24,23, 0,31,30,29,28,27
        },
        PER = { // permutation for fuction
            (byte)16, 27, 11, 28, 20, 19,  6, 15,
             9, 30, 17,  4, 25, 22, 14,  0,
             8,  2, 26, 31, 13, 23,  7,  1,
            24,  3, 10, 21,  5, 29, 12, 18
        },
        s_1	= { //S1
        0xE0,0x00,0x40,0xF0,0xD0,0x70,0x10,0x40,
		0x20,0xE0,0xF0,0x20,0xB0,0xD0,0x80,0x10,
        0x30,0xA0,0xA0,0x60,0x60,0xC0,0xC0,0xB0,
		0x50,0x90,0x90,0x50,0x00,0x30,0x70,0x80,
		0x40,0xF0,0x10,0xC0,0xE0,0x80,0x80,0x20,
		0xD0,0x40,0x60,0x90,0x20,0x10,0xB0,0x70,
		0xF0,0x50,0xC0,0xB0,0x90,0x30,0x70,0xE0,
		0x30,0xA0,0xA0,0x00,0x50,0x60,0x00,0xD0
        },
		s_2	= { //S2
		    0x0F,0x03,0x01,0x0D,0x08,0x04,0x0E,0x07,
            0x06,0x0F,0x0B,0x02,0x03,0x08,0x04,0x0E,
			0x09,0x0C,0x07,0x00,0x02,0x01,0x0D,0x0A,
            0x0C,0x06,0x00,0x09,0x05,0x0B,0x0A,0x05,
			0x00,0x0D,0x0E,0x08,0x07,0x0A,0x0B,0x01,
            0x0A,0x03,0x04,0x0F,0x0D,0x04,0x01,0x02,
			0x05,0x0B,0x08,0x06,0x0C,0x07,0x06,0x0C,
            0x09,0x00,0x03,0x05,0x02,0x0E,0x0F,0x09
       },

       s_3	= { //S3
            0xA0,0xD0,0x00,0x70,0x90,0x00,0xE0,0x90,
            0x60,0x30,0x30,0x40,0xF0,0x60,0x50,0xA0,
            0x10,0x20,0xD0,0x80,0xC0,0x50,0x70,0xE0,
            0xB0,0xC0,0x40,0xB0,0x20,0xF0,0x80,0x10,
            0xD0,0x10,0x60,0xA0,0x40,0xD0,0x90,0x00,
            0x80,0x60,0xF0,0x90,0x30,0x80,0x00,0x70,
            0xB0,0x40,0x10,0xF0,0x20,0xE0,0xC0,0x30,
            0x50,0xB0,0xA0,0x50,0xE0,0x20,0x70,0xC0
       },
       s_4	= { //S4
			0x07,0x0D,0x0D,0x08,0x0E,0x0B,0x03,0x05,
            0x00,0x06,0x06,0x0F,0x09,0x00,0x0A,0x03,
            0x01,0x04,0x02,0x07,0x08,0x02,0x05,0x0C,
            0x0B,0x01,0x0C,0x0A,0x04,0x0E,0x0F,0x09,
            0x0A,0x03,0x06,0x0F,0x09,0x00,0x00,0x06,
            0x0C,0x0A,0x0B,0x01,0x07,0x0D,0x0D,0x08,
            0x0F,0x09,0x01,0x04,0x03,0x05,0x0E,0x0B,
            0x05,0x0C,0x02,0x07,0x08,0x02,0x04,0x0E
       },
       s_5	= { //S5
            0x20,0xE0,0xC0,0xB0,0x40,0x20,0x10,0xC0,
            0x70,0x40,0xA0,0x70,0xB0,0xD0,0x60,0x10,
            0x80,0x50,0x50,0x00,0x30,0xF0,0xF0,0xA0,
            0xD0,0x30,0x00,0x90,0xE0,0x80,0x90,0x60,
            0x40,0xB0,0x20,0x80,0x10,0xC0,0xB0,0x70,
            0xA0,0x10,0xD0,0xE0,0x70,0x20,0x80,0xD0,
            0xF0,0x60,0x90,0xF0,0xC0,0x00,0x50,0x90,
            0x60,0xA0,0x30,0x40,0x00,0x50,0xE0,0x30
       },
       s_6	= { //S6
			0x0C,0x0A,0x01,0x0F,0x0A,0x04,0x0F,0x02,
            0x09,0x07,0x02,0x0C,0x06,0x09,0x08,0x05,
            0x00,0x06,0x0D,0x01,0x03,0x0D,0x04,0x0E,
            0x0E,0x00,0x07,0x0B,0x05,0x03,0x0B,0x08,
            0x09,0x04,0x0E,0x03,0x0F,0x02,0x05,0x0C,
            0x02,0x09,0x08,0x05,0x0C,0x0F,0x03,0x0A,
            0x07,0x0B,0x00,0x0E,0x04,0x01,0x0A,0x07,
            0x01,0x06,0x0D,0x00,0x0B,0x08,0x06,0x0D
        },
        s_7	= { //S7
			0x40,0xD0,0xB0,0x00,0x20,0xB0,0xE0,0x70,
            0xF0,0x40,0x00,0x90,0x80,0x10,0xD0,0xA0,
            0x30,0xE0,0xC0,0x30,0x90,0x50,0x70,0xC0,
            0x50,0x20,0xA0,0xF0,0x60,0x80,0x10,0x60,
            0x10,0x60,0x40,0xB0,0xB0,0xD0,0xD0,0x80,
            0xC0,0x10,0x30,0x40,0x70,0xA0,0xE0,0x70,
            0xA0,0x90,0xF0,0x50,0x60,0x00,0x80,0xF0,
            0x00,0xE0,0x50,0x20,0x90,0x30,0x20,0xC0
        },
        s_8	= { //S8
			0x0D,0x01,0x02,0x0F,0x08,0x0D,0x04,0x08,
            0x06,0x0A,0x0F,0x03,0x0B,0x07,0x01,0x04,
            0x0A,0x0C,0x09,0x05,0x03,0x06,0x0E,0x0B,
            0x05,0x00,0x00,0x0E,0x0C,0x09,0x07,0x02,
            0x07,0x02,0x0B,0x01,0x04,0x0E,0x01,0x07,
            0x09,0x04,0x0C,0x0A,0x0E,0x08,0x02,0x0D,
            0x00,0x0F,0x06,0x0C,0x0A,0x09,0x0D,0x00,
            0x0F,0x03,0x03,0x05,0x05,0x06,0x08,0x0B
        };

    /// <summary>
    /// Encrypts in independent 8-byte blocks and returns false unless the input length is a
    /// positive multiple of 8 and the key is exactly 8 bytes. outbuffer is allocated before the
    /// checks, so on failure the caller still gets a zero-filled array of the input's length.
    /// </summary>
    internal static bool Encrypt(byte[] inbuffer, byte[] skey, out byte[] outbuffer)
    {
        outbuffer = new byte[inbuffer.Length];
        if (inbuffer.Length == 0 || inbuffer.Length % 8 != 0)   //dataLen Length in bytes
            return false;
        if (skey.Length != 8)  // key Length in bytes
            return false;

        // A single block is encrypted straight into outbuffer. Longer input is copied through
        // scratch arrays because EncryptEightBytes works on whole 8-byte arrays; for example, 24
        // bytes give three calls, at offsets 0, 8 and 16.
        if (inbuffer.Length == 8)
            EncryptEightBytes(inbuffer, outbuffer, skey);
        else
        {
            byte[] block = new byte[8], oblock = new byte[8];
            for (int n = 0; n < (inbuffer.Length / 8); n++)
            {
                Array.Copy(inbuffer, n * 8, block, 0, 8);
                EncryptEightBytes(block, oblock, skey);
                Array.Copy(oblock, 0, outbuffer, n * 8, 8);
            }
        }
        return true;
    }

    /// <summary>
    /// Hex-string wrapper that parses both strings with ParseHex, which skips non-hex characters,
    /// and requires a multiple of 8 data bytes and exactly 8 key bytes. The result is uppercase
    /// hex, two characters per byte, so "0011 2233 4455 6677" gives 8 bytes and a 16-character
    /// result; on any failure out_str stays empty.
    /// </summary>
    internal static bool Encrypt(String instr, String skeystr, out String out_str)
    {
        out_str = String.Empty;
        int data_len = 0;
        byte[] inbuffer;
        data_len = ParseHex(instr, out inbuffer);
        if (data_len == 0 || data_len % 8 != 0)    //dataLen Length in bytes
            return false;

        byte[] skey;
        if (ParseHex(skeystr, out skey) != 8)    // key Length in bytes
            return false;

        byte[] out_buffer;
        if (Encrypt(inbuffer, skey, out out_buffer) == false)
            return false;

        foreach (byte b in out_buffer)
        {
            out_str += b.ToString("X2");
        }

        return true;
    }

    /// <summary>
    /// Unpacks each uint little-endian into four bytes, left half first, so in_l = 0x11223344
    /// becomes bytes 44 33 22 11 at positions 0 to 3; key_l and key_r fill the key the same way.
    /// </summary>
    internal static bool EncryptBlock(uint in_l, uint in_r, uint key_l, uint key_r, out uint out_l, out uint out_r)
    {
        byte[] input_block = new byte[8]; //block size = 8
        byte[] key_block = new byte[8];//key size = 8
        out_l = 0;
        out_r = 0;

        for (int i = 0; i < 4; i++)
        {
            input_block[i] = (byte)((in_l >> (i * 8)) & 0xFF);
            input_block[4 + i] = (byte)((in_r >> (i * 8)) & 0xFF);
            key_block[i] = (byte)((key_l >> (i * 8)) & 0xFF);
            key_block[4 + i] = (byte)((key_r >> (i * 8)) & 0xFF);
        }

        byte[] out_buffer;
        if (Encrypt(input_block, key_block, out out_buffer) == false)
            return false;

        // Repacks in the same little-endian order: after four shift-and-add steps out_buffer[3] is
        // the top byte of out_l and out_buffer[0] the bottom, mirroring the unpacking above.
        for (int i = 0; i < 4; i++)
        {
            out_l = out_l << 8;
            out_l = out_l + out_buffer[3 - i];

            out_r = out_r << 8;
            out_r = out_r + out_buffer[7 - i];
        }

        return true;
    }

    /// <summary>
    /// Same checks, early allocation and per-block loop as the byte-array Encrypt, but each block
    /// goes to DecryptEightBytes.
    /// </summary>
    internal static bool Decrypt(byte[] inbuffer, byte[] skey, out byte[] outbuffer)
    {
        outbuffer = new byte[inbuffer.Length];
        if (inbuffer.Length == 0 || inbuffer.Length % 8 != 0)   //dataLen Length in bytes
            return false;
        if (skey.Length != 8)  // key Length in bytes
            return false;

        if (inbuffer.Length == 8)
            DecryptEightBytes(inbuffer, outbuffer, skey);
        else
        {
            byte[] block = new byte[8], oblock = new byte[8];
            for (int n = 0; n < (inbuffer.Length / 8); n++)
            {
                Array.Copy(inbuffer, n * 8, block, 0, 8);
                DecryptEightBytes(block, oblock, skey);
                Array.Copy(oblock, 0, outbuffer, n * 8, 8);
            }
        }
        return true;
    }

    /// <summary>
    /// Hex-string counterpart of the string Encrypt, with the same parsing rules, length checks and
    /// uppercase hex output.
    /// </summary>
    internal static bool Decrypt(String instr, String skeystr, out String out_str)
    {
        out_str = String.Empty;
        int data_len = 0;
        byte[] inbuffer;
        data_len = ParseHex(instr, out inbuffer);
        if (data_len == 0 || data_len % 8 != 0)    //dataLen Length in bytes
            return false;

        byte[] skey;
        if (ParseHex(skeystr, out skey) != 8)    // key Length in bytes
            return false;

        byte[] out_buffer;
        if (Decrypt(inbuffer, skey, out out_buffer) == false)
            return false;

        foreach (byte b in out_buffer)
        {
            out_str += b.ToString("X2");
        }

        return true;
    }

    /// <summary>
    /// Same little-endian packing and unpacking as EncryptBlock, with the 8-byte block run through
    /// Decrypt instead.
    /// </summary>
    internal static bool DecryptBlock(uint in_l, uint in_r, uint key_l, uint key_r, out uint out_l, out uint out_r)
    {
        byte[] input_block = new byte[8]; //block size = 8
        byte[] key_block = new byte[8];//key size = 8
        out_l = 0;
        out_r = 0;

        for (int i = 0; i < 4; i++)
        {
            input_block[i] = (byte)((in_l >> (i * 8)) & 0xFF);
            input_block[4 + i] = (byte)((in_r >> (i * 8)) & 0xFF);
            key_block[i] = (byte)((key_l >> (i * 8)) & 0xFF);
            key_block[4 + i] = (byte)((key_r >> (i * 8)) & 0xFF);
        }

        byte[] out_buffer;
        if (Decrypt(input_block, key_block, out out_buffer) == false)
            return false;

        for (int i = 0; i < 4; i++)
        {
            out_l = out_l << 8;
            out_l = out_l + out_buffer[3 - i];

            out_r = out_r << 8;
            out_r = out_r + out_buffer[7 - i];
        }

        return true;
    }

    /// <summary>
    /// Keeps only the characters 0-9, A-F and a-f, pairs them into bytes and returns the byte
    /// count, so "0A:1b" keeps 0, A, 1, b and yields {0x0A, 0x1B} with a return of 2. No hex
    /// digits, or an odd number of them, returns 0, but result has already been allocated with
    /// slen/2 zero bytes.
    /// </summary>
    internal static int ParseHex(string str, out byte[] result)
    {
        int i, slen;
        char[] src = str.ToCharArray();//source string, each char for 1 hex
        char[] buf = new char[str.Length];//temp string, each char for 1 hex
        for (i = 0, slen = 0; i < str.Length; i++)
        {
            if (src[i] >= '0' && src[i] <= '9')
            {
                buf[slen++] = src[i];
                continue;
            }
            else if (src[i] >= 'A' && src[i] <= 'F')
            {
                buf[slen++] = src[i];
                continue;
            }
            else if (src[i] >= 'a' && src[i] <= 'f')
            {
                buf[slen++] = src[i];
                continue;
            }
        }//end of for
        int rlen = slen / 2;
        result = new byte[rlen];
        if (slen == 0 || slen % 2 != 0)//odd number not allowed
            return 0;
        for (i = 0; i < slen; i += 2)
        {
            // Each pair is parsed as one two-digit hex number; the filter above means TryParse
            // only ever sees hex digits here.
            Byte.TryParse(buf[i].ToString() + buf[i + 1].ToString(),
                System.Globalization.NumberStyles.HexNumber, null,
                out result[i / 2]
            );
        }//end of for
        return rlen;
    }//end of method;

    /// <summary>
    /// Initial bit shuffle of a data block, feeding the bytes from block[7] down to block[0] into
    /// the per-byte overload. Afterwards the bits from block[7] sit in bit 7 of each output byte
    /// and those from block[0] in bit 0. The eight left shifts also clear whatever ipBlock held
    /// before.
    /// </summary>
    static void IPPermutation(byte[] block, byte[] ipBlock)
    {
        IPPermutation(block[7], ipBlock);
        IPPermutation(block[6], ipBlock);
        IPPermutation(block[5], ipBlock);
        IPPermutation(block[4], ipBlock);
        IPPermutation(block[3], ipBlock);
        IPPermutation(block[2], ipBlock);
        IPPermutation(block[1], ipBlock);
        IPPermutation(block[0], ipBlock);
    }

    /// <summary>
    /// Shifts every output byte left by one, then moves one bit of ipin into bit 0 of each. Bytes 0
    /// to 3 take the masks 0x40, 0x10, 0x04 and 0x01, and bytes 4 to 7 take 0x80, 0x20, 0x08 and
    /// 0x02, which splits each input byte across the two 4-byte halves.
    /// </summary>
    static void IPPermutation(byte ipin, byte[] ipBlock)
    {
        int i;
        for (i = 0; i < 8; i++)
        {
            ipBlock[i] <<= 1;//roll out, to get the outgoing
        }
        if ((ipin & 0x40) > 0) ipBlock[0] |= 0x01;
        if ((ipin & 0x10) > 0) ipBlock[1] |= 0x01;
        if ((ipin & 0x04) > 0) ipBlock[2] |= 0x01;
        if ((ipin & 0x01) > 0) ipBlock[3] |= 0x01;
        if ((ipin & 0x80) > 0) ipBlock[4] |= 0x01;
        if ((ipin & 0x20) > 0) ipBlock[5] |= 0x01;
        if ((ipin & 0x08) > 0) ipBlock[6] |= 0x01;
        if ((ipin & 0x02) > 0) ipBlock[7] |= 0x01;
    }

    /// <summary>
    /// Final bit shuffle, feeding bytes alternately from the right and left halves (4, 0, 5, 1,
    /// ..., 3). After eight calls, bit i of block[4] sits in bit 7 of ip1Block[i] and bit i of
    /// block[3] in bit 0.
    /// </summary>
    static void IP1Permutation(byte[] block, byte[] ip1Block)
    {
        IP1Permutation(block[4], ip1Block);
        IP1Permutation(block[0], ip1Block);
        IP1Permutation(block[5], ip1Block);
        IP1Permutation(block[1], ip1Block);
        IP1Permutation(block[6], ip1Block);
        IP1Permutation(block[2], ip1Block);
        IP1Permutation(block[7], ip1Block);
        IP1Permutation(block[3], ip1Block);

    }

    /// <summary>
    /// Shifts each output byte left and adds bit i of ip1in (mask 1 &lt;&lt; i) into bit 0 of
    /// ip1Block[i].
    /// </summary>
    static void IP1Permutation(byte ip1in, byte[] ip1Block)
    {
        int i;
        byte flag;
        flag = 0x01;//bit position flag
        for (i = 0; i < 8; i++)
        {
            ip1Block[i] <<= 1;//roll out, to get the outgoing
            if ((ip1in & flag) > 0)
                ip1Block[i] += 1;
            flag <<= 1;
        }
    }

    /// <summary>
    /// First key-schedule step: each of the 8 output bytes takes 7 key bits chosen by consecutive
    /// ip entries, filled from bit 0 up, so bit 7 of every byte stays 0, which the rotate routine
    /// relies on.
    /// </summary>
    static void IPPermuteInit(byte[] input_block, byte[] ip_block)
    {
        int i;

        for (i = 0; i < 8; i++)
        {
            Expansion(7 * i, ip, ref ip_block[i], input_block, 7);
        }
    }

    /// <summary>
    /// Builds one subkey from the current key state: each subkey byte takes 6 bits chosen by ip1
    /// and keeps its top two bits 0. This keeps the XOR with a 6-bit expansion byte in
    /// RoundFunction within the 64-entry S tables.
    /// </summary>
    static void IPPermuteInverse(byte[] cKEY, byte[] oKEY)
    {
        int i;

        for (i = 0; i < 8; i++)
        {
            Expansion(6 * i, ip1, ref oKEY[i], cKEY, 6);
        }
    }

    /// <summary>
    /// Encryption key schedule that rotates the two 28-bit halves in work once per round, and twice
    /// where bits[i] is nonzero, then derives subkey i. Rotations accumulate, so each subkey
    /// depends on all earlier shifts.
    /// </summary>
    static void EnCrypt(byte[] Data, byte[][] iKEY)
    {
        byte[] work = new byte[8];
        IPPermuteInit(Data, work);

        int i;
        for (i = 0; i < 16; i++)
        {
            if (bits[i] > 0)
                IPPermutation(work);
            IPPermutation(work);//shift 1

            IPPermuteInverse(work, iKEY[i]);
        }
    }

    /// <summary>
    /// Same schedule as EnCrypt, but subkey i is stored in slot 15 - i, so the block routine runs
    /// unchanged while using the subkeys in reverse order.
    /// </summary>
    static void DeCrypt(byte[] Data, byte[][] iKEY)
    {
        byte[] work = new byte[8];
        IPPermuteInit(Data, work);

        int i;
        for (i = 0; i < 16; i++)
        {
            if (bits[i] > 0)
                IPPermutation(work);
            IPPermutation(work);//shift 1
            IPPermuteInverse(work, iKEY[15 - i]);
        }
    }

    /// <summary>
    /// Round function on the right half: copies input[4..7], expands its 32 bits into eight 6-bit
    /// values through pc2 and XORs them with the subkey. Each value is then mapped through one S
    /// table, and the 32-bit result is permuted through PER into output[0..3].
    /// </summary>
    static void RoundFunction(byte[] input, byte[] output, byte[] key)
    {
        byte[] iBox = new byte[8];
        byte[] mod = new byte[4];
        byte[] sBox = new byte[4];
        Array.Copy(input, 4, sBox, 0, 4);
        int i;
        //Expansion
        for (i = 0; i < 8; i++)
        {
            Expansion(i * 6, pc2, ref iBox[i], sBox, 6);
        }
        for (i = 0; i < 8; i++) //XOR
        {
            iBox[i] ^= key[i];
        }

        // The odd S tables hold values only in the high nibble and the even ones only in the low
        // nibble, so adding two lookups packs two 4-bit results into one byte without carry.
        mod[0] = (byte)(s_1[iBox[0]] + s_2[iBox[1]]);
        mod[1] = (byte)(s_3[iBox[2]] + s_4[iBox[3]]);
        mod[2] = (byte)(s_5[iBox[4]] + s_6[iBox[5]]);
        mod[3] = (byte)(s_7[iBox[6]] + s_8[iBox[7]]);

        for (i = 0; i < 4; i++) //permutation 32 bits
        {
            Expansion(i * 8, PER, ref output[i], mod, 8);
        }

    }

    /// <summary>
    /// One Feistel round: the new left half is the old right half, and the new right half is the
    /// old left half XOR the round function of the old right half. block and oblock must be
    /// different arrays, because oblock[0..3] is written before block[0..3] is read.
    /// </summary>
    static void Fuction(byte[] block, byte[] oblock, byte[] skey)
    {
        byte[] mod = new byte[4];
        Array.Copy(block, 4, oblock, 0, 4);
        RoundFunction(block, mod, skey);
        oblock[4] = (byte)(mod[0] ^ block[0]);
        oblock[5] = (byte)(mod[1] ^ block[1]);
        oblock[6] = (byte)(mod[2] ^ block[2]);
        oblock[7] = (byte)(mod[3] ^ block[3]);
    }

    /// <summary>
    /// Swaps the 4-byte halves in place, undoing the half swap made by the last round.
    /// </summary>
    static void Revert(byte[] in_block)
    {
        byte[] mod = new byte[4];
        Array.Copy(in_block, mod, 4);//
        Array.Copy(in_block, 4, in_block, 0, 4);
        Array.Copy(mod, 0, in_block, 4, 4);
    }

    /// <summary>
    /// Encrypts one 8-byte block and rebuilds all 16 subkeys from skey on every call. Rounds
    /// alternate between work and temp in pairs, so after 16 rounds the state is back in work.
    /// </summary>
    static void EncryptEightBytes(byte[] inbuffer, byte[] outbuffer, byte[] skey)
    {
        byte[] work, temp;
        byte[][] iKEY = new byte[16][];
        work = new byte[8];
        temp = new byte[8];
        for (int i = 0; i < 16; i++)
            iKEY[i] = new byte[8];

        EnCrypt(skey, iKEY);
        IPPermutation(inbuffer, work);
        for (int n = 0; n < 8; n++)
        {
            Fuction(work, temp, iKEY[n * 2]);
            Fuction(temp, work, iKEY[n * 2 + 1]);
        }
        Revert(work);
        IP1Permutation(work, outbuffer);
    }

    /// <summary>
    /// Identical to EncryptEightBytes except that the subkeys come from DeCrypt, in reverse order.
    /// </summary>
    static void DecryptEightBytes(byte[] inbuffer, byte[] outbuffer, byte[] skey)
    {
        byte[] work, temp;
        byte[][] iKEY = new byte[16][];
        work = new byte[8];
        temp = new byte[8];
        for (int i = 0; i < 16; i++)
            iKEY[i] = new byte[8];

        DeCrypt(skey, iKEY);
        IPPermutation(inbuffer, work);
        for (int n = 0; n < 8; n++)
        {
            Fuction(work, temp, iKEY[n * 2]);
            Fuction(temp, work, iKEY[n * 2 + 1]);
        }
        Revert(work);
        IP1Permutation(work, outbuffer);
    }

    /// <summary>
    /// Rotates each 4-byte half of the key state, 7 bits per byte, left by one bit as a 28-bit
    /// ring. After the shift each byte takes its neighbour's old bit 6, now at 0x80, into bit 0,
    /// with byte 3 taking from byte 0 and byte 7 from byte 4. Input bytes must have bit 7 clear, or
    /// that bit is lost.
    /// </summary>
    static void IPPermutation(byte[] input)
    {
        int i = 0;

        for (i = 0; i < 8; i++)
        {
            input[i] <<= 1;//forward 1 bit*8
        }
        // The carry tests run before masking, so the bit 0 already added to byte 0 does not
        // disturb the 0x80 that byte 3 reads.
        if ((input[1] & 0x80) > 0) input[0]++;
        if ((input[2] & 0x80) > 0) input[1]++;
        if ((input[3] & 0x80) > 0) input[2]++;
        if ((input[0] & 0x80) > 0) input[3]++;
        if ((input[5] & 0x80) > 0) input[4]++;
        if ((input[6] & 0x80) > 0) input[5]++;
        if ((input[7] & 0x80) > 0) input[6]++;
        if ((input[4] & 0x80) > 0) input[7]++;
        // Clears the shifted-up top bit so each byte holds 7 bits again.
        for (i = 0; i < 8; i++)
        {
            input[i] &= 0x7F;
        }


    }

    /// <summary>
    /// Builds output one bit at a time from e_tlb[pos .. pos+tlb_len-1]: entry p selects a bit of
    /// input[p / 8] counted from the most significant end, and the i-th entry lands in bit i of
    /// output. For example, p = 17 selects input[2] with flag 0x40. Every entry must be below 8
    /// times input.Length.
    /// </summary>
    static void Expansion(int pos, byte[] e_tlb, ref byte output, byte[] input, int tlb_len)
    {
        output = 0;
        int i, j;
        byte posi = 0x01;
        for (i = 0; i < tlb_len; i++)
        {
            byte targetPosition = e_tlb[pos + i];
            byte targetFlag = 0x01;
            // Shifts the flag 7 - p % 8 times to turn an MSB-first position into a mask; p = 17
            // gives six shifts.
            for (j = 7; j > targetPosition % 8; j--)
                targetFlag <<= 1;

            if ((input[targetPosition / 8] & targetFlag) > 0)
                output = (byte)(output | posi);
            posi <<= 1;

        }
    }
}
