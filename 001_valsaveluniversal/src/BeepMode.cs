/// <summary>
/// Beep length of a wisepad request.
/// </summary>
internal enum BeepMode
{
    LONG,
    SHORT
}
