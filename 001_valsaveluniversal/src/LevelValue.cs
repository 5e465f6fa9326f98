/// <summary>
/// Firmware update result of the reader callbacks. LevelN is number N.
/// </summary>
internal enum LevelValue
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5
}
