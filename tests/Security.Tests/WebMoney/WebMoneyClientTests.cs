using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using ProcessingClient;
using WebMoneyPayManClient;
using WebMoneyPayManClient.DB;
using WebMoneyPayManClient.DTO;
using Xunit;

namespace Security.Tests.WebMoney
{
    /// <summary>
    /// Starts the WebMoney stand-in on a free port and points the plug-in's settings file at it.
    /// </summary>
    public sealed class WebMoneyServerFixture : IDisposable
    {
        public const string PosId = "1001";
        public const string Key = "demo-secret-1001";
        readonly Process _server;

        public WebMoneyServerFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _server = Process.Start(new ProcessStartInfo("mono",
                "\"" + Path.Combine(Utils.GetAssemblyDirectory(), "WebMoneyServer.exe") + "\" " + port)
            { UseShellExecute = false, RedirectStandardOutput = true });
            _server.BeginOutputReadLine();
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            }

            new SettingsProvider().Save(new WebMoneyClientSettings
            {
                ServerAddress = "http://127.0.0.1:" + port + "/",
                ServiceAddress = "sbp",
                Timeout = 10,
                PosId = PosId,
                GetStatusTries = 5,
                GetStatusRetryIntervalSec = 0,
                Clients = new List<ClientSettings> { new ClientSettings { AgentId = 7, PosId = PosId, SecretKey = Key } }
            });
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }

    /// <summary>
    /// SQLite.Interop.dll is served for linux-x64 only, so database tests skip on other processors.
    /// </summary>
    public sealed class X64FactAttribute : FactAttribute
    {
        public X64FactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "no SQLite.Interop.dll for " + RuntimeInformation.ProcessArchitecture;
        }
    }

    public class WebMoneyClientTests : IClassFixture<WebMoneyServerFixture>
    {
        static (ProcessingClientMethodResult, PayInfo) Pay(int amount, string rrn = null, int payType = 1)
        {
            var client = new WebMoneyClient();
            Assert.Equal(ProcessingClientMethodResult.Ok, client.Init(new InitErrorInfo()));
            var info = new PayInfo { Amount = amount, RRN = rrn, ComissionAmount = payType };
            return (client.Pay(info), info);
        }

        static Transaction Stored(TransactionStatusEnum status, string rrn, int amount)
        {
            return TransactionRep.GetByStatus(status).SingleOrDefault(t => t.RRN == rrn && t.Amount == amount);
        }

        [X64Fact]
        public void PayShowsTheQrAndIsOkOnceTheInvoiceIsPaid()
        {
            var (result, info) = Pay(1250);

            Assert.True(result == ProcessingClientMethodResult.Ok, info.ErrorMsg);
            Assert.Contains("order_id=" + info.RRN + "&s=12.50&t=sbp", info.DisplayMessage);
            Assert.NotNull(Stored(TransactionStatusEnum.Confirmed, info.RRN, 1250));
        }

        [X64Fact]
        public void RefusedInvoiceIsAnErrorAndStoredAsSuch()
        {
            var (result, info) = Pay(1500000);

            Assert.Equal(ProcessingClientMethodResult.Error, result);
            Assert.Equal((int)PayErrors.BAD_PAYMENT, info.Error);
            Assert.NotNull(Stored(TransactionStatusEnum.ServerError, info.RRN, 1500000));
        }

        [X64Fact]
        public void RefundReturnsPartOfAPaidOrderButNotMoreThanWasPaid()
        {
            var (_, paid) = Pay(1000);

            var (result, refund) = Pay(-400, paid.RRN);
            Assert.True(result == ProcessingClientMethodResult.Ok, refund.ErrorMsg);
            Assert.NotNull(Stored(TransactionStatusEnum.Refund, paid.RRN, -400));

            (result, refund) = Pay(-700, paid.RRN);
            Assert.Equal(ProcessingClientMethodResult.Error, result);
            Assert.Equal("refund exceeds the paid amount", refund.ErrorMsg);
            Assert.NotNull(Stored(TransactionStatusEnum.ServerError, paid.RRN, -700));
        }

        [Fact]
        public void ZeroAmountAndUnknownPayTypeAreRefusedBeforeAnyRequest()
        {
            var (result, info) = Pay(0);
            Assert.Equal(ProcessingClientMethodResult.Error, result);
            Assert.Equal("Нулевая сумма платежа не поддерживается", info.ErrorMsg);

            (result, info) = Pay(100, payType: 9);
            Assert.Equal(ProcessingClientMethodResult.Error, result);
            Assert.Equal("Не найден тип оплаты с номером 9", info.ErrorMsg);
            Assert.Null(info.RRN);
        }

        [Fact]
        public void InfoGetterAnswersFollowTheMode()
        {
            var provider = new SettingsProvider();
            var sett = provider.Get(true);
            var getter = new InfoGetter();
            try
            {
                foreach (var mode in new[] { 0, 1, 4, 5 })
                {
                    sett.Mode = mode;
                    provider.Save(sett);
                    Assert.Equal(mode == 1 || mode == 5, getter.IsPrePayNeeded());
                    Assert.Equal(mode == 4, getter.ReadCardOnCashNeeded());
                }
            }
            finally
            {
                sett.Mode = 0;
                provider.Save(sett);
            }
        }

        [Fact]
        public async Task CrcAndSignNeedThePosKey()
        {
            Assert.Equal("48", QRCreator.GetCRC("P=12&Order_Id=345&s=10.5&KEY"));

            var proxy = new WebMoneyProxy(new SettingsProvider().Get(true));
            var session = new InvoiceParams { AgentId = 7, Poscode = WebMoneyServerFixture.PosId, WMID_Client = 5, OrderId = 42, Amount = 10.5M };

            session.SecretKey = WebMoneyServerFixture.Key;
            var opened = proxy.InitSession(session);
            Assert.False(opened.IsError, opened.ErrorDescription);
            Assert.Equal(42, opened.OrderId);

            session.SecretKey = "wrong";
            Assert.Equal("wrong crc", proxy.InitSession(session).ErrorDescription);

            var qr = await proxy.GenerateQRCode(new GenerateQRCodeParams { PosId = WebMoneyServerFixture.PosId, OrderId = 43, Amount = 1, PType = "sbp", SecretKey = "wrong" });
            Assert.Equal("wrong sign", qr.ErrorDescription);
        }

        [Fact]
        public void SendInvoiceIsWellFormedAndSignsTheAmountWithTwoDecimals()
        {
            var proxy = new WebMoneyProxy(new SettingsProvider().Get(true));

            Assert.True(proxy.SendInvoice(new InvoiceParams
            {
                AgentId = 7, CrsId = 3, Poscode = WebMoneyServerFixture.PosId, WMID = 5, OrderId = 44,
                Amount = 10.5M, Currency = "RUB", Description = "test"
            }));
        }
    }
}
