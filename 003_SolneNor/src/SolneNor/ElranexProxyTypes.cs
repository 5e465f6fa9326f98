/*
 * Data carriers for RalraVanProxy. The snake_case classes mirror the JSON bodies that
 * Newtonsoft.Json reads from each endpoint, and the PascalCase classes are what the proxy returns
 * after copying selected fields across. ElranexStartPaymentInfo goes the other way and supplies
 * the start_payment query values. Only ElranexPaymentStatus has logic: a check on its Status code.
 */
using SolneNor.ProxyTypes;
using System;

namespace SolneNor
{
    /// <summary>
    /// StartPayment, GetPaymentStatus, CancelPayment and GetErrorResp all return this one shape,
    /// and each fills a different subset. StartPayment sets only the code, message, service id and
    /// start time, and GetErrorResp sets only the code, message and IsErrorFatal, so other members
    /// keep their defaults.
    /// </summary>
    public class ElranexPaymentStatus
    {
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public bool IsErrorFatal { get; set; }

        public string ElranexId { get; set; }
        public int Status { get; set; }
        public DateTime PaymentStartDateTime { get; set; }
        public DateTime PaymentCompletionDateTime { get; set; }
        public string StatusReason { get; set; }
        public int PaymentType { get; set; }
        public string OriginalElranexId { get; set; }

        public string WalletPaymentId { get; set; }
        public int WalletType { get; set; }
        public string WalletTypeName { get; set; }
        public string WalletUserLogin { get; set; }
        public string WalletUserId { get; set; }
        /// <summary>
        /// After GetPaymentStatus this holds the service's amount unchanged. After CancelPayment it
        /// holds that amount times 100, rounded to a whole number, and a missing amount becomes 0
        /// rather than null.
        /// </summary>
        public decimal? WalletAmount { get; set; }
        public string WalletCurrency { get; set; }
        public string WalletExchangeRate { get; set; }
        public string ServicePaymentId { get; set; }
        public int CheckSerial { get; set; }

        /// <summary>
        /// Возвращает true если сформирован последний статус проведенного платежа
        /// </summary>
        /// <returns></returns>
        public bool IsFinalStatus()
        {
            // Only 1 and 2 are final. Any other value, including the 0 left by StartPayment and
            // GetErrorResp, which never set Status, returns false.
            if(this.Status == 1 || this.Status == 2)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Property names match the JSON keys as written, so no name mapping is needed. Keys absent
    /// from the body leave the C# default, for example 0 for status.
    /// </summary>
    public class ElranexPaymentStatusResponse
    {

        public int response_code { get; set; }
        public string response_message { get; set; }
        public string shop_payment_id { get; set; }
        public string service_payment_id { get; set; }
        public int payment_type { get; set; }
        public int article_id { get; set; }
        public int wallet_type { get; set; }
        public string wallet_type_name { get; set; }
        public DateTime service_payment_datetime { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore an explicit JSON null is skipped, so these nullable
        /// members stay null and GetPaymentStatus can test HasValue.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DateTime? payment_completion_datetime { get; set; }
        public decimal amount { get; set; }
        public int status { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? reason { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string wallet_payment_id { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string wallet_user_login { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string wallet_user_id { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string wallet_currency { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? wallet_amount { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? wallet_exchange_rate { get; set; }
        public string processing_data { get; set; }
        /// <summary>
        /// Only check_serial is read from this object, and only when it is present.
        /// processing_data, refunds and article_id are never copied out.
        /// </summary>
        public ProcessingDataObject processing_data_object { get; set; }
        public decimal[] refunds { get; set; }
        public string original_service_payment_id { get; set; }

    }


    /// <summary>
    /// StartPayment converts PaymentDateTime to UTC in place on this object. It sends every other
    /// member as a query parameter except ArticleId.
    /// </summary>
    public class ElranexStartPaymentInfo
    {
        public string PaymentBarcode { get; set; }
        public int BarcodeType { get; set; }
        public string LocalPaymentId { get; set; }
        public decimal Amount { get; set; }
        public DateTime PaymentDateTime { get; set; }
        public string ShopId { get; set; }
        public string TerminalId { get; set; }
        public string ArticleId { get; set; }
        public int WalletType { get; set; }
    }

    /// <summary>
    /// GetErrorResp also uses this type to read error bodies from every endpoint, because it needs
    /// only response_code, response_message and is_fatal there. A missing is_fatal counts as not
    /// fatal.
    /// </summary>
    public class ElranexStartPaymentResponse
    {
        public int response_code { get; set; }
        public string response_message { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? is_fatal { get; set; }
        public string shop_payment_id { get; set; }
        public string service_payment_id { get; set; }
        public string article_id { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DateTime? service_payment_datetime { get; set; }
    }


    public class ElranexStartRefundResponse
    {
        public int response_code { get; set; }
        public string response_message { get; set; }
        /// <summary>
        /// Unlike the start-payment response, these are not nullable, so a body without them yields
        /// false and default(DateTime).
        /// </summary>
        public bool is_fatal { get; set; }
        public string shop_refund_id { get; set; }
        public decimal service_refund_id { get; set; }
        public DateTime service_refund_datetime { get; set; }
        public int refund_article_id { get; set; }

    }

    /// <summary>
    /// On an HTTP failure StartRefund fills only the first three members, leaving ShopRefundId null
    /// and ServiceRefundId 0.
    /// </summary>
    public class ElranexStartRefundStatus
    {
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public bool IsFatal { get; set; }
        public string ShopRefundId { get; set; }
        public decimal ServiceRefundId { get; set; }
        public DateTime ServiceRefundDateTime { get; set; }
    }
}
