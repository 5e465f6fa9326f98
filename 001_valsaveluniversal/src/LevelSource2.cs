/// <summary>
/// Firmware update result; the reader sends 1 to 6 for ib to ij. Level0 to Level5 are the
/// names RecordConverter maps, in the same order.
/// </summary>
internal enum LevelSource2
{
    ib,
    id,
    ie,
    ig,
    ih,
    ij,
    Level0 = ib,
    Level1 = id,
    Level2 = ie,
    Level3 = ig,
    Level4 = ih,
    Level5 = ij
}
