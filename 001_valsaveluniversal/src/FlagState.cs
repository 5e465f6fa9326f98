/// <summary>
/// Flag state of a DeviceManager request.
/// </summary>
internal enum FlagState
{
    DISABLED,
    ENABLED
}
