/// <summary>
/// PIN entry mode of a wisepad transaction.
/// </summary>
internal enum PinMode
{
    NONE,
    ONLINE,
    SINGLE
}
