internal sealed partial class SessionController
{
    /// <summary>
    /// Mode of the audio session controller; GetMode returns None.
    /// </summary>
    internal enum SessionMode
    {
        None,
        ENABLED
    }
}
