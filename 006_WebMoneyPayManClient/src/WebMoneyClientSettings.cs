using System.Collections.Generic;
using System.Linq;

namespace WebMoneyPayManClient
{
    public class WebMoneyClientSettings
    {
        public string ServerAddress { get; set; }
        public string ServiceAddress { get; set; }
        /// <summary>
        /// HTTP timeout in seconds.
        /// </summary>
        public int Timeout { get; set; }
        public int Mode { get; set; }
        public string PosId { get; set; }
        public long CrsId { get; set; }
        public long WMID { get; set; }
        public int GetStatusTries { get; set; }
        public int GetStatusRetryIntervalSec { get; set; }
        public List<ClientSettings> Clients { get; set; }

        public ClientSettings GetByPosId(string posId)
        {
            return Clients.FirstOrDefault(m => m.PosId == posId);
        }
    }

    public class Mode
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class WebMoneyPaymentTypes
    {
        public List<WebMoneyPaymentType> PaymentTypes { get; set; }
    }

    public class WebMoneyPaymentType
    {
        public int InternalNum { get; set; }
        public string WebMoneyCode { get; set; }
    }
}
