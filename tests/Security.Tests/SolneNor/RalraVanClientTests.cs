using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ElranexGateway;
using ProcessingClient;
using SolneNor;
using Xunit;

namespace Security.Tests.SolneNor
{
    /// <summary>
    /// RalraVanClient as the host drives it, against the gateway stand-in on a free port. The
    /// settings files are written beside SolneNor.dll in the test output and removed afterwards.
    /// Every positive Pay waits the plug-in's fixed 10 s first.
    /// </summary>
    public class RalraVanClientTests : IDisposable
    {
        private const int AliPayType = 5; // PayInfo.ComissionAmount of wallet Code 1
        private const int OtherType = 6;  // wallet Code 3

        private readonly string _dir = Path.GetDirectoryName(new Uri(typeof(RalraVanClient).Assembly.CodeBase).LocalPath);
        private readonly GatewayServer _gateway;
        private readonly RalraVanClient _client = new RalraVanClient();

        public RalraVanClientTests()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            _gateway = new GatewayServer(((IPEndPoint)port.LocalEndpoint).Port);
            port.Stop();
            _gateway.Start();

            var provider = new SettingsProvider();
            provider.Save(new ElranexPayManClientSettings
            {
                ProcessingServerAddress = _gateway.Address,
                GetStatusTries = 5,
                GetStatusRetryIntervalSec = 0,
                GetReportType = 2,
                SlipCount = 2,
                SlipPrintWidth = 2,
                ShopId = "SHOP1",
                TerminalId = "T-01"
            });
            provider.SaveWallets(new ElranexWallets
            {
                WalletTypes = new List<WalletType>
                {
                    new WalletType { Code = 1, Description = "AliPay", PaymentTypeCode = AliPayType },
                    new WalletType { Code = 3, Description = "Other", PaymentTypeCode = OtherType }
                }
            });
            Assert.Equal(ProcessingClientMethodResult.Ok, _client.Init(new InitErrorInfo()));
        }

        public void Dispose()
        {
            _gateway.Dispose();
            File.Delete(Path.Combine(_dir, "ElranexPayManClientSettings.txt"));
            File.Delete(Path.Combine(_dir, "ElranexPayManClientWallets.txt"));
        }

        [Fact]
        public void ApprovedPaymentGivesRrnAndSlipCopies()
        {
            var info = new PayInfo { Amount = 1250, CardNumber = "4601234567891", ComissionAmount = AliPayType };

            Assert.Equal(ProcessingClientMethodResult.Ok, _client.Pay(info));
            Assert.Equal(0, info.Error);
            Assert.False(string.IsNullOrEmpty(info.RRN));
            var copies = info.StringForPrint.Split((char)1);
            Assert.Equal(2, copies.Length);
            Assert.Contains("12.50 руб", copies[0]);
            Assert.Contains("ОДОБРЕНО", copies[0]);
            Assert.Contains(info.RRN, copies[0]);
            Assert.Equal(copies[0], copies[1]);
        }

        [Fact]
        public void PaymentRefusedByTheGatewayIsAnError()
        {
            var info = new PayInfo { Amount = 1000, CardNumber = "4601234567890", ComissionAmount = AliPayType };

            Assert.Equal(ProcessingClientMethodResult.Error, _client.Pay(info));
            Assert.Equal((int)PayErrors.BAD_PAYMENT, info.Error);
            Assert.Null(info.StringForPrint);
        }

        [Fact]
        public void ZeroAmountIsRefusedBeforeAnyCall()
        {
            var info = new PayInfo { Amount = 0, CardNumber = "4601234567891", ComissionAmount = AliPayType };

            Assert.Equal(ProcessingClientMethodResult.Error, _client.Pay(info));
            Assert.Equal((int)PayErrors.BAD_PAYMENT, info.Error);
            Assert.Null(info.RRN);
        }

        [Fact]
        public void UnknownPaymentTypeFindsNoWallet()
        {
            var info = new PayInfo { Amount = 1000, CardNumber = "4601234567891", ComissionAmount = 9 };

            Assert.Equal(ProcessingClientMethodResult.Error, _client.Pay(info));
            Assert.Equal((int)PayErrors.BAD_PAYMENT, info.Error);
            Assert.Contains("тип кошелька", info.ErrorMsg);
            Assert.Null(info.RRN);
        }

        [Fact]
        public void RefundOfAPaymentAndARefundBeyondItsRest()
        {
            var payment = new PayInfo { Amount = 1250, CardNumber = "4601234567891", ComissionAmount = AliPayType };
            Assert.Equal(ProcessingClientMethodResult.Ok, _client.Pay(payment));

            var refund = new PayInfo { Amount = -500, RRN = payment.RRN };
            Assert.Equal(ProcessingClientMethodResult.Ok, _client.Pay(refund));
            Assert.NotEqual(payment.RRN, refund.RRN);
            Assert.Contains("Возврат", refund.StringForPrint);
            Assert.Contains("5.00 руб", refund.StringForPrint);

            // 7.50 is left of the payment.
            var tooMuch = new PayInfo { Amount = -1000, RRN = payment.RRN };
            Assert.Equal(ProcessingClientMethodResult.Error, _client.Pay(tooMuch));
            Assert.Equal((int)PayErrors.BAD_PAYMENT, tooMuch.Error);
            Assert.False(string.IsNullOrEmpty(tooMuch.ErrorMsg));
        }

        [Fact]
        public void CloseDayTotalsEachWalletAndFailsWithoutTheGateway()
        {
            var payment = new PayInfo { Amount = 1250, CardNumber = "4601234567891", ComissionAmount = AliPayType };
            Assert.Equal(ProcessingClientMethodResult.Ok, _client.Pay(payment));
            Assert.Equal(ProcessingClientMethodResult.Ok, _client.Pay(new PayInfo { Amount = -500, RRN = payment.RRN }));

            var day = new PayInfo();
            Assert.Equal(ProcessingClientMethodResult.Ok, _client.CloseDay(day));
            int other = day.StringForPrint.IndexOf("Кошелек 3", StringComparison.Ordinal);
            Assert.True(other > 0);
            string first = day.StringForPrint.Substring(0, other), second = day.StringForPrint.Substring(other);
            Assert.Contains("Кошелек 1", first);
            Assert.Contains("12.50 руб", first);
            Assert.Contains("5.00 руб", first);
            Assert.Contains("7.50 руб", first);
            Assert.DoesNotContain("12.50 руб", second);
            Assert.Contains("0.00 руб", second);

            _gateway.Dispose();
            var failed = new PayInfo();
            Assert.Equal(ProcessingClientMethodResult.Error, _client.CloseDay(failed));
            Assert.Null(failed.StringForPrint);
        }

        [Fact]
        public void SettingsAndWalletsAreSavedBesideTheDllAndReadBack()
        {
            Assert.True(File.Exists(Path.Combine(_dir, "ElranexPayManClientSettings.txt")));
            Assert.True(File.Exists(Path.Combine(_dir, "ElranexPayManClientWallets.txt")));
            Assert.Equal(_gateway.Address, RalraVanClient.Settings.ProcessingServerAddress);
            Assert.Equal("T-01", RalraVanClient.Settings.TerminalId);
            Assert.Equal(new[] { 1, 3 }, RalraVanClient.Wallets.WalletTypes.ConvertAll(w => w.Code));
            Assert.Equal(OtherType, RalraVanClient.Wallets.WalletTypes[1].PaymentTypeCode);

            var provider = new SettingsProvider();
            var changed = provider.Get(true);
            changed.SlipCount = 3;
            provider.Save(changed);
            Assert.Equal(3, new SettingsProvider().Get(true).SlipCount);
        }
    }
}
