using Lorbetix.ValsaVel.ClassicDesktop;

namespace emvswipeapi_pcwd
{
    /// <summary>
    /// The check card mode to determine what option to list on the check card UI.
    /// </summary>
    enum CheckCardMode
    {
        /// <summary>
        /// The check card mode has "Swipe > Insert" option.
        /// </summary>
        SWIPE_OR_INSERT = 0,
        /// <summary>
        /// The check card mode has only "Swipe" option.
        /// </summary>
        SWIPE = 1,
        /// <summary>
        /// The check card mode has only "Insert" option.
        /// </summary>
        INSERT = 2,
        /// <summary>
        /// The check card mode has only "Tap" option.
        /// </summary>
        TAP = 3,
        /// <summary>
        /// The check card mode has "Swipe > Tap" option.
        /// </summary>
        SWIPE_OR_TAP = 4,
        /// <summary>
        /// The check card mode has "Insert > Tap" option.
        /// </summary>
        INSERT_OR_TAP = 5,
        /// <summary>
        /// The check card mode has "Swipe > Insert > Tap" option.
        /// </summary>
        SWIPE_OR_INSERT_OR_TAP = 6,
        /// <summary>
        /// In this namespace SWIPE_OR_INSERT is 0 and SWIPE is 1, unlike valsavel_universal where
        /// SWIPE is 0, so values must be mapped by name and not by number.
        /// </summary>
        MANUAL_PAN_ENTRY = 7,
        /// <summary>
        /// QR_CODE is 8 here, which matches valsavel_universal.
        /// </summary>
        QR_CODE = 8,
    }
}
