/// <summary>
/// Card read result of the wisepad callbacks.
/// </summary>
internal enum ReadResult
{
    Cancelled,
    Failed,
    NoCard,
    PowerOff,
    Success,
    Timeout
}
