/// <summary>
/// Final confirmation kind of the reader callbacks. PriorityN is number N.
/// </summary>
internal enum LegacyPriority
{
    Priority0 = 0,
    Priority1 = 1,
    Priority2 = 2,
    Priority3 = 3
}
