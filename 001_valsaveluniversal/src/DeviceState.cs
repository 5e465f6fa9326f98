/// <summary>
/// Names eleven states: initializing, idle, and the in-progress, established and closing phases of
/// Bluetooth, audio and USB links.
/// </summary>
internal enum DeviceState
{
    STATE_INITIALIZING, STATE_IDLE, STATE_BLUETOOTH_CONNECTING, STATE_BLUETOOTH_CONNECTED, STATE_BLUETOOTH_DISCONNECTING, STATE_AUDIO_STARTING, STATE_AUDIO_STARTED, STATE_AUDIO_STOPPING, STATE_USB_CONNECTING, STATE_USB_CONNECTED, STATE_USB_DISCONNECTING
}
