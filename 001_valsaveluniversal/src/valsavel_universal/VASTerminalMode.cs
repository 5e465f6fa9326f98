using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    /// <summary>
    /// The VAS Terminal mode for ar50 and me30x.
    /// </summary>
    internal enum VASTerminalMode
    {
        /// <summary>
        /// Set as VAS-only terminal.
        /// </summary>
        VAS = 0,
        /// <summary>
        /// Set as dual terminal for VAS and EMV transactions.
        /// </summary>
        DUAL = 1,
        /// <summary>
        /// Set as VAS enabled smartphone.
        /// </summary>
        SINGLE = 2,
        /// <summary>
        /// Normal payment transaction mode for me30x.
        /// </summary>
        PAYMENT = 3,
    }
}
