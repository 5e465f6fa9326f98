/*
 * Two values; an unset field defaults to ZERO_PADDING, numbered 0.
 */
namespace valsavel_universal
{
    internal enum EncryptionPaddingMethod
    {
        ZERO_PADDING = 0,
        PKCS7 = 1,
    }
}
