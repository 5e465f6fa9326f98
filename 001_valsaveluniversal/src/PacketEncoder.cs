using System.IO;

internal sealed class PacketEncoder
{
	internal static byte[] EncodeText(string text)
	{
		return DataCodec.HexToBytes(text);
	}
	internal static string DecodeText(byte[] data)
	{
		return DataCodec.BytesToUtf8Text(data);
	}
	internal static string EncodeBytesToText(byte[] data)
	{
		return DataCodec.BytesToHex(data);
	}
	internal static string EncodeByte(byte value)
	{
		return DataCodec.ByteToHex(value);
	}
	/// <summary>
	/// Frame: 0xAA, command, sub-command, big-endian 16-bit payload length, payload, checksum,
	/// 0xBB. A null payload gives length 0. A 300-byte payload writes length bytes 0x01 0x2C.
	/// Lengths above 65535 keep only their low 16 bits.
	/// </summary>
	internal static byte[] BuildPacket(byte command, byte subCommand, byte[] payload)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			memoryStream.WriteByte(command);
			memoryStream.WriteByte(subCommand);
			memoryStream.WriteByte((payload != null) ? ((byte)(payload.Length >> 8 & 255)) : (byte)0);
			memoryStream.WriteByte((payload != null) ? ((byte)(payload.Length & 255)) : (byte)0);
			if (payload != null)
			{
				memoryStream.Write(payload, 0, payload.Length);
			}
			// The checksum covers only the header and payload, never the framing bytes.
			using (MemoryStream memoryStream2 = new MemoryStream())
			{
				memoryStream2.WriteByte(command);
				memoryStream2.WriteByte(subCommand);
				memoryStream2.WriteByte((payload != null) ? ((byte)(payload.Length >> 8 & 255)) : (byte)0);
				memoryStream2.WriteByte((payload != null) ? ((byte)(payload.Length & 255)) : (byte)0);
				if (payload != null)
				{
					memoryStream2.Write(payload, 0, payload.Length);
				}
				memoryStream.WriteByte(Checksum3.Compute(memoryStream2.ToArray()));
			}
			// Any 0xAA, 0xBB or 0xCC inside the body, checksum included, is preceded by 0xCC so
			// the start and end markers are unambiguous. Body 01 AA gives AA 01 CC AA BB.
			using (MemoryStream memoryStream3 = new MemoryStream())
			{
				byte[] array = memoryStream.ToArray();
				memoryStream3.WriteByte(170);
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] == 170 || array[i] == 187 || array[i] == 204)
					{
						memoryStream3.WriteByte(204);
					}
					memoryStream3.WriteByte(array[i]);
				}
				memoryStream3.WriteByte(187);
				result = memoryStream3.ToArray();
			}
		}
		return result;
	}
	/// <summary>
	/// Short frame with a fixed 0xF1 lead byte and no length or payload. The lead byte is covered
	/// by the checksum and goes through the same escaping.
	/// </summary>
	internal static byte[] BuildShortPacket(byte command, byte subCommand)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			memoryStream.WriteByte(241);
			memoryStream.WriteByte(command);
			memoryStream.WriteByte(subCommand);
			using (MemoryStream memoryStream2 = new MemoryStream())
			{
				memoryStream2.WriteByte(241);
				memoryStream2.WriteByte(command);
				memoryStream2.WriteByte(subCommand);
				memoryStream.WriteByte(Checksum3.Compute(memoryStream2.ToArray()));
			}
			using (MemoryStream memoryStream3 = new MemoryStream())
			{
				byte[] array = memoryStream.ToArray();
				memoryStream3.WriteByte(170);
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] == 170 || array[i] == 187 || array[i] == 204)
					{
						memoryStream3.WriteByte(204);
					}
					memoryStream3.WriteByte(array[i]);
				}
				memoryStream3.WriteByte(187);
				result = memoryStream3.ToArray();
			}
		}
		return result;
	}
}
