namespace SolneNor
{
    /// <summary>
    /// The two final values of ElranexPaymentStatus.Status; 0 means not final yet.
    /// </summary>
    public enum PaymentStatus
    {
        OK = 1,
        Error = 2
    }
}
