internal sealed partial class TransactionContext
{
    /// <summary>
    /// State of the transaction; Reset sets Idle.
    /// </summary>
    internal enum TransactionState
    {
        Idle
    }

    /// <summary>
    /// Cardholder verification chosen for the transaction; Reset sets Unknown.
    /// </summary>
    internal enum CvmOutcome
    {
        Unknown,
        NoCvm,
        Signature,
        OnlinePin,
        StreamMediaMsr
    }

    /// <summary>
    /// How the transaction result is handled; Reset sets None.
    /// </summary>
    internal enum TransactionResultCode
    {
        None,
        Passthrough
    }
}
