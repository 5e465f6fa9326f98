/// <summary>
/// Mode passed with the entry data to RaiseProtocolData. TerminalController decodes the reader
/// codes 0 to 6 to nv, nx, ny, nz, nw, oa, ob and ResponseHandler decodes the same codes to
/// None, Insert, Tap, Manual, Swipe, Fallback, Contactless, both with code 7 as an error, so
/// the same code is the same value. INPUT_INVALID is only tested by the forwarder.
/// </summary>
internal enum ProtocolMode
{
    nv,
    nw,
    nx,
    ny,
    nz,
    oa,
    ob,
    INPUT_INVALID,
    None = nv,
    Insert = nx,
    Tap = ny,
    Manual = nz,
    Swipe = nw,
    Fallback = oa,
    Contactless = ob
}
