/// <summary>
/// Message kind of the wisepad callbacks.
/// </summary>
internal enum MessageSeverity
{
    Error,
    SUCCESS_CHIP
}
