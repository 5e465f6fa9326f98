/// <summary>
/// Connection state that DeviceManager.GetState returns. Its callers test NONE, AUDIO and USB;
/// the converters produce SWIPE, INSERT and, for every other kind, SWIPE_OR_INSERT, which is
/// NONE. SWIPE and INSERT are AUDIO and USB in declaration order.
/// </summary>
internal enum LegacyCardState
{
    NONE,
    AUDIO,
    USB,
    SWIPE_OR_INSERT = NONE,
    SWIPE = AUDIO,
    INSERT = USB
}
