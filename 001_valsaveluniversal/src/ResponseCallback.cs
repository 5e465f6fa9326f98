/// <summary>
/// Callback of a Bluetooth LE channel. Only passed along: DeviceSession opens no LE link, so
/// nothing calls it.
/// </summary>
internal sealed class ResponseCallback
{
}
