/// <summary>
/// Error of the legacy driver and its transports. CodeN is number N; the named members have no
/// known number.
/// </summary>
internal enum ErrorCode3
{
    Code0 = 0,
    Code1 = 1,
    Code3 = 3,
    Code7 = 7,
    Code9 = 9,
    Code10 = 10,
    Code11 = 11,
    Code12 = 12,
    Code13 = 13,
    ChecksumMismatch,
    DeviceNotFound,
    FailToStart,
    SessionNotInitialized,
    Timeout
}
