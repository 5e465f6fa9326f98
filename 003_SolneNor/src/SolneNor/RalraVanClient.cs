/*
 * Implements IProcessingClient for wallet payments, refunds and end-of-day reports against the
 * processing server reached through RalraVanProxy, and turns the server's answers into fixed-width
 * text slips. Init must run first: it fills the static Settings and Wallets, which Pay, CloseDay,
 * RefundRequest and every slip builder read. Pay hands negative amounts to RefundRequest;
 * otherwise it starts a payment and polls its status until the status is final or the tries run
 * out. It cancels on the server if the operator asks or the tries run out, and builds a slip on
 * success. Both payment paths show a WaitForm on a background task and close it from finally, and
 * results go back through PayInfo fields plus the returned ProcessingClientMethodResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using ProcessingClient;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using SolneNor.ProxyTypes;
using ElranexServerProxy;
using NLog;

namespace SolneNor
{
    /// <summary>
    /// Instances keep no payment state between calls; each operation builds its own proxy and
    /// request objects.
    /// </summary>
    public class RalraVanClient : IProcessingClient
    {
        Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Source of Settings and Wallets; this instance uses it only in Init.
        /// </summary>
        private SettingsProvider _provider;

        /// <summary>
        /// Static, so all instances share the values from the latest Init call; while it is still
        /// null, any operation that dereferences it throws NullReferenceException, which Pay and
        /// CloseDay catch and turn into Error.
        /// </summary>
        public static ElranexPayManClientSettings Settings { get; set; }
        /// <summary>
        /// Wallet types from the provider: Pay looks up one entry per payment and CloseDay requests
        /// one report per entry.
        /// </summary>
        public static ElranexWallets Wallets { get; set; }

        public RalraVanClient()
        {
            _provider = new SettingsProvider();
        }

        /// <summary>
        /// errorInfo is not touched; the result is Ok whenever neither provider call throws, and an
        /// exception from them propagates to the caller.
        /// </summary>
        public ProcessingClientMethodResult Init(InitErrorInfo errorInfo)
        {
            Settings = _provider.Get(true);
            Wallets = _provider.GetWallets();

            return ProcessingClientMethodResult.Ok;
        }

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool ShowWindowAsync(IntPtr windowHandle, int nCmdShow);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool SetForegroundWindow(IntPtr windowHandle);

        /// <summary>
        /// Nothing to release, since proxies are created per call.
        /// </summary>
        public ProcessingClientMethodResult Done()
        {
            return ProcessingClientMethodResult.Ok;
        }

        /// <summary>
        /// Returns Ok only when the server reports a final OK status; every other path sets
        /// info.Error to BAD_PAYMENT, and ErrorMsg is set on all but a non-OK final status and an
        /// unconfirmed timeout cancel.
        /// </summary>
        public ProcessingClientMethodResult Pay(PayInfo info)
        {
            // Assigned inside the background task, so it stays null until that task has run;
            // finally closes the dialog only if it is set by then.
            WaitForm form = null;
            // Given to WaitForm; the status loop checks IsCancellationRequested to decide whether
            // to cancel the payment on the server.
            CancellationTokenSource cts = new CancellationTokenSource();

            _log.Debug("Pay called with info " + info);

            try
            {
                // Rejected before the wait dialog task starts, so finally finds form null.
                if (info.Amount == 0)
                {
                    _log.Error("Нулевая сумма платежа не поддерживается");
                    info.Error = (int)PayErrors.BAD_PAYMENT;
                    info.ErrorMsg = "Нулевая сумма платежа не поддерживается";

                    return ProcessingClientMethodResult.Error;
                }//if

                // Negative amounts are refunds; RefundRequest shows its own dialog, and because it
                // is called inside this try, its exceptions are logged and mapped by the catch
                // below.
                if (info.Amount < 0)
                {
                    return RefundRequest(info);
                }

                // ShowDialog blocks the task's thread, so the dialog lives there while this thread
                // keeps talking to the server.
                Task.Factory.StartNew(() => {
                    form = new WaitForm(cts);

                    form.ShowDialog();
                });

                // Fixed 10-second pause before the first server call, during which the task
                // normally has already assigned form.
                Thread.Sleep(10000);

                //Создаем прокси-класс
                RalraVanProxy ralraVanProxy = new RalraVanProxy(Settings.ProcessingServerAddress, 
                    isProdEnv: true, useCert: Settings.UseCert, certCN: Settings.CertCN);

                // The wallet type is picked by matching PaymentTypeCode against
                // info.ComissionAmount; no match or a Code of 0 throws, and the catch turns that
                // into BAD_PAYMENT with the exception text as ErrorMsg.
                var type = Wallets.WalletTypes.FirstOrDefault(m => m.PaymentTypeCode == info.ComissionAmount);
                if (type == null || type.Code == 0)
                {
                    throw new InvalidOperationException("Неверно задан или не обнаружен тип кошелька Моби");
                }

                // Amount is scaled by 0.01, so info.Amount 12345 becomes 123.45; LocalPaymentId is
                // a fresh Guid on every call.
                ElranexStartPaymentInfo elranexStartPaymentInfo = new ElranexStartPaymentInfo()
                {
                    TerminalId = Settings.TerminalId,
                    ShopId = Settings.ShopId,
                    BarcodeType = 2,
                    PaymentBarcode = info.CardNumber,
                    PaymentDateTime = DateTime.Now,
                    LocalPaymentId = Guid.NewGuid().ToString(),
                    Amount = (decimal)info.Amount * 0.01M,
                    WalletType = type.Code
                };

                _log.Debug("ElranexProxy StartPayment called ");
                // Synchronous call; a non-zero ResponseCode means the server refused the payment,
                // and no status polling happens.
                var respStatus = ralraVanProxy.StartPayment(elranexStartPaymentInfo);
                _log.Debug($"ElranexProxy StartPayment result {respStatus}");
                if (respStatus.ResponseCode != 0) //Оплата не принята
                {
                    info.ErrorMsg = respStatus.ResponseMessage;
                    info.Error = (int)PayErrors.BAD_PAYMENT;
                    return ProcessingClientMethodResult.Error;
                }

                // Stored before polling so the server id reaches the caller even if the payment
                // later fails, and it is the id passed to CancelPayment.
                info.RRN = respStatus.ElranexId;

                // Each pass first handles a pending cancel, then sleeps GetStatusRetryIntervalSec
                // seconds and asks for the status; the do-while always makes at least one request,
                // so with interval 5 and GetStatusTries 12 the wait is about 60 seconds.
                ElranexPaymentStatus paymentStatus = null;
                int tries = 0;
                // Set after a refused CancelPayment so the cancel is not retried on later passes;
                // polling goes on regardless.
                bool reverseCalled = false;
                do
                {
                    // Checked only at the top of a pass, so a request made during the sleep or
                    // status call is seen on the next pass, and one made during the last pass is
                    // not seen by the loop.
                    if(cts.IsCancellationRequested && !reverseCalled)
                    {
                        _log.Debug("Запрошена отмена платежа, ElranexProxy CancelPayment called");

                        var reverseStatus = ralraVanProxy.CancelPayment(info.RRN.ToString(), elranexStartPaymentInfo.TerminalId, elranexStartPaymentInfo.ShopId);

                        _log.Debug($"ElranexProxy CancelPayment success with status {reverseStatus}");

                        // A confirmed cancel ends Pay with Error at once, without waiting for a
                        // final payment status.
                        if (reverseStatus.ResponseCode == 0)
                        {
                            info.ErrorMsg = "Платеж отменен";
                            info.Error = (int)PayErrors.BAD_PAYMENT;

                            return ProcessingClientMethodResult.Error;
                        }
                        else
                        {
                            _log.Error("ElranexProxe CancelPayment error " + reverseStatus.StatusReason);
                            reverseCalled = true;
                        }
                    }
                    Thread.Sleep(Settings.GetStatusRetryIntervalSec * 1000);
                    paymentStatus = ralraVanProxy.GetPaymentStatus(respStatus.ElranexId, elranexStartPaymentInfo.TerminalId, elranexStartPaymentInfo.ShopId);
                    tries++;
                }
                while (!paymentStatus.IsFinalStatus() && tries < Settings.GetStatusTries);

                // Tries ran out without a final status: the payment is cancelled on the server,
                // ErrorMsg is filled only when the cancel reply has Status 0, and the result is
                // Error either way.
                if(!paymentStatus.IsFinalStatus())
                {
                    _log.Debug("Автоматическая отмена платежа в связи с истечением количества попыток, ElranexProxy CancelPayment called");
                    var reverseStatus = ralraVanProxy.CancelPayment(info.RRN.ToString(), elranexStartPaymentInfo.TerminalId, elranexStartPaymentInfo.ShopId);

                    _log.Debug($"ElranexProxy CancelPayment success with status {reverseStatus}");

                    if(reverseStatus.Status == 0)
                    {
                        _log.Debug("Платеж отменен");
                        info.ErrorMsg = "Платеж отменен";
                    }
                    _log.Debug("Pay success with Error Status");
                    info.Error = (int)PayErrors.BAD_PAYMENT;

                    return ProcessingClientMethodResult.Error;
                }

                // Only a final OK status produces the receipt, built from the scaled decimal
                // amount; any other final status falls through to the Error below without an
                // ErrorMsg.
                if (paymentStatus.Status == (int)PaymentStatus.OK)
                {
                    //Создаем квитанцию для печати
                    info.StringForPrint = CreateSlips(elranexStartPaymentInfo.Amount, paymentStatus, Settings);
                    _log.Debug("Pay success with OK Status");
                    return ProcessingClientMethodResult.Ok;
                }

                //Если дошли досюда, то это провал
                _log.Debug("Pay success with Error Status");
                info.Error = (int)PayErrors.BAD_PAYMENT;

                return  ProcessingClientMethodResult.Error;
            }
            catch (Exception ex)
            {
                // Reached by any exception, including a null Settings before Init or one thrown
                // inside RefundRequest; after finally the method falls to the Error return at the
                // end.
                _log.Error(ex, ex.Message);
                info.Error = (int)PayErrors.BAD_PAYMENT;
                info.ErrorMsg = ex.Message;
            }
            finally
            {
                // BeginInvoke queues Close onto the dialog's own thread, since the form was
                // created on the task thread, and does not wait for it to finish.
                form?.BeginInvoke((Action)(() =>
                {
                    form?.Close();
                }));
            }

            return ProcessingClientMethodResult.Error;
        }

        /// <summary>
        /// Requests one report per wallet type, each with a fresh RequestId and the configured
        /// report type, and joins the slips in WalletTypes order. The first refused report returns
        /// Error with its message and drops the text built so far; an empty WalletTypes gives Ok
        /// with an empty StringForPrint.
        /// </summary>
        public ProcessingClientMethodResult CloseDay(PayInfo info)
        {
            _log.Debug("CloseDay called");

            try
            {
                RalraVanProxy ralraVanProxy = new RalraVanProxy(Settings.ProcessingServerAddress, 
                    isProdEnv: true, useCert: Settings.UseCert, certCN: Settings.CertCN);

                StringBuilder resStr = new StringBuilder();

                foreach (var type in Wallets.WalletTypes)
                {
                    var reportInfo = new ElranexGetReportInfo
                    {
                        TerminalId = Settings.TerminalId,
                        ShopId = Settings.ShopId,
                        ReportType = Settings.GetReportType,
                        RequestId = Guid.NewGuid().ToString(),
                        WalletType = type.Code
                    };


                    var respStatus = ralraVanProxy.GetReport(reportInfo);

                    if (respStatus.ResponseCode == 0) //нет ошибки
                    {
                        resStr.Append(CreateCloseDaySlip(respStatus.ReportDateTime, respStatus.ReportRows, Settings));
                    }
                    else //есть ошибка
                    {
                        info.ErrorMsg = respStatus.ResponseMessage;
                        _log.Debug("CloseDay success with error " + respStatus.ResponseMessage);
                        return ProcessingClientMethodResult.Error;
                    }
                }

                info.StringForPrint = resStr.ToString();
                _log.Debug("CloseDay success");
                return ProcessingClientMethodResult.Ok;           
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; info.Error and info.ErrorMsg are left as they were
                // before the Error return.
                _log.Error("CloseDay error " + ex.Message);
                
            }

            return ProcessingClientMethodResult.Error;
        }

        #region Печать слипов
        /// <summary>
        /// Width comes from settings.SlipPrintWidth (2 gives 30, 3 gives 42, any other value 24),
        /// but the extended or short layout is chosen by the static Settings.GetReportType. Both
        /// layouts print the report time, then per report row the wallet and bank names, terminal,
        /// store and payment and refund totals; only the extended one also lists each operation.
        /// </summary>
        public string CreateCloseDaySlip(DateTime reportDateTime, List<ElranexReport> reportRows, ElranexPayManClientSettings settings)
        {
            StringBuilder formStr = new StringBuilder();
            int width = 24;

            if (settings.SlipPrintWidth == 2)
            {
                width = 30;
            }

            if (settings.SlipPrintWidth == 3) // 42 символа
            {
                width = 42;
            }

            // Reused for every formatted amount; InvariantCulture with 0.00 always gives a dot and
            // two decimals, e.g. 50 becomes 50.00.
            var strRur = ""; 

            formStr.AppendLine(new string('-', width) ?? "");

            if (Settings.GetReportType == 2) //Расширенный слип
            {
                formStr.AppendLine(new string('-', width) ?? "");
                // The report time and each operation time are converted from UTC to the machine's
                // local zone before printing as dd.MM.yyyy HH:mm.
                var localTime = TimeZoneInfo.ConvertTimeFromUtc(reportDateTime, TimeZoneInfo.Local);
                var dateStr = localTime.ToString("dd.MM.yyyy");
                var timeStr = localTime.ToString("HH:mm");
                formStr.AppendLine(dateStr + " " + timeStr);

                //выводим по типам кошельков
                foreach (var type in reportRows)
                {
                    AppendLabelStrCenter(type.wallet_type_name, width, formStr);
                    AppendLabelStrCenter(type.settlement_bank_name, width, formStr);

                    formStr.AppendLine(new string('-', width) ?? "");

                    formStr.AppendLine("Сверка ИТОГОВ");
                    formStr.AppendLine(new string('-', width) ?? "");

                    PrintOneLineBySides("Терминал MD", type.terminal_id, width, formStr);
                    PrintOneLineBySides("Пункт обслуживания", type.store_id, width, formStr);

                    formStr.AppendLine();
                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine("Итоги совпали");
                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine();

                    formStr.AppendLine("Оплата:");

                    foreach (var pay in type.payments)
                    {
                        var chek = "";

                        // A check_serial of 0 leaves the right side empty, so the line is the date
                        // and time followed only by padding.
                        if (pay.check_serial != 0)
                        {
                            chek = $"ЧЕК {pay.check_serial}";
                        }

                        localTime = TimeZoneInfo.ConvertTimeFromUtc(pay.service_payment_datetime, TimeZoneInfo.Local);

                        dateStr = localTime.ToString("dd.MM.yyyy");
                        timeStr = localTime.ToString("HH:mm");

                        PrintOneLineBySides(dateStr + " " + timeStr, chek, width, formStr);

                        PrintOneLineBySides("Терминал MD", type.terminal_id, width, formStr);
                        //Номер подписчика
                        AppendAs2Lines("Номер ЭК:", pay.wallet_user_login, formStr, width);

                        //Тип ЭК
                        PrintOneLineBySides("Тип ЭК", type.wallet_type_name, width, formStr);

                        //код операции
                        PrintOneLineBySides("RRN:", pay.service_payment_id.ToString(), width, formStr);

                        strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", pay.amount) + " руб";
                        PrintOneLineBySides("Сумма:", strRur, width, formStr);

                        formStr.AppendLine();
                    }

                    PrintOneLineBySides("Всего операций:", type.payments_number.ToString(), width, formStr);
                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.payments_amount) + " руб";
                    PrintOneLineBySides("На сумму:", strRur, width, formStr);

                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine("Возврат:");

                    foreach (var pay in type.refunds)
                    {
                        var chek = "";

                        if (pay.check_serial != 0)
                        {
                            chek = $"ЧЕК {pay.check_serial}";
                        }

                        localTime = TimeZoneInfo.ConvertTimeFromUtc(pay.service_payment_datetime, TimeZoneInfo.Local);

                        dateStr = localTime.ToString("dd.MM.yyyy");
                        timeStr = localTime.ToString("HH:mm");

                        PrintOneLineBySides(dateStr + " " + timeStr, chek, width, formStr);

                        PrintOneLineBySides("Терминал MD", type.terminal_id, width, formStr);
                        //Номер ЭК
                        AppendAs2Lines("Номер ЭК:", pay.wallet_user_login, formStr, width);

                        //Тип ЭК
                        PrintOneLineBySides("Тип ЭК", type.wallet_type_name, width, formStr);

                        //код операции
                        PrintOneLineBySides("RRN:", pay.service_payment_id.ToString(), width, formStr);

                        strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", pay.amount) + " руб";
                        PrintOneLineBySides("Сумма:", strRur, width, formStr);

                        formStr.AppendLine();
                    }

                    PrintOneLineBySides("Всего операций:", type.refunds_number.ToString(), width, formStr);

                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.refunds_amount) + " руб";
                    PrintOneLineBySides("На сумму:", strRur, width, formStr);

                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine("Итого:");
                    formStr.AppendLine("Оплата:");

                    PrintOneLineBySides("Всего операций:", type.payments_number.ToString(), width, formStr);
                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.payments_amount) + " руб";

                    PrintOneLineBySides("На сумму:", strRur, width, formStr);

                    formStr.AppendLine();
                    formStr.AppendLine("Возврат:");
                    PrintOneLineBySides("Всего операций:", type.refunds_number.ToString(), width, formStr);

                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.refunds_amount) + " руб";

                    PrintOneLineBySides("На сумму:", strRur, width, formStr);

                    // Net line: payments minus refunds, right-aligned; 1500.00 and 200.00 give
                    // "1300.00 руб", 11 characters, preceded by 13 spaces at width 24.
                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.payments_amount - type.refunds_amount) + " руб";
                    formStr.AppendLine(new string(' ', width - strRur.Length) + strRur);

                    formStr.AppendLine(new string('-', width) ?? "");
                }
            }
            else //Короткий слип
            {
                // Short layout: the same header and per-row totals, without the per-operation
                // lines.
                formStr.AppendLine(new string('-', width) ?? "");
                var localTime = TimeZoneInfo.ConvertTimeFromUtc(reportDateTime, TimeZoneInfo.Local);
                var dateStr = localTime.ToString("dd.MM.yyyy");
                var timeStr = localTime.ToString("HH:mm");
                formStr.AppendLine(dateStr + " " + timeStr);

                foreach (var type in reportRows)
                {
                    AppendLabelStrCenter(type.wallet_type_name, width, formStr);
                    AppendLabelStrCenter(type.settlement_bank_name, width, formStr);

                    //Сверка итогов
                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine("Сверка ИТОГОВ");
                    formStr.AppendLine(new string('-', width) ?? "");

                    PrintOneLineBySides("Терминал MD", type.terminal_id, width, formStr);
                    PrintOneLineBySides("Пункт обслуживания", type.store_id, width, formStr);

                    formStr.AppendLine();
                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine("Итоги совпали");
                    formStr.AppendLine(new string('-', width) ?? "");
                    formStr.AppendLine();

                    formStr.AppendLine("Оплата:");

                    PrintOneLineBySides("Всего операций:", type.payments_number.ToString(), width, formStr);
                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.payments_amount) + " руб";
                    PrintOneLineBySides("На сумму:", strRur, width, formStr);

                    formStr.AppendLine();
                    formStr.AppendLine("Возврат:");

                    PrintOneLineBySides("Всего операций:", type.refunds_number.ToString(), width, formStr);

                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.refunds_amount) + " руб";
                    PrintOneLineBySides("На сумму:", strRur, width, formStr);

                    strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", type.payments_amount - type.refunds_amount) + " руб";
                    formStr.AppendLine(new string(' ', width - strRur.Length) + strRur);

                    formStr.AppendLine(new string('-', width) ?? "");
                }
            }

            return formStr.ToString();
        }

        /// <summary>
        /// Builds the sale receipt from the final status and the decimal amount sent to the server,
        /// then repeats it per SlipCount. The terminal id is read from the static Settings, not
        /// from the settings parameter. Centred lines pad both sides by (width - length) / 2, e.g.
        /// "Оплата" at width 24 gets 9 spaces on each side.
        /// </summary>
        public string CreateSlips(decimal amount, ElranexPaymentStatus respStatus, ElranexPayManClientSettings settings)
        {
            StringBuilder formStr = new StringBuilder();
            int width = 24;
            if (settings.SlipPrintWidth == 2)
            {
                width = 30;
            }

            if (settings.SlipPrintWidth == 3) // 42 символа
            {
                width = 42;
            }

            //формируем слип
            formStr.AppendLine(new string('-', width) ?? "");
            //дата время


            var localTime = TimeZoneInfo.ConvertTimeFromUtc(respStatus.PaymentCompletionDateTime, TimeZoneInfo.Local);
            var dateStr = localTime.ToString("dd.MM.yyyy");
            var timeStr = localTime.ToString("HH:mm");

            // Date on the left, time on the right: at width 24, 10 and 5 characters leave 9 spaces
            // between them.
            formStr.AppendLine(dateStr + new string(' ', width - (dateStr.Length + timeStr.Length)) + timeStr);

            string str = "Оплата";
            int wdt = (width - str.Length) / 2;
            formStr.AppendLine(new string(' ', wdt) + str + new string(' ', wdt));

            if (respStatus.CheckSerial != 0)
            {
                string chek = $"ЧЕК {respStatus.CheckSerial}";
                formStr.AppendLine(new string(' ', width - chek.Length) + chek);
            }

            //Терминал
            string terminalStr1 = "Терминал:";
            string terminalStr2 = Settings.TerminalId;
            // If the label and terminal id together exceed width, the pad count is negative and
            // new string throws ArgumentOutOfRangeException; the same holds for every padded line
            // in these slips.
            formStr.AppendLine(terminalStr1 + new string(' ', width - (terminalStr1.Length + terminalStr2.Length)) + terminalStr2);


            //Кошелек Моби
            string str1 = respStatus.WalletTypeName;
            wdt = (width - str1.Length) / 2;
            formStr.AppendLine(new string(' ', wdt) + str1 + new string(' ', wdt));

            AppendAs2Lines("Клиент:", respStatus.WalletUserLogin, formStr, width);

            //Номер подписчика
            AppendAs2Lines("Номер ЭК:", respStatus.WalletUserId, formStr, width);

            formStr.AppendLine();

            formStr.AppendLine("Сумма:");
            //Сумма
            string strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", amount) + " руб";
            wdt = (width - strRur.Length) / 2;
            formStr.AppendLine(new string(' ', wdt) + strRur + new string(' ', wdt));

            //ОДОБРЕНО
            string strOdobreno = "ОДОБРЕНО";
            wdt = (width - strOdobreno.Length) / 2;
            formStr.AppendLine(new string(' ', wdt) + strOdobreno + new string(' ', wdt));

            AppendAs2Lines("Код авторизации", respStatus.WalletPaymentId, formStr, width);

            AppendAs2Lines("Код оп.", respStatus.ServicePaymentId, formStr, width);
            // A null WalletAmount prints an empty value, giving a line of width spaces under the
            // label.
            AppendAs2Lines("Сумма в валюте ЭК:", respStatus.WalletAmount.HasValue ? string.Format(CultureInfo.InvariantCulture, "{0:0.00}", respStatus.WalletAmount.Value) + 
                " " + respStatus.WalletCurrency : "", formStr, width);

            //Курс конвертации
            string str3 = "Курс конвертации:";
            formStr.AppendLine(str3 ?? "");
            string str7 = respStatus.WalletExchangeRate; //курс конвертации
            // A WalletExchangeRate wider than width is printed without padding.
            formStr.AppendLine(str7.Length >= width ? str7 : new string(' ', width - str7.Length) + str7);

            //Служба клиентской поддержки
            string str4 = "Служба клиентской поддержки:";
            formStr.AppendLine(str4 ?? "");
            string str5 = "88005553115";
            formStr.AppendLine(new string(' ', width - str5.Length) + str5);

            //ООО НКО "Моби.Деньги"
            string str6 = "ООО НКО \"Моби.Деньги\"";
            wdt = (width - str6.Length) / 2;
            formStr.AppendLine(new string(' ', wdt) + str6 + new string(' ', wdt));
            formStr.AppendLine(new string('-', width) ?? "");

            // The finished slip is returned already repeated by PrintSlipsCountBySettings.
            return PrintSlipsCountBySettings(formStr);
        }

        /// <summary>
        /// Returns the slip once plus SlipCount - 1 more copies, each preceded by the character
        /// with code 1; SlipCount 3 loops for i = 2 and 1, giving three copies and two separators,
        /// while SlipCount 1, 0 or negative gives a single copy.
        /// </summary>
        private static string PrintSlipsCountBySettings(StringBuilder formStr)
        {
            StringBuilder finalSlip = new StringBuilder(formStr.ToString());

            for (int i = Settings.SlipCount - 1; i > 0; i--)
            {
                finalSlip.Append((char)1);
                finalSlip.Append(formStr.ToString());
            }
            return finalSlip.ToString();
        }

        /// <summary>
        /// Same receipt content as CreateSlips under the heading "Возврат", built with the shared
        /// helpers; amount is the positive refund amount from RefundRequest, and the copy count
        /// again follows the static Settings.SlipCount.
        /// </summary>
        public string CreateRefundSlips(decimal amount, ElranexPaymentStatus respStatus, ElranexPayManClientSettings settings)
        {
            StringBuilder formStr = new StringBuilder();
            int width = 24;
            if (settings.SlipPrintWidth == 2)
            {
                width = 30;
            }

            if (settings.SlipPrintWidth == 3) // 42 символа
            {
                width = 42;
            }
            //формируем слип
            formStr.AppendLine(new string('-', width) ?? "");
            //дата время


            var localTime = TimeZoneInfo.ConvertTimeFromUtc(respStatus.PaymentCompletionDateTime, TimeZoneInfo.Local);
            var dateStr = localTime.ToString("dd.MM.yyyy");
            var timeStr = localTime.ToString("HH:mm");

            PrintOneLineBySides(dateStr, timeStr, width, formStr);

            AppendLabelStrCenter("Возврат", width, formStr);


            if (respStatus.CheckSerial != 0)
            {
                string chek = $"ЧЕК {respStatus.CheckSerial}";
                formStr.AppendLine(new string(' ', width - chek.Length) + chek);
            }

            //Терминал
            string terminalStr1 = "Терминал:";
            string terminalStr2 = Settings.TerminalId;
            formStr.AppendLine(terminalStr1 + new string(' ', width - (terminalStr1.Length + terminalStr2.Length)) + terminalStr2);

            AppendLabelStrCenter(respStatus.WalletTypeName, width, formStr);


            AppendAs2Lines("Клиент:", respStatus.WalletUserLogin, formStr, width);

            //Номер подписчика
            AppendAs2Lines("Номер ЭК:", respStatus.WalletUserId, formStr, width);

            formStr.AppendLine();
            formStr.AppendLine("Сумма:");
            //Сумма
            string strRur = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", amount) + " руб";
            var wdt = (width - strRur.Length) / 2;
            formStr.AppendLine(new string(' ', wdt) + strRur + new string(' ', wdt));

            //ОДОБРЕНО
            AppendLabelStrCenter("ОДОБРЕНО", width, formStr);


            AppendAs2Lines("Код авторизации", respStatus.WalletPaymentId, formStr, width);

            AppendAs2Lines("Код оп.", respStatus.ServicePaymentId, formStr, width);
            AppendAs2Lines("Сумма в валюте ЭК:", respStatus.WalletAmount.HasValue ? string.Format(CultureInfo.InvariantCulture, "{0:0.00}", respStatus.WalletAmount.Value) + " " + 
                respStatus.WalletCurrency : "", formStr, width);

            //Курс конвертации
            string str3 = "Курс конвертации:";
            formStr.AppendLine(str3 ?? "");
            string str7 = respStatus.WalletExchangeRate; //курс конвертации
            formStr.AppendLine(str7.Length >= width ? str7 : new string(' ', width - str7.Length) + str7);

            //Служба клиентской поддержки
            string str4 = "Служба клиентской поддержки:";
            formStr.AppendLine(str4 ?? "");
            string str5 = "88005553115";
            formStr.AppendLine(new string(' ', width - str5.Length) + str5);

            AppendLabelStrCenter("ООО НКО \"Моби.Деньги\"", width, formStr);

            formStr.AppendLine(new string('-', width) ?? "");

            return PrintSlipsCountBySettings(formStr);
        }

        /// <summary>
        /// Left and right text on one line: "Сумма:" (6) and "123.45 руб" (10) at width 24 get 8
        /// spaces between them.
        /// </summary>
        private static void PrintOneLineBySides(string str1, string str2, int width, StringBuilder sb)
        {
            sb.AppendLine(str1 + new string(' ', width - str1.Length - str2.Length) + str2);
        }

        /// <summary>
        /// Pads both sides equally and drops an odd leftover, so a 7-character line at width 24
        /// comes out as 8 + 7 + 8 = 23 characters.
        /// </summary>
        private static void AppendLabelStrCenter(string line, int width, StringBuilder sb)
        {
            var wdt = (width - line.Length) / 2;
            sb.AppendLine(new string(' ', wdt) + line + new string(' ', wdt));
        }

        /// <summary>
        /// Label on its own line, value right-aligned on the next; a null line2 throws on Length.
        /// </summary>
        private static void AppendAs2Lines(string line1, string line2, StringBuilder sb, int width)
        {
            sb.AppendLine(line1);
            sb.AppendLine(new string(' ', width - line2.Length) + line2);
        }
        #endregion

        /// <summary>
        /// Refunds the payment whose server id is in info.RRN for the negated amount, e.g.
        /// info.Amount -5000 gives RefundAmount 50.00. There is no catch here, so exceptions reach
        /// Pay's catch. Polling ignores the dialog's cancellation token and never cancels on the
        /// server, and any outcome but a final OK status returns Error.
        /// </summary>
        private ProcessingClientMethodResult RefundRequest(PayInfo info)
        {
            WaitForm form = null;
            CancellationTokenSource cts = new CancellationTokenSource();
            try
            {

                Task.Factory.StartNew(() => {
                    form = new WaitForm(cts);

                    form.ShowDialog();
                });

                // One-second pause before contacting the server while the dialog task starts.
                Thread.Sleep(1000);

                RalraVanProxy ralraVanProxy = new RalraVanProxy(Settings.ProcessingServerAddress, isProdEnv: true, 
                    useCert: Settings.UseCert, certCN: Settings.CertCN);

                ElranexStartRefundInfo refundInfo = new ElranexStartRefundInfo
                {
                    TerminalId = Settings.TerminalId,
                    ShopId = Settings.ShopId,
                    ServicePaymentId = info.RRN,
                    RefundAmount = (decimal)info.Amount * -0.01M,
                    LocalRefundId = Guid.NewGuid().ToString()
                };

                _log.Debug("ElranexProxy StartRefund called ");
                var respStatus = ralraVanProxy.StartRefund(
                    refundInfo.ServicePaymentId,
                    refundInfo.LocalRefundId,
                    refundInfo.RefundAmount,
                    refundInfo.TerminalId,
                    refundInfo.ShopId);

                _log.Debug($"ElranexProxy StartRefund result {respStatus}");
                if (respStatus.ResponseCode != 0) //Возврат не принят
                {
                    info.ErrorMsg = respStatus.ResponseMessage;
                    info.Error = (int)PayErrors.BAD_PAYMENT;
                    return ProcessingClientMethodResult.Error;
                }

                // On acceptance info.RRN is replaced by the refund id, which also keys the status
                // polling; the original payment id is no longer kept in info.
                info.RRN = respStatus.ServiceRefundId.ToString();

                ElranexPaymentStatus paymentStatus = null;
                int tries = 0;
                // Same polling as Pay: at least one status request and at most GetStatusTries,
                // each after GetStatusRetryIntervalSec seconds.
                do
                {
                    Thread.Sleep(Settings.GetStatusRetryIntervalSec * 1000);
                    paymentStatus = ralraVanProxy.GetPaymentStatus(respStatus.ServiceRefundId.ToString(), refundInfo.TerminalId, refundInfo.ShopId);
                    tries++;
                }
                while (!paymentStatus.IsFinalStatus() && tries < Settings.GetStatusTries);

                if (paymentStatus.IsFinalStatus() && paymentStatus.Status == (int)PaymentStatus.OK)
                {
                    //Создаем квитанцию для печати
                    info.StringForPrint = CreateRefundSlips(refundInfo.RefundAmount, paymentStatus, Settings);
                    _log.Debug("RefundRequest success with OK Status");
                    return ProcessingClientMethodResult.Ok;
                }

                //Если дошли досюда, то это провал
                _log.Debug("RefundRequest success with Error Status");
                // Covers both a non-OK final status and tries running out without a final status.
                info.ErrorMsg = "Error during Refund";
                info.Error = (int)PayErrors.BAD_PAYMENT;
                return ProcessingClientMethodResult.Error;
            }
            finally
            {
                // Closes only this method's dialog; Pay's own form is still null when Pay returns
                // through this path.
                form?.BeginInvoke((Action)(() =>
                {
                    form?.Close();
                }));
            }
        }

        /// <summary>
        /// PrePay, Cancel, GetDiscountCardInfo, GetMaxPayAmountOnCheck and CorrectDiscountCard all
        /// throw NotSupportedException instead of returning a result.
        /// </summary>
        public ProcessingClientMethodResult PrePay(PayInfo info)
        {
            throw new NotSupportedException();
        }

        public ProcessingClientMethodResult Cancel(PayInfo payInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shows the settings dialog modally with its own SettingsProvider and returns true once
        /// the dialog closes.
        /// </summary>
        public bool ShowProperties()
        {
            SettingsForm ifrm = new SettingsForm(new SettingsProvider());
            ifrm.ShowDialog();
            return true;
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
