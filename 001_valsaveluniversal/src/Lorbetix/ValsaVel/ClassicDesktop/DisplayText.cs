namespace Lorbetix.ValsaVel.ClassicDesktop
{
    /// <summary>
    /// Text the reader asks the application to show, passed to
    /// ValsaVelControllerListener.onRequestDisplayText; the members keep the order of DisplayMessage,
    /// which the forwarder converts from (INSERT_OR_TAP_CARD is PRESENT_CARD, TAP_CARD_AGAIN is
    /// PRESENT_CARD_AGAIN).
    /// </summary>
    public enum DisplayText
    {
        APPROVED,
        CALL_YOUR_BANK,
        CARD_ERROR,
        DECLINED,
        ENTER_AMOUNT,
        ENTER_PIN,
        INCORRECT_PIN,
        INSERT_CARD,
        NOT_ACCEPTED,
        PIN_OK,
        PLEASE_WAIT,
        REMOVE_CARD,
        USE_MAG_STRIPE,
        TRY_AGAIN,
        PRESENT_CARD,
        PROCESSING,
        INSERT_OR_SWIPE_CARD,
        APPROVED_PLEASE_SIGN,
        AUTHORISING,
        INSERT_SWIPE_OR_TRY_ANOTHER_CARD,
        REFER_TO_YOUR_PAYMENT_DEVICE,
        PRESENT_CARD_AGAIN,
        LAST_PIN_TRY,
        TRANSACTION_TERMINATED,
        SELECT_ACCOUNT,
        MULTIPLE_CARDS_DETECTED,
        TIMEOUT,
        APPLICATION_EXPIRED,
        FINAL_CONFIRM,
        SHOW_THANK_YOU,
        PIN_TRY_LIMIT_EXCEEDED,
        NOT_ICC_CARD,
        CARD_INSERTED,
        CARD_REMOVED,
        NO_EMV_APPS,
        CTL_NO_EMV_APPS,
        CTL_APP_NOT_SUPPORTED,
        CTL_TRANSACTION_LIMIT_EXCEEDED,
        INVALID_INPUT,
        TOO_MANY_TAPS,
        INCORRECT_CARD_DATA,
        ERROR_STATUS_WORD
    }
}
