namespace SolneNor
{
    /// <summary>
    /// Input for StartRefund. RefundAmount is in rubles and positive.
    /// </summary>
    public class ElranexStartRefundInfo
    {
        public string TerminalId { get; set; }
        public string ShopId { get; set; }
        public string ServicePaymentId { get; set; }
        public decimal RefundAmount { get; set; }
        public string LocalRefundId { get; set; }
    }
}
