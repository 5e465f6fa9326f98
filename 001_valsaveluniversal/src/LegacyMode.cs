/// <summary>
/// Mode of the legacy data and print callbacks; the reader sends 0 to 6 for go to gv in that
/// order. The print-data callback's type gr uses the same member names and codes, so it is
/// this enum. ModeN are the names RecordConverter maps, in the same order.
/// </summary>
internal enum LegacyMode
{
    go,
    gq,
    gr,
    gs,
    gt,
    gu,
    gv,
    Mode0 = go,
    Mode1 = gq,
    Mode2 = gr,
    Mode3 = gs,
    Mode4 = gt,
    Mode5 = gu,
    Mode6 = gv
}
