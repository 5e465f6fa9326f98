/*
 * Synchronous client for a payment service's HTTP API. Each public method first registers a
 * process-wide server-certificate check. It then builds a GET URL from the server address, a fixed
 * endpoint path and query parameters, and when _useCert is set it installs a client-certificate
 * HTTP factory in Flurl's global configuration. It blocks on the request, logs the raw body and
 * deserializes it into a wire type, which is then copied into a caller-facing result. When the
 * request throws, any response body is passed through GetErrorResp, so HTTP failures come back as
 * result objects carrying a response code rather than as exceptions. Because FlurlHttp.Configure
 * and ServicePointManager are global, these settings reach every Flurl and ServicePointManager
 * user in the process.
 */
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using SolneNor.ProxyTypes;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using NullValueHandling = Flurl.NullValueHandling;

namespace SolneNor
{
    public class RalraVanProxy
    {
        /// <summary>
        /// Each endpoint path is appended to this by plain string concatenation with no separator
        /// added, so the address must end with a slash for the path to form its own segment.
        /// </summary>
        private string _elranexServerAddress { get; set; }
        
        /// <summary>
        /// Given to X509HttpFactory before every request when _useCert is true. It is assigned only
        /// in the constructor.
        /// </summary>
        private X509Certificate2 ElranexCert { get; set; }
        private X509Certificate2 ElranexProductionCert { get; set; }
        private readonly bool _isProdEnv;
        private readonly bool _useCert;

        /// <summary>
        /// These relative paths are joined directly onto _elranexServerAddress, and Flurl then adds
        /// the query string to the result.
        /// </summary>
        private string startPaymentAPI = "start_payment/";
        private string paymentStatus = "get_payment_info/";
        private string reversePayment = "reverse_payment/";
        private string startRefundPayment = "start_refund/";
        private string getReport = "get_report/";
        private string ping = "ping/";
        private NLog.Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Used only for shop_payment_datetime in StartPayment, after the value has been converted
        /// to UTC. The literal Z in the pattern is correct only because of that conversion.
        /// </summary>
        private string elranexTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// When useCert is true the certificate is looked up by certCN once, here; a failed lookup
        /// leaves ElranexCert null and only shows as a blank subject in the debug log.
        /// </summary>
        public RalraVanProxy(string serverAddress, bool isProdEnv, bool useCert, string certCN = "")
        {
            this._elranexServerAddress = serverAddress;
            this._useCert = useCert;
            if(useCert)
            {
                this.ElranexCert = Utils.GetCertificate(certCN);
                this.log.Debug("SET CERT " + (ElranexCert?.SubjectName.Name + " "));
            }
            this._isProdEnv = isProdEnv;
            
        }

        /// <summary>
        /// Calls start_payment/ and returns just the response code, message, service payment id and
        /// start time. Status stays 0, so IsFinalStatus on the result is false until
        /// GetPaymentStatus is called.
        /// </summary>
        public ElranexPaymentStatus StartPayment(ElranexStartPaymentInfo info)
        {
            // This registers a single handler on a process-wide delegate, so it affects every
            // HTTPS connection in the process, not just this client.
            RegisterCertValidation();
            // This writes back into the caller's object. A repeat call does not shift the time
            // again, because a value whose Kind is already Utc comes back unchanged.
            info.PaymentDateTime = info.PaymentDateTime.ToUniversalTime();
            // The en-GB culture makes the amount use a dot as decimal separator whatever the
            // current culture is: 1234.5m is sent as "1234.5". The date is passed with isEncoded
            // true, so Flurl does not percent-encode its colons. NullValueHandling.Remove drops
            // any parameter whose value is null.
            Url urlToRequest = (_elranexServerAddress + startPaymentAPI)
                .SetQueryParam("shop_payment_id", info.LocalPaymentId, NullValueHandling.Remove)
                .SetQueryParam("shop_id", info.ShopId, NullValueHandling.Remove)
                .SetQueryParam("terminal_id", info.TerminalId, NullValueHandling.Remove)
                .SetQueryParam("shop_payment_datetime", info.PaymentDateTime.ToString(elranexTimeFormat), true, NullValueHandling.Remove)
                .SetQueryParam("amount", info.Amount.ToString(CultureInfo.CreateSpecificCulture("en-GB")), false, NullValueHandling.Remove)
                .SetQueryParam("code", info.PaymentBarcode, false, NullValueHandling.Remove)
                .SetQueryParam("code_type", info.BarcodeType.ToString(), false, NullValueHandling.Remove)
                .SetQueryParam("wallet_type", info.WalletType, NullValueHandling.Remove);
            log.Debug("PAYMENT QUERY " + urlToRequest.Path + " " + urlToRequest.Query);
            string result = String.Empty;
            try
            {
                if (_useCert)
                {
                    // The factory is replaced in Flurl's global settings on every call before the
                    // request is sent, so the request carries ElranexCert as its client
                    // certificate.
                    FlurlHttp.Configure(settings =>
                    {
                        settings.HttpClientFactory = new ElranexServerProxy.X509HttpFactory(this.ElranexCert);
                    });
                }
                // Blocking with .Result wraps every failure in AggregateException, which is why
                // only that type is caught. Flurl throws by default on a non-success HTTP status,
                // so error bodies are read in the catch block, not here.
                HttpResponseMessage resp = urlToRequest.GetAsync().Result;
                result = resp.Content.ReadAsStringAsync().Result;
                log.Debug("ELRANEX RESP FOR START_PAY " + result);
            }
            catch (AggregateException e)
            {
                // Only the first flattened inner exception is examined. If it is not a
                // FlurlHttpException, result stays empty and GetErrorResp returns code 1000.
                Exception inner = e.Flatten().InnerExceptions[0];
                FlurlHttpException e2 = inner as FlurlHttpException;
                if (e2 != null)
                {
                    // This is the error body the service sent with the failing status.
                    // GetErrorResp also copes with it being null or not JSON.
                    result = e2.GetResponseStringAsync().Result;
                }
                log.Error(e, "Exception in StartPayment " + e.Message + " " + inner.Message + " " + (e2?.Message) + result);
                return GetErrorResp(result);
            }
            // Only the request is guarded by the try block. A body that is not valid JSON makes
            // this call throw to the caller.
            ElranexStartPaymentResponse elranexResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexStartPaymentResponse>(result, GetJSONSettings());
            // A missing or null service_payment_datetime becomes DateTime.MinValue.
            ElranexPaymentStatus returnStatus = new ElranexPaymentStatus
            {
                ResponseCode = elranexResponse.response_code,
                ResponseMessage = elranexResponse.response_message,
                ElranexId = elranexResponse.service_payment_id,
                PaymentStartDateTime = elranexResponse.service_payment_datetime.GetValueOrDefault(DateTime.MinValue)
            };
            return returnStatus;
        }

        /// <summary>
        /// Calls get_payment_info/ for one service payment id and copies almost every field into
        /// ElranexPaymentStatus. Together with CancelPayment, it is one of the two methods that set
        /// Status from the service, which is the value IsFinalStatus judges.
        /// </summary>
        public ElranexPaymentStatus GetPaymentStatus(string elranexId, string terminalId, string shopId)
        {
            log.Debug("GET_STATUS call " + elranexId + " " + terminalId + " " + shopId);
            RegisterCertValidation();
            Url uri = (_elranexServerAddress + paymentStatus)
                .SetQueryParam("shop_id", shopId, NullValueHandling.Remove)
                .SetQueryParam("terminal_id", terminalId, NullValueHandling.Remove)
                .SetQueryParam("service_payment_id", elranexId, NullValueHandling.Remove);

            string response = String.Empty;
            log.Debug("GET_STATUS QUERY " + uri.Path + " " + uri.Query);
            try
            {
                if (_useCert)
                {
                    FlurlHttp.Configure(settings =>
                    {
                        settings.HttpClientFactory = new ElranexServerProxy.X509HttpFactory(this.ElranexCert);
                    });
                }
                response = uri.GetAsync().Result.Content.ReadAsStringAsync().Result;
                log.Debug("ELRANEX RESP FOR GET_STATUS " + response);
            }
            catch (AggregateException e)
            {
               // This is the same error path as StartPayment. A failure without a
               // FlurlHttpException gives code 1000 with an empty message.
               FlurlHttpException e2 = e.Flatten().InnerExceptions[0] as FlurlHttpException;
                if (e2 != null)
                {
                    response = e2.GetResponseStringAsync().Result;
                }
                log.Error(e, "Exception in GetPaymentStatus " + response);

                return GetErrorResp(response);
            }
            ElranexPaymentStatusResponse elranexResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexPaymentStatusResponse>(response, GetJSONSettings());
            // Absent optional values map as follows: PaymentCompletionDateTime becomes
            // DateTime.MinValue, StatusReason null and WalletExchangeRate an empty string. The
            // exchange rate is turned into text with the current culture, so 92.5 can appear as
            // "92,5" where the comma is the decimal separator.
            ElranexPaymentStatus statusInfo = new ElranexPaymentStatus
            {
                PaymentType = elranexResponse.payment_type,
                ElranexId = elranexResponse.service_payment_id,
                PaymentStartDateTime = elranexResponse.service_payment_datetime,
                ResponseCode = elranexResponse.response_code,
                ResponseMessage = elranexResponse.response_message,
                PaymentCompletionDateTime = elranexResponse.payment_completion_datetime.GetValueOrDefault(DateTime.MinValue),
                Status = elranexResponse.status,
                StatusReason = elranexResponse.reason.HasValue ? elranexResponse.reason.ToString() : null,
                WalletAmount = elranexResponse.wallet_amount,
                WalletExchangeRate = elranexResponse.wallet_exchange_rate.HasValue ? elranexResponse.wallet_exchange_rate.Value.ToString() : "",
                WalletCurrency = elranexResponse.wallet_currency,
                WalletPaymentId = elranexResponse.wallet_payment_id,
                WalletType = elranexResponse.wallet_type,
                WalletTypeName = elranexResponse.wallet_type_name,
                WalletUserLogin = elranexResponse.wallet_user_login,
                WalletUserId = elranexResponse.wallet_user_id,
                OriginalElranexId = elranexResponse.original_service_payment_id,
                ServicePaymentId = elranexResponse.service_payment_id
            };
            // Without processing_data_object, CheckSerial keeps its default of 0.
            if(elranexResponse.processing_data_object != null)
            {
                statusInfo.CheckSerial = elranexResponse.processing_data_object.check_serial;
            }

            return statusInfo;
        }
        /// <summary>
        /// Calls reverse_payment/ and reads the body as a payment-status response. Fewer fields are
        /// copied than in GetPaymentStatus: StatusReason, wallet currency, wallet user id, type
        /// name and original id are left unset.
        /// </summary>
        public ElranexPaymentStatus CancelPayment(string elranexId, string terminalId, string shopId)
        {
            // Multiplier applied to wallet_amount below. Convert.ToInt64 rounds to the nearest
            // whole number, with halves going to the even neighbour: 12.345 becomes 1234.5, which
            // gives 1234, and 12.35 gives 1235.
            int walletAmountModifier = 100;        
            log.Debug("CancelPayment call " + elranexId + " " + terminalId + " " + shopId);
            RegisterCertValidation();
            Url uri = (_elranexServerAddress + reversePayment)
                .SetQueryParam("shop_id", shopId, NullValueHandling.Remove)
                    .SetQueryParam("terminal_id", terminalId, NullValueHandling.Remove)
                    .SetQueryParam("service_payment_id", elranexId, NullValueHandling.Remove);
            string result = String.Empty;
            try
            {
                if (this._useCert)
                {
                    FlurlHttp.Configure(settings =>
                    {
                        settings.HttpClientFactory = new ElranexServerProxy.X509HttpFactory(this.ElranexCert);
                    });
                }
                result = uri.GetAsync().Result.Content.ReadAsStringAsync().Result;
                log.Debug("ELRANEX RESP FOR CANCEL " + result);
            }
            catch (AggregateException e)
            {
                FlurlHttpException e2 = e.Flatten().InnerExceptions[0] as FlurlHttpException;
                    if (e2 != null)
                    {
                        result = e2.GetResponseStringAsync().Result;
                    }
                log.Error(e, "Exception in CancelPayment " + result);
                
                return GetErrorResp(result);
            }
            
            ElranexPaymentStatusResponse elranexResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexPaymentStatusResponse>(result, GetJSONSettings());
            // A missing wallet_amount becomes 0 here, not null. The exchange rate is formatted
            // with the current culture, as in GetPaymentStatus.
            ElranexPaymentStatus statusInfo = new ElranexPaymentStatus
            {
                PaymentType = elranexResponse.payment_type,
                ElranexId = elranexResponse.service_payment_id,
                PaymentStartDateTime = elranexResponse.service_payment_datetime,
                ResponseCode = elranexResponse.response_code,
                ResponseMessage = elranexResponse.response_message,
                PaymentCompletionDateTime = elranexResponse.payment_completion_datetime.GetValueOrDefault(DateTime.MinValue),
                Status = elranexResponse.status,
                WalletAmount = elranexResponse.wallet_amount.HasValue ? Convert.ToInt64(elranexResponse.wallet_amount * walletAmountModifier) : 0,
                WalletExchangeRate = elranexResponse.wallet_exchange_rate.HasValue ? elranexResponse.wallet_exchange_rate.ToString() : "",
                WalletPaymentId = elranexResponse.wallet_payment_id,
                WalletType = elranexResponse.wallet_type,
                WalletUserLogin = elranexResponse.wallet_user_login
            };

            return statusInfo;
        }

        /// <summary>
        /// Calls start_refund/ for an earlier service payment. Both success and failure are
        /// returned as ElranexStartRefundStatus, never as an exception from the HTTP call.
        /// </summary>
        public ElranexStartRefundStatus StartRefund(string elranexId, string shopRefundId, decimal amount, string terminalId, string shopId)
        {
            RegisterCertValidation();
            // Unlike StartPayment's amount, refund_amount is handed to Flurl as a decimal. Its
            // text form therefore comes from Flurl's default conversion, not from an explicit
            // en-GB format.
            Url uri = (this._elranexServerAddress + startRefundPayment)
                .SetQueryParam("shop_id", shopId, NullValueHandling.Remove)
                .SetQueryParam("terminal_id", terminalId, NullValueHandling.Remove)
                .SetQueryParam("service_payment_id", elranexId, NullValueHandling.Remove)
                .SetQueryParam("shop_refund_id", shopRefundId, NullValueHandling.Remove)
                .SetQueryParam("refund_amount", amount, NullValueHandling.Remove);
            string response = String.Empty;
            try
            {
                if (_useCert)
                {
                    FlurlHttp.Configure(settings =>
                    {
                        settings.HttpClientFactory = new ElranexServerProxy.X509HttpFactory(this.ElranexCert);
                    });
                }
                response = uri.GetAsync().Result.Content.ReadAsStringAsync().Result;
                log.Debug("ELRANEX RESP FOR START_REFUND " + response);
            }
            catch (AggregateException e)
            {
                FlurlHttpException e2 = e.Flatten().InnerExceptions[0] as FlurlHttpException;
                if (e2 != null)
                {
                    response = e2.GetResponseStringAsync().Result;
                }
                log.Error(e, "Exception in StartRefund " + response);
                // GetErrorResp is reused and its three common values are copied into the refund
                // result. ShopRefundId, ServiceRefundId and ServiceRefundDateTime keep their
                // defaults.
                ElranexPaymentStatus tmpErrResp = GetErrorResp(response);
                return new ElranexStartRefundStatus
                {
                    ResponseCode = tmpErrResp.ResponseCode,
                    ResponseMessage = tmpErrResp.ResponseMessage,
                    IsFatal = tmpErrResp.IsErrorFatal
                };
                
            }
            ElranexStartRefundResponse elranexResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexStartRefundResponse>(response, GetJSONSettings());
            // is_fatal and service_refund_datetime are non-nullable, so a body missing them gives
            // false and default(DateTime).
            ElranexStartRefundStatus returnStatus = new ElranexStartRefundStatus
            {
                ResponseCode = elranexResponse.response_code,
                ResponseMessage = elranexResponse.response_message,
                ServiceRefundDateTime = elranexResponse.service_refund_datetime,
                IsFatal = elranexResponse.is_fatal,
                ServiceRefundId = elranexResponse.service_refund_id,
                ShopRefundId = elranexResponse.shop_refund_id
            };
            return returnStatus;
        }

        /// <summary>
        /// Calls get_report/ with the shop, terminal, request id and report type. The optional
        /// filters are added only when the caller supplies them.
        /// </summary>
        public SolneNor.ProxyTypes.ElranexGetReportStatus GetReport(SolneNor.ProxyTypes.ElranexGetReportInfo info)
        {
            RegisterCertValidation();
            Url uri = (_elranexServerAddress + getReport)
                .SetQueryParam("shop_id", info.ShopId, NullValueHandling.Remove)
                .SetQueryParam("terminal_id", info.TerminalId, NullValueHandling.Remove)
                .SetQueryParam("request_id", info.RequestId, NullValueHandling.Remove)
                .SetQueryParam("report_type", info.ReportType, NullValueHandling.Remove);
            // SetQueryParam on an existing Url changes that instance, so the result does not need
            // to be assigned back to uri.
            if (info.WalletType.HasValue)
            {
                uri.SetQueryParam("wallet_type", info.WalletType.Value, NullValueHandling.Remove);
            }
            if(info.DateFrom.HasValue)
            {
                // The DateTime is turned into text by Flurl's default conversion, not by
                // elranexTimeFormat.
                uri.SetQueryParam("date_from", info.DateFrom.Value, NullValueHandling.Remove);
            }
            if (info.DateTo.HasValue)
            {
                // This uses the same Flurl default DateTime conversion as date_from.
                uri.SetQueryParam("date_to", info.DateTo.Value, NullValueHandling.Remove);
            }
            string response = String.Empty;
            try
            {
                if (_useCert)
                {
                    FlurlHttp.Configure(settings =>
                    {
                        settings.HttpClientFactory = new ElranexServerProxy.X509HttpFactory(this.ElranexCert);
                    });
                }
                response = uri.GetAsync().Result.Content.ReadAsStringAsync().Result;
                log.Debug("ELRANEX RESP FOR GET_REPORT " + response);
            }
            catch (AggregateException e)
            {
                FlurlHttpException e2 = e.Flatten().InnerExceptions[0] as FlurlHttpException;
                if (e2 != null)
                {
                    response = e2.GetResponseStringAsync().Result;
                }
                log.Error(e, "Exception in GetReport " + response);
                ElranexPaymentStatus tmpErrResp = GetErrorResp(response);
                // On failure ReportRows and ReportDateTime are left unset, and only the code,
                // message and fatal flag come from GetErrorResp.
                return new ElranexGetReportStatus
                {
                    ResponseCode = tmpErrResp.ResponseCode,
                    ResponseMessage = tmpErrResp.ResponseMessage,
                    IsErrorFatal = tmpErrResp.IsErrorFatal
                };

            }
            ElranexGetReportResponse elranexResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexGetReportResponse>(response, GetJSONSettings());
            // IsErrorFatal is false whenever the HTTP call succeeds, even if response_code reports
            // an error.
            ElranexGetReportStatus returnStatus = new ElranexGetReportStatus
            {
                ReportRows = elranexResponse.report,
                IsErrorFatal = false,
                ResponseCode = elranexResponse.response_code,
                ResponseMessage = elranexResponse.response_message,
                ReportDateTime = elranexResponse.report_datetime
            };
            return returnStatus;
        }

        /// <summary>
        /// Calls ping/ with only the shop and terminal ids and returns the service's code, message,
        /// fatal flag and detail, or a GetErrorResp-based result on failure.
        /// </summary>
        public ElranexPingResponseInfo Ping(string shopId, string terminalId)
        {
            RegisterCertValidation();
            Url uri = (_elranexServerAddress + ping)
                .SetQueryParam("shop_id", shopId, NullValueHandling.Remove)
                .SetQueryParam("terminal_id", terminalId, NullValueHandling.Remove);
            string response = String.Empty;
            try
            {
                if (_useCert)
                {
                    FlurlHttp.Configure(settings =>
                    {
                        settings.HttpClientFactory = new ElranexServerProxy.X509HttpFactory(this.ElranexCert);
                    });
                }

                response = uri.GetAsync().Result.Content.ReadAsStringAsync().Result;
                log.Debug("ELRANEX RESP FOR PING " + response);
            }
            catch (AggregateException e)
            {
                FlurlHttpException e2 = e.Flatten().InnerExceptions[0] as FlurlHttpException;
                if (e2 != null)
                {
                    response = e2.GetResponseStringAsync().Result;
                }
                log.Error(e, "Exception in Ping " + response);
                ElranexPaymentStatus tmpErrResp = GetErrorResp(response);
                return new ElranexPingResponseInfo
                {
                    ResponseCode = tmpErrResp.ResponseCode,
                    ResponseMessage = tmpErrResp.ResponseMessage,
                    IsFatal = tmpErrResp.IsErrorFatal,
                };

            }
            ElranexPingResponse elranexResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexPingResponse>(response, GetJSONSettings());
            ElranexPingResponseInfo returnStatus = new ElranexPingResponseInfo
            {
                IsFatal = elranexResponse.is_fatal,
                ResponseCode = elranexResponse.response_code,
                ResponseMessage = elranexResponse.response_message,
                Detail = elranexResponse.detail,
            };
            return returnStatus;
        }


        /// <summary>
        /// Accepts a server certificate only when the platform reported no policy errors. A name
        /// mismatch or an untrusted chain, for example, makes it return false.
        /// </summary>
        private static bool AcceptValidServerCert(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Removing before adding keeps exactly one copy of the handler no matter how often this
        /// runs, because removing a delegate that is not attached does nothing.
        /// </summary>
        private static void RegisterCertValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback -= AcceptValidServerCert;
            ServicePointManager.ServerCertificateValidationCallback += AcceptValidServerCert;
        }

        /// <summary>
        /// A new settings object is built for each call, so no serializer state is shared between
        /// requests. FloatParseHandling.Decimal reads non-integer numbers in untyped targets as
        /// decimal instead of double.
        /// </summary>
        private JsonSerializerSettings GetJSONSettings()
        {
            return new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                FloatParseHandling = FloatParseHandling.Decimal
            };
        }

        /// <summary>
        /// Turns an error body from any endpoint into an ElranexPaymentStatus by reading it as a
        /// start-payment response, since only the code, message and fatal flag are needed.
        /// </summary>
        private ElranexPaymentStatus GetErrorResp(string response2)
        {
            ElranexStartPaymentResponse elranexResponse2 = null;
            // A null or empty body skips parsing. Text that is not JSON, such as an HTML error
            // page, throws inside the bare catch and is ignored, which leaves elranexResponse2
            // null.
            if (!string.IsNullOrEmpty(response2))
            {
                try
                {
                    elranexResponse2 = Newtonsoft.Json.JsonConvert.DeserializeObject<ElranexStartPaymentResponse>(response2, GetJSONSettings());
                }
                catch
                {

                }
            }
            // This fallback gives code 1000 and keeps the raw body as the message. The literal
            // JSON null also lands here because it deserializes to null.
            if (elranexResponse2 == null)
            {
                return new ElranexPaymentStatus
                {
                    ResponseCode = 1000,
                    ResponseMessage = response2,
                };
            }
            // A body without is_fatal is reported as not fatal.
            return new ElranexPaymentStatus
            {
                ResponseCode = elranexResponse2.response_code,
                ResponseMessage = elranexResponse2.response_message,
                IsErrorFatal = elranexResponse2.is_fatal.HasValue ? elranexResponse2.is_fatal.Value : false
            };

        }
    }
}
