/// <summary>
/// Card data field of the wisepad callbacks.
/// </summary>
internal enum CardDataType
{
    CardholderName,
    EncryptedPin,
    ExpiryDate,
    Ksn,
    Mac,
    Pan,
    ServiceCode,
    Track1,
    Track2,
    Track3
}
