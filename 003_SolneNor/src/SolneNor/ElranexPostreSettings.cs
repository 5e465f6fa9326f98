/*
 * Plain settings holders with no logic: one carries the payment-service client's server address,
 * timing, retry, report, slip, shop, terminal, wallet and certificate values, and the other wraps
 * a list of wallet types on its own.
 */
using System.Collections.Generic;

namespace SolneNor
{
    public class ElranexPayManClientSettings
    {
        public string ProcessingServerAddress { get; set; }
        public int ReadTimeoutMs { get; set; }
        public int GetStatusTries { get; set; }
        public int GetStatusRetryIntervalSec { get; set; }
        public int GetReportType { get; set; }
        public int SlipCount { get; set; }
        public int SlipPrintWidth { get; set; }
        public string ShopId { get; set; }
        public string TerminalId { get; set; }
        public List<WalletType> Wallets { get; set; }
        public bool UseCert { get; set; }
        public string CertCN { get; set; }
    }

    public class ElranexWallets
    {
        public List<WalletType> WalletTypes { get; set; }
    }
}
