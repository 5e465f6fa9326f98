/// <summary>
/// Result of the mode update that SetModeCommand reports.
/// </summary>
internal enum ModeCode
{
    Success,
    FailedFtl,
    FailedCrc,
    IntegrityFail
}
