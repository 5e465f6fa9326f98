/*
 * Declares the public enums of the Lorbetix.ValsaVel.ClassicDesktop namespace, all without
 * explicit values, so each member's number is its position counted from zero. Its CheckCardMode
 * shares a name with enums in other imported namespaces, which is why other files qualify or alias
 * that name.
 */
using NAudio.Wave;

using System.Security.Policy;

namespace Lorbetix.ValsaVel.ClassicDesktop
{
    public enum ConnectionMode
    { 
        NONE, AUDIO, BLUETOOTH, SERIAL, USB
    };

    public enum CheckCardResult { NO_CARD, INSERTED_CARD, NOT_ICC, BAD_SWIPE, SWIPED, MAG_HEAD_FAIL, USE_ICC_CARD, TAP_CARD_DETECTED, MANUAL_PAN_ENTRY, CARD_NOT_SUPPORTED };

    /// <summary>
    /// MANUAL_PAN_ENTRY is 7 here but 8 in CheckCardResult, so a cast through int between the two
    /// enums does not keep the name.
    /// </summary>
    public enum CheckCardMode { SWIPE_OR_INSERT, SWIPE, INSERT, TAP, SWIPE_OR_TAP, INSERT_OR_TAP, SWIPE_OR_INSERT_OR_TAP, MANUAL_PAN_ENTRY, QR_CODE };

    public enum ContactlessStatus
    {
        NOT_READY,
        IDLE,
        READY_TO_READ,
        PROCESSING,
        CARD_READ_SUCCESS,
        PROCESSING_ERROR_OR_CARD_NOT_REMOVED,
    }

    public enum ContactlessStatusTone
    {
        SUCCESS,
        ALERT
    };

    public enum BatteryStatus
    {
        LOW,
        CRITICALLY_LOW,
        IS_CHARGING,
        NOT_CHARGING
    }

    /// <summary>
    /// Matches ContactlessStatusTone in order, with the success tone at 0 and the alert tone at 1
    /// in both.
    /// </summary>
    public enum DisplayPromptTone 
    {
        SUCCESS_TONE,
        ALERT_TONE
    };

    public enum DisplayPromptIcon
    {
        CHECK_MARK,
        CROSS_MARK,
        EXCLAMATION_MARK
    };

    public enum DeviceResetReason
    {
        UNKNOWN,
        APP_RESET_DEVICE,
        FIRMWARE_SELF_TEST,
        RECOVERY_ATTEMPT
    }

    public enum DisplayPromptOption
    {
        DISPLAY_ONLY,
        DISPLAY_WITH_CONFIRM_BUTTONS,
        DISPLAY_ONLY_WITHOUT_TIMEOUT
    }

    public enum DisplayPromptResult
    {
        CANCELLED_BY_COMMAND,
        DISPLAY_END,
        CONFIRM_BUTTON_PRESSED,
        CANCEL_BUTTON_PRESSED,
        BUTTON_CONFIRMATION_TIMEOUT
    };

    public enum AmountInputType
    {
        AMOUNT_ONLY,
        AMOUNT_AND_CASHBACK,
        CASHBACK_ONLY,
        TIPS_ONLY,
        AMOUNT_AND_TIPS,
        AMOUNT_AND_TIPS_IN_PERCENTAGE,
    }

    public enum CardScheme
    {
        VISA,
        MASTER,
        UNIONPAY
    }

    public enum AccountSelectionResult { SUCCESS, CANCEL, TIMEOUT, INVALID_SELECTION };
}
