/// <summary>
/// The reader model mode that DeviceController.GetDefaultMode returns. The model-B3 checks in
/// TerminalController and SettingsUploader compare with this member.
/// </summary>
internal enum AudioChannelMode
{
    BASS_THREE_CHANNEL
}
