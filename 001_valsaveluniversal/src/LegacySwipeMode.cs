/// <summary>
/// Connection state of the legacy driver; Disabled is set when USB fails to open.
/// </summary>
internal enum LegacySwipeMode
{
    Disabled,
    SWIPE,
    INSERT
}
