/// <summary>
/// Options of a Bluetooth LE channel. Only passed along: DeviceSession opens no LE link (that kind
/// ends in its unknown-kind error), so nothing reads them.
/// </summary>
internal sealed class ChannelOptions
{
}
