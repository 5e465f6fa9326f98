/// <summary>
/// State handed with the pending audio connection context to DeviceSession.
/// </summary>
internal enum ContextState
{
    sc
}
