/*
 * Four values, 0 to 3; an unset field defaults to DEFAULT.
 */
using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    internal enum LEDMode
    {
        DEFAULT = 0,
        ON = 1,
        OFF = 2,
        FLASH = 3,
    }
}
