namespace IboxBriririxPayManClient
{
    /// <summary>
    ///     Представляет результат операции
    /// </summary>
    public enum IboxPurchaseResult
    {
        /// <summary>
        /// Default value, meaning no purchase has been attempted.
        /// </summary>
        NotStarted,
        Success,
        ReaderConnectError,
        Error
    }
}
