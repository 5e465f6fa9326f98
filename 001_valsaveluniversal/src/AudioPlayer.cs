/// <summary>
/// The audio-jack output of an audio session, as the controller sees it: whether a reader is
/// plugged into the jack and whether output is still playing. Like its receiving sibling
/// SessionController, it has no audio device behind it in the SDK's sources, so it reports an
/// unplugged jack and is never active; the controller therefore never reports an audio start.
/// </summary>
internal sealed class AudioPlayer
{
    internal enum PlayerState
    {
        UNPLUGGED,
        PLUGGED
    }

    internal PlayerState GetState()
    {
        return PlayerState.UNPLUGGED;
    }

    internal bool IsActive()
    {
        return false;
    }

    internal void Play()
    {
    }
}
