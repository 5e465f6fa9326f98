/// <summary>
/// Battery state raised through RaiseRequestSelection; the reader sends 0 to 4 in member order
/// and ba is not raised.
/// </summary>
internal enum az
{
    ba,
    be,
    bf,
    bg,
    bh
}
