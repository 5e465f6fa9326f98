/*
 * Declares internal enums in the global namespace for transaction kinds, display messages, key
 * exchange and crypto modes, TLV status codes and authorization modes. None of them sets explicit
 * values, so each member's number is its position counted from zero, and any cast between these
 * enums and int depends on that order. Some lists repeat. TransactionType and ProductType match
 * member for member, and TlvStatus and TlvParseResult differ only in a few spellings, so an int
 * cast within either pair keeps the meaning.
 */
using Lorbetix.ValsaVel.ClassicDesktop;
using System.Security.Policy;
using emvswipeapi_pcwd;

internal enum TransactionType
{
    GOODS,
    SERVICES,
    CASHBACK,
    INQUIRY,
    TRANSFER,
    PAYMENT,
    REFUND,
    CASH,
    VOID,
    REVERSAL
};

/// <summary>
/// Runs from AMOUNT at 0 to ERROR_STATUS_WORD at 51, so adding a member mid-list renumbers every
/// later one.
/// </summary>
internal enum DisplayMessage
{
    AMOUNT,
    AMOUNT_OK_OR_NOT,
    APPROVED,
    CALL_YOUR_BANK,
    CANCEL_OR_ENTER,
    CARD_ERROR,
    DECLINED,
    ENTER_AMOUNT,
    ENTER_PIN,
    INCORRECT_PIN,
    INSERT_CARD,
    NOT_ACCEPTED,
    PIN_OK,
    PLEASE_WAIT,
    PROCESSING_ERROR,
    REMOVE_CARD,
    USE_CHIP_READER,
    USE_MAG_STRIPE,
    TRY_AGAIN,
    WELCOME,
    INSERT_OR_TAP_CARD,
    PROCESSING,
    INSERT_OR_SWIPE_CARD,
    PRESENT_ONLY_ONE_CARD,
    APPROVED_PLEASE_SIGN,
    AUTHORISING,
    INSERT_SWIPE_OR_TRY_ANOTHER_CARD,
    REFER_TO_YOUR_PAYMENT_DEVICE,
    TAP_CARD_AGAIN,
    LAST_PIN_TRY,
    TRANSACTION_TERMINATED,
    SELECT_ACCOUNT,
    TRY_ANOTHER_INTERFACE,
    ONLINE_REQUIRED,
    CAPK_LOADING_FAILED,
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
};

internal enum KeyType
{
    TEK,
    TAK,
    TPK
};

internal enum KeyExchangeMode
{
    BY_DEVICE_16_BYTES_RANDOM_NUMBER,
    BY_DEVICE_8_BYTES_RANDOM_NUMBER,
    BOTH,
    BY_SERVER_16_BYTES_WORKING_KEY,
    BY_SERVER_8_BYTES_WORKING_KEY,
    STORED_IN_DEVICE_16_BYTES_KEY
};

/// <summary>
/// Has the same members in the same order as KeyType, so TEK, TAK and TPK are 0, 1 and 2 in both.
/// </summary>
internal enum WorkingKeyType
{
    TEK,
    TAK,
    TPK
};

internal enum CryptoMode
{
    TDES_ECB,
    TDES_CBC,
    AES_ECB,
    AES_CBC,
    AES_CMAC,
    MAC_ANSI_X9_9,
    MAC_ANSI_X9_19,
    MAC_METHOD_1,
    MAC_METHOD_2
};

internal enum PaddingScheme
{
    ZERO_PADDING,
    PKCS7
};

internal enum LedMode
{
    DEFAULT,
    ON,
    OFF,
    FLASH
};

internal enum ReadMode
{
    READ_1ST,
    READ_NEXT
};

internal enum TlvStatus
{
    SUCCESS,
    TAG_NOT_FOUND,
    INVALID_LENGTH,
    INVALID_TLV_FORMAT,
    BOOTLOADER_NOT_SUPPORTED,
    TAG_NOT_ALLOWED_TO_ACCESS,
    USER_DEFINED_DATA_NOT_ENALBLED,
    TAG_NOT_WRITTEN_CORRECTLY,
    INVALID_VALUE
};

internal enum ProductType
{
    GOODS,
    SERVICES,
    CASHBACK,
    INQUIRY,
    TRANSFER,
    PAYMENT,
    REFUND,
    CASH,
    VOID,
    REVERSAL
};

internal enum TlvParseResult
{
    SUCCESS,
    TAG_NOT_FOUND,
    LENGTH_INCORRECT,
    TLV_INCORRECT,
    BOOTLOADER_NOT_SUPPORT,
    TAG_NOT_ALLOWED_TO_ACCESS,
    USER_DEFINED_DATA_NOT_ENALBLED,
    TAG_NOT_WRITTEN_CORRECTLY,
    INVALID_VALUE
};

/// <summary>
/// Holds the first eight TransactionType members in the same order, so GOODS through CASH keep
/// their numbers across a cast, while VOID (8) and REVERSAL (9) have no member here.
/// </summary>
internal enum PurchaseType
{
    GOODS,
    SERVICES,
    CASHBACK,
    INQUIRY,
    TRANSFER,
    PAYMENT,
    REFUND,
    CASH
};

internal enum AuthorizationMode
{
    VAS,
    DUAL,
    SINGLE,
    PAYMENT
};
