/// <summary>
/// The sending side of an audio session. When the session opens it hands its audio-jack output
/// to the controller, which reports the audio start once both sides are ready. No modulator for
/// link frames exists in the SDK's sources, so frames sent over audio are not played.
/// </summary>
internal sealed class PlaybackDevice : ResponseHandlerBase
{
    private DeviceController controller;
    private DeviceSession session;
    private AudioPlayer player;

    internal PlaybackDevice(DeviceController controller, DeviceSession session, string name, string port, string address, ContextState context)
    {
        this.controller = controller;
        this.session = session;
        this.player = new AudioPlayer();
    }

    internal override void HandleResponse(byte[] response)
    {
    }

    internal override void Complete()
    {
        this.controller.SetAudioCommand(this.player);
    }

    internal override int GetResponseLength()
    {
        return 0;
    }
}
