using Lorbetix.ValsaVel.ClassicDesktop;

namespace valsavel_universal
{
    /// <summary>
    /// The check card mode to determine what option to list on the check card UI.
    /// </summary>
    internal enum CheckCardMode
    {
        /// <summary>
        /// The check card mode has only "Swipe" option.
        /// </summary>
        SWIPE = 0,
        /// <summary>
        /// The check card mode has only "Insert" option.
        /// </summary>
        INSERT = 1,
        /// <summary>
        /// The check card mode has only "Tap" option.
        /// </summary>
        TAP = 2,
        /// <summary>
        /// The check card mode has "Swipe > Insert" option.
        /// <para>Valid in: AR30, AR35, AR50, ME10, ME30, MP35(v1.16.x only), RP45, RP57, R60, R80, WP300, Q20, WP30</para>
        /// </summary>
        SWIPE_OR_INSERT = 3,
        /// <summary>
        /// The check card mode has "Swipe > Tap" option.
        /// <para>Valid in: AR30, AR35, AR50, ME10, ME30, MP35(v1.16.x only), RP45, RP57, R60, R80, WP300, Q20, WP30</para>
        /// </summary>
        SWIPE_OR_TAP = 4,
        /// <summary>
        /// The check card mode has "Insert > Tap" option.
        /// <para>Valid in: AR30, AR35, ME10, MP35(v1.16.x only), RP45, RP57, R60, R80, WP300, Q20, WP30</para>
        /// </summary>
        INSERT_OR_TAP = 5,
        /// <summary>
        /// The check card mode has "Swipe > Insert > Tap" option.
        /// <para>Valid in: AR30, AR35, AR50, ME10, ME30, MP35(v1.16.x only), RP45, RP57, R60, R80, WP300, Q20, WP30</para>
        /// </summary>
        SWIPE_OR_INSERT_OR_TAP = 6,
        /// <summary>
        /// Card number is keyed in by hand instead of read from a card.
        /// </summary>
        MANUAL_PAN_ENTRY = 7,
        /// <summary>
        /// QR_CODE exists in this enum and in emvswipeapi_pcwd, but not in wisepad_pcwd_ver1.
        /// </summary>
        QR_CODE = 8,
    }
}
