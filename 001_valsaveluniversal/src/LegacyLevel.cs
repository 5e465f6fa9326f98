/// <summary>
/// Online process argument of the reader callbacks. LevelN is number N.
/// </summary>
internal enum LegacyLevel
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6
}
