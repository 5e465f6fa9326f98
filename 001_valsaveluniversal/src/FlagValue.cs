/// <summary>
/// Firmware update device part of the reader callbacks.
/// </summary>
internal enum FlagValue
{
    OFF,
    ON
}
