/// <summary>
/// Flag state of the legacy driver, converted from FlagState.
/// </summary>
internal enum FlagStatus
{
    DISABLED,
    ENABLED
}
