/*
 * Three values, 0 to 2; internal by default, having no access modifier.
 */
using Lorbetix.ValsaVel.ClassicDesktop;

namespace wisepad_pcwd_ver1
{
    enum CardScheme
    {
        VISA = 0,
        MASTER = 1,
        UNIONPAY = 2,
    }
}
