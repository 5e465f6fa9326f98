/// <summary>
/// APDU result of the wisepad callbacks.
/// </summary>
internal enum CardReadStatus
{
    A_APDUResponseFailed,
    A_APDUResponseNoSMDcard,
    A_APDUResponseOK,
    A_APDUResponsePowerOFF,
    A_APDUResponseTimeOut
}
