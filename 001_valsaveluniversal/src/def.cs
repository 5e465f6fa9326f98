using System;
using System.Collections.Generic;

internal sealed class RecordParser
{
	private string formatId = string.Empty;

	private string maskedPan = string.Empty;

	private string pan = string.Empty;

	private string expiryDate = string.Empty;

	private string cardholderName = string.Empty;

	private string ksn = string.Empty;

	private string serviceCode = string.Empty;

	private string track1Length = string.Empty;

	private string track2Length = string.Empty;

	private string track3Length = string.Empty;

	private string encTracks = string.Empty;

	private string encTrack1 = string.Empty;

	private string encTrack2 = string.Empty;

	private string encTrack3 = string.Empty;

	private string rawTrack = string.Empty;

	private string encryptionMode = string.Empty;

	private string keyScheme = string.Empty;

	private string trackFormat = string.Empty;

	private string keyVariant = string.Empty;

	private string paddingMode = string.Empty;

	private string macMode = string.Empty;

	private string formatVersion = string.Empty;

	private string additionalData = string.Empty;

	private string randomNumber = string.Empty;

	private string encryptedKey = string.Empty;

	/// <summary>
	/// Set when an encrypted record fails its checksum; the listener, when one is given, hears of
	/// it as well.
	/// </summary>
	internal bool HasError;

	internal RecordParser(byte[] data, IDataListener listener)
	{
		if (data[0] == 22)
		{
			formatId = string.Concat(data[0] & 0xFF);
			int panLength = data[1] & 0xFF;
			byte[] block = new byte[2];
			Array.Copy(data, 2, block, 0, block.Length);
			string panHead = Codec.ToHex(block);
			block = new byte[2];
			Array.Copy(data, 4, block, 0, block.Length);
			string panTail = Codec.ToHex(block);
			maskedPan = panHead;
			for (int i = 0; i < panLength - panHead.Length - panTail.Length; i++)
			{
				maskedPan += StringTable3.Get(461804649);
			}
			maskedPan += panTail;
			block = new byte[2];
			Array.Copy(data, 6, block, 0, block.Length);
			expiryDate = Codec.ToHex(block);
			block = new byte[26];
			Array.Copy(data, 8, block, 0, block.Length);
			rawTrack = Codec.ToAscii(block);
			int separatorIndex = rawTrack.IndexOf(StringTable3.Get(461799652));
			cardholderName = ((separatorIndex <= -1) ? rawTrack : rawTrack.Substring(0, separatorIndex));
			block = new byte[10];
			Array.Copy(data, 34, block, 0, block.Length);
			ksn = Codec.ToHex(block);
			block = new byte[64];
			Array.Copy(data, 44, block, 0, block.Length);
			encTracks = Codec.ToHex(block);
			return;
		}
		if (data[0] == 84)
		{
			formatId = Codec.HexConvert(data[0]) ?? string.Empty;
			byte flags = data[2];
			int offset = 3;
			if ((flags & 0x80) != 0)
			{
				int panLength = data[offset] & 0xFF;
				offset++;
				byte[] block = new byte[3];
				Array.Copy(data, offset, block, 0, block.Length);
				string panHead = Codec.ToHex(block);
				offset += block.Length;
				block = new byte[2];
				Array.Copy(data, offset, block, 0, block.Length);
				string panTail = Codec.ToHex(block);
				offset += block.Length;
				maskedPan = panHead;
				for (int j = 0; j < panLength - panHead.Length - panTail.Length; j++)
				{
					maskedPan += StringTable3.Get(461804649);
				}
				maskedPan += panTail;
			}
			if ((flags & 0x40) != 0)
			{
				byte[] block = new byte[2];
				Array.Copy(data, offset, block, 0, block.Length);
				expiryDate = Codec.ToHex(block);
				offset += block.Length;
			}
			if ((flags & 0x20) != 0)
			{
				byte[] block = new byte[26];
				Array.Copy(data, offset, block, 0, block.Length);
				cardholderName = Codec.ToAscii(block);
				offset += block.Length;
			}
			if ((flags & 0x10) != 0)
			{
				byte[] block = new byte[10];
				Array.Copy(data, offset, block, 0, block.Length);
				ksn = Codec.ToHex(block);
				offset += block.Length;
			}
			if ((flags & 8) != 0)
			{
				byte[] block = new byte[2];
				Array.Copy(data, offset, block, 0, block.Length);
				serviceCode = Codec.ToHex(block).Substring(1);
				offset += block.Length;
			}
			if ((flags & 4) != 0)
			{
				byte[] block = new byte[64];
				Array.Copy(data, offset, block, 0, block.Length);
				encTrack1 = Codec.ToHex(block);
				offset += block.Length;
			}
			if ((flags & 2) != 0)
			{
				byte[] block = new byte[24];
				Array.Copy(data, offset, block, 0, block.Length);
				encTrack2 = Codec.ToHex(block);
				offset += block.Length;
			}
			if ((flags & 1) != 0)
			{
				byte[] block = new byte[56];
				Array.Copy(data, offset, block, 0, block.Length);
				encTrack3 = Codec.ToHex(block);
				offset += block.Length;
			}
		}
		else if (data[0] == 54)
		{
			formatId = Codec.HexConvert(data[0]) ?? string.Empty;
			int panLength = data[1] & 0xFF;
			byte[] block = new byte[3];
			Array.Copy(data, 2, block, 0, block.Length);
			string panHead = Codec.ToHex(block);
			block = new byte[2];
			Array.Copy(data, 5, block, 0, block.Length);
			string panTail = Codec.ToHex(block);
			maskedPan = panHead;
			for (int k = 0; k < panLength - panHead.Length - panTail.Length; k++)
			{
				maskedPan += StringTable3.Get(461804649);
			}
			maskedPan += panTail;
			block = new byte[2];
			Array.Copy(data, 7, block, 0, block.Length);
			expiryDate = Codec.ToHex(block);
			block = new byte[26];
			Array.Copy(data, 9, block, 0, block.Length);
			cardholderName = Codec.ToAscii(block);
			block = new byte[10];
			Array.Copy(data, 35, block, 0, block.Length);
			ksn = Codec.ToHex(block);
			int firstLength = ((data[45] == byte.MaxValue) ? 0 : (data[45] & 0xFF));
			int secondLength = ((data[46] == byte.MaxValue) ? 0 : (data[46] & 0xFF));
			track1Length = string.Concat(firstLength);
			track2Length = string.Concat(secondLength);
			block = new byte[120];
			Array.Copy(data, 47, block, 0, block.Length);
			encTracks = Codec.ToHex(block);
		}
		else if (data[0] == 70)
		{
			formatId = Codec.HexConvert(data[0]) ?? string.Empty;
			int panLength = data[1] & 0xFF;
			byte[] block = new byte[10];
			Array.Copy(data, 2, block, 0, block.Length);
			pan = Codec.ToHex(block).Substring(0, panLength);
			block = new byte[2];
			Array.Copy(data, 12, block, 0, block.Length);
			expiryDate = Codec.ToHex(block);
			block = new byte[10];
			Array.Copy(data, 14, block, 0, block.Length);
			ksn = Codec.ToHex(block);
			track2Length = string.Concat(data[24] & 0xFF);
			track3Length = string.Concat(data[25] & 0xFF);
			block = new byte[40];
			Array.Copy(data, 26, block, 0, block.Length);
			encTrack2 = Codec.ToAscii(block).Substring(0, (((data[24] & 0xFF) + 1) / 2 + 1) * 2);
			block = new byte[108];
			Array.Copy(data, 66, block, 0, block.Length);
			encTrack3 = Codec.ToAscii(block).Substring(0, (((data[25] & 0xFF) + 1) / 2 + 2) * 2);
			block = new byte[8];
			Array.Copy(data, 174, block, 0, block.Length);
			randomNumber = Codec.ToHex(block);
			if (data.Length > 182)
			{
				block = new byte[2];
				Array.Copy(data, 182, block, 0, block.Length);
				serviceCode = Codec.ToHex(block).Substring(0, 3);
			}
		}
		else if (data[0] == 85)
		{
			formatId = Codec.HexConvert(data[0]) ?? string.Empty;
			int panLength = data[1] & 0xFF;
			byte[] block = new byte[10];
			Array.Copy(data, 2, block, 0, block.Length);
			pan = Codec.ToHex(block).Substring(0, panLength);
			block = new byte[2];
			Array.Copy(data, 12, block, 0, block.Length);
			expiryDate = Codec.ToHex(block);
			block = new byte[16];
			Array.Copy(data, 14, block, 0, block.Length);
			encryptedKey = Codec.ToHex(block);
			block = new byte[16];
			Array.Copy(data, 30, block, 0, block.Length);
			ksn = Codec.ToHex(block);
			track2Length = string.Concat(data[46] & 0xFF);
			track3Length = string.Concat(data[47] & 0xFF);
			block = new byte[40];
			Array.Copy(data, 48, block, 0, block.Length);
			encTrack2 = Codec.ToHex(block);
			block = new byte[104];
			Array.Copy(data, 88, block, 0, block.Length);
			encTrack3 = Codec.ToHex(block);
		}
		else if (data[0] == 96)
		{
			formatId = Codec.HexConvert(data[0]) ?? string.Empty;
			formatVersion = string.Concat(data[1] & 0xFF);
			int fieldMask = ((data[5] & 0xFF) << 8) | (data[6] & 0xFF);
			byte[] encrypted = new byte[data.Length - 8];
			Array.Copy(data, 7, encrypted, 0, encrypted.Length);
			byte[] decrypted = new byte[encrypted.Length];
			TripleDesHelper.DecryptBlocks(encrypted, Codec.HexConvert(StringTable3.Get(461771940)), out decrypted);
			for (int l = 8; l < decrypted.Length; l++)
			{
				decrypted[l] ^= encrypted[l - 8];
			}
			byte[] payload = new byte[decrypted.Length - 1];
			Array.Copy(decrypted, 0, payload, 0, payload.Length);
			if (Checksum2.Compute(payload) != decrypted[decrypted.Length - 1])
			{
				HasError = true;
				if (listener != null)
				{
					listener.Notify(ErrorCode3.ChecksumMismatch, ClientLabels.ClientLabel18);
				}
				return;
			}
			int offset = 0;
			if ((fieldMask & 0x8000) != 0)
			{
				int header = ((decrypted[offset] & 0xFF) << 8) | (decrypted[offset + 1] & 0xFF);
				offset += 2;
				int modeBits = (header >> 13) & 7;
				if (modeBits == 0)
				{
					encryptionMode = StringTable3.Get(461771997);
				}
				else if (modeBits == 1)
				{
					encryptionMode = StringTable3.Get(461772010);
				}
				else if (modeBits == 2)
				{
					encryptionMode = StringTable3.Get(461772023);
				}
				else if (modeBits == 3)
				{
					encryptionMode = StringTable3.Get(461772029);
				}
				if ((header & 0x1000) == 0)
				{
					keyScheme = StringTable3.Get(461771787);
				}
				else
				{
					keyScheme = StringTable3.Get(461771793);
				}
				int formatBits = (header >> 10) & 3;
				if (formatBits == 0)
				{
					trackFormat = StringTable3.Get(461771807);
				}
				else if (formatBits == 1)
				{
					trackFormat = StringTable3.Get(461771820);
				}
				else if (formatBits == 2)
				{
					trackFormat = StringTable3.Get(461771839);
				}
				int variantBits = (header >> 7) & 7;
				if (variantBits == 0)
				{
					keyVariant = StringTable3.Get(461771854);
				}
				else if (variantBits == 1)
				{
					keyVariant = StringTable3.Get(461771870);
				}
				else if (variantBits == 2)
				{
					keyVariant = StringTable3.Get(461771882);
				}
				else if (variantBits == 3)
				{
					keyVariant = StringTable3.Get(461771894);
				}
				int paddingBits = (header >> 5) & 3;
				if (paddingBits == 0)
				{
					paddingMode = StringTable3.Get(461772693);
				}
				else if (paddingBits == 1)
				{
					paddingMode = StringTable3.Get(461772714);
				}
				else if (paddingBits == 2)
				{
					paddingMode = StringTable3.Get(461772738);
				}
				if ((header & 0x10) == 0)
				{
					macMode = StringTable3.Get(461799445);
				}
				else
				{
					macMode = StringTable3.Get(461799457);
				}
			}
			if ((fieldMask & 0x4000) != 0)
			{
				int panLength = decrypted[offset] & 0xFF;
				byte[] block = new byte[3];
				Array.Copy(decrypted, offset + 1, block, 0, block.Length);
				string panHead = Codec.ToHex(block);
				panHead = ((!panHead.ToLower().EndsWith(StringTable3.Get(461799471))) ? panHead : panHead.Substring(0, 4));
				block = new byte[2];
				Array.Copy(decrypted, offset + 4, block, 0, block.Length);
				string panTail = Codec.ToHex(block);
				maskedPan = panHead;
				for (int m = 0; m < panLength - panHead.Length - panTail.Length; m++)
				{
					maskedPan += StringTable3.Get(461804649);
				}
				maskedPan += panTail;
				offset += 6;
			}
			if ((fieldMask & 0x2000) != 0)
			{
				byte[] block = new byte[2];
				Array.Copy(decrypted, offset, block, 0, block.Length);
				expiryDate = Codec.ToHex(block);
				offset += 2;
			}
			if ((fieldMask & 0x1000) != 0)
			{
				byte[] block = new byte[26];
				Array.Copy(decrypted, offset, block, 0, block.Length);
				cardholderName = Codec.ToAscii(block);
				offset += 26;
			}
			if ((fieldMask & 0x800) != 0)
			{
				byte[] block = new byte[2];
				Array.Copy(decrypted, offset, block, 0, block.Length);
				serviceCode = Codec.ToHex(block).Substring(0, 3);
				offset += block.Length;
			}
			if ((fieldMask & 0x400) != 0)
			{
				int ksnLength = decrypted[offset] & 0xFF;
				byte[] block = new byte[(int)Math.Ceiling((double)ksnLength / 2.0)];
				Array.Copy(decrypted, offset + 1, block, 0, block.Length);
				ksn = Codec.ToHex(block).Substring(0, ksnLength);
				offset += 1 + block.Length;
			}
			if ((fieldMask & 0x200) != 0)
			{
				track1Length = string.Concat(decrypted[offset] & 0xFF);
				byte[] block = new byte[80];
				Array.Copy(decrypted, offset + 1, block, 0, block.Length);
				encTrack1 = Codec.ToHex(block);
				offset += 81;
			}
			if ((fieldMask & 0x100) != 0)
			{
				track2Length = string.Concat(decrypted[offset] & 0xFF);
				int track2Size = ((!(encryptionMode == StringTable3.Get(461772023))) ? 40 : 48);
				byte[] block = new byte[track2Size];
				Array.Copy(decrypted, offset + 1, block, 0, block.Length);
				encTrack2 = Codec.ToHex(block);
				offset += 1 + track2Size;
			}
			if ((fieldMask & 0x80) != 0)
			{
				track3Length = string.Concat(decrypted[offset] & 0xFF);
				byte[] block = new byte[112];
				Array.Copy(decrypted, offset + 1, block, 0, block.Length);
				encTrack3 = Codec.ToHex(block);
				offset += 113;
			}
			if ((fieldMask & 0x40) != 0)
			{
				int panLength = decrypted[offset] & 0xFF;
				byte[] block = new byte[10];
				Array.Copy(decrypted, offset + 1, block, 0, block.Length);
				pan = Codec.ToHex(block).Substring(0, panLength);
				offset += 11;
			}
		}
		else if (data[0] == 97)
		{
			int offset = 0;
			formatId = Codec.HexConvert(data[offset]) ?? string.Empty;
			offset++;
			int tlvLength = data[offset] & 0xFF;
			offset++;
			byte[] tlv = new byte[tlvLength];
			Array.Copy(data, offset, tlv, 0, tlv.Length);
			Dictionary<string, string> tags = IDataListener.ParseTags(Codec.ToHex(tlv));
			maskedPan = Codec.ToAscii(Codec.HexConvert(tags[StringTable3.Get(461799478)]));
			additionalData = tags[StringTable3.Get(461800416)];
			serviceCode = tags[StringTable3.Get(461799542)];
		}
		else
		{
			if (data[0] != 100)
			{
				return;
			}
			formatId = Codec.HexConvert(data[0]) ?? string.Empty;
			int panLength = data[1] & 0xFF;
			byte[] block = new byte[3];
			Array.Copy(data, 2, block, 0, block.Length);
			string panHead = Codec.ToHex(block);
			block = new byte[2];
			Array.Copy(data, 5, block, 0, block.Length);
			string panTail = Codec.ToHex(block);
			maskedPan = panHead;
			for (int n = 0; n < panLength - panHead.Length - panTail.Length; n++)
			{
				maskedPan += StringTable3.Get(461804649);
			}
			maskedPan += panTail;
			block = new byte[2];
			Array.Copy(data, 7, block, 0, block.Length);
			expiryDate = Codec.ToHex(block);
			block = new byte[8];
			Array.Copy(data, 9, block, 0, block.Length);
			randomNumber = Codec.ToHex(block);
			block = new byte[16];
			Array.Copy(data, 17, block, 0, block.Length);
			ksn = Codec.ToHex(block);
			track2Length = string.Concat(data[33] & 0xFF);
			track3Length = string.Concat(data[34] & 0xFF);
			block = new byte[24];
			Array.Copy(data, 35, block, 0, block.Length);
			encTrack2 = Codec.ToHex(block);
			block = new byte[56];
			Array.Copy(data, 59, block, 0, block.Length);
			encTrack3 = Codec.ToHex(block);
			if (data.Length >= 117)
			{
				block = new byte[2];
				Array.Copy(data, 115, block, 0, block.Length);
				serviceCode = Codec.ToHex(block).Substring(0, 3);
			}
		}
	}

	internal Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		result.Add(StringTable3.Get(461814557), formatId);
		result.Add(StringTable3.Get(461799478), maskedPan);
		result.Add(StringTable3.Get(461799494), pan);
		result.Add(StringTable3.Get(461799500), expiryDate);
		result.Add(StringTable3.Get(461799523), cardholderName);
		result.Add(StringTable3.Get(461802716), ksn);
		result.Add(StringTable3.Get(461799542), serviceCode);
		result.Add(StringTable3.Get(461800324), track1Length);
		result.Add(StringTable3.Get(461800345), track2Length);
		result.Add(StringTable3.Get(461800366), track3Length);
		result.Add(StringTable3.Get(461800387), encTracks);
		result.Add(StringTable3.Get(461800226), encTrack1);
		result.Add(StringTable3.Get(461800253), encTrack2);
		result.Add(StringTable3.Get(461800280), encTrack3);
		result.Add(StringTable3.Get(461800403), rawTrack);
		result.Add(StringTable3.Get(461800416), additionalData);
		result.Add(StringTable3.Get(461825213), randomNumber);
		result.Add(StringTable3.Get(461800437), encryptedKey);
		DebugLog.WriteLog(string.Empty + StringTable3.Get(461800296) + formatId + StringTable3.Get(461772758) + StringTable3.Get(461800071) + maskedPan + StringTable3.Get(461772758) + StringTable3.Get(461800085) + pan + StringTable3.Get(461772758) + StringTable3.Get(461800097) + expiryDate + StringTable3.Get(461772758) + StringTable3.Get(461800118) + cardholderName + StringTable3.Get(461772758) + StringTable3.Get(461800143) + ksn + StringTable3.Get(461772758) + StringTable3.Get(461800155) + serviceCode + StringTable3.Get(461772758) + StringTable3.Get(461800175) + track1Length + StringTable3.Get(461772758) + StringTable3.Get(461799938) + track2Length + StringTable3.Get(461772758) + StringTable3.Get(461799957) + track3Length + StringTable3.Get(461772758) + StringTable3.Get(461799976) + encTracks + StringTable3.Get(461772758) + StringTable3.Get(461798824) + encTrack1 + StringTable3.Get(461772758) + StringTable3.Get(461798846) + encTrack2 + StringTable3.Get(461772758) + StringTable3.Get(461798860) + encTrack3 + StringTable3.Get(461772758) + StringTable3.Get(461799998) + rawTrack + StringTable3.Get(461772758) + StringTable3.Get(461772765) + encryptionMode + StringTable3.Get(461772758) + StringTable3.Get(461772793) + keyScheme + StringTable3.Get(461772758) + StringTable3.Get(461772562) + trackFormat + StringTable3.Get(461772758) + StringTable3.Get(461772580) + keyVariant + StringTable3.Get(461772758) + StringTable3.Get(461772606) + formatVersion + StringTable3.Get(461772758) + StringTable3.Get(461800017) + additionalData + StringTable3.Get(461772758) + StringTable3.Get(461800036) + randomNumber + StringTable3.Get(461772758) + StringTable3.Get(461800063) + encryptedKey + StringTable3.Get(461772758));
		return result;
	}
}
internal sealed class PairCommand : RequestHandlerBase
{
	internal PairCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void SendPair(string key, string value)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}
			string payload = string.Empty;
			payload = payload + TagTable.PairKeyTag + HexCodec.IntToHex(DictionaryHelper2.GetHexLength(key) / 2) + key;
			payload = payload + TagTable.PairValueTag + HexCodec.IntToHex(DictionaryHelper2.GetHexLength(value) / 2) + value;
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral292, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
internal sealed class ParsedFields
{
	public string Code = string.Empty;

	public string Title = string.Empty;

	public string Author = string.Empty;

	public string Genre = string.Empty;

	public string Summary = string.Empty;

	public string Url = string.Empty;

	public string Notes = string.Empty;
}
internal sealed class SingleValueCommand : RequestHandlerBase
{
	internal SingleValueCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void SendValidated(string value)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}
			if (!HexCodec.IsHex(value))
			{
				Session.RaiseError(ErrorCode4.InvalidInput, StringTable3.Get(461798568));
				return;
			}
			string payload = string.Empty;
			payload = payload + TagTable.ValueTag + HexCodec.IntToHex(DictionaryHelper2.GetHexLength(value) / 2) + value;
			TerminalController.retryCount = 0;
			TerminalController.pendingRequest = new Packet(ConstantTable.Blob461784718, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
internal sealed class PriorityLevels
{
	internal static byte Normal = 0;

	internal static byte Critical = 15;

	internal static byte VeryHigh = 14;

	internal static byte High = 13;

	internal static byte AboveNormal = 12;

	internal static byte Elevated = 11;

	internal static byte Low = 10;

	internal static byte Minimal = 9;
}
