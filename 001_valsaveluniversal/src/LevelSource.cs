/// <summary>
/// Argument of the online process request. Level0 to Level6 are the names RecordConverter
/// maps, in the same order as qr to qx; the reader sends 5 for qx and 6 for qw.
/// </summary>
internal enum LevelSource
{
    qr,
    qs,
    qt,
    qu,
    qv,
    qw,
    qx,
    Level0 = qr,
    Level1 = qs,
    Level2 = qt,
    Level3 = qu,
    Level4 = qv,
    Level5 = qw,
    Level6 = qx
}
