/// <summary>
/// Transaction progress of the wisepad callbacks.
/// </summary>
internal enum SessionFlag
{
    PROCESSING,
    START
}
