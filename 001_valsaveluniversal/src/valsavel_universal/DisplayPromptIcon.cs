/*
 * Three values, 0 to 2; an unset field defaults to CHECK_MARK.
 */
using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    internal enum DisplayPromptIcon
    {
        CHECK_MARK = 0,
        CROSS_MARK = 1,
        EXCLAMATION_MARK = 2,
    }
}
