/// <summary>
/// Stand-in for the obfuscator's string table: its encoded data is not in the source, so no id
/// gives back its hidden text. Each id gives instead the low 16 bits of the id as hex digits (two
/// below 0x100, otherwise four). Every id in the source shares its high 16 bits, so each gets a
/// distinct text, and being hex it still decodes as a command code and serves as a tag or a
/// dictionary key.
/// </summary>
internal static class StringTable3
{
    internal static string gfm(int id)
    {
        int low = id & 0xFFFF;
        return low < 0x100 ? low.ToString("X2") : low.ToString("X4");
    }

    internal static string Get(int id)
    {
        return gfm(id);
    }

    internal static string GetString(int id)
    {
        return gfm(id);
    }
}
