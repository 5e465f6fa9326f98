/// <summary>
/// Compares command codes and payloads byte by byte.
/// </summary>
internal static class ByteArrayComparer2
{
    /// <summary>
    /// True when both arrays have the same length and the same bytes, or when both are null.
    /// </summary>
    internal static bool CompareBytes(byte[] first, byte[] second)
    {
        if (first == null || second == null)
        {
            return first == second;
        }
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }
        return true;
    }
}
