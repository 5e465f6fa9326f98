/*
 * Turns command messages arriving from a connected reader device into acknowledgements, negative
 * replies and session tasks. HandleCommand is the single entry point: it runs under an instance
 * lock, answers an exact repeat of the last acknowledged message without reprocessing it, then
 * switches on the command byte. Multi-fragment payloads pass through the Collect helpers, which
 * rebuild numbered fragments in one MemoryStream shared by every command and acknowledge each
 * fragment they accept. Acknowledge records what the repeat check compares against. TLV payloads
 * are parsed with TlvParser2 and reshaped by ParseReceiptItems or ParseOnlineResult before being
 * handed to the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Text;
using System.Globalization;

internal sealed partial class CommandHandler
{
    /// <summary>
    /// Receives every acknowledgement, negative reply and task this handler produces; the
    /// constructor stores it as given, with no check.
    /// </summary>
    private DeviceSession2 session;
    /// <summary>
    /// Command byte of the message most recently passed to Acknowledge. HandleCommand compares it,
    /// together with lastCommandData, against each incoming message to spot an identical repeat.
    /// The reset state is 0 with null data.
    /// </summary>
    private byte lastCommandId = 0;
    private byte[] lastCommandData = null;
    /// <summary>
    /// Names gathered by command 7 across its inner numbered sequence. A new list replaces it when
    /// inner serial 1 arrives, and the whole list is handed to the session when the last inner
    /// serial arrives.
    /// </summary>
    private List<string> pairedDevices = null;
    /// <summary>
    /// One reassembly buffer shared by all three Collect methods and by every command that uses
    /// them. Fragments of two different multi-fragment commands therefore cannot be interleaved,
    /// and serial 1 of any command discards whatever was collected before it.
    /// </summary>
    private MemoryStream packetBuffer = new MemoryStream();
    /// <summary>
    /// Number of fragments accepted into packetBuffer since the last serial 1; the next fragment is
    /// accepted only if it carries serial packetCount + 1.
    /// </summary>
    private int packetCount = 0;
    /// <summary>
    /// Inner-sequence counter used only by command 7. It is kept apart from packetCount because
    /// that numbering sits inside a payload that has already been reassembled.
    /// </summary>
    private int pairingCount = 0;

    /// <summary>
    /// 21 ascending voltage thresholds. In command 9, index i stands for i * 5 percent, so the last
    /// index gives 100. The reported percentage is the one for the highest threshold that the
    /// measured voltage strictly exceeds.
    /// </summary>
    private readonly double[] batteryLevels = new double[] { 3.402, 3.561, 3.609, 3.63, 3.653, 3.671, 3.689, 3.7, 3.713, 3.726, 3.745, 3.762, 3.783, 3.807, 3.833, 3.864, 3.893, 3.927, 3.963, 4.002, 4.044 };//0g~100g

    /// <summary>
    /// The handler keeps no other state at construction; the buffer and counters start empty, so
    /// the first multi-fragment message must be serial 1.
    /// </summary>
    internal CommandHandler(DeviceSession2 iEvent)
    {
        this.session = iEvent;
    }

    /// <summary>
    /// Stores the command byte and data array before sending the command code back. An identical
    /// message with nonzero flags arriving next is then answered again without being reprocessed.
    /// Most branches call this before starting their session task, so the repeat check already
    /// reflects the message while the task is being set up.
    /// </summary>
    private void Acknowledge(CommandMessage cmdPackage)
    {
        this.lastCommandId = cmdPackage.Command;
        this.lastCommandData = cmdPackage.Data;
        this.session.SendCommandCode(cmdPackage.Command);
    }

    /// <summary>
    /// Reassembles a payload sent as numbered fragments. Byte 0 of each fragment is the total
    /// count, byte 1 the 1-based serial, and the rest is payload. Example with total 2: fragment 02
    /// 01 AA BB stores AABB and returns null; fragment 02 02 CC appends CC and returns "AABBCC". A
    /// null return means "not finished or rejected", and callers treat both cases the same way.
    /// </summary>
    private string CollectHexPackets(CommandMessage iCmdPackage)
    {
        byte[] packet = iCmdPackage.Data;
        int total = (int)packet[0] & 0xff;
        int serial = (int)packet[1] & 0xff;
        if (serial == 1)
        {
            packetBuffer = new MemoryStream();
            packetCount = 0;
        }
        // Enforces strict order. Right after serial 1 the count is 0, so serial 1 always passes. A
        // skipped serial, a repeated serial, or a first fragment that is not serial 1 is rejected:
        // the prefixed command code is sent, nothing is acknowledged, and the buffer is kept so
        // the expected serial can still follow.
        if (this.packetCount + 1 != serial)
        {
            this.session.SendCommandCodeWithPrefix(iCmdPackage.Command);
            return null;
        }
        // Only the bytes after the two-byte header go into the buffer. A fragment shorter than 2
        // bytes throws here, and HandleCommand's outer catch turns that into a prefixed reply.
        this.packetBuffer.Write(packet, 2, packet.Length - 2);
        this.packetCount++;
        // Every accepted fragment is acknowledged individually, including the last one, so callers
        // that get a non-null result must not acknowledge again.
        this.Acknowledge(iCmdPackage);
        if (serial == total)
        {
            // BitConverter gives uppercase pairs joined by dashes, and removing the dashes leaves
            // plain hex; for example bytes 0A 1B become "0A1B". The buffer is not cleared here;
            // the next serial 1 replaces it.
            return BitConverter.ToString(this.packetBuffer.ToArray()).Replace("-", string.Empty);
        }
        return null;
    }

    /// <summary>
    /// 将16进制字符串转换为字符串。
    /// </summary>
    /// <param name="iCmdPackage">命令包。</param>
    private string CollectTextPackets(CommandMessage iCmdPackage)
    {
        // Same header, ordering and acknowledgement rules as CollectHexPackets. It reads the
        // payload through GetData instead of Data, and only the final conversion of the buffer
        // differs.
        byte[] packet = iCmdPackage.GetData();
        int total = (int)packet[0] & 0xff;
        int serial = (int)packet[1] & 0xff;
        if (serial == 1)
        {
            packetBuffer = new MemoryStream();
            packetCount = 0;
        }
        if (this.packetCount + 1 != serial)
        {
            this.session.SendCommandCodeWithPrefix(iCmdPackage.Command);
            return null;
        }
        this.packetBuffer.Write(packet, 2, packet.Length - 2);
        this.packetCount++;
        this.Acknowledge(iCmdPackage);
        if (serial == total)
        {
            // The finished buffer is converted with PacketEncoder.EncodeBytesToText rather than
            // BitConverter; commands 101, 107, 109 and 111 feed this result to TLV-string parsing
            // or the session.
            return PacketEncoder.EncodeBytesToText(this.packetBuffer.ToArray());
        }
        return null;
    }

    /// <summary>
    /// 去掉数据中的最后一个字段。
    /// </summary>
    /// <param name="iCmdPackage">命令包。</param>
    private string CollectHexPacketsWithoutChecksum(CommandMessage iCmdPackage)
    {
        byte[] packet = iCmdPackage.Data;
        // The last byte of the raw data is dropped before anything else is read, so the header and
        // payload come from the remainder. Example: raw 01 01 AA BB 5C gives total 1, serial 1,
        // payload AABB and result "AABB". At least 3 raw bytes are needed, or the header reads
        // throw.
        byte[] trimmed = new byte[packet.Length - 1];
        Array.Copy(packet, 0, trimmed, 0, trimmed.Length);
        int total = (int)trimmed[0] & 0xff;
        int serial = (int)trimmed[1] & 0xff;
        if (serial == 1)
        {
            packetBuffer = new MemoryStream();
            packetCount = 0;
        }
        if (this.packetCount + 1 != serial)
        {
            this.session.SendCommandCodeWithPrefix(iCmdPackage.Command);
            return null;
        }
        this.packetBuffer.Write(trimmed, 2, trimmed.Length - 2);
        this.packetCount++;
        this.Acknowledge(iCmdPackage);
        if (serial == total)
        {
            return BitConverter.ToString(this.packetBuffer.ToArray()).Replace("-", string.Empty);
        }
        return null;
    }

    /// <summary>
    /// 检测数据是否相同。
    /// </summary>
    /// <param name="iA">数据A</param>
    /// <param name="iB">数据B</param>
    private bool SameBytes(byte[] iA, byte[] iB)
    {
        // Two nulls count as equal and one null does not. Otherwise the arrays must have the same
        // length and the same bytes at each index, so an empty array equals only another empty
        // array.
        if (null == iA && null == iB)
        {
            return true;
        }
        else if (null == iA && null != iB)
        {
            return false;
        }
        else if (null != iA && null == iB)
        {
            return false;
        }
        if (iA.Length != iB.Length)
        {
            return false;
        }
        for (int x = 0; x < iA.Length; x++)
        {
            if (iA[x] != iB[x])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the command byte kept by the most recent Acknowledge, or 0 after ResetLastCommand.
    /// </summary>
    internal byte GetLastCommand()
    {
        return this.lastCommandId;
    }

    /// <summary>
    /// After this, a message is treated as a repeat only if its command byte is 0, its data is null
    /// and its flags are nonzero.
    /// </summary>
    internal void ResetLastCommand()
    {
        this.lastCommandId = 0x00;
        this.lastCommandData = null;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    internal void HandleCommand(CommandMessage cmdPackage)
    {
        byte id = cmdPackage.Command;
        // A message with nonzero flags whose command byte and data match the last acknowledged one
        // is only acknowledged again. Its task is not restarted and no collector state changes.
        // Messages with zero flags always go through the switch.
        if (cmdPackage.Flags != 0x00 && id == this.lastCommandId && this.SameBytes(cmdPackage.Data, this.lastCommandData))//校验是否有返回
        {
            this.Acknowledge(cmdPackage);
            return;
        }
        try
        {
            // Most branches acknowledge and then start one session task. Unrecognised sub-codes
            // usually get SendCommandCodeWithPrefix without acknowledgement. Any exception thrown
            // inside, such as an index past the end of a short payload, lands in the outer catch.
            switch (id)
            {
                case 123:
                    {
                        // Card events arrive as hex fragments. Only after the last fragment is the
                        // hex string turned back into a byte array, whose first byte chooses the
                        // event. Codes 0x08 and those above 0x0A start nothing, although every
                        // fragment has already been acknowledged.
                        string cardEvent = this.CollectHexPackets(cmdPackage);
                        if (cardEvent != null)
                        {
                            byte[] eventBytes = PacketEncoder.EncodeText(cardEvent);
                            byte eventCode = eventBytes[0];
                            if (eventCode == 0x00)
                            {
                                this.session.StartReportTask(CallbackKind.A_ICNonActivation);
                            }
                            else if (eventCode == 0x01)//IC卡数据EMV解密
                            {
                                // Runs the IC card data report on a separate thread that first
                                // sleeps 100 ms. HandleCommand returns and releases its lock
                                // before the report is started.
                                new Thread(new ThreadStart(NotifyIcCardDataDelayed)).Start();
                            }
                            else if (eventCode == 0x02)
                            {
                                this.session.StartReportTask(CallbackKind.Y_MSRNonActivation);
                            }
                            else if (eventCode == 0x03)
                            {
                                this.session.StartReportTask(CallbackKind.B_MSRCardIn);
                            }
                            else if (eventCode == 0x04)
                            {
                                // Codes 0x04, 0x07 and 0x09 carry card data after the event byte.
                                // That tail is copied out and CardDataParser turns it into the
                                // field dictionary passed with the report.
                                byte[] cardData = new byte[eventBytes.Length - 1];
                                Array.Copy(eventBytes, 1, cardData, 0, cardData.Length);
                                CardDataParser parser = new CardDataParser(cardData, this.session);
                                this.session.StartReportWithTask(CallbackKind.C_MSRCardData, parser.ToFieldDictionary());
                            }
                            else if (eventCode == 0x05)
                            {
                                this.session.StartReportTask(CallbackKind.J_ICSuspend);
                            }
                            else if (eventCode == 0x06)
                            {
                                this.session.StartReportTask(CallbackKind.K_ICCardRemoved);
                            }
                            else if (eventCode == 0x07)//返回磁卡明文
                            {
                                byte[] cardData = new byte[eventBytes.Length - 1];
                                Array.Copy(eventBytes, 1, cardData, 0, cardData.Length);
                                CardDataParser parser = new CardDataParser(cardData, this.session);
                                this.session.StartReportWithTask(CallbackKind.D_MSRPlainData, parser.ToFieldDictionary());//明文
                            }
                            else if (eventCode == 0x09)
                            {
                                // With only the event byte present, code 0x09 still reports, but
                                // with a null dictionary instead of parsing an empty array. The
                                // break leaves the switch case.
                                if (eventBytes.Length <= 1)
                                {
                                    this.session.StartReportWithTask(CallbackKind.E_ICCardData, null);//明文
                                    break;
                                }
                                byte[] cardData = new byte[eventBytes.Length - 1];
                                Array.Copy(eventBytes, 1, cardData, 0, cardData.Length);
                                CardDataParser parser = new CardDataParser(cardData, this.session);
                                this.session.StartReportWithTask(CallbackKind.E_ICCardData, parser.ToFieldDictionary());//明文
                            }
                            else if (eventCode == 0x0A)
                            {
                                // Code 0x0A reports nothing through the callback kinds and starts
                                // the authentication task with true.
                                this.session.StartAuthTask(true);
                            }
                        }
                    }
                    break;
                case 113://设备固件版本号
                    {
                        // Byte 0 is a status. On 0x00, bytes 1 to 8 (8 bytes) become the first
                        // version string and bytes 9 to 18 (10 bytes) the second, both as plain
                        // uppercase hex.
                        byte[] f = cmdPackage.Data;
                        // All four keys start empty and only the first two are filled on success,
                        // so failure statuses report a dictionary with four empty values.
                        Dictionary<string, string> versions = new Dictionary<string, string>() { { StringTable3.gfm(461795438), string.Empty }, { StringTable3.gfm(461802716), string.Empty }, { StringTable3.gfm(461825213), string.Empty }, { StringTable3.gfm(461800437), string.Empty } };
                        if (f[0] == 0x00)
                        {
                            byte[] part = new byte[8];
                            Array.Copy(f, 1, part, 0, part.Length);
                            string firmwareVer = BitConverter.ToString(part).Replace("-", string.Empty);
                            part = new byte[10];
                            Array.Copy(f, 9, part, 0, part.Length);
                            string appVer = BitConverter.ToString(part).Replace("-", string.Empty);
                            int macIndex = 19;
                            if (macIndex < f.Length)
                            {
                                part = new byte[f[macIndex] & 0xff];
                                Array.Copy(f, macIndex + 1, part, 0, part.Length);
                            }
                            // The acknowledgement comes after the copies. A success reply shorter
                            // than 19 bytes throws first and gets the prefixed reply instead of an
                            // acknowledgement.
                            this.Acknowledge(cmdPackage);
                            versions[StringTable3.gfm(461795438)] = firmwareVer;
                            versions[StringTable3.gfm(461802716)] = appVer;
                            this.session.StartReceiptTask(ReadResult.Success, versions);
                        }
                        else if (f[0] == 0x01)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                        }
                        else if (f[0] == 0x02)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartReceiptTask(ReadResult.Failed, versions);
                        }
                        else if (f[0] == 0xE1)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartReceiptTask(ReadResult.NoCard, versions);
                        }
                        else if (f[0] == 0xE2)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartReceiptTask(ReadResult.Timeout, versions);
                        }
                        else if (f[0] == 0xE3)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartReceiptTask(ReadResult.PowerOff, versions);
                        }
                        else if (f[0] == 0xE4)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartReceiptTask(ReadResult.Failed, versions);
                        }
                    }
                    break;
                case 135://设置蓝牙
                    {
                        // The reply length chooses the meaning. One byte is a status, with 0
                        // meaning success and anything else failure. Ten bytes are a success
                        // carrying those bytes as a 20-character hex string.
                        byte[] cb = cmdPackage.Data;
                        if (cb.Length == 1)
                        {
                            if (cb[0] == 0x00)
                            {
                                this.Acknowledge(cmdPackage);
                                this.session.StartDisplayTask(DisplayRequest.INPUT_SUCCESS);
                            }
                            else
                            {
                                this.Acknowledge(cmdPackage);
                                this.session.StartDisplayTask(DisplayRequest.INPUT_FAILED);
                            }
                        }
                        else if (cb.Length == 10)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartDisplayWithTask(DisplayRequest.INPUT_SUCCESS, BitConverter.ToString(cb).Replace("-", string.Empty));
                        }
                        else
                        {
                            // Any other length is answered with the prefixed command code and is
                            // not acknowledged.
                            this.session.SendCommandCodeWithPrefix(id);
                        }
                    }
                    break;
                case 5://断开
                    // Whether the disconnect carries any data decides IncludeTags before the
                    // transaction task starts. Null and empty data both give false.
                    this.Acknowledge(cmdPackage);
                    if (cmdPackage.Data != null && cmdPackage.Data.Length != 0)
                    {
                        this.session.IncludeTags = true;
                    }
                    else
                    {
                        this.session.IncludeTags = false;
                    }
                    this.session.StartTransactionTask();
                    break;
                case 7://允许配对
                    {
                        // The pairing list is nested. The outer fragments are reassembled by
                        // CollectHexPackets, and the reassembled bytes carry their own total and
                        // serial header plus a name.
                        String paral = this.CollectHexPackets(cmdPackage);
                        if (paral != null)
                        {
                            // Byte 0 of the reassembled payload is the inner total and byte 1 the
                            // inner serial. Inner serial 1 starts a fresh list and resets
                            // pairingCount.
                            byte[] paral_by = PacketEncoder.EncodeText(paral);
                            int paral_total = paral_by[0] & 0xff;
                            int paral_serial = paral_by[1] & 0xff;
                            if (paral_serial == 1)
                            {
                                this.pairedDevices = new List<string>();
                                pairingCount = 0;
                            }
                            // An inner serial out of order is dropped with no reply of its own,
                            // since the outer fragments were already acknowledged by the
                            // collector. The list keeps what it had.
                            if (this.pairingCount + 1 != paral_serial)
                            {
                                break;
                            }
                            else
                            {
                                MemoryStream paral_mm = new MemoryStream();
                                // The name is read from byte 2 up to the first zero byte or the
                                // end of the payload, so trailing zero padding is not part of the
                                // name.
                                for (int crtWri = 2; crtWri < paral_by.Length; crtWri++)
                                {
                                    if (paral_by[crtWri] == 0x00)
                                    {
                                        break;
                                    }
                                    paral_mm.WriteByte(paral_by[crtWri]);
                                }
                                // Text carried by inner serial 1 is not added, so a sequence with
                                // inner total 3 produces a list of the names from serials 2 and 3.
                                if (paral_serial != 1)
                                {
                                    this.pairedDevices.Add(PacketEncoder.DecodeText(paral_mm.ToArray()));
                                }
                                this.pairingCount++;
                                // The list is handed to the session only when the inner serial
                                // reaches the inner total. A total of 1 therefore delivers an
                                // empty list.
                                if (paral_serial == paral_total)
                                {
                                    this.session.StartReceiptListTask(this.pairedDevices);
                                }
                            }
                        }
                    }
                    break;
                case 11://用户删除
                    this.Acknowledge(cmdPackage);
                    this.session.StartTaskDataTask(ReaderEvent.UNPAIR_SUCCESS);
                    break;
                case 9://设备信息
                    {
                        // Device information uses a fixed layout. Byte 1 selects the mode flags,
                        // bytes 2 to 3 the bootloader version, 4 to 5 firmware, 6 to 7 hardware, 8
                        // and 9 two status flags, and 10 to 11 the raw battery reading. Optional
                        // extended fields and a TLV block follow.
                        byte[] info = cmdPackage.Data;
                        Dictionary<string, string> deviceInfo = new Dictionary<string, string>();
                        string bootloaderVersion = string.Empty;
                        string firmwareVersion = string.Empty;
                        string hardwareVersion = string.Empty;
                        string batteryVoltage = string.Empty;
                        string batteryPercentage = string.Empty;
                        string modeFlag1 = string.Empty;
                        string modeFlag2 = string.Empty;
                        string modeFlag3 = string.Empty;
                        string serialNumber = string.Empty;
                        string extraData1 = string.Empty;
                        string extraData2 = string.Empty;
                        string extraData3 = string.Empty;
                        string productVersion = string.Empty;
                        string productId = string.Empty;
                        // Only the values 12, 23 and 123 in byte 1 set the three mode flags; any
                        // other value leaves all three empty.
                        if (info[1] == 12)
                        {
                            modeFlag1 = StringTable3.gfm(461772432);
                            modeFlag2 = StringTable3.gfm(461772432);
                            modeFlag3 = StringTable3.gfm(461772445);
                        }
                        else if (info[1] == 23)
                        {
                            modeFlag1 = StringTable3.gfm(461772445);
                            modeFlag2 = StringTable3.gfm(461772432);
                            modeFlag3 = StringTable3.gfm(461772432);
                        }
                        else if (info[1] == 123)
                        {
                            modeFlag1 = StringTable3.gfm(461772432);
                            modeFlag2 = StringTable3.gfm(461772432);
                            modeFlag3 = StringTable3.gfm(461772432);
                        }
                        // The bootloader version stays empty when either of its two bytes is 0xFF.
                        if (info[2] != 0xff && info[3] != 0xff)
                        {
                            bootloaderVersion = (info[2] & 0xff) + "-" + (info[3] & 0xff);
                        }
                        // Versions are two decimal numbers joined by a dash; bytes 1 and 2 give
                        // "1-2".
                        firmwareVersion = (info[4] & 0xff) + "-" + (info[5] & 0xff);
                        hardwareVersion = (info[6] & 0xff) + "-" + (info[7] & 0xff);
                        // productVersion takes the hardware version before the extended layout
                        // appends to it, so the two can differ later.
                        productVersion = hardwareVersion;
                        // Each flag is true only when its byte is exactly 1; any other value
                        // counts as false.
                        bool statusFlag1 = info[8] == 1;
                        bool statusFlag2 = info[9] == 1;
                        byte[] part = new byte[2];
                        Array.Copy(info, 10, part, 0, part.Length);
                        // Reads bytes 10 to 11 as a big-endian number and scales it to volts
                        // rounded to three decimals. Example: 0x4000 = 16384; 16384 / 47 * 69 / 5
                        // * 3.3 / 4.096 ≈ 3875.74, which rounds to 3876 and divides to 3.876,
                        // formatted with a dot.
                        batteryVoltage = (Math.Round(((part[0] & 0xff) << 8 | part[1] & 0xff) / 47d * 69d / 5d * 3.3 / 4.096) / 1000d).ToString(CultureInfo.InvariantCulture);
                        // The percentage is worked out only when the second flag is false. The
                        // loop walks the thresholds until the voltage no longer exceeds one. For
                        // 3.876 it passes 3.864 at index 15 and stops at 3.893, giving "75". A
                        // voltage at or below 3.402 leaves it empty.
                        if (!statusFlag2)
                        {
                            for (int level = 0; level < this.batteryLevels.Length; level++)
                            {
                                if (!(double.Parse(batteryVoltage, CultureInfo.InvariantCulture) > this.batteryLevels[level]))
                                {
                                    break;
                                }
                                batteryPercentage = (level * 5).ToString();
                            }
                        }
                        // offset ends up pointing just past whatever fixed and length-prefixed
                        // fields were read, which is where the optional TLV block starts.
                        int offset = 12;
                        // Payloads of at least 18 bytes carry a 2-byte serial number and 3 more
                        // bytes. Those 3 bytes are both appended in hex to the hardware version
                        // and converted into productId.
                        if (info.Length >= 18)
                        {
                            part = new byte[2];
                            Array.Copy(info, 12, part, 0, part.Length);
                            serialNumber = BitConverter.ToString(part).Replace("-", string.Empty);
                            part = new byte[3];
                            Array.Copy(info, 14, part, 0, part.Length);
                            hardwareVersion = hardwareVersion + "-" + BitConverter.ToString(part).Replace("-", string.Empty);
                            productId = PacketEncoder.EncodeBytesToText(part);
                            offset = 17;
                            // Four fields follow, each a length byte and then that many bytes. A
                            // zero length still uses up its length byte. A length that runs past
                            // the end throws, and the whole message gets the prefixed reply.
                            int length = info[offset++] & 0xff;
                            if (length > 0)
                            {
                                part = new byte[length];
                                Array.Copy(info, offset, part, 0, part.Length);
                                extraData1 = BitConverter.ToString(part).Replace("-", string.Empty);
                                offset += length;
                            }
                            length = info[offset++] & 0xff;
                            if (length > 0)
                            {
                                part = new byte[length];
                                Array.Copy(info, offset, part, 0, part.Length);
                                extraData2 = BitConverter.ToString(part).Replace("-", string.Empty);
                                offset += length;
                            }
                            length = info[offset++] & 0xff;
                            if (length > 0)
                            {
                                part = new byte[length];
                                Array.Copy(info, offset, part, 0, part.Length);
                                extraData3 = BitConverter.ToString(part).Replace("-", string.Empty);
                                offset += length;
                            }
                            // The fourth length-prefixed field is stepped over and not stored, but
                            // its length still moves offset on to the TLV block.
                            length = info[offset++] & 0xff;
                            if (length > 0)
                            {
                                part = new byte[length];
                                Array.Copy(info, offset, part, 0, part.Length);
                                offset += length;
                            }
                        }
                        string tagValue1 = string.Empty;
                        string tagValue2 = string.Empty;
                        string tagText1 = string.Empty;
                        string tagText2 = string.Empty;
                        string decodedTag1 = string.Empty;
                        string decodedTag2 = string.Empty;
                        // Errors while reading the TLV block are swallowed. The reply is still
                        // built from the values gathered before the failure, and any tag already
                        // applied stays applied.
                        try
                        {
                            if (offset < info.Length)
                            {
                                // The TLV block is one length byte followed by that many bytes of
                                // tag data. It is read only when bytes remain after the fixed
                                // part.
                                int tlvLength = info[offset] & 0xff;
                                offset++;
                                byte[] tlv = new byte[tlvLength];
                                Array.Copy(info, offset, tlv, 0, tlvLength);
                                List<TreeNode> nodes = TlvParser2.TryParseTlv(tlv);
                                TreeNode serialNode = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782417));
                                TreeNode valueNode1 = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782460));
                                TreeNode valueNode2 = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782069));
                                TreeNode textNode1 = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782752));
                                TreeNode textNode2 = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782747));
                                TreeNode versionNode = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782453));
                                TreeNode productNode = TlvParser2.FindTagRecursive(nodes, StringTable3.gfm(461782387));
                                TreeNode hexNode1 = TlvParser2.FindTagRecursive(nodes, StringTable2.ResourceText172);
                                TreeNode hexNode2 = TlvParser2.FindTagRecursive(nodes, StringTable2.ResourceText181);
                                // Each tag found overrides the value taken from the fixed layout.
                                // Tags that are absent leave earlier values as they were, and the
                                // text tags are converted and then decoded as UTF-8.
                                serialNumber = serialNode == null ? serialNumber : serialNode.Source;
                                tagValue1 = valueNode1 == null ? tagValue1 : valueNode1.Source;
                                tagValue2 = valueNode2 == null ? tagValue2 : valueNode2.Source;
                                tagText1 = textNode1 == null ? tagText1 : Encoding.UTF8.GetString(PacketEncoder.EncodeText(textNode1.Source));
                                tagText2 = textNode2 == null ? tagText2 : Encoding.UTF8.GetString(PacketEncoder.EncodeText(textNode2.Source));
                                productVersion = versionNode == null ? productVersion : Encoding.UTF8.GetString(PacketEncoder.EncodeText(versionNode.Source));
                                productId = productNode == null ? productId : Encoding.UTF8.GetString(PacketEncoder.EncodeText(productNode.Source));
                                decodedTag1 = hexNode1 == null ? decodedTag1 : HexCodec.HexToText(hexNode1.Source);
                                // A fixed substring from the string table is removed from the
                                // first decoded tag text. This runs even when that tag was not
                                // found, on the empty default.
                                decodedTag1 = decodedTag1.Replace(StringTable3.gfm(461795791), string.Empty);
                                decodedTag2 = hexNode2 == null ? decodedTag2 : HexCodec.HexToText(hexNode2.Source);
                                // When no product id came from either the extended bytes or the
                                // TLV, the hardware version takes the product version and the
                                // product version is cleared.
                                if (productId.Equals(string.Empty))
                                {
                                    hardwareVersion = productVersion;
                                    productVersion = string.Empty;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Every key is always written, with empty strings where nothing was read.
                        // The serial number goes in under two different keys, and several keys are
                        // always empty.
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText131, firmwareVersion);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText132, hardwareVersion);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText133, statusFlag1.ToString());
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText134, statusFlag2.ToString());
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText135, batteryVoltage);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText130, batteryPercentage);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText136, bootloaderVersion);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText126, modeFlag1);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText127, modeFlag2);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText128, modeFlag3);
                        TextDictionaryExtensions.Put(deviceInfo, StringTable3.gfm(461804201), serialNumber);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText123, serialNumber);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText137, extraData1);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText139, extraData2);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText138, extraData3);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText142, tagText1);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText143, tagText2);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText125, tagValue2);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText124, string.Empty);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText129, string.Empty);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText141, tagValue1);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText140, string.Empty);
                        TextDictionaryExtensions.Put(deviceInfo, StringTable3.gfm(461806534), productVersion);
                        TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText144, productId);
                        // The two decoded tag texts are added only when non-empty, so their keys
                        // may be absent from the dictionary rather than empty.
                        if (decodedTag1 != null && !DictionaryHelper.AreEqual(decodedTag1, string.Empty))
                        {
                            TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText146, decodedTag1);
                        }
                        if (decodedTag2 != null && !DictionaryHelper.AreEqual(decodedTag2, string.Empty))
                        {
                            TextDictionaryExtensions.Put(deviceInfo, UiText.LookupText151, decodedTag2);
                        }
                        // Acknowledged only after the dictionary is complete. A parse error
                        // outside the TLV try block, such as a payload shorter than 12 bytes,
                        // gives the prefixed reply instead.
                        this.Acknowledge(cmdPackage);
                        this.session.SendDeviceInfo(deviceInfo);
                    }
                    break;
                case 13:
                    // Command 13 takes no payload; it is acknowledged and the cancel task is
                    // started.
                    this.Acknowledge(cmdPackage);
                    this.session.StartCancelTask();
                    break;
                case 15:
                    {
                        // Commands 15, 21, 23, 25 and 27 share one pattern. Fragments are
                        // reassembled as hex and the task starts once, with the whole string, when
                        // the last fragment arrives. Earlier fragments are only acknowledged.
                        String keyData = this.CollectHexPackets(cmdPackage);
                        if (keyData != null)
                        {
                            this.session.StartKeyTask(keyData);
                        }
                    }
                    break;
                case 21:
                    {
                        String setText = this.CollectHexPackets(cmdPackage);
                        if (setText != null)
                        {
                            this.session.StartSetTextTask(setText);
                        }
                    }
                    break;
                case 23:
                    {
                        String clearText = this.CollectHexPackets(cmdPackage);
                        if (clearText != null)
                        {
                            this.session.StartClearTextTask(clearText);
                        }
                    }
                    break;
                case 25:
                    {
                        String readText = this.CollectHexPackets(cmdPackage);
                        if (readText != null)
                        {
                            this.session.StartReadTextTask(readText);
                        }
                    }
                    break;
                case 17:
                    {
                        // Byte 0 names the kind of record: codes 0 to 7, 13 and 20 map to card
                        // data types.
                        byte[] recordData = cmdPackage.Data;
                        int typeCode = cmdPackage.Data[0] & 0xff;
                        CardDataType dataType;
                        if (typeCode == 0)
                        {
                            dataType = CardDataType.Pan;
                        }
                        else if (typeCode == 1)
                        {
                            dataType = CardDataType.Track1;
                        }
                        else if (typeCode == 2)
                        {
                            dataType = CardDataType.Track2;
                        }
                        else if (typeCode == 3)
                        {
                            dataType = CardDataType.Track3;
                        }
                        else if (typeCode == 4)
                        {
                            dataType = CardDataType.ExpiryDate;
                        }
                        else if (typeCode == 5)
                        {
                            dataType = CardDataType.ServiceCode;
                        }
                        else if (typeCode == 6)
                        {
                            dataType = CardDataType.CardholderName;
                        }
                        else if (typeCode == 7)
                        {
                            dataType = CardDataType.Ksn;
                        }
                        else if (typeCode == 13)
                        {
                            dataType = CardDataType.EncryptedPin;
                        }
                        else if (typeCode == 20)
                        {
                            dataType = CardDataType.Mac;
                        }
                        else
                        {
                            // An unknown type code gets the prefixed reply and no acknowledgement.
                            // The break leaves the switch case before any record is built.
                            this.session.SendCommandCodeWithPrefix(id);
                            break;
                        }
                        Dictionary<string, string> record = new Dictionary<string, string>();
                        // The value is length-prefixed from byte 1. If the payload is only the
                        // type byte, the record dictionary stays empty but the task still starts.
                        int index = 1;
                        if (index < recordData.Length)
                        {
                            int valueLength = recordData[index] & 0xff;
                            index++;
                            byte[] value = new byte[valueLength];
                            Array.Copy(recordData, index, value, 0, value.Length);
                            record.Add(StringTable3.gfm(461770445), PacketEncoder.EncodeBytesToText(value));
                        }
                        this.Acknowledge(cmdPackage);
                        this.session.StartRecordTask(dataType, record);
                    }
                    break;
                case 27:
                    {
                        String writeData = this.CollectHexPackets(cmdPackage);
                        if (writeData != null)
                        {
                            this.session.StartWriteCardTask(writeData);
                        }
                    }
                    break;
                case 29:
                    {
                        // The whole payload is passed as one uppercase hex string. There is no
                        // fragment header here, so the payload must arrive in a single message.
                        string readData = BitConverter.ToString(cmdPackage.Data).Replace("-", string.Empty);
                        this.Acknowledge(cmdPackage);
                        this.session.StartReadCardTask(readData);
                    }
                    break;
                case 129:
                    this.Acknowledge(cmdPackage);
                    this.session.StartOpenTask();
                    break;
                case 33:
                    {
                        ConfigItem item;
                        // Byte 0 maps to one of the listed configuration items.
                        switch (cmdPackage.Data[0])
                        {
                            case 3:
                                item = ConfigItem.Code3;
                                break;
                            case 4:
                                item = ConfigItem.Code4;
                                break;
                            case 7:
                                item = ConfigItem.Code7;
                                break;
                            case 9:
                                item = ConfigItem.Code9;
                                break;
                            case 10:
                                item = ConfigItem.Code10;
                                break;
                            case 11:
                                item = ConfigItem.Code11;
                                break;
                            case 12:
                                item = ConfigItem.Code12;
                                break;
                            case 13:
                                item = ConfigItem.Code13;
                                break;
                            case 14:
                                item = ConfigItem.Code14;
                                break;
                            case 16:
                                item = ConfigItem.Code16;
                                break;
                            case 18:
                                item = ConfigItem.Code18;
                                break;
                            case 19:
                                item = ConfigItem.Code19;
                                break;
                            case 20:
                                item = ConfigItem.Code20;
                                break;
                            case 21:
                                item = ConfigItem.Code21;
                                break;
                            case 24:
                                item = ConfigItem.Code24;
                                break;
                            case 31:
                                item = ConfigItem.Code31;
                                break;
                            case 33:
                                item = ConfigItem.Code33;
                                break;
                            default:
                                this.Acknowledge(cmdPackage);
                                // An unmapped code is still acknowledged, but return leaves
                                // HandleCommand without starting a status task.
                                return;
                        }
                        this.Acknowledge(cmdPackage);
                        this.session.StartStatusTask(item);
                    }
                    break;
                case 35:
                    this.Acknowledge(cmdPackage);
                    this.session.StartCloseTask();
                    break;
                case 37:
                    this.Acknowledge(cmdPackage);
                    this.session.StartWaitTask();
                    break;
                case 48:
                    {
                        // Byte 0 equal to 0 sets Enabled to true, and any other value false.
                        // starter.Run then runs on its own thread with the handler as Owner, after
                        // the acknowledgement has been sent.
                        ThreadStarter starter = new ThreadStarter();
                        starter.Owner = this;
                        int flag = cmdPackage.Data[0] & 0xff;
                        this.Acknowledge(cmdPackage);
                        if (flag == 0)
                        {
                            starter.Enabled = true;
                        }
                        else
                        {
                            starter.Enabled = false;
                        }
                        new Thread(new ThreadStart(starter.Run)).Start();
                    }
                    break;
                case 50:
                    this.Acknowledge(cmdPackage);
                    // The payload is ignored. Only the session's current card mode decides the
                    // reply, which is SWIPE when the mode is SWIPE and SWIPE_OR_INSERT for every
                    // other mode.
                    if (this.session.CardMode == wisepad_pcwd_ver1.CheckCardMode.SWIPE)
                    {
                        this.session.StartCardModeTask(wisepad_pcwd_ver1.CheckCardMode.SWIPE);
                    }
                    else
                    {
                        this.session.StartCardModeTask(wisepad_pcwd_ver1.CheckCardMode.SWIPE_OR_INSERT);
                    }
                    break;
                case 53:
                    this.Acknowledge(cmdPackage);
                    this.session.StartDisplayClearTask();
                    break;
                case 51:
                    {
                        // Byte 0 is a result code from the set 0xF8, 0xFF, 0xFE, 0xFD and 0xFC. A
                        // recognised code is acknowledged and reported with an empty dictionary.
                        // Any other code gets the prefixed reply without acknowledgement.
                        byte resultCode = cmdPackage.Data[0];
                        ReadResult result;
                        if (resultCode == 0xF8)
                        {
                            result = ReadResult.Success;
                        }
                        else if (resultCode == 0xFF)
                        {
                            result = ReadResult.Failed;
                        }
                        else if (resultCode == 0xFE)
                        {
                            result = ReadResult.PowerOff;
                        }
                        else if (resultCode == 0xFD)
                        {
                            result = ReadResult.NoCard;
                        }
                        else if (resultCode == 0xFC)
                        {
                            result = ReadResult.Cancelled;
                        }
                        else
                        {
                            this.session.SendCommandCodeWithPrefix(id);
                            break;
                        }
                        this.Acknowledge(cmdPackage);
                        Dictionary<string, string> resultData = new Dictionary<string, string>();
                        this.session.StartReceiptTask(result, resultData);
                    }
                    break;
                case 125:
                    {
                        // Always acknowledged. Only a nonzero status starts a task, which reports
                        // a communication error; status 0 produces no task.
                        byte status = cmdPackage.Data[0];
                        this.Acknowledge(cmdPackage);
                        if (status != 0x00)
                        {
                            this.session.StartErrorCodeTask(ErrorCode.COMM_ERROR, string.Empty);
                        }
                    }
                    break;
                case 145://外设参数; 只用于流程一,
                    {
                        // Two flows share command 145. If the session is waiting (Pending), the
                        // flag is cleared and a configuration result is reported. Otherwise the
                        // raw parameters are passed on as text.
                        byte[] parameters = cmdPackage.GetData();
                        this.Acknowledge(cmdPackage);
                        if (this.session.Pending)
                        {
                            this.session.Pending = false;
                            Dictionary<string, string> resultMap = new Dictionary<string, string>();
                            // Success needs at least 6 bytes, with 0xA8 in byte 0 and 0x00 in byte
                            // 5. Every other reply, including a short one, reports failure with a
                            // fixed error text.
                            if (parameters != null && parameters.Length >= 6 && parameters[0] == 0xA8 && parameters[5] == 0x00)
                            {
                                this.session.StartConfigTask(true, resultMap);
                            }
                            else
                            {
                                TextDictionaryExtensions.Put(resultMap, StringTable3.gfm(461811932), "未知错误");
                                this.session.StartConfigTask(false, resultMap);
                            }
                        }
                        else if (parameters != null)
                        {
                            // Outside the pending flow, the parameters go through
                            // PacketEncoder.EncodeBytesToText and are passed with false as the
                            // first argument.
                            String parameterText = PacketEncoder.EncodeBytesToText(parameters);
                            this.session.StartAsyncBoolText(false, parameterText);
                        }
                        else
                        {
                            // Null parameters outside the pending flow send true with a fixed
                            // string from the string table.
                            this.session.StartAsyncBoolText(true, StringTable3.gfm(461825577));
                        }
                    }
                    break;
                case 163:
                    {
                        // Acknowledged in every case. The TLV reply is examined only while the
                        // session is Pending; otherwise nothing else happens.
                        this.Acknowledge(cmdPackage);
                        if (this.session.Pending)
                        {
                            this.session.Pending = false;
                            List<TreeNode> nodes = TlvParser2.TryParseTlv(cmdPackage.GetData());

                            // Three tags are read from the TLV reply: a result code, a success
                            // value and a hex-encoded error text.
                            String resultValue = TlvParser2.FindTag(nodes, StringTable2.ResourceText032).Source;

                            String successValue = TlvParser2.FindTag(nodes, StringTable2.ResourceText161).Source;

                            String error = TlvParser2.FindTag(nodes, StringTable2.ResourceText162).Source;

                            if (resultValue != null)
                            {
                                try
                                {
                                    bool success;
                                    // The result tag is parsed as hex. "00" gives success and "01"
                                    // failure. Any other number, such as "02", reports UNKNOWN and
                                    // returns. Text that is not hex throws, and the catch below
                                    // also reports UNKNOWN.
                                    int resultCode = Convert.ToInt32(resultValue, 16);
                                    switch (resultCode)
                                    {
                                        case 0x00:
                                            success = true;
                                            break;
                                        case 0x01:
                                            success = false;
                                            break;
                                        default:
                                            this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                                            return;
                                    }
                                    String successText = successValue == null ? string.Empty : successValue;
                                    // The error tag is hex that is converted to bytes and then
                                    // decoded to text; it is used only on failure, while the
                                    // success value is used as it stands.
                                    String errorText = error == null ? string.Empty : DataCodec.BytesToUtf8Text(DataCodec.HexToBytes(error));

                                    Dictionary<string, string> resultMap = new Dictionary<string, string>();
                                    if (success)
                                    {
                                        TextDictionaryExtensions.Put(resultMap, StringTable3.gfm(461825025), successText ?? string.Empty);
                                    }
                                    else
                                    {
                                        TextDictionaryExtensions.Put(resultMap, StringTable3.gfm(461811932), errorText);
                                    }
                                    this.session.StartConfigTask(success, resultMap);
                                }
                                catch (Exception)
                                {
                                    this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                                    return;
                                }

                            }
                            else
                            {
                                this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                                return;
                            }
                        }
                    }
                    break;
                case 45://IC卡通道开启
                    {
                        // With no data the channel is reported as not opened. Otherwise the reply
                        // is reassembled as hex fragments and reported as opened once complete.
                        byte[] data = cmdPackage.Data;
                        if (data == null || data.Length == 0)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartTrackTask(false, string.Empty);
                        }
                        else
                        {
                            String iccOpen = this.CollectHexPackets(cmdPackage);
                            if (iccOpen != null)
                            {
                                this.session.StartTrackTask(true, iccOpen);
                            }
                        }
                    }
                    break;
                case 115://IC卡数据交换
                    {
                        // Byte 0 is a status. On 0x00 the rest of the payload is the card's
                        // response and is passed through PacketEncoder.DecodeText. The 0xE1 to
                        // 0xE4 statuses report their failure kind with empty text. Any other
                        // status is neither acknowledged nor reported.
                        byte[] data = cmdPackage.Data;
                        if (data[0] == 0x00)
                        {
                            byte[] response = new byte[data.Length - 1];
                            Array.Copy(data, 1, response, 0, response.Length);
                            this.Acknowledge(cmdPackage);
                            this.session.StartCardTask(CardReadStatus.A_APDUResponseOK, PacketEncoder.DecodeText(response));
                        }
                        else if (data[0] == 0xE1)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartCardTask(CardReadStatus.A_APDUResponseNoSMDcard, string.Empty);
                        }
                        else if (data[0] == 0xE2)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartCardTask(CardReadStatus.A_APDUResponseTimeOut, string.Empty);
                        }
                        else if (data[0] == 0xE3)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartCardTask(CardReadStatus.A_APDUResponsePowerOFF, string.Empty);
                        }
                        else if (data[0] == 0xE4)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartCardTask(CardReadStatus.A_APDUResponseFailed, string.Empty);
                        }
                    }
                    break;
                case 89://IC卡通道关闭
                    {
                        // Byte 0 is a 1-based index converted to 0-based, and byte 1 equal to 1
                        // means true. Example: 03 01 gives index 2 and true. A payload shorter
                        // than 2 bytes throws and gets the prefixed reply.
                        int ids = cmdPackage.Data[0] & 0xff;
                        bool stu = cmdPackage.Data[1] == 0x01 ? true : false;
                        this.Acknowledge(cmdPackage);
                        this.session.StartIndexTask(ids - 1, stu);
                    }
                    break;
                case 91://复位
                    // Command 91 takes no payload; it is acknowledged and the reset-all task is
                    // started.
                    this.Acknowledge(cmdPackage);
                    this.session.StartResetAllTask();
                    break;
                case 71:
                    {
                        // Byte 0 values 0 to 4 map to Normal, Low, Critical, Charging and Full.
                        // The message is acknowledged before the mapping, so an unknown value is
                        // acknowledged and then reported as UNKNOWN.
                        byte pn_sta = cmdPackage.GetData()[0];
                        this.Acknowledge(cmdPackage);
                        if (pn_sta == 0x00)
                        {
                            this.session.StartErrorTask(SlotState.Normal);
                        }
                        else if (pn_sta == 0x01)
                        {
                            this.session.StartErrorTask(SlotState.Low);
                        }
                        else if (pn_sta == 0x02)
                        {
                            this.session.StartErrorTask(SlotState.Critical);
                        }
                        else if (pn_sta == 0x03)
                        {
                            this.session.StartErrorTask(SlotState.Charging);
                        }
                        else if (pn_sta == 0x04)
                        {
                            this.session.StartErrorTask(SlotState.Full);
                        }
                        else
                        {
                            this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                        }
                    }
                    break;
                case 73:
                    {
                        // The mapping here is shorter than for command 71: 0 Normal, 1 Low, 2
                        // Charging, 3 Full. Only Normal carries text, made from the bytes after
                        // the status. Each outcome is acknowledged before its task starts.
                        byte pn_staCode = cmdPackage.GetData()[0];
                        if (pn_staCode == 0x00)
                        {
                            byte[] voltageBytes = new byte[cmdPackage.GetData().Length - 1];
                            Array.Copy(cmdPackage.GetData(), 1, voltageBytes, 0, voltageBytes.Length);
                            string batteryvoltage = PacketEncoder.EncodeBytesToText(voltageBytes);
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorTextTask(SlotState.Normal, batteryvoltage);
                        }
                        else if (pn_staCode == 0x01)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorTextTask(SlotState.Low, string.Empty);
                        }
                        else if (pn_staCode == 0x02)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorTextTask(SlotState.Charging, string.Empty);
                        }
                        else if (pn_staCode == 0x03)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorTextTask(SlotState.Full, string.Empty);
                        }
                        else
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                        }
                    }
                    break;
                case 95://复位结果
                    {
                        // Byte 0 and byte 1 are two counts and byte 2 is a state. In state 0,
                        // unequal counts send the next payload chunk and equal counts report
                        // completion. States 1 and 2 report failures. Other states are
                        // acknowledged with no task.
                        byte[] bt = cmdPackage.Data;
                        int tct = bt[0] & 0xff;
                        int fct = bt[1] & 0xff;
                        byte state = bt[2];
                        this.Acknowledge(cmdPackage);
                        if (state == 0x00)
                        {
                            if (tct != fct)
                            {
                                this.session.SendPayloadChunkAsync();
                            }
                            else
                            {
                                this.session.StartPacketTask(AuthResult.ConflictReset_nosuspension);
                            }
                        }
                        else if (state == 0x01)
                        {
                            this.session.StartPacketTask(AuthResult.Resetfailure);
                        }
                        else if (state == 0x02)
                        {
                            this.session.StartPacketTask(AuthResult.Voltageunqualified);
                        }
                    }
                    break;
                case 87://获取密钥kek
                    {
                        // Bytes 0 to 1 become a 4-character hex key and bytes 2 to 7 a
                        // 12-character hex value. Bytes 8 to 13 become the KSN only when the
                        // payload has at least 14 bytes; otherwise the KSN stays empty.
                        byte[] data = cmdPackage.Data;
                        byte[] typeBytes = new byte[2];
                        Array.Copy(data, 0, typeBytes, 0, typeBytes.Length);
                        String helloic = BitConverter.ToString(typeBytes).Replace("-", string.Empty);
                        byte[] part = new byte[6];
                        Array.Copy(data, 2, part, 0, part.Length);
                        String eswp = BitConverter.ToString(part).Replace("-", string.Empty);
                        String ksn = string.Empty;
                        if (data.Length >= 14)//有ksn
                        {
                            part = new byte[6];
                            Array.Copy(data, 8, part, 0, part.Length);
                            ksn = BitConverter.ToString(part).Replace("-", string.Empty);
                        }

                        // The hex key selects how many trailing characters to split off. A key
                        // missing from TagLengths throws and gets the prefixed reply. Example with
                        // split 4: "000012345678" becomes "00001234-5678", and after leading zeros
                        // are stripped, "1234-5678".
                        int splitLength = DeviceSession2.TagLengths[helloic];
                        eswp = eswp.Substring(0, eswp.Length - splitLength) + "-" + eswp.Substring(eswp.Length - splitLength);
                        for (; eswp.StartsWith("0"); eswp = eswp.Substring(1)) { }
                        if (!ksn.Equals(string.Empty))
                        {
                            ksn = (TextDictionaryExtensions.Slice(ksn, 0, ksn.Length - splitLength) + "-" + ksn.Substring(ksn.Length - splitLength));
                            for (; ksn.StartsWith("0"); ksn = ksn.Substring(1)) { }
                        }

                        // When every digit before the dash was a zero and got stripped, a single
                        // "0" is put back, so "0000-0001" becomes "0-0001". A trailing dash
                        // appears only with a split length of 0 and is removed.
                        if (eswp.StartsWith("-"))
                        {
                            eswp = "0" + eswp;
                        }
                        if (eswp.EndsWith("-"))
                        {
                            eswp = TextDictionaryExtensions.Slice(eswp, 0, eswp.Length - 1);
                        }
                        if (ksn.StartsWith("-"))
                        {
                            ksn = "0" + ksn;
                        }
                        if (ksn.EndsWith("-"))
                        {
                            ksn = TextDictionaryExtensions.Slice(ksn, 0, ksn.Length - 1);
                        }

                        // Uses Add, so the three string-table keys must differ. The values are the
                        // formatted value, the KSN (possibly empty) and the raw hex key.
                        Dictionary<string, string> bintemp = new Dictionary<string, string>();
                        bintemp.Add(StringTable3.gfm(461825445), eswp);
                        bintemp.Add(StringTable3.gfm(461825456), ksn);
                        bintemp.Add(StringTable3.gfm(461825483), helloic);
                        this.Acknowledge(cmdPackage);
                        this.session.SendAmountRequest(bintemp);
                    }
                    break;
                case 67://打补丁
                    {
                        // A single-byte reply is answered with a communication error. Otherwise
                        // the last byte must equal Checksum3 over all the bytes before it, and
                        // only then are the fragments collected.
                        byte[] data = cmdPackage.Data;
                        if (data.Length == 1)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorCodeTask(ErrorCode.COMM_ERROR, string.Empty);
                            break;
                        }
                        byte[] body = new byte[data.Length - 1];
                        Array.Copy(data, 0, body, 0, body.Length);
                        if ((data[data.Length - 1] & 0xff) == Checksum3.Compute(body))
                        {
                            String paramsicpatch = this.CollectHexPacketsWithoutChecksum(cmdPackage);//参数
                            if (paramsicpatch != null)
                            {
                                // Once complete, the first 20 hex characters (10 bytes) form the
                                // first entry and the rest the second. A payload shorter than 10
                                // bytes throws on Substring and gets the prefixed reply.
                                String random = paramsicpatch.Substring(0, 20);
                                String icData = paramsicpatch.Substring(20);
                                Dictionary<string, string> patchData = new Dictionary<string, string>();
                                patchData.Add(StringTable3.gfm(461802716), random);
                                patchData.Add(StringTable3.gfm(461795420), icData);
                                this.session.StartAuthWithTask(true, patchData);
                            }
                            else
                            {
                                // A null result, meaning an unfinished sequence or a rejected
                                // fragment, starts NotifyPatchDelayed. That asks for the next
                                // payload chunk 100 ms later on another thread.
                                new Thread(new ThreadStart(NotifyPatchDelayed)).Start();
                            }
                        }
                        else
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                        }
                    }
                    break;
                case 77:
                    {
                        // Command 77 and command 147 use the same task as command 21, and commands
                        // 149 and 151 use the same task as command 15; only the command byte
                        // differs.
                        String MagCardGetPan = this.CollectHexPackets(cmdPackage);
                        if (MagCardGetPan != null)
                        {
                            this.session.StartSetTextTask(MagCardGetPan);
                        }
                    }
                    break;
                case 149:
                    {
                        String OpenRFChannel = this.CollectHexPackets(cmdPackage);
                        if (OpenRFChannel != null)
                        {
                            this.session.StartKeyTask(OpenRFChannel);
                        }
                    }
                    break;
                case 151:
                    {
                        String IcInit = this.CollectHexPackets(cmdPackage);
                        if (IcInit != null)
                        {
                            this.session.StartKeyTask(IcInit);
                        }
                    }
                    break;
                case 147:
                    {
                        String MagCardGetPanRFCardOut = this.CollectHexPackets(cmdPackage);
                        if (MagCardGetPanRFCardOut != null)
                        {
                            this.session.StartSetTextTask(MagCardGetPanRFCardOut);
                        }
                    }
                    break;
                case 111:
                    {
                        // The payload is reassembled through CollectTextPackets and parsed as a
                        // TLV string. The list of items built from it is reported whole.
                        String StartEmvData = this.CollectTextPackets(cmdPackage);
                        if (StartEmvData != null)
                        {
                            List<SlotBag> sed = this.ParseReceiptItems(TlvParser2.ParseTlvString(StartEmvData));
                            this.session.StartReceiptListTask(sed);
                        }
                    }
                    break;
                case 101:
                    {
                        // Same parsing as command 111, but only the first item is reported, or
                        // null when the TLV held no matching item.
                        String StartEmvData = this.CollectTextPackets(cmdPackage);
                        if (StartEmvData != null)
                        {
                            List<SlotBag> sed = this.ParseReceiptItems(TlvParser2.ParseTlvString(StartEmvData));
                            if (sed.Count > 0)
                            {
                                this.session.StartReceiptItemTask(sed[0]);
                            }
                            else
                            {
                                this.session.StartReceiptItemTask(null);
                            }
                        }
                    }
                    break;
                case 103:
                    // Null or empty data reports an empty string. Otherwise the reply is parsed as
                    // TLV and one tag's value is reported, or an empty string when that value is
                    // null.
                    if (cmdPackage.GetData() == null || cmdPackage.GetData().Length == 0)
                    {
                        this.Acknowledge(cmdPackage);
                        this.session.StartSpecialTask("");
                    }
                    else
                    {
                        List<TreeNode> dictionaryTags = TlvParser2.TryParseTlv(cmdPackage.GetData());
                        String firmwareidStr = (TlvParser2.FindTag(dictionaryTags, StringTable2.ResourceText133).Source);
                        if (firmwareidStr == null)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartSpecialTask("");
                        }
                        else
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartSpecialTask(firmwareidStr);
                        }
                    }
                    break;
                case 105:
                    // Acknowledged before reading byte 0. Zero reports true and any other value
                    // false.
                    this.Acknowledge(cmdPackage);
                    if (cmdPackage.GetData()[0] == 0x00)
                    {
                        this.session.StartHeadTask(true);
                    }
                    else
                    {
                        this.session.StartHeadTask(false);
                    }
                    break;
                case 107:
                    {
                        // The reassembled TLV string is turned into a key/value dictionary by
                        // ParseOnlineResult and sent with SendStartRequest.
                        String ICCOnlineResultData = this.CollectTextPackets(cmdPackage);
                        if (ICCOnlineResultData != null)
                        {
                            Dictionary<String, String> ada = this.ParseOnlineResult(TlvParser2.ParseTlvString(ICCOnlineResultData));
                            this.session.SendStartRequest(ada);
                        }
                    }
                    break;
                case 109:
                    {
                        // The reassembled text is passed to the session unchanged once the last
                        // fragment is in.
                        String tractionResult = this.CollectTextPackets(cmdPackage);
                        if (tractionResult != null)
                        {
                            this.session.StartNameTask(tractionResult);
                        }
                    }
                    break;
                case 69:
                    {
                        // Null or empty data is reported as an empty string; otherwise as
                        // uppercase hex of the whole payload.
                        byte[] data = cmdPackage.Data;
                        string printData = string.Empty;
                        if (data != null && data.Length != 0)
                        {
                            printData = BitConverter.ToString(data).Replace("-", string.Empty);
                        }
                        this.Acknowledge(cmdPackage);
                        this.session.StartPrintTask(printData);
                    }
                    break;
                case 39:
                    {
                        // Empty data reports false with empty strings and 0. Otherwise the last
                        // byte must equal Checksum3 over all the bytes before it, or the message
                        // is acknowledged and reported as UNKNOWN.
                        byte[] data = cmdPackage.Data;
                        if (data == null || data.Length == 0)
                        {
                            this.Acknowledge(cmdPackage);
                            this.session.StartAmountTask(false, string.Empty, string.Empty, 0);
                        }
                        else
                        {
                            byte[] body = new byte[data.Length - 1];
                            Array.Copy(data, 0, body, 0, body.Length);
                            if ((data[data.Length - 1] & 0xff) == Checksum3.Compute(body))
                            {
                                byte[] ksnBytes = new byte[10];//ksn
                                Array.Copy(data, 0, ksnBytes, 0, ksnBytes.Length);
                                // Bytes 10 to 11 form a big-endian length that is passed on as a
                                // separate number; it does not limit how many bytes are copied
                                // next.
                                int length = ((data[10] & 0xff) << 8 | data[11] & 0xff);//len
                                // The key data runs from byte 12 up to, but not including, the
                                // checksum byte. A 20-byte payload gives bytes 12 to 18, which is
                                // 7 bytes. Payloads shorter than 13 bytes throw and get the
                                // prefixed reply.
                                byte[] keyData = new byte[data.Length - 13];//aid+pubKey
                                Array.Copy(data, 12, keyData, 0, keyData.Length);
                                this.Acknowledge(cmdPackage);
                                this.session.StartAmountTask(true, PacketEncoder.EncodeBytesToText(ksnBytes), PacketEncoder.EncodeBytesToText(keyData), length);
                            }
                            else
                            {
                                this.Acknowledge(cmdPackage);
                                this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                            }
                        }
                    }
                    break;
                case 41:
                    {
                        // Acknowledged before reading the status; zero reports true and any other
                        // value false.
                        byte status = cmdPackage.GetData()[0];
                        this.Acknowledge(cmdPackage);
                        if (status == 0x00)
                        {
                            this.session.StartToggleTask(true);
                        }
                        else
                        {
                            this.session.StartToggleTask(false);
                        }
                    }
                    break;
                case 121:
                    {
                        // Empty data is acknowledged and reported as false with an empty
                        // dictionary. Otherwise the reply is reassembled from hex fragments, and
                        // those fragments are acknowledged by the collector.
                        byte[] data = cmdPackage.GetData();
                        if (data == null || data.Length == 0)
                        {
                            this.Acknowledge(cmdPackage);
                            if (DeviceSession2.ExtendedNumber)
                            {
                                this.session.StartAuthWithTask(false, new Dictionary<string, Object>());
                            }
                            else
                            {
                                this.session.StartAuthWithTask(false, new Dictionary<string, Object>());
                            }
                        }
                        else
                        {
                            String paramsKeyboard = this.CollectHexPackets(cmdPackage);
                            if (paramsKeyboard != null)
                            {
                                // The reassembled bytes are a 2-byte big-endian type, the
                                // encrypted block, and a checksum byte taken over everything
                                // before it. Example: 8 bytes give type from bytes 0 to 1, a block
                                // from bytes 2 to 6, and the checksum in byte 7.
                                byte[] keyboardData = PacketEncoder.EncodeText(paramsKeyboard);
                                byte[] body = new byte[keyboardData.Length - 1];
                                Array.Copy(keyboardData, 0, body, 0, body.Length);
                                if ((keyboardData[keyboardData.Length - 1] & 0xff) == Checksum3.Compute(body))
                                {
                                    int encryptType = ((keyboardData[0] & 0xff) << 8 | keyboardData[1] & 0xff);
                                    byte[] encryptedPin = new byte[keyboardData.Length - 3];
                                    Array.Copy(keyboardData, 2, encryptedPin, 0, encryptedPin.Length);
                                    Dictionary<String, Object> passwdMap = new Dictionary<String, Object>();

                                    TextDictionaryExtensions.Put(passwdMap, StringTable3.gfm(461824286), (object)PacketEncoder.EncodeBytesToText(encryptedPin));
                                    // The static ExtendedNumber flag decides whether the type
                                    // number is added to the map; the encrypted block is included
                                    // either way.
                                    if (DeviceSession2.ExtendedNumber)
                                    {
                                        this.session.StartAuthWithTask(true, passwdMap);
                                    }
                                    else
                                    {
                                        TextDictionaryExtensions.Put(passwdMap, StringTable3.gfm(461824299), (object)encryptType);
                                        this.session.StartAuthWithTask(true, passwdMap);
                                    }
                                }
                                else
                                {
                                    // A checksum mismatch reports UNKNOWN. No extra
                                    // acknowledgement is sent here because the collector already
                                    // acknowledged every fragment.
                                    this.session.StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
                                }
                            }
                        }
                    }
                    break;
                case 81:
                    {
                        // Two configuration bytes are taken from bytes 6 to 7 when the payload has
                        // at least 8 bytes, and otherwise from bytes 0 to 1. A payload shorter
                        // than 2 bytes throws and gets the prefixed reply.
                        byte[] sessionKeyData = cmdPackage.GetData();
                        byte[] configBytes = new byte[2];
                        if (sessionKeyData.Length >= 8)
                        {
                            Array.Copy(sessionKeyData, 6, configBytes, 0, configBytes.Length);
                        }
                        else
                        {
                            Array.Copy(sessionKeyData, 0, configBytes, 0, configBytes.Length);
                        }
                        // The bytes are stored in a static field of DeviceSession2, so they are
                        // shared by every session in the process rather than kept per handler.
                        DeviceSession2.ConfigBytes = configBytes;
                        this.Acknowledge(cmdPackage);
                        // The reset task starts only while the link is Connected; in any other
                        // state the bytes are stored and acknowledged with nothing else done.
                        if (this.session.GetLinkMode() == ConnectionState.Connected)
                        {
                            this.session.StartResetTask();
                        }
                    }
                    break;
                case 83:
                    {
                        // The request value is one TLV tag in hex. All but its last 6 hex
                        // characters are decrypted with a DES key built from the session's status
                        // text.
                        String pay_process_req = TlvParser2.FindTag(TlvParser2.TryParseTlv(cmdPackage.GetData()), StringTable2.ResourceText157).Source;
                        String pay_process_muka = TripleDesCipher.DesDecryptHex(TextDictionaryExtensions.Slice(pay_process_req, 0, pay_process_req.Length - 6), TripleDesCipher.BuildDesKeyHex(this.session.GetStatusText()));
                        // A check value is made by encrypting a fixed string-table constant with a
                        // key built from the decrypted value. A second value, the decrypted value
                        // XORed with another constant, is encrypted under the session key.
                        String pay_process_check = TripleDesCipher.DesEncryptHex(StringTable3.gfm(461791092), TripleDesCipher.BuildDesKeyHex(pay_process_muka));
                        String pay_process_key = TripleDesCipher.DesEncryptHex(DataCodec.XorHex(pay_process_muka, StringTable3.gfm(461790861)), TripleDesCipher.BuildDesKeyHex(this.session.GetStatusText()));
                        this.Acknowledge(cmdPackage);
                        // The message is acknowledged before the check. The first 6 characters of
                        // the check value are compared, ignoring case, with the slice of the
                        // request from 16 to 22. On a match the second encrypted value is stored
                        // as the device id and the version task starts; otherwise an error message
                        // is reported.
                        if (TextDictionaryExtensions.Slice(pay_process_check, 0, 6).Equals(TextDictionaryExtensions.Slice(pay_process_req, 16, 22), StringComparison.OrdinalIgnoreCase))
                        {
                            this.session.SetDeviceId(pay_process_key);
                            this.session.StartVersionTask();
                        }
                        else
                        {
                            this.session.StartMessageTask(MessageSeverity.Error, string.Empty);
                        }
                        break;
                    }
                default:
                    {
                        // Unlisted command bytes are decoded from the payload itself, with byte 0
                        // equal to 0x50 and byte 1 as a sub-code. None of these paths acknowledge,
                        // and payloads with other leading bytes get no reply at all.
                        byte[] data = cmdPackage.GetData();
                        if (data[0] == 0x50 && data[1] == 0x01)
                        {
                            byte[] body = new byte[data.Length - 1];
                            Array.Copy(data, 0, body, 0, body.Length);
                            // body.Length equals data.Length - 1, so the checksum over everything
                            // but the last byte is compared with the last byte. A match reports
                            // INVALID_PROTOCOL; a mismatch reports COMM_ERROR with a client label.
                            if (Checksum3.Compute(body) == data[body.Length])
                            {
                                this.session.StartErrorCodeTask(ErrorCode.INVALID_PROTOCOL, string.Empty);
                            }
                            else
                            {
                                this.session.StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel21);
                            }
                        }
                        else if (data[0] == 0x50 && data[1] == 0x03)
                        {

                        }
                        else if (data[0] == 0x50 && data[1] == 0x05)
                        {
                            // Bytes 3 to 4 give a big-endian TLV length n. The payload must hold
                            // at least n + 6 bytes. Checksum3 over the first n + 5 bytes must
                            // equal byte n + 5. Example: n = 16 needs 22 bytes, checks bytes 0 to
                            // 20 against byte 21, and parses bytes 5 to 20 as TLV.
                            if (data.Length >= 5)
                            {
                                int po_e_len = (data[3] & 0xff) << 8 | data[4] & 0xff;
                                if (data.Length >= po_e_len + 6)
                                {
                                    byte[] checkedPart = new byte[po_e_len + 5];
                                    Array.Copy(data, 0, checkedPart, 0, checkedPart.Length);
                                    if (Checksum3.Compute(checkedPart) == data[checkedPart.Length])
                                    {
                                        byte[] tlv = new byte[po_e_len];
                                        Array.Copy(data, 5, tlv, 0, tlv.Length);
                                        List<TreeNode> nodes = TlvParser2.TryParseTlv(tlv);
                                        String sceneTag = TlvParser2.FindTag(nodes, StringTable2.ResourceText121).Source;
                                        String chargeCode = TlvParser2.FindTag(nodes, StringTable2.ResourceText186).Source;
                                        String mc = TlvParser2.FindTag(nodes, StringTable2.ResourceText187).Source;
                                        // The scene tag is parsed as hex and sets the session's
                                        // host status. Values 0x53, 0x54, 0x55, 0x57 and 0x58 have
                                        // their own states, and every other value is set to Other.
                                        // Only 0x54 also stores the charge code.
                                        int scene = IntParser.ParseInt(sceneTag, 0x10);
                                        if (scene == 0x53)
                                        {
                                            this.session.Events.cdr = EventHub.HostStatus.Vivoscene;
                                        }
                                        else if (scene == 0x54)
                                        {
                                            this.session.Events.cdr = EventHub.HostStatus.Scancodescene;
                                            this.session.Events.cdt = chargeCode;
                                        }
                                        else if (scene == 0x55)
                                        {
                                            this.session.Events.cdr = EventHub.HostStatus.Chargescene;
                                        }
                                        else if (scene == 0x57)
                                        {
                                            this.session.Events.cdr = EventHub.HostStatus.Notifyscene;
                                        }
                                        else if (scene == 0x58)
                                        {
                                            this.session.Events.cdr = EventHub.HostStatus.Function;
                                            if (mc != null && !TextDictionaryExtensions.EqualsIgnoreCase(mc, string.Empty))
                                            {

                                                // For scene 0x58 a non-empty code tag is parsed as
                                                // hex. If parsing throws, -1 is stored instead, so
                                                // cds is -1 for text that is not hex.
                                                int mctemp = -1;
                                                try
                                                {
                                                    mctemp = IntParser.ParseInt(mc, 0x10);
                                                }
                                                catch (Exception)
                                                {

                                                }

                                                this.session.Events.cds = mctemp;
                                            }

                                        }
                                        else
                                        {
                                            this.session.Events.cdr = EventHub.HostStatus.Other;
                                        }

                                    }
                                    else
                                    {
                                        // A checksum mismatch and a payload that is too short are
                                        // recorded as distinct host states, and neither starts a
                                        // task or sends a reply.
                                        this.session.Events.cdr = EventHub.HostStatus.CheckCodeError;
                                    }
                                }
                                else
                                {
                                    this.session.Events.cdr = EventHub.HostStatus.DataLengthError;
                                }
                            }
                        }
                        else if (data[0] == 0x50 && data[1] == 0x07)
                        {
                            // Sub-code 0x07 only calls ReservedHookC, and sub-code 0x03 does
                            // nothing.
                            this.session.ReservedHookC();
                        }
                    }
                    break;
            }
        }
        catch
        {
            // Any exception from any branch, including index errors on short payloads and failed
            // lookups, becomes the prefixed command code. Whatever a branch had already
            // acknowledged or started before throwing stays as it was.
            this.session.SendCommandCodeWithPrefix(id);
        }
    }

    /// <summary>
    /// RFU EMV获取卡片信息.
    /// </summary>
    /// <param name="iDts">TLV节点。</param>
    private List<SlotBag> ParseReceiptItems(List<TreeNode> iDts)
    {
        // Walks one level of TLV nodes. Each node with the item tag becomes one SlotBag filled
        // from its direct children. A node with the container tag is searched recursively and its
        // items are appended in order. Nodes with any other tag are skipped.
        List<SlotBag> oRt = new List<SlotBag>();
        for (int x = 0; x < iDts.Count; x++)
        {
            TreeNode dt1 = iDts[x];
            if (dt1.Id.Equals(StringTable2.ResourceText125, StringComparison.OrdinalIgnoreCase))
            {
                List<TreeNode> dts = dt1.Children;
                SlotBag cr = new SlotBag();
                for (int y = 0; y < dts.Count; y++)
                {
                    TreeNode dt = dts[y];
                    if (dt.Id.Equals(StringTable2.ResourceText133, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot01 = dt.Source;
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText134, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot02 = dt.Source;
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText136, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot04 = dt.Source;
                        // Slot04 keeps only the first 6 characters, so "000000012345" becomes
                        // "000000".
                        if (cr.Slot04.Length > 6)
                        {
                            cr.Slot04 = TextDictionaryExtensions.Slice(cr.Slot04, 0, 6);
                        }
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText137, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot05 = dt.Source;
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText138, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot06 = dt.Source;
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText139, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot07 = dt.Source;
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText012, StringComparison.OrdinalIgnoreCase))
                    {
                        cr.Slot03 = dt.Source;
                        // Slot03 keeps only the last 2 characters, so "0156" becomes "56". Values
                        // of 2 or fewer characters are kept whole. When a child tag repeats, the
                        // later child overwrites the earlier one.
                        if (cr.Slot03.Length > 2)
                        {
                            cr.Slot03 = TextDictionaryExtensions.Slice(cr.Slot03, cr.Slot03.Length - 2, cr.Slot03.Length);
                        }
                    }
                }
                oRt.Add(cr);
            }
            else if (dt1.Id.Equals(StringTable2.ResourceText124, StringComparison.OrdinalIgnoreCase))
            {
                oRt.AddRange(this.ParseReceiptItems(dt1.Children));
            }
        }
        return oRt;
    }

    private Dictionary<string, string> ParseOnlineResult(List<TreeNode> iDts)
    {
        // Every node with the entry tag yields one pair, taken from its key and value children. A
        // missing child leaves that part as an empty string, and the pair is stored with Put.
        Dictionary<string, string> oRt = new Dictionary<string, string>();
        for (int x = 0; x < iDts.Count; x++)
        {
            TreeNode dt1 = iDts[x];
            if (dt1.Id.Equals(StringTable2.ResourceText123, StringComparison.OrdinalIgnoreCase))
            {
                List<TreeNode> dts = dt1.Children;
                string key = string.Empty;
                string value = string.Empty;
                for (int y = 0; y < dts.Count; y++)
                {
                    TreeNode dt = dts[y];
                    if (dt.Id.Equals(StringTable2.ResourceText064, StringComparison.OrdinalIgnoreCase))
                    {
                        key = dt.Source;
                    }
                    else if (dt.Id.Equals(StringTable2.ResourceText011, StringComparison.OrdinalIgnoreCase))
                    {
                        value = dt.Source;
                    }
                }
                TextDictionaryExtensions.Put(oRt, key, value);
            }
        }
        return oRt;
    }

    #region Other
    /// <summary>
    /// IC卡数据emv解密
    /// </summary>
    private void NotifyIcCardDataDelayed()
    {
        // Runs on its own thread, started from card event 0x01. The 100 ms sleep happens outside
        // HandleCommand's lock, and the report follows it.
        Thread.Sleep(100);
        this.session.StartReportTask(CallbackKind.C_ICCardData);
    }

    private void NotifyPatchDelayed()
    {
        // Started when a patch fragment leaves the sequence unfinished. An exception from the
        // sleep is swallowed, so the next payload chunk is still requested.
        try
        {
            Thread.Sleep(100);
        }
        catch
        {
        }
        this.session.SendPayloadChunk();
    }
    #endregion

    private sealed partial class ThreadStarter
    {
        /// <summary>
        /// Set by command 48 before Run starts on a new thread: Enabled is true when the command's
        /// first byte was 0, and Owner is the handler that received the command.
        /// </summary>
        public bool Enabled;
        public CommandHandler Owner;
    }
}
