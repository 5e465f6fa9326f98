/// <summary>
/// Battery state and key change result of the wisepad callbacks.
/// </summary>
internal enum SlotState
{
    CHANGE_FAILED_BY_INVALID_KEY,
    Charging,
    Critical,
    Full,
    Low,
    Normal,
    SUCCESS
}
