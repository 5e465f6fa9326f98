/// <summary>
/// Print data format reported by the reader; the codes 0 to 13 follow the member order.
/// </summary>
internal enum DataTag
{
    ej,
    ek,
    el,
    em,
    en,
    eo,
    ep,
    eq,
    er,
    es,
    et,
    eu,
    ev,
    ew
}
