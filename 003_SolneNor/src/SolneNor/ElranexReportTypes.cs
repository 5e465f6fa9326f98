using System;
using System.Collections.Generic;

namespace SolneNor.ProxyTypes
{
    /// <summary>
    /// Input for GetReport. WalletType and the dates are sent only when set.
    /// </summary>
    public class ElranexGetReportInfo
    {
        public string ShopId { get; set; }
        public string TerminalId { get; set; }
        public string RequestId { get; set; }
        public int ReportType { get; set; }
        public int? WalletType { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }

    public class ElranexGetReportStatus
    {
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public bool IsErrorFatal { get; set; }
        public List<ElranexReport> ReportRows { get; set; }
        public DateTime ReportDateTime { get; set; }
    }

    /// <summary>
    /// JSON shape of the get_report reply.
    /// </summary>
    public class ElranexGetReportResponse
    {
        public int response_code { get; set; }
        public string response_message { get; set; }
        public List<ElranexReport> report { get; set; }
        public DateTime report_datetime { get; set; }
    }

    /// <summary>
    /// Totals of one wallet type, with the payments and refunds behind them.
    /// </summary>
    public class ElranexReport
    {
        public string wallet_type_name { get; set; }
        public string settlement_bank_name { get; set; }
        public string terminal_id { get; set; }
        public string store_id { get; set; }
        public int payments_number { get; set; }
        public decimal payments_amount { get; set; }
        public int refunds_number { get; set; }
        public decimal refunds_amount { get; set; }
        public List<ElranexReportOperation> payments { get; set; }
        public List<ElranexReportOperation> refunds { get; set; }
    }

    public class ElranexReportOperation
    {
        public int check_serial { get; set; }
        public DateTime service_payment_datetime { get; set; }
        public string wallet_user_login { get; set; }
        public string service_payment_id { get; set; }
        public decimal amount { get; set; }
    }

    public class ElranexPingResponse
    {
        public int response_code { get; set; }
        public string response_message { get; set; }
        public bool is_fatal { get; set; }
        public string detail { get; set; }
    }

    public class ElranexPingResponseInfo
    {
        public int ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public bool IsFatal { get; set; }
        public string Detail { get; set; }
    }

    public class ProcessingDataObject
    {
        public int check_serial { get; set; }
    }
}
