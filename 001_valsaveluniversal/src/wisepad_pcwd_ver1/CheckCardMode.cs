using Lorbetix.ValsaVel.ClassicDesktop;

namespace wisepad_pcwd_ver1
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
        /// The last value is MANUAL_PAN_ENTRY; this namespace has no QR_CODE, so a QR request has
        /// nothing to map to here. The first values use the emvswipeapi_pcwd order, not the
        /// valsavel_universal order.
        /// </summary>
        MANUAL_PAN_ENTRY = 7,
    }
}
