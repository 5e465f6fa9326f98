/// <summary>
/// Link constants and the state of the audio session's own exchange. ProtocolByte is carried by
/// the handshake (and leads audio frames); the lead-in and lead-out byte counts are added to the
/// reply timeout for audio. AudioController to AudioTask are the parts of the open audio session.
/// While AudioExchangeRunning is set the audio exchange runs and the session refuses other
/// requests: StartAudioExchange and SetAudioExchange(true) start it, SetAudioExchange(false) and
/// StopAudioExchange end it.
/// </summary>
internal static class ProtocolConstants
{
    internal static readonly byte ProtocolByte = 0x01;
    internal static readonly int AudioBitRate = 4000;
    internal static readonly int LeadInBytes = 0;
    internal static readonly int LeadOutBytes = 0;

    internal static bool AudioExchangeRunning;
    internal static DeviceController AudioController;
    internal static TerminalController AudioTerminal;
    internal static PlaybackDevice AudioPlayback;
    internal static WorkerTask AudioTask;

    internal static void StartAudioExchange(string mode)
    {
        ProtocolConstants.AudioExchangeRunning = true;
    }

    internal static void SetAudioExchange(bool running)
    {
        ProtocolConstants.AudioExchangeRunning = running;
    }

    internal static void StopAudioExchange()
    {
        ProtocolConstants.AudioExchangeRunning = false;
    }

    /// <summary>
    /// Takes the result of the reader's sequence check; nothing in the SDK's sources acts on it.
    /// </summary>
    internal static void NotifyBootloaderNotInUpdateMode(bool passed)
    {
    }
}
