/// <summary>
/// Report type that UsbHidTransport talks to the reader with.
/// </summary>
internal enum ReportMode
{
    Feature,
    Output
}
