/*
 * Parses a raw card-read buffer into text fields and exports them as a dictionary. The constructor
 * picks a layout from the first byte. 0x16, 0x36 and 0x1c use fixed offsets. 0x54 reads fields
 * chosen by a presence bitmask in byte 2. 0x60 passes the bytes after offset 7 through
 * TripleDesCrypto2 and a checksum test, then reads bitmask-chosen fields from the result. Every
 * read is guarded by IsTruncated, which reports COMM_ERROR through the DeviceSession2 and makes
 * the constructor stop, keeping the fields parsed so far; ToFieldDictionary is then called to read
 * the results.
 */
using System;
using System.Collections.Generic;

internal sealed class CardDataParser {
    /// <summary>
    /// Every field starts as an empty string, so ToFieldDictionary can export it even when the
    /// chosen layout never fills it.
    /// </summary>
    string formatId = string.Empty;
    string ksn = string.Empty;
    string track2ExpiryDate = string.Empty;
    string serialNumber = string.Empty;
    string maskedPan = string.Empty;
    string expiryDate = string.Empty;
    string trackNumber = string.Empty;
    string track1Length = string.Empty;
    string track2Length = string.Empty;
    string track3Length = string.Empty;
    string encTrackData = string.Empty;
    string encTrack1 = string.Empty;
    string encTrack2 = string.Empty;
    string encTrack3 = string.Empty;
    string panText = string.Empty;
    string lengthField1 = string.Empty;
    string lengthField2 = string.Empty;
    string reservedField = string.Empty;
    string encArqc = string.Empty;
    string trailerData = string.Empty;
    string sourceInterface = string.Empty;
    string interfaceFlag = string.Empty;
    string track1Access = string.Empty;
    string track2Presence = string.Empty;
    string track2Access = string.Empty;
    string statusFlag = string.Empty;
    string version = string.Empty;
    string reserved1 = string.Empty;
    string reserved2 = string.Empty;
    string reserved3 = string.Empty;
    string extraValue1 = string.Empty;
    string extraValue2 = string.Empty;


    /// <summary>
    /// Results go into the fields rather than a return value. A short buffer or a failed check
    /// raises COMM_ERROR on readers and ends parsing early. A first byte that matches no branch
    /// leaves every field empty and raises nothing.
    /// </summary>
    internal CardDataParser(byte[] readOutcome, DeviceSession2 readers) {
        // One scratch buffer is reused for every slice; each step reallocates it at that field's
        // size before copying.
        byte[] cardKsn;
        // Guards the readOutcome[0] lookups below, so an empty buffer reports COMM_ERROR.
        if (IsTruncated(readOutcome, 0, 1, readers)) {
            return;
        }

        if (readOutcome[0] == 0x16) {
            // Layout 0x16 is fixed: a format byte, a length byte, then 2+2+2+26+10+64 bytes ending
            // at offset 108. One check therefore covers every copy in this branch.
            if (IsTruncated(readOutcome, 0, 108, readers)) {
                return;
            }

            formatId = Convert.ToString(readOutcome[0] & 0xff);
            var encLen = readOutcome[1] & 0xff;
            cardKsn = new byte[2];
            Array.Copy(readOutcome, 2, cardKsn, 0, cardKsn.Length);
            var cardKsnMSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
            cardKsn = new byte[2];
            Array.Copy(readOutcome, 4, cardKsn, 0, cardKsn.Length);
            var cardKsnLSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
            ksn = cardKsnMSB;
            // Builds ksn from three parts: the MSB text, then the filler text repeated once for
            // each unit by which encLen exceeds the two pieces' combined length, then the LSB
            // text. For example, encLen 20 with pieces totalling 8 characters appends the filler
            // 12 times; encLen at or below 8 adds none.
            for (int i = 0; i < encLen - cardKsnMSB.Length - cardKsnLSB.Length; i++) {
                ksn = ksn + StringTable3.gfm(461804649);
            }
            ksn = ksn + cardKsnLSB;

            cardKsn = new byte[2];
            Array.Copy(readOutcome, 6, cardKsn, 0, cardKsn.Length);
            serialNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            cardKsn = new byte[26];
            Array.Copy(readOutcome, 8, cardKsn, 0, cardKsn.Length);
            panText = PacketEncoder.DecodeText(cardKsn);
            // maskedPan keeps panText up to the first occurrence of the marker text, or all of
            // panText when the marker is absent; panText itself stays whole.
            var idx = panText.IndexOf(StringTable3.gfm(461799652));
            if (idx > -1) {
                maskedPan = panText.Substring(0, idx);
            }
            else {
                maskedPan = panText;
            }

            cardKsn = new byte[10];
            Array.Copy(readOutcome, 34, cardKsn, 0, cardKsn.Length);
            expiryDate = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            cardKsn = new byte[64];
            Array.Copy(readOutcome, 44, cardKsn, 0, cardKsn.Length);
            encTrackData = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            return;
        }


        // Layout 0x54: byte 2 is a presence bitmask. Each set bit, tested from 0x80 down to 0x01,
        // adds one fixed-size field at the running offset i, which starts at 3. Each field's
        // offset depends on every earlier set bit, so these blocks must stay in wire order. For
        // example, mask 0xA0 puts the 6-byte KSN group at 3..8 and the 26-byte PAN text at 9..34.
        if (readOutcome[0] == 0x54) {
            // formatId is set before the length check, so it keeps its value even when the buffer
            // is too short to hold byte 2.
            formatId = BitConverter.ToString(new[] {readOutcome[0]}).Replace(StringTable3.gfm(461799908), string.Empty) ?? string.Empty;

            if (IsTruncated(readOutcome, 0, 3, readers)) {
                return;
            }

            var cardDataPresent = readOutcome[2];
            var i = 3;
            if ((cardDataPresent & 0x80) != 0) {
                // The KSN group is 6 bytes: a length byte, 3 MSB bytes and 2 LSB bytes.
                if (IsTruncated(readOutcome, i, 6, readers)) {
                    return;
                }
                var encLen = readOutcome[i] & 0xff;
                i++;
                cardKsn = new byte[3];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                var cardKsnMSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
                cardKsn = new byte[2];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                var cardKsnLSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
                ksn = cardKsnMSB;
                for (int j = 0; j < encLen - cardKsnMSB.Length - cardKsnLSB.Length; j++) {
                    ksn = ksn + StringTable3.gfm(461804649);
                }
                ksn = ksn + cardKsnLSB;
            }

            if ((cardDataPresent & 0x40) != 0) {
                if (IsTruncated(readOutcome, i, 2, readers)) {
                    return;
                }
                cardKsn = new byte[2];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                serialNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
            }

            if ((cardDataPresent & 0x20) != 0) {
                if (IsTruncated(readOutcome, i, 26, readers)) {
                    return;
                }
                cardKsn = new byte[26];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                maskedPan = PacketEncoder.DecodeText(cardKsn);
                i += cardKsn.Length;
            }

            if ((cardDataPresent & 0x10) != 0) {
                if (IsTruncated(readOutcome, i, 10, readers)) {
                    return;
                }
                cardKsn = new byte[10];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                expiryDate = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
            }

            if ((cardDataPresent & 0x08) != 0) {
                if (IsTruncated(readOutcome, i, 2, readers)) {
                    return;
                }
                cardKsn = new byte[2];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                // Substring(1) drops the first character of the two bytes' hex text.
                trackNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty).Substring(1);
                i += cardKsn.Length;
            }

            if ((cardDataPresent & 0x04) != 0) {
                if (IsTruncated(readOutcome, i, 64, readers)) {
                    return;
                }
                cardKsn = new byte[64];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                encTrack1 = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
            }

            if ((cardDataPresent & 0x02) != 0) {
                if (IsTruncated(readOutcome, i, 24, readers)) {
                    return;
                }
                cardKsn = new byte[24];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                encTrack2 = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
            }

            if ((cardDataPresent & 0x01) != 0) {
                if (IsTruncated(readOutcome, i, 56, readers)) {
                    return;
                }
                cardKsn = new byte[56];
                Array.Copy(readOutcome, i, cardKsn, 0, cardKsn.Length);
                encTrack3 = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += cardKsn.Length;
            }
            return;
        }


        // Layout 0x36 uses fixed offsets with a 3-byte KSN MSB and ends with 120 bytes of track
        // data at 47..166, hence the 167-byte minimum.
        if (readOutcome[0] == 0x36) {
            if (IsTruncated(readOutcome, 0, 167, readers)) {
                return;
            }
            formatId = BitConverter.ToString(new[] {readOutcome[0]}).Replace(StringTable3.gfm(461799908), string.Empty) ?? string.Empty;
            var encLen = readOutcome[1] & 0xff;
            cardKsn = new byte[3];
            Array.Copy(readOutcome, 2, cardKsn, 0, cardKsn.Length);
            var cardKsnMSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
            cardKsn = new byte[2];
            Array.Copy(readOutcome, 5, cardKsn, 0, cardKsn.Length);
            var cardKsnLSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
            ksn = cardKsnMSB;
            for (int i = 0; i < encLen - cardKsnMSB.Length - cardKsnLSB.Length; i++) {
                ksn = ksn + StringTable3.gfm(461804649);
            }
            ksn = ksn + cardKsnLSB;

            cardKsn = new byte[2];
            Array.Copy(readOutcome, 7, cardKsn, 0, cardKsn.Length);
            serialNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            cardKsn = new byte[26];
            Array.Copy(readOutcome, 9, cardKsn, 0, cardKsn.Length);
            maskedPan = PacketEncoder.DecodeText(cardKsn);

            cardKsn = new byte[10];
            Array.Copy(readOutcome, 35, cardKsn, 0, cardKsn.Length);
            expiryDate = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            // A length byte of 0xff is reported as 0; any other value is used as is.
            int encTrack1Length = (readOutcome[45] == 0xff) ? 0 : readOutcome[45] & 0xff;
            int encTrack2Length = (readOutcome[46] == 0xff) ? 0 : readOutcome[46] & 0xff;
            track1Length = (encTrack1Length).ToString();
            track2Length = (encTrack2Length).ToString();

            cardKsn = new byte[120];
            Array.Copy(readOutcome, 47, cardKsn, 0, cardKsn.Length);
            encTrackData = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);


            return;
        }

        // Layout 0x1c matches 0x36 up to offset 44. It then has single length bytes at 45..48, 120
        // bytes of track data at 49, 8 bytes at 169 and 10 trailer bytes at 177..186, which gives
        // the 187-byte minimum.
        if (readOutcome[0] == 0x1c) {
            if (IsTruncated(readOutcome, 0, 187, readers)) {
                return;
            }
            formatId = Convert.ToString(readOutcome[0] & 0xff);
            var encLen = readOutcome[1] & 0xff;
            cardKsn = new byte[3];
            Array.Copy(readOutcome, 2, cardKsn, 0, cardKsn.Length);
            var cardKsnMSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
            cardKsn = new byte[2];
            Array.Copy(readOutcome, 5, cardKsn, 0, cardKsn.Length);
            var cardKsnLSB = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
            ksn = cardKsnMSB;
            for (int i = 0; i < encLen - cardKsnMSB.Length - cardKsnLSB.Length; i++) {
                ksn = ksn + StringTable3.gfm(461804649);
            }
            ksn = ksn + cardKsnLSB;

            cardKsn = new byte[2];
            Array.Copy(readOutcome, 7, cardKsn, 0, cardKsn.Length);
            serialNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            cardKsn = new byte[26];
            Array.Copy(readOutcome, 9, cardKsn, 0, cardKsn.Length);
            maskedPan = PacketEncoder.DecodeText(cardKsn);

            cardKsn = new byte[10];
            Array.Copy(readOutcome, 35, cardKsn, 0, cardKsn.Length);
            expiryDate = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            lengthField1 = (readOutcome[45] & 0xFF).ToString();
            lengthField2 = (readOutcome[46] & 0xFF).ToString();
            track1Length = (readOutcome[47] & 0xFF).ToString();
            track2Length = (readOutcome[48] & 0xFF).ToString();

            cardKsn = new byte[120];
            Array.Copy(readOutcome, 49, cardKsn, 0, cardKsn.Length);
            encTrackData = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);


            cardKsn = new byte[8];
            Array.Copy(readOutcome, 169, cardKsn, 0, cardKsn.Length);
            encArqc = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            cardKsn = new byte[10];
            Array.Copy(readOutcome, 177, cardKsn, 0, cardKsn.Length);
            trailerData = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);

            return;
        }

        // Layout 0x60: byte 1 is the version, and bytes 5 and 6 form a big-endian 16-bit field
        // bitmask. The bytes from offset 7 are transformed and checksummed before any field is
        // read. Nine bytes are required up front so the header and at least one payload byte
        // exist.
        if (readOutcome[0] == 0x60) {
            if (IsTruncated(readOutcome, 0, 9, readers)) {
                return;
            }
            // formatId is the first two characters of the hex text of the whole buffer, which come
            // from byte 0.
            formatId = BitConverter.ToString(readOutcome).Replace(StringTable3.gfm(461799908), string.Empty).Substring(0, 2) ?? string.Empty;
            version = Convert.ToString(readOutcome[1] & 0xff);
            // Example: bytes 5..6 of 0xC4 0x00 give 0xC400, which selects the 0x8000, 0x4000 and
            // 0x0400 blocks below.
            var aesServerLen = ((readOutcome[5] & 0xff) << 8 | readOutcome[6] & 0xff);

            #region 12byte IV prepend Server Enc
            // Copies offsets 7 through Length-2, leaving out the last byte of readOutcome.
            cardKsn = new byte[readOutcome.Length - 8];
            Array.Copy(readOutcome, 7, cardKsn, 0, cardKsn.Length);
            byte[] decrypted = new byte[cardKsn.Length];

            // decrypted is replaced by the array that TripleDesEncrypt assigns to its out
            // parameter, so its length is whatever that call produces.
            VelleRex.TripleDesCrypto2.TripleDesEncrypt(cardKsn, PacketEncoder.EncodeText(StringTable3.gfm(461771940)), out decrypted);

            // From offset 8 on, each output byte is XORed with the input byte eight positions
            // earlier; the first 8 output bytes stay as returned.
            for (int k = 8; k < decrypted.Length; k++) {
                decrypted[k] ^= cardKsn[k - 8];

            }

            // Guards the checksum read below against an empty result.
            if (IsTruncated(decrypted, 0, 1, readers)) {
                return;
            }

            byte[] xor = new byte[decrypted.Length - 1];
            Array.Copy(decrypted, 0, xor, 0, xor.Length);
            // The last byte of the result must equal Checksum3.Compute over all bytes before it. A
            // mismatch reports COMM_ERROR and stops before any field is read.
            if (Checksum3.Compute(xor) != decrypted[decrypted.Length - 1]) {
                readers.StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel22);
                return;
            }
            #endregion


            // i walks the transformed payload from offset 0. The bit blocks below run from 0x8000
            // downward and each moves i past its field, so their order must match the payload
            // order.
            int i = 0;
            if ((aesServerLen & 0x8000) != 0) {
                if (IsTruncated(decrypted, i, 2, readers)) {
                    return;
                }
                // The big-endian word splits into bit groups: bits 15-13 source, bit 12 flag, bits
                // 11-10 track 1 access, bits 9-7 track 2 presence, bits 6-5 track 2 access, and
                // bit 4 status. For example, 0x4000 gives source 2 and zero in every other group.
                int swiperIf = ((decrypted[i] & 0xFF) << 8 | decrypted[i + 1] & 0xFF);
                i += 2;
                var swiperIfSrc = swiperIf >> 13 & 0x7;
                // Source values 4 to 7 match no case and leave sourceInterface empty. Unlisted
                // values in the groups below likewise leave their field empty.
                if (swiperIfSrc == 0) {
                    sourceInterface = StringTable3.gfm(461771997);
                }
                else if (swiperIfSrc == 1) {
                    sourceInterface = StringTable3.gfm(461772010);
                }
                else if (swiperIfSrc == 2) {
                    sourceInterface = StringTable3.gfm(461772023);
                }
                else if (swiperIfSrc == 3) {
                    sourceInterface = StringTable3.gfm(461772029);
                }

                if ((swiperIf & 0x1000) == 0) {
                    interfaceFlag = StringTable3.gfm(461771787);
                }
                else {
                    interfaceFlag = StringTable3.gfm(461771793);
                }

                int trackOneDataAccess = swiperIf >> 10 & 0x3;
                if (trackOneDataAccess == 0) {
                    track1Access = StringTable3.gfm(461771807);
                }
                else if (trackOneDataAccess == 1) {
                    track1Access = StringTable3.gfm(461771820);
                }
                else if (trackOneDataAccess == 2) {
                    track1Access = StringTable3.gfm(461771839);
                }

                var trackTwoCardDataPresence = swiperIf >> 7 & 0x7;
                if (trackTwoCardDataPresence == 0) {
                    track2Presence = StringTable3.gfm(461771854);
                }
                else if (trackTwoCardDataPresence == 1) {
                    track2Presence = StringTable3.gfm(461771870);
                }
                else if (trackTwoCardDataPresence == 2) {
                    track2Presence = StringTable3.gfm(461771882);
                }
                else if (trackTwoCardDataPresence == 3) {
                    track2Presence = StringTable3.gfm(461771894);
                }

                var trackTwoDataAccess = swiperIf >> 5 & 0x3;
                if (trackTwoDataAccess == 0) {
                    track2Access = StringTable3.gfm(461772693);
                }
                else if (trackTwoDataAccess == 1) {
                    track2Access = StringTable3.gfm(461772714);
                }
                else if (trackTwoDataAccess == 2) {
                    track2Access = StringTable3.gfm(461772738);
                }

                if ((swiperIf & 0x10) == 0) {
                    statusFlag = StringTable3.gfm(461799445);
                }
                else {
                    statusFlag = StringTable3.gfm(461799457);
                }
            }

            if ((aesServerLen & 0x4000) != 0) {
                if (IsTruncated(decrypted, i, 6, readers)) {
                    return;
                }
                // Reads six bytes: a length byte, 3 MSB bytes and 2 LSB bytes. They are assembled
                // into ksn with the same filler rule as the other layouts.
                int maskedPanLength = decrypted[i] & 0xFF;
                cardKsn = new byte[3];
                Array.Copy(decrypted, i + 1, cardKsn, 0, cardKsn.Length);
                var maskedPanMsb = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                // When the MSB text ends with the marker text, only its first 4 characters are
                // kept, which raises the filler count computed below.
                maskedPanMsb = maskedPanMsb.EndsWith(StringTable3.gfm(461799471)) ? maskedPanMsb.Substring(0, 4) : maskedPanMsb;
                cardKsn = new byte[2];
                Array.Copy(decrypted, i + 4, cardKsn, 0, cardKsn.Length);
                var maskedPanLsb = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                ksn = maskedPanMsb;
                for (int j = 0; j < maskedPanLength - maskedPanMsb.Length - maskedPanLsb.Length; j++) {
                    ksn = ksn + StringTable3.gfm(461804649);
                }
                ksn = ksn + maskedPanLsb;
                i += 6;
            }

            if ((aesServerLen & 0x2000) != 0) {
                if (IsTruncated(decrypted, i, 2, readers)) {
                    return;
                }
                cardKsn = new byte[2];
                Array.Copy(decrypted, i, cardKsn, 0, cardKsn.Length);
                serialNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += 2;
            }

            if ((aesServerLen & 0x1000) != 0) {
                if (IsTruncated(decrypted, i, 26, readers)) {
                    return;
                }
                cardKsn = new byte[26];
                Array.Copy(decrypted, i, cardKsn, 0, cardKsn.Length);
                maskedPan = PacketEncoder.DecodeText(cardKsn);
                i += 26;
            }

            if ((aesServerLen & 0x0800) != 0) {
                if (IsTruncated(decrypted, i, 2, readers)) {
                    return;
                }
                cardKsn = new byte[2];
                Array.Copy(decrypted, i, cardKsn, 0, cardKsn.Length);
                // Keeps 3 characters, starting at the second character of the two bytes' hex text.
                trackNumber = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty).Substring(1, 3);
                i += cardKsn.Length;
            }

            if ((aesServerLen & 0x0400) != 0) {
                if (IsTruncated(decrypted, i, 1, readers)) {
                    return;
                }
                // The length byte counts characters, and l is the number of bytes holding them,
                // rounded up: 4 gives 2 bytes and 5 gives 3. The text is then cut to the counted
                // characters. A length of 0 reads no bytes and advances i by 1.
                int l = (int) Math.Ceiling((decrypted[i] & 0xFF) / 2d);
                if (IsTruncated(decrypted, i + 1, l, readers)) {
                    return;
                }
                cardKsn = new byte[l];
                Array.Copy(decrypted, i + 1, cardKsn, 0, cardKsn.Length);
                expiryDate = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty).Substring(0, (decrypted[i] & 0xFF));
                i += 1 + cardKsn.Length;
            }

            if ((aesServerLen & 0x0200) != 0) {
                // A fixed 80 bytes follow the length byte whatever its value; the byte is only
                // reported as track1Length.
                if (IsTruncated(decrypted, i, 1 + 80, readers)) {
                    return;
                }
                track1Length = (decrypted[i] & 0xFF).ToString();
                cardKsn = new byte[80];
                Array.Copy(decrypted, i + 1, cardKsn, 0, cardKsn.Length);
                encTrack1 = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += 1 + 80;
            }

            if ((aesServerLen & 0x0100) != 0) {
                if (IsTruncated(decrypted, i, 1, readers)) {
                    return;
                }
                track2Length = (decrypted[i] & 0xFF).ToString();
                int l;

                // The width depends on sourceInterface from the 0x8000 block: 48 bytes when it
                // holds the text set for source 2, otherwise 40. It is also 40 when that block did
                // not run.
                if (sourceInterface == StringTable3.gfm(461772023)) {
                    l = 48;
                }
                else {
                    l = 40;
                }


                if (IsTruncated(decrypted, i + 1, l, readers)) {
                    return;
                }
                cardKsn = new byte[l];
                Array.Copy(decrypted, i + 1, cardKsn, 0, cardKsn.Length);
                encTrack2 = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += 1 + l;
            }


            if ((aesServerLen & 0x0080) != 0) {
                // A length byte followed by a fixed 112 bytes.
                if (IsTruncated(decrypted, i, 1 + 112, readers)) {
                    return;
                }
                track3Length = (decrypted[i] & 0xFF).ToString();
                cardKsn = new byte[112];
                Array.Copy(decrypted, i + 1, cardKsn, 0, cardKsn.Length);
                encTrack3 = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty);
                i += 1 + 112;
            }

            if ((aesServerLen & 0x0040) != 0) {
                if (IsTruncated(decrypted, i, 1 + 10, readers)) {
                    return;
                }
                int l = (decrypted[i] & 0xFF);
                cardKsn = new byte[10];
                // The length byte may not exceed 20, twice the 10 bytes read; a larger value
                // reports COMM_ERROR and stops.
                if (l > cardKsn.Length * 2) {
                    readers.StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel22);
                    return;
                }
                Array.Copy(decrypted, i + 1, cardKsn, 0, cardKsn.Length);
                track2ExpiryDate = BitConverter.ToString(cardKsn).Replace(StringTable3.gfm(461799908), string.Empty).Substring(0, l);
                i += 1 + cardKsn.Length;
            }
        }

    }



    /// <summary>
    /// Returns false when count bytes starting at offset lie inside data. Otherwise it reports
    /// COMM_ERROR on readers and returns true so the caller can return. The bound is written as
    /// offset &lt;= data.Length - count, which avoids adding offset and count, and negative inputs
    /// fail. For example, with length 108 and offset 0, count 108 passes and count 109 fails.
    /// </summary>
    private static bool IsTruncated(byte[] data, int offset, int count, DeviceSession2 readers) {
        if (offset >= 0 && count >= 0 && offset <= data.Length - count) {
            return false;
        }
        readers.StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel22);
        return true;
    }


    /// <summary>
    /// Copies the parsed fields into a new dictionary under keys from UiText and StringTable3; Add
    /// throws if two keys resolve to the same text. Fields the parse never set are exported as
    /// empty strings.
    /// </summary>
    internal Dictionary<string, string> ToFieldDictionary() {
        var response = new Dictionary<string, string>();
        response.Add(UiText.LookupText124, formatId);
        response.Add(StringTable3.gfm(461799478), ksn);
        response.Add(StringTable3.gfm(461799494), track2ExpiryDate);
        response.Add(StringTable3.gfm(461799500), serialNumber);
        response.Add(StringTable3.gfm(461799523), maskedPan);
        response.Add(StringTable3.gfm(461802716), expiryDate);
        response.Add(StringTable3.gfm(461799542), trackNumber);
        response.Add(StringTable3.gfm(461800324), track1Length);
        response.Add(StringTable3.gfm(461800345), track2Length);
        response.Add(StringTable3.gfm(461800366), track3Length);
        response.Add(StringTable3.gfm(461800387), encTrackData);
        response.Add(StringTable3.gfm(461800226), encTrack1);
        response.Add(StringTable3.gfm(461800253), encTrack2);
        response.Add(StringTable3.gfm(461800280), encTrack3);
        response.Add(StringTable3.gfm(461800403), panText);
        response.Add(StringTable3.gfm(461770659), lengthField1);
        response.Add(StringTable3.gfm(461770672), lengthField2);
        response.Add(StringTable3.gfm(461770693), reservedField);

        // The two extra values are added only when they are non-null and not equal to the empty
        // string according to DictionaryHelper.AreEqual.
        if (extraValue1 != null && !DictionaryHelper.AreEqual(extraValue1, string.Empty)) {
            TextDictionaryExtensions.Put(response, UiText.LookupText146, extraValue1);
        }

        if (extraValue2 != null && !DictionaryHelper.AreEqual(extraValue2, string.Empty)) {
            TextDictionaryExtensions.Put(response, UiText.LookupText151, extraValue2);
        }

        return response;
    }
}
