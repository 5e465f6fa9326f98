/// <summary>
/// Link mode of DeviceSession2.
/// </summary>
internal enum ConnectionState
{
    None,
    Bluetooth,
    Usb,
    Connected,
    Disconnected
}
