using System.Collections.Generic;

/// <summary>
/// The byte template of each wisepad tag set, written after the tag count of the amount (0x04)
/// and transaction-request (0x5c) commands and hex-encoded by DataCodec. A tag set missing here
/// throws. The template is hex text of its own fresh string id, used nowhere else.
/// </summary>
internal static class ApduTemplates
{
    internal static readonly Dictionary<TagCode, byte[]> cjd = new Dictionary<TagCode, byte[]>
    {
        { TagCode.DEFAULT, PacketEncoder.EncodeText(StringTable3.gfm(461769728)) }
    };
}
