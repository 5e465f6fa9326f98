/// <summary>
/// Kind of the final confirmation request.
/// </summary>
internal enum PrioritySource
{
    Priority0 = 0,
    Priority1 = 1,
    Priority2 = 2,
    Priority3 = 3
}
