/// <summary>
/// Device part of a firmware update request; the reader sends 1 for qd and 2 for qf. OFF and
/// ON are the names RecordConverter uses; nothing ties them to qd or qf.
/// </summary>
internal enum FlagSource
{
    qd,
    qf,
    OFF,
    ON
}
