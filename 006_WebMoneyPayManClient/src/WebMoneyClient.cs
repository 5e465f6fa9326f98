using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using ProcessingClient;
using WebMoneyPayManClient.DB;
using WebMoneyPayManClient.DTO;

namespace WebMoneyPayManClient
{
    /// <summary>
    /// The plug-in class the host creates: pays by a QR code the customer scans, and refunds.
    /// </summary>
    public class WebMoneyClient : IProcessingClient
    {
        Logger _log = LogManager.GetCurrentClassLogger();
        private SettingsProvider _provider;

        public static WebMoneyClientSettings Settings { get; set; }
        public static WebMoneyPaymentTypes PaymentTypes { get; set; }

        public WebMoneyClient()
        {
            _provider = new SettingsProvider();
        }

        public ProcessingClientMethodResult Init(InitErrorInfo errorInfo)
        {
            Settings = _provider.Get(true);
            PaymentTypes = _provider.GetPaymentTypes();

            return ProcessingClientMethodResult.Ok;
        }

        public ProcessingClientMethodResult Done()
        {
            return ProcessingClientMethodResult.Ok;
        }

        /// <summary>
        /// A positive amount gets a QR code for a new order, shown through DisplayMessage, and the
        /// invoice is polled until it is final; the order number becomes the RRN. A negative amount
        /// refunds the order in RRN; zero is refused.
        /// </summary>
        public ProcessingClientMethodResult Pay(PayInfo info)
        {
            _log.Debug("Pay called with info " + info);

            try
            {
                if (info.Amount == 0)
                {
                    _log.Error("Нулевая сумма платежа не поддерживается");
                    info.Error = (int)PayErrors.BAD_PAYMENT;
                    info.ErrorMsg = "Нулевая сумма платежа не поддерживается";

                    return ProcessingClientMethodResult.Error;
                }

                if (info.Amount < 0)
                {
                    return RefundRequest(info);
                }

                var pos = Settings.GetByPosId(Settings.PosId);
                var pType = WebMoneyPayTypeEnum.GetByCommissionAmountNumber(info.ComissionAmount, PaymentTypes);
                var proxy = new WebMoneyProxy(Settings);
                var orderId = OrderGenerator.Generate();

                var qr = Task.Run(() => proxy.GenerateQRCode(new GenerateQRCodeParams
                {
                    PosId = pos.PosId,
                    OrderId = orderId,
                    Amount = info.Amount * 0.01M,
                    PType = pType,
                    SecretKey = pos.SecretKey
                })).Result;
                _log.Debug("GenerateQRCode result " + qr);
                if (qr.IsError)
                {
                    info.ErrorMsg = qr.ErrorDescription;
                    info.Error = (int)PayErrors.BAD_PAYMENT;
                    return ProcessingClientMethodResult.Error;
                }

                info.DisplayMessage = qr.QR;
                info.RRN = orderId.ToString();

                var tr = NewTransaction(info, pos, TransactionStatusEnum.New);
                TransactionRep.AddNew(tr);

                var invoiceParams = new GetInvoiceParams
                {
                    AgentId = pos.AgentId,
                    CrsId = Settings.CrsId,
                    Poscode = pos.PosId,
                    OrderId = orderId,
                    WMID = Settings.WMID,
                    SecretKey = pos.SecretKey
                };
                InvoiceState state;
                int tries = 0;
                do
                {
                    Thread.Sleep(Settings.GetStatusRetryIntervalSec * 1000);
                    state = Task.Run(() => proxy.GetOutInvoices(invoiceParams, new CancellationTokenSource())).Result;
                    tries++;
                }
                while (!state.IsFinalState() && tries < Settings.GetStatusTries);

                tr.Status = state.IsConfirmed() ? TransactionStatusEnum.Confirmed
                    : state.IsFinalState() ? TransactionStatusEnum.ServerError : TransactionStatusEnum.Unknown;
                tr.LastStatusChangedDateTime = DateTime.Now;
                TransactionRep.Update(tr);

                if (state.IsConfirmed())
                {
                    _log.Debug("Pay success with OK Status");
                    return ProcessingClientMethodResult.Ok;
                }

                _log.Debug("Pay success with Error Status " + state.State);
                info.ErrorMsg = state.IsError ? state.ErrorDescription : "Счет не оплачен, состояние " + state.State;
                info.Error = (int)PayErrors.BAD_PAYMENT;
            }
            catch (Exception ex)
            {
                _log.Error(ex, ex.Message);
                info.Error = (int)PayErrors.BAD_PAYMENT;
                info.ErrorMsg = ex.Message;
            }

            return ProcessingClientMethodResult.Error;
        }

        private ProcessingClientMethodResult RefundRequest(PayInfo info)
        {
            var pos = Settings.GetByPosId(Settings.PosId);
            var proxy = new WebMoneyProxy(Settings);

            var res = Task.Run(() => proxy.RefundOrder(new InvoiceParams
            {
                Poscode = pos.PosId,
                OrderId = Convert.ToInt64(info.RRN),
                WMID = Settings.WMID,
                Amount = info.Amount * -0.01M,
                SecretKey = pos.SecretKey
            })).Result;
            _log.Debug("RefundOrder result " + res);

            TransactionRep.AddNew(NewTransaction(info, pos, res.IsError ? TransactionStatusEnum.ServerError : TransactionStatusEnum.Refund));

            if (!res.IsError)
            {
                return ProcessingClientMethodResult.Ok;
            }

            info.ErrorMsg = res.ErrorDescription;
            info.Error = (int)PayErrors.BAD_PAYMENT;
            return ProcessingClientMethodResult.Error;
        }

        private static Transaction NewTransaction(PayInfo info, ClientSettings pos, TransactionStatusEnum status)
        {
            return new Transaction
            {
                DateAdded = DateTime.Now,
                RRN = info.RRN,
                Amount = info.Amount,
                PosCode = pos.PosId,
                AgentId = pos.AgentId.ToString(),
                CrsId = Settings.CrsId.ToString(),
                Status = status,
                LastStatusChangedDateTime = DateTime.Now
            };
        }

        public ProcessingClientMethodResult PrePay(PayInfo info)
        {
            throw new NotSupportedException();
        }

        public ProcessingClientMethodResult Cancel(PayInfo payInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// There is no settings dialog; the settings files beside the DLL are edited instead.
        /// </summary>
        public bool ShowProperties()
        {
            return false;
        }

        public ProcessingClientMethodResult GetDiscountCardInfo(DiscountCardInfo discInfo)
        {
            throw new NotSupportedException();
        }

        public ProcessingClientMethodResult GetMaxPayAmountOnCheck(PayInfo info)
        {
            throw new NotSupportedException();
        }

        public ProcessingClientMethodResult CorrectDiscountCard(PayInfo info)
        {
            throw new NotSupportedException();
        }
    }
}
