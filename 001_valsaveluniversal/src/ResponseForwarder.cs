/// <summary>
/// Passes each device response byte array to DeviceProfile.HandleData. The hex text built for
/// LogMessage goes to a method with an empty body, Complete does nothing, and GetResponseLength
/// always returns 0.
/// </summary>
internal sealed class ResponseForwarder : ResponseHandlerBase
{
    private DeviceSession session;
    private DeviceProfile profile;

    internal ResponseForwarder(DeviceSession session, DeviceProfile profile)
    {
        this.session = session;
        this.profile = profile;
    }

    internal void LogMessage(string message)
    {
    }

    internal override void HandleResponse(byte[] response)
    {
        LogMessage(StringTable3.Get(461784736) + HexCodec.ToHexString(response));
        profile.HandleData(response);
    }

    internal override void Complete()
    {
    }

    internal override int GetResponseLength()
    {
        return 0;
    }
}
