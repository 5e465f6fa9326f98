/// <summary>
/// Pairing event of the wisepad callbacks.
/// </summary>
internal enum ReaderEvent
{
    UNPAIR_SUCCESS
}
