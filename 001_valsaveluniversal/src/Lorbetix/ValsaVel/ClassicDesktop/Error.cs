namespace Lorbetix.ValsaVel.ClassicDesktop
{
    /// <summary>
    /// Error reported to ValsaVelControllerListener.onError.
    /// </summary>
    public enum Error
    {
        UNKNOWN,
        CMD_NOT_AVAILABLE,
        DEVICE_BUSY,
        INPUT_INVALID,
        COMM_ERROR,
        FAIL_TO_START_AUDIO,
        FAIL_TO_START_BT,
        FAIL_TO_START_USB,
        AUDIO_IS_STARTING,
        AUDIO_IS_STOPPING,
        BLUETOOTH_IS_CONNECTING,
        BLUETOOTH_IS_DISCONNECTING
    }
}
