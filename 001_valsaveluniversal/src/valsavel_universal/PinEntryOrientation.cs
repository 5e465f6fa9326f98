/*
 * Four quarter-turn steps, 0 to 3; each number times 90 gives the degrees.
 */
namespace valsavel_universal
{
    internal enum PinEntryOrientation
    {
        ROTATION_0 = 0,
        ROTATION_90 = 1,
        ROTATION_180 = 2,
        ROTATION_270 = 3,
    }
}
