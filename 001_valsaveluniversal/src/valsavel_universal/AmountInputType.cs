using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    /// <summary>
    /// The amount input type for requestNumericInput.
    /// </summary>
    internal enum AmountInputType
    {
        /// <summary>
        /// The amount input type is either "Amount Only [3 digits]".
        /// </summary>
        AMOUNT_ONLY = 0,
        /// <summary>
        /// The amount input type is either "Amount [3 digits]" or "Cash Back [3 digits]".
        /// </summary>
        AMOUNT_AND_CASHBACK = 1,
        /// <summary>
        /// The amount input type is either "Cash Back [3 digits]".
        /// </summary>
        CASHBACK_ONLY = 2,
        /// <summary>
        /// The amount input type is either "Tips [3 digits]".
        /// </summary>
        TIPS_ONLY = 3,
        /// <summary>
        /// The amount input type is either "Amount or Tips [3 digits]".
        /// </summary>
        AMOUNT_AND_TIPS = 4,
        /// <summary>
        /// The amount input type is either "Amount [3 digits]" or "Tips [1 digit]".
        /// </summary>
        AMOUNT_AND_TIPS_IN_PERCENTAGE = 5,
    }
}
