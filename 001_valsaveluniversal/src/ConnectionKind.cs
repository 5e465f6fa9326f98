/// <summary>
/// Link kind of the current DeviceSession; None while no session exists. DeviceController
/// and DeviceSession name the same values differently. BLUETOOTH_LE is Serial: it is the only
/// kind created with an EmptyHandler, and only a Serial session calls that handler on
/// disconnect. cr is what GetSessionState returns without a session, cp is the kind the audio
/// settings in ProtocolConstants require. The legacy converter's SWIPE and INSERT are the
/// audio and USB kinds, in declaration order. cs (DesktopReader in SettingsUploader, the same
/// model-B3 check), fxd and UsbHid match no kind a session is created with.
/// </summary>
internal enum ConnectionKind
{
    None,
    Audio,
    Bluetooth,
    Serial,
    Usb,
    UsbHid,
    cs,
    fxd,
    NONE = None,
    cr = None,
    AUDIO = Audio,
    cp = Audio,
    SWIPE = Audio,
    BLUETOOTH = Bluetooth,
    BLUETOOTH_LE = Serial,
    USB = Usb,
    INSERT = Usb,
    DesktopReader = cs
}
