/// <summary>
/// Source of a PIN entry request; the reader sends 0 to 2 for sn, so, sp. PHONE and KEYPAD are
/// the forwarder's names for the reader's 0 and 1, as in the public PinEntrySource.
/// </summary>
internal enum sl
{
    sn,
    so,
    sp,
    PHONE = sn,
    KEYPAD = so
}
