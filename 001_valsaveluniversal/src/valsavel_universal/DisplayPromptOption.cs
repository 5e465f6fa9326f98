/*
 * Three values, 0 to 2; an unset field defaults to DISPLAY_ONLY, numbered zero.
 */
using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    internal enum DisplayPromptOption
    {
        DISPLAY_ONLY = 0,
        DISPLAY_WITH_CONFIRM_BUTTONS = 1,
        DISPLAY_ONLY_WITHOUT_TIMEOUT = 2,
    }
}
