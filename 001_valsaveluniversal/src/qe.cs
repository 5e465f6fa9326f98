/// <summary>
/// Kind of a result raised through RaiseResult; the reader sends 0 to 4 for qf, qg, qi, qh, qj.
/// Succeeded is qh: HexStatusHandler and TerminalController raise them for the same result code
/// 0 beside the same failure message.
/// </summary>
internal enum qe
{
    qf,
    qg,
    qh,
    qi,
    qj,
    Succeeded = qh
}
