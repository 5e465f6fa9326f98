/*
 * Carries the values for an invoice request and gives them a readable text form.
 */
namespace WebMoneyPayManClient
{
    public class GetInvoiceParams
    {
        public int AgentId { get; set; }
        public long CrsId { get; set; }
        public string Poscode { get; set; }
        public long OrderId { get; set; }
        public long WMID { get; set; }
        public string SecretKey { get; set; }

        /// <summary>
        /// The text lists every field except SecretKey, so logging it leaves the key out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("agent:{0} crsId:{1} poscode:{2} orderId:{3} wmid:{4}",
                AgentId, CrsId, Poscode, OrderId, WMID);
        }
    }
}
