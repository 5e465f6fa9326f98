/*
 * Nine values, 0 to 8: four TDES or AES cipher modes, then five MAC methods.
 */
namespace valsavel_universal
{
    internal enum EncryptionMethod
    {
        TDES_ECB = 0,
        TDES_CBC = 1,
        AES_ECB = 2,
        AES_CBC = 3,
        AES_CMAC = 4,
        MAC_ANSI_X9_9 = 5,
        MAC_ANSI_X9_19 = 6,
        MAC_METHOD_1 = 7,
        MAC_METHOD_2 = 8,
    }
}
