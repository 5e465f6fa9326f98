/// <summary>
/// Handler of a Bluetooth LE channel. DeviceSession opens no LE link and never assigns its own
/// handler, so the notifications have no receiver and do nothing.
/// </summary>
internal sealed class EmptyHandler
{
    internal void Ping()
    {
    }

    internal void PingWithCode(int code)
    {
    }
}
