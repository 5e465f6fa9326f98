/// <summary>
/// Legacy data mode of the reader callbacks. ModeN is number N.
/// </summary>
internal enum LegacyModeValue
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
    Mode5 = 5,
    Mode6 = 6
}
