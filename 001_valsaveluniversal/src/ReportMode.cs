/// <summary>
/// Report type that DeviceProfile (UsbHidTransport.cs) talks to the reader with.
/// </summary>
internal enum ReportMode
{
    Feature,
    Output
}
