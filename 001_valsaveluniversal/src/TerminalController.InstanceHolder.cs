/// <summary>
/// The work StartBackgroundWorker hands to a task through the cached holder. Its guards (audio
/// link only, refused while the audio exchange runs) are those of SetPinMode and EnableCardMode,
/// and like them it starts the audio exchange, here off the caller's thread.
/// </summary>
internal sealed partial class TerminalController
{
    private sealed partial class InstanceHolder
    {
        internal void Run()
        {
            ProtocolConstants.SetAudioExchange(true);
        }
    }
}
