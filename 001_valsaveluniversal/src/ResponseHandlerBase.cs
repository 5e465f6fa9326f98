/// <summary>
/// The sending side of a device session's transport: HandleResponse writes one link frame,
/// Complete starts the side when the session opens, GetResponseLength stops it when the session
/// closes.
/// </summary>
internal abstract class ResponseHandlerBase
{
    internal abstract void HandleResponse(byte[] response);

    internal abstract void Complete();

    internal abstract int GetResponseLength();
}
