/// <summary>
/// The receiving side of a USB session: it registers the session with the device profile, whose
/// poll loop then hands it every frame read from the reader.
/// </summary>
internal sealed class LegacyResponseChannel : CommandBase
{
    private DeviceSession session;
    private DeviceProfile profile;

    internal LegacyResponseChannel(DeviceSession session, DeviceProfile profile)
    {
        this.session = session;
        this.profile = profile;
    }

    internal override void Execute()
    {
        this.profile.SetResponseHandler(this.session);
    }

    /// <summary>
    /// Frames read after the session closed are dropped.
    /// </summary>
    internal override int GetResultCode()
    {
        this.profile.SetResponseHandler(null);
        return 0;
    }
}
