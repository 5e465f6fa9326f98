/// <summary>
/// Link constants and the state of the audio session's own exchange. ggb is the protocol byte
/// the handshake carries (and audio frames lead with); ggc is the audio bit rate and gge, ggf the
/// lead-in and lead-out byte counts the reply timeout adds for audio. gfx to gga are the parts of
/// the open audio session. While gfw is set the audio exchange runs and the session refuses other
/// requests: ggo(mode) and ggp(true) start it, ggo(false) and ggp() end it.
/// </summary>
internal static class ProtocolConstants
{
    internal static readonly byte ggb = 0x01;
    internal static readonly int ggc = 4000;
    internal static readonly int gge = 0;
    internal static readonly int ggf = 0;

    internal static bool gfw;
    internal static DeviceController gfx;
    internal static TerminalController gfy;
    internal static PlaybackDevice gfz;
    internal static WorkerTask gga;

    internal static void ggo(string mode)
    {
        ProtocolConstants.gfw = true;
    }

    internal static void ggo(bool running)
    {
        ProtocolConstants.gfw = running;
    }

    internal static void ggp()
    {
        ProtocolConstants.gfw = false;
    }

    internal static void ggp(bool running)
    {
        ProtocolConstants.gfw = running;
    }

    /// <summary>
    /// Takes the result of the reader's sequence check; nothing in the SDK's sources acts on it.
    /// </summary>
    internal static void NotifyBootloaderNotInUpdateMode(bool passed)
    {
    }
}
