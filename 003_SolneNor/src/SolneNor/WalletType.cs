namespace SolneNor
{
    /// <summary>
    /// A wallet type of the gateway. PaymentTypeCode is the payment-type number the host passes
    /// in PayInfo.ComissionAmount; Code is the wallet_type sent to the gateway.
    /// </summary>
    public class WalletType
    {
        public int Code { get; set; }
        public string CurrencyName { get; set; }
        public string Description { get; set; }
        public int PaymentTypeCode { get; set; }
    }
}
