/// <summary>
/// Notification raised through RaiseNotification; no member is named in this code.
/// </summary>
internal enum dx
{
}
