namespace WebMoneyPayManClient
{
    public class InvoiceParams
    {
        public int AgentId { get; set; }
        public long CrsId { get; set; }
        public string Poscode { get; set; }
        public long OrderId { get; set; }
        public long WMID { get; set; }
        public long WMID_Client { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public string SecretKey { get; set; }
    }
}
