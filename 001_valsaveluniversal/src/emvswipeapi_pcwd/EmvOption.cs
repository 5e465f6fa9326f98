/*
 * Same names and numbers as valsavel_universal.EmvOption, so a cast by number keeps the name.
 */
using Lorbetix.ValsaVel.ClassicDesktop;

namespace emvswipeapi_pcwd
{
    enum EmvOption
    {
        START = 0,
        START_WITH_FORCE_ONLINE = 1,
    }
}
