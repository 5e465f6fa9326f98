// Stand-in for the wallet payment gateway of 003 (RalraVanProxy): the six GET endpoints it calls
// (start_payment/, get_payment_info/, reverse_payment/, start_refund/, get_report/, ping/), with
// snake_case JSON replies and date-times in UTC. It keeps the payments and refunds in memory.
// Rule: a payment whose code (barcode) ends in 0 is refused, any other is approved. A payment or
// refund is pending (status 0) on its first status read and final on the next one: 1 (OK) or 2.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace ElranexGateway
{
    public class GatewayServer : IDisposable
    {
        private class Operation
        {
            public string Id;
            public bool IsRefund;
            public string OriginalId;
            public string ShopOperationId;
            public string ShopId;
            public string TerminalId;
            public int WalletType;
            public string Code;
            public decimal Amount;
            public decimal Refunded;
            public DateTime Created;
            public DateTime? Completed;
            public int Status;
            public int? Reason;
            public int Reads;
            public bool Approve;
            public int CheckSerial;
        }

        private class GatewayError : Exception
        {
            public readonly int Code;
            public readonly HttpStatusCode HttpStatus;

            public GatewayError(HttpStatusCode httpStatus, int code, string message) : base(message)
            {
                HttpStatus = httpStatus;
                Code = code;
            }
        }

        private const int ReasonRefused = 1;
        private const int ReasonReversed = 3;

        private readonly HttpListener _listener = new HttpListener();
        private readonly TextWriter _log;
        private readonly object _lock = new object();
        private readonly List<Operation> _operations = new List<Operation>();
        private long _lastId = 100000;
        private int _lastCheckSerial;

        public string Address { get; }

        public GatewayServer(int port, TextWriter log = null)
        {
            Address = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Address);
            _log = log;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener closed
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpStatusCode status = HttpStatusCode.OK;
            object body;
            string endpoint = context.Request.Url.AbsolutePath.TrimEnd('/');
            endpoint = endpoint.Substring(endpoint.LastIndexOf('/') + 1);
            try
            {
                if (context.Request.HttpMethod != "GET")
                {
                    throw new GatewayError(HttpStatusCode.MethodNotAllowed, 405, "Only GET is served");
                }
                NameValueCollection query = context.Request.QueryString;
                lock (_lock)
                {
                    switch (endpoint)
                    {
                        case "start_payment": body = StartPayment(query); break;
                        case "get_payment_info": body = OperationReply(ReadStatus(query)); break;
                        case "reverse_payment": body = OperationReply(Reverse(query)); break;
                        case "start_refund": body = StartRefund(query); break;
                        case "get_report": body = Report(query); break;
                        case "ping": body = Ping(query); break;
                        default: throw new GatewayError(HttpStatusCode.NotFound, 404, "Unknown endpoint " + endpoint);
                    }
                }
            }
            catch (GatewayError e)
            {
                status = e.HttpStatus;
                body = new { response_code = e.Code, response_message = e.Message, is_fatal = true };
            }

            string json = JsonConvert.SerializeObject(body);
            _log?.WriteLine(endpoint + context.Request.Url.Query + " -> " + (int)status + " " + json);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = (int)status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object StartPayment(NameValueCollection query)
        {
            int walletType;
            if (!int.TryParse(Required(query, "wallet_type"), out walletType) || walletType <= 0)
            {
                throw new GatewayError(HttpStatusCode.BadRequest, 3, "Unknown wallet_type");
            }
            var payment = new Operation
            {
                Id = NextId(),
                ShopOperationId = Required(query, "shop_payment_id"),
                ShopId = Required(query, "shop_id"),
                TerminalId = Required(query, "terminal_id"),
                WalletType = walletType,
                Code = Required(query, "code"),
                Amount = PositiveAmount(query, "amount"),
                Created = DateTime.UtcNow
            };
            Required(query, "shop_payment_datetime");
            payment.Approve = !payment.Code.EndsWith("0");
            _operations.Add(payment);
            return new
            {
                response_code = 0,
                response_message = "OK",
                shop_payment_id = payment.ShopOperationId,
                service_payment_id = payment.Id,
                service_payment_datetime = payment.Created
            };
        }

        private Operation ReadStatus(NameValueCollection query)
        {
            Operation operation = Find(query);
            operation.Reads++;
            if (operation.Status == 0 && operation.Reads >= 2)
            {
                Complete(operation, operation.Approve ? 1 : 2, operation.Approve ? (int?)null : ReasonRefused);
            }
            return operation;
        }

        private Operation Reverse(NameValueCollection query)
        {
            Operation payment = Find(query);
            if (payment.IsRefund || payment.Status == 2 || payment.Refunded > 0)
            {
                throw new GatewayError(HttpStatusCode.BadRequest, 5, "Payment cannot be reversed");
            }
            Complete(payment, 2, ReasonReversed);
            return payment;
        }

        private object StartRefund(NameValueCollection query)
        {
            Operation payment = Find(query);
            decimal amount = PositiveAmount(query, "refund_amount");
            if (payment.IsRefund || payment.Status != 1)
            {
                throw new GatewayError(HttpStatusCode.BadRequest, 6, "Payment is not approved");
            }
            if (payment.Refunded + amount > payment.Amount)
            {
                throw new GatewayError(HttpStatusCode.BadRequest, 7, "Refund exceeds the payment");
            }
            var refund = new Operation
            {
                Id = NextId(),
                IsRefund = true,
                OriginalId = payment.Id,
                ShopOperationId = Required(query, "shop_refund_id"),
                ShopId = payment.ShopId,
                TerminalId = payment.TerminalId,
                WalletType = payment.WalletType,
                Code = payment.Code,
                Amount = amount,
                Created = DateTime.UtcNow,
                Approve = true
            };
            payment.Refunded += amount;
            _operations.Add(refund);
            return new
            {
                response_code = 0,
                response_message = "OK",
                is_fatal = false,
                shop_refund_id = refund.ShopOperationId,
                service_refund_id = long.Parse(refund.Id),
                service_refund_datetime = refund.Created
            };
        }

        private object Report(NameValueCollection query)
        {
            string shopId = Required(query, "shop_id");
            string terminalId = Required(query, "terminal_id");
            Required(query, "request_id");
            Required(query, "report_type");
            List<Operation> done = _operations
                .Where(o => o.ShopId == shopId && o.TerminalId == terminalId && o.Status == 1)
                .ToList();
            IEnumerable<int> walletTypes = query["wallet_type"] != null
                ? (IEnumerable<int>)new[] { int.Parse(query["wallet_type"]) }
                : done.Select(o => o.WalletType).Distinct().OrderBy(t => t);

            var rows = walletTypes.Select(type =>
            {
                var payments = done.Where(o => o.WalletType == type && !o.IsRefund).ToList();
                var refunds = done.Where(o => o.WalletType == type && o.IsRefund).ToList();
                return new
                {
                    wallet_type_name = WalletTypeName(type),
                    settlement_bank_name = "Расчетный банк",
                    terminal_id = terminalId,
                    store_id = shopId,
                    payments_number = payments.Count,
                    payments_amount = payments.Sum(o => o.Amount),
                    refunds_number = refunds.Count,
                    refunds_amount = refunds.Sum(o => o.Amount),
                    payments = payments.Select(ReportLine).ToList(),
                    refunds = refunds.Select(ReportLine).ToList()
                };
            }).ToList();

            return new { response_code = 0, response_message = "OK", report_datetime = DateTime.UtcNow, report = rows };
        }

        private object Ping(NameValueCollection query)
        {
            string shopId = Required(query, "shop_id");
            string terminalId = Required(query, "terminal_id");
            return new { response_code = 0, response_message = "OK", is_fatal = false, detail = "shop " + shopId + ", terminal " + terminalId };
        }

        private object OperationReply(Operation o)
        {
            return new
            {
                response_code = 0,
                response_message = "OK",
                shop_payment_id = o.ShopOperationId,
                service_payment_id = o.Id,
                payment_type = o.IsRefund ? 2 : 1,
                wallet_type = o.WalletType,
                wallet_type_name = WalletTypeName(o.WalletType),
                service_payment_datetime = o.Created,
                payment_completion_datetime = o.Completed,
                amount = o.Amount,
                status = o.Status,
                reason = o.Reason,
                wallet_payment_id = "W" + o.Id,
                wallet_user_login = "client-" + Tail(o.Code, 4),
                wallet_user_id = Tail(o.Code, 10),
                wallet_currency = "RUB",
                wallet_amount = o.Amount,
                wallet_exchange_rate = 1.00m,
                processing_data_object = new { check_serial = o.CheckSerial },
                original_service_payment_id = o.OriginalId
            };
        }

        private static object ReportLine(Operation o)
        {
            return new
            {
                check_serial = o.CheckSerial,
                service_payment_datetime = o.Completed,
                wallet_user_login = "client-" + Tail(o.Code, 4),
                service_payment_id = o.Id,
                amount = o.Amount
            };
        }

        private void Complete(Operation o, int status, int? reason)
        {
            o.Status = status;
            o.Reason = reason;
            o.Completed = DateTime.UtcNow;
            if (status == 1)
            {
                o.CheckSerial = ++_lastCheckSerial;
            }
        }

        private Operation Find(NameValueCollection query)
        {
            string id = Required(query, "service_payment_id");
            string shopId = Required(query, "shop_id");
            string terminalId = Required(query, "terminal_id");
            Operation found = _operations.FirstOrDefault(o => o.Id == id && o.ShopId == shopId && o.TerminalId == terminalId);
            if (found == null)
            {
                throw new GatewayError(HttpStatusCode.NotFound, 4, "Payment " + id + " not found");
            }
            return found;
        }

        private string NextId()
        {
            return (++_lastId).ToString(CultureInfo.InvariantCulture);
        }

        private static string Required(NameValueCollection query, string name)
        {
            string value = query[name];
            if (string.IsNullOrEmpty(value))
            {
                throw new GatewayError(HttpStatusCode.BadRequest, 2, "Missing " + name);
            }
            return value;
        }

        private static decimal PositiveAmount(NameValueCollection query, string name)
        {
            decimal amount;
            if (!decimal.TryParse(Required(query, name).Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
            {
                throw new GatewayError(HttpStatusCode.BadRequest, 3, "Bad " + name);
            }
            return amount;
        }

        private static string WalletTypeName(int walletType)
        {
            return "Кошелек " + walletType;
        }

        private static string Tail(string s, int length)
        {
            return s.Length <= length ? s : s.Substring(s.Length - length);
        }
    }
}
