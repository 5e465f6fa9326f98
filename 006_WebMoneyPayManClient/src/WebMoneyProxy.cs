/*
 * Builds XML requests for a payment service's HTTP endpoints, posts them, and turns the XML
 * replies into SessionState or InvoiceState results. Each operation reads a request number from a
 * text file beside the assembly, puts it in the body and folds it into a lowercase hex SHA-256
 * signature. After a successful HTTP reply has been parsed, the number in the file is advanced; in
 * GetOutInvoices this happens only when the reply reports success. Request bodies are raw strings
 * concatenated from WT tag fragments, so element order is exactly the order of concatenation.
 * Refunds are polled every five seconds until a final answer arrives or a five-minute budget runs
 * out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using NLog;
using WebMoneyPayManClient.DTO;

namespace WebMoneyPayManClient
{
    public class WebMoneyProxy
    {
        /// <summary>
        /// Supplies the server base address, the service path prefix and the per-request timeout in
        /// seconds for every call made by CreateClient.
        /// </summary>
        private WebMoneyClientSettings _sett;
        /// <summary>
        /// Resolved against the assembly directory, so the counter lives beside the binaries rather
        /// than in the working directory.
        /// </summary>
        private const string reqFileName = "reqnum.txt";
        /// <summary>
        /// Static, so all instances log through one logger; request and response bodies are written
        /// at Debug level.
        /// </summary>
        private static NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();

        public WebMoneyProxy(WebMoneyClientSettings sett)
        {
            _sett = sett;
        }

        /// <summary>
        /// Reads the whole counter file and parses it, so a file holding "41" returns 41. A missing
        /// file throws InvalidOperationException, and non-numeric content makes Convert.ToInt32
        /// throw. The file is not modified here.
        /// </summary>
        public int GetReqN()
        {
            string reqFilePath = Utils.GetAssemblyDirectory() + "\\" + reqFileName;
            if (File.Exists(reqFilePath))
            {
                string reqNumber = File.ReadAllText(reqFilePath);
                return Convert.ToInt32(reqNumber);
            }
            throw new InvalidOperationException("Не найден файл " + reqFilePath + " с номером запроса");
        }
        
        /// <summary>
        /// Re-reads the file instead of trusting an earlier GetReqN value and writes back the
        /// successor, so "41" becomes "42" with no trailing newline. As in GetReqN, a missing file
        /// throws.
        /// </summary>
        public void IncReqN()
        {
            string reqFilePath = Utils.GetAssemblyDirectory() + "\\" + reqFileName;
            if (File.Exists(reqFilePath))
            {
                string reqNumber = File.ReadAllText(reqFilePath);
                File.WriteAllText(reqFilePath, (Convert.ToInt32(reqNumber) + 1).ToString());
                return;
            }
            throw new InvalidOperationException("Не найден файл " + reqFilePath + " с номером запроса");
        }
        
        public bool SendInvoice(InvoiceParams invoiceParams)
        {
            var reqn = GetReqN();
            // Signed text is the plain concatenation of agent, pos code, request number, crs id,
            // WMID, order id and amount. The amount is always formatted with two decimals here, so
            // 12.5 is signed as "12.50".
            var rezstr = invoiceParams.AgentId.ToString() + invoiceParams.Poscode.ToString() + reqn.ToString() + invoiceParams.CrsId.ToString() + invoiceParams.WMID.ToString() + invoiceParams.OrderId.ToString() + invoiceParams.Amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            var body =
                WT("w3s.request", false) +
                WT("reqn", true, reqn.ToString()) +
                WT("agentid", true, invoiceParams.AgentId.ToString()) +
                WT("crs_id", true, invoiceParams.CrsId.ToString()) +
                WT("poscode", true, invoiceParams.Poscode.ToString()) +
                WT("sign", true, GetSign(rezstr).ToString()) +
                WT("sendinvoice", false);
            // The body amount uses the default invariant format instead of "0.00", so 12.5 is sent
            // as "12.5" while the signature used "12.50".
            body += WT("wmid", true, invoiceParams.WMID.ToString());
            body += WT("orderid", true, invoiceParams.OrderId.ToString());
            body += WT("amount", true, invoiceParams.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            body += WT("currency", true, invoiceParams.Currency.ToString());
            body += WT("desc", true, invoiceParams.Description.ToString());
            body += WT("/sendinvoice", false);
            body += WT("/w3s.request", false);
            
            var client = CreateClient(_sett.ServerAddress, _sett.Timeout);
            var recoderContent = new StringContent(body, Encoding.UTF8, "application/xml");
            
            // Blocks on the task with .Result; any network failure or timeout propagates to the
            // caller as an exception.
            var response = client.PostAsync(_sett.ServiceAddress + "/SendInvoice", recoderContent).Result;
            if (response.IsSuccessStatusCode)
            {
                var txtRecoderResponse = response.Content.ReadAsStringAsync().Result;
                var respXml = XDocument.Load(new StringReader(txtRecoderResponse));

                // XDocument.Elements() yields only the root, so this finds a retval child directly
                // under the root. If it is absent the result is null and reading .Value below
                // throws.
                XElement retvalEl = respXml.Elements().Select(x => x.Element("retval")).First();
                XElement retdescEl = respXml.Elements().Select(x => x.Element("retdesc")).First();
                XElement reqn0El = respXml.Elements().Select(x => x.Element("reqn")).First();

                // The counter advances for any parsed reply, whatever retval says, so the next
                // call uses a fresh number.
                IncReqN();
                
                if (retvalEl.Value == "0")
                {
                    return true;
                }
            }
            // Reached on a non-success HTTP status, without advancing the counter, or when retval
            // is anything but "0".
            return false;
        }

        public SessionState InitSession(InvoiceParams invoiceParams)
        {
            var reqN = GetReqN();
            // This signature covers agent, pos code, the client's WMID and the request number. The
            // order and amount are not part of it.
            var strToSign = invoiceParams.AgentId.ToString() + invoiceParams.Poscode.ToString() + invoiceParams.WMID_Client.ToString() + reqN.ToString();
            // Fields are formatted with the secret key appended, and the result is passed to
            // QRCreator.GetCRC to fill the crc element.
            string secretSign = string.Format("p={0}&order_id={1}&s={2}&{3}", invoiceParams.Poscode, invoiceParams.OrderId, invoiceParams.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture), invoiceParams.SecretKey);

            // Two wmid elements are emitted: the outer one carries WMID, the one inside
            // createsession carries WMID_Client.
            var body =
                WT("w3s.request", false) +
                WT("reqn", true, reqN.ToString()) +
                WT("wmid", true, invoiceParams.WMID.ToString()) +
                WT("sign", true, GetSign(strToSign)) +
                WT("createsession", false) +
                WT("agent_id", true, invoiceParams.AgentId.ToString()) +
                WT("posid", true, invoiceParams.Poscode.ToString()) +
                WT("wmid", true, invoiceParams.WMID_Client.ToString()) +
                WT("orderid", true, invoiceParams.OrderId.ToString()) +
                WT("amount", true, invoiceParams.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture)) +
                WT("crc", true, QRCreator.GetCRC(secretSign)) +
                WT("/createsession", false) +
                WT("/w3s.request", false);
            
            var client = CreateClient(_sett.ServerAddress, _sett.Timeout);

            _log.Debug("InitSession call with req " + body);
            var recoderContent = new StringContent(body, Encoding.UTF8, "application/xml");
            var response = client.PostAsync(_sett.ServiceAddress + "/init_session", recoderContent).Result;
            if (response.IsSuccessStatusCode)
            {
                var txtRecoderResponse = response.Content.ReadAsStringAsync().Result;
                _log.Debug("InitSession response " + txtRecoderResponse);
                var respXml = XDocument.Load(new StringReader(txtRecoderResponse));

                XElement retvalEl = respXml.Elements().Select(x => x.Element("retval")).First();
                XElement retdescEl = respXml.Elements().Select(x => x.Element("retdesc")).First();
                XElement reqn0El = respXml.Elements().Select(x => x.Element("reqn")).First();
                // The order id is taken from the invoice child of the root before retval is
                // checked, so a reply without an invoice element throws here even when it reports
                // an error.
                var orderidStr = respXml.Root.Elements().Where(x => x.Name == "invoice").First().Element("orderid").Value;

                // Runs only after every lookup above succeeded; if any lookup throws, the counter
                // keeps its old value.
                IncReqN();
                
                if (retvalEl.Value == "0")
                    return new SessionState() { IsError = false, OrderId = Convert.ToInt64(orderidStr) };                
                else
                    return new SessionState() { IsError = true, ErrorDescription = retdescEl.Value };
            }
            // On a non-success HTTP status the caller receives null rather than a SessionState.
            return null;
        }

        public async Task<InvoiceState> GetOutInvoices(GetInvoiceParams pars, System.Threading.CancellationTokenSource cts)
        {
            _log.Debug("GetOutInvoices in proxy called with pars " + pars.ToString()); 
            var res = new InvoiceState();     
            try
            {
                var reqN = GetReqN();
                _log.Debug(string.Format("reqN {0}", reqN));
                // This signature is pos code, request number and secret key. The agent, crs id and
                // WMID sent in the body are not signed.
                string strToSign = pars.Poscode + reqN.ToString() + pars.SecretKey;

                var body =
                    WT("w3s.request", false) +
                    WT("reqn", true, reqN.ToString()) +
                    WT("agentid", true, pars.AgentId.ToString()) +
                    WT("crs_id", true, pars.CrsId.ToString()) +
                    WT("wmid", true, pars.WMID.ToString()) +
                    WT("posid", true, pars.Poscode.ToString()) +
                    WT("sign", true, GetSign(strToSign)) +
                    WT("outinvoices", false) +
                    WT("order", true, WT("orderid", true, pars.OrderId.ToString())) + 
                    WT("/outinvoices", false) +
                    WT("/w3s.request", false);
                
                _log.Debug("GetOutInvoices in proxy called with req " + body);
                var client = CreateClient(_sett.ServerAddress, _sett.Timeout);
                
                HttpResponseMessage response = null; 
                try
                {
                    _log.Debug(string.Format("Full address {0}{1}/get_outinvoices", client.BaseAddress, _sett.ServiceAddress));  
                    // Only this request observes the cancellation token. HttpClient's own timeout
                    // also surfaces as TaskCanceledException, so a timeout is reported as a
                    // cancellation too.
                    response = await client.PostAsync(_sett.ServiceAddress + "/get_outinvoices",
                        new StringContent(body, Encoding.UTF8, "application/xml"), cts.Token);
                }
                catch (TaskCanceledException)
                {
                    // Returned directly instead of falling through to the outer catch, so callers
                    // can tell cancellation apart from other errors through IsCancelled.
                    return new InvoiceState() { IsError = true, IsCancelled = true, ErrorDescription = "Отмена задачи" };
                }
                _log.Debug(string.Format("GetOutInvoices res {0}", response));       
                if (response.IsSuccessStatusCode)
                {
                    var txtRecoderResponse = response.Content.ReadAsStringAsync().Result;
                    
                    _log.Debug("GetOutInvoices response " + txtRecoderResponse);
                    
                    var respXml = XDocument.Load(new StringReader(txtRecoderResponse));

                    XElement retvalEl = respXml.Elements().Select(x => x.Element("retval")).First();
                    XElement retdescEl = respXml.Elements().Select(x => x.Element("retdesc")).First();
                    XElement reqn0El = respXml.Elements().Select(x => x.Element("reqn")).First();
                    
                    if (retvalEl.Value == "0")
                    {
                        // Reads the children of the first invoices element anywhere in the reply.
                        // The invoiceid, state and orderid children must exist, or First() throws
                        // and the outer catch turns that into an error result.
                        var invoices = respXml.Descendants("invoices").First().Elements();

                        var invoiceIdEl = invoices.Where(x => x.Name == "invoiceid").First();
                        var state = invoices.Where(x => x.Name == "state").First();
                        var orderEl = invoices.Where(x => x.Name == "orderid").First();
                        //может не быть
                        var wmid = invoices.Where(x => x.Name == "wmid").FirstOrDefault();
                        
                        res.InvoiceId = Convert.ToInt64(invoiceIdEl.Value);
                        res.State = Convert.ToInt32(state.Value);
                        res.OrderId = Convert.ToInt64(orderEl.Value);
                        
                        // The wmid element may be missing or blank. In either case res.WMID keeps
                        // its default, and a non-blank value is trimmed before parsing.
                        if (wmid != null && !String.IsNullOrEmpty(wmid.Value.Trim()))
                        {
                            res.WMID = Convert.ToInt64(wmid.Value.Trim());
                        }
                        // Here the counter advances only on retval "0". Error replies and
                        // exceptions leave it unchanged for the next call.
                        IncReqN();
                        _log.Debug("GetOutInvoices success");
                        return res;
                    }
                    else
                    {
                        // The description text comes straight from retdesc, and the counter is not
                        // advanced on this path.
                        res.IsError = true;
                        res.ErrorDescription = retdescEl.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading the counter, parsing or converting ends up here, and
                // the message is copied into ErrorDescription.
                res.IsError = true;
                res.ErrorDescription = ex.Message;
                _log.Error(ex, "GetOutInvoices exception " + ex.Message);
            }
            // When the HTTP status is not successful, res comes back without any fields set by
            // this method.
            return res;
        }

        public async Task<SessionState> RefundOrder(InvoiceParams invoiceParams)
        {
            // Polling waits 5000 ms between attempts within a 300000 ms budget, which allows at
            // most about sixty attempts, fewer when requests are slow.
            int retryTime = 5000;
            int maxTimeoutMs = 300000;
            var timeStarted = DateTime.Now;
            
            while ((DateTime.Now - timeStarted).TotalMilliseconds < maxTimeoutMs)
            {
                // Each attempt calls GetReqN anew. A successful HTTP reply advances the counter
                // inside ProcessRefundOrderResponse, so every retry is signed with a new number.
                HttpResponseMessage response = await MakeRefundOrderRequest(invoiceParams);

                var processingRes = await ProcessRefundOrderResponse(response);

                // Only a retval of "1072" sets ToContinueProcessing. Any other reply, including an
                // HTTP failure, ends the loop with that result.
                if (processingRes.ToContinueProcessing)
                {
                    await Task.Delay(retryTime);
                }
                else
                {
                    return processingRes.ResultState;
                }
            }

            // Reached only when the budget runs out while the service keeps answering "1072".
            return new SessionState()
            {
                IsError = true, 
                ErrorDescription = String.Format("Не получен финальный результат возврата за {0} сек", new TimeSpan(0, 0, 0, 0, maxTimeoutMs).Seconds)
            };
        }

        private async Task<RefundOrderResultState> ProcessRefundOrderResponse(HttpResponseMessage responseMessage)
        {
            var res = new RefundOrderResultState();
            
            if (responseMessage.IsSuccessStatusCode)
            {
                var txtRecoderResponse = await responseMessage.Content.ReadAsStringAsync();
                _log.Debug("RefundOrder response " + txtRecoderResponse);
                var respXml = XDocument.Load(new StringReader(txtRecoderResponse));

                // The lookups mirror the other operations: retval and retdesc must be direct
                // children of the root, or reading .Value throws.
                XElement retvalEl = respXml.Elements().Select(x => x.Element("retval")).First();
                XElement retdescEl = respXml.Elements().Select(x => x.Element("retdesc")).First();
                XElement reqn0El = respXml.Elements().Select(x => x.Element("reqn")).First();
                // The counter advances before the outcome is examined, so retries and errors alike
                // move it forward.
                IncReqN();

                // "0" is a final success, "1072" means keep polling, and any other value becomes
                // an error carrying retdesc.
                switch (retvalEl.Value)
                {
                    case "0":
                        return new RefundOrderResultState()
                            { ResultState = new SessionState() { IsError = false } };
                    case "1072":
                        return new RefundOrderResultState()
                            { ResultState = new SessionState() { IsError = false }, ToContinueProcessing = true };
                    default:
                        return new RefundOrderResultState()
                        {
                            ResultState = new SessionState() { IsError = true, ErrorDescription = retdescEl.Value }
                        };
                }
            }

            // A non-success HTTP status is final. Its status code name becomes the error text, and
            // the counter is not advanced.
            return new RefundOrderResultState()
            {
                ResultState = new SessionState()
                {
                    ErrorDescription = responseMessage.StatusCode.ToString(), 
                    IsError = true
                }
            };
        }

        private async Task<HttpResponseMessage> MakeRefundOrderRequest(InvoiceParams invoiceParams)
        {
            var reqn = GetReqN();
            // The signed text is pos code, order id, request number and secret key. The amount is
            // sent but not signed.
            var strToSign = invoiceParams.Poscode + invoiceParams.OrderId.ToString() + reqn + invoiceParams.SecretKey; // для документа подписывать не надо
            
            var body = FillRefundOrderReqParams(invoiceParams, reqn, strToSign);

            var client = CreateClient(_sett.ServerAddress, _sett.Timeout);
            _log.Debug("RefundOrder call with req " + body);
            // No cancellation token is passed, so an attempt is bounded only by the client
            // timeout.
            var response = await client.PostAsync(_sett.ServiceAddress + "/refund_order", new StringContent(body, Encoding.UTF8, "application/xml"));
            return response;
        }

        /// <summary>
        /// Element order is fixed: header fields reqn, wmid and sign come first, then the
        /// refundorder block with posid, orderid and amount.
        /// </summary>
        private string FillRefundOrderReqParams(InvoiceParams invoiceParams, int ReqN, string strToSign)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(WT("w3s.request", false));
            sb.Append(WT("reqn", true, ReqN.ToString()));
            sb.Append(WT("wmid", true, invoiceParams.WMID.ToString()));
            sb.Append(WT("sign", true, GetSign(strToSign)));
            sb.Append(WT("refundorder", false));
            sb.Append(WT("posid", true, invoiceParams.Poscode));
            sb.Append(WT("orderid", true, invoiceParams.OrderId.ToString()));
            sb.Append(WT("amount", true, invoiceParams.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            sb.Append(WT("/refundorder", false));
            sb.Append(WT("/w3s.request", false));
            return sb.ToString();
        }
        
        public async Task<SessionState> GenerateQRCode(GenerateQRCodeParams pars)
        {
            var reqN = GetReqN();
            // PType is part of the signature as well as being sent in the body. For example, pos
            // "10", order 5, ptype "x" and request 41 sign "105x41" followed by the secret key.
            var strToSign = pars.PosId + pars.OrderId.ToString() + pars.PType + reqN + pars.SecretKey;
            var body =
                WT("w3s.request", false) +
                WT("reqn", true, reqN.ToString()) +
                WT("sign", true, GetSign(strToSign)) +
                WT("generate_qr_code", false) +
                WT("posid", true, pars.PosId.ToString()) +
                WT("orderid", true, pars.OrderId.ToString()) +
                WT("amount", true, pars.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture)) +
                WT("ptype", true, pars.PType) +
                WT("/generate_qr_code", false) +
                WT("/w3s.request", false);

            var client = CreateClient(_sett.ServerAddress, _sett.Timeout);

            var relativeAddress = _sett.ServiceAddress + "/generate_qr_code";
            _log.Debug("GenerateQRCode call with req {req} full address {fullAddress}", body, _sett.ServerAddress + relativeAddress);
            var response = await client.PostAsync(relativeAddress, new StringContent(body, Encoding.UTF8, "application/xml"));
            if (response.IsSuccessStatusCode)
            {
                var txtRecoderResponse = response.Content.ReadAsStringAsync().Result;
                _log.Debug("GenerateQRCode response " + txtRecoderResponse);
                    
                var respXml = XDocument.Load(new StringReader(txtRecoderResponse));

                XElement retvalEl = respXml.Elements().Select(x => x.Element("retval")).First();
                XElement retdescEl = respXml.Elements().Select(x => x.Element("retdesc")).First();
                // The generate_qr_code block is optional. When it is missing, QR stays null, and
                // when it is present it must contain a qr child.
                XElement QREl = respXml.Elements().Select(x => x.Element("generate_qr_code")).FirstOrDefault();
                string qrStr = null;
                if (QREl != null)
                {
                    qrStr = QREl.Element("qr").Value;
                }
                // As in SendInvoice, the counter advances for any parsed reply, whether retval
                // reports success or an error.
                IncReqN();

                if (retvalEl.Value == "0")
                    return new SessionState() { IsError = false, QR = qrStr };
                else
                    return new SessionState() { IsError = true, ErrorDescription = retdescEl.Value };
            }

            // A non-success HTTP status reports its reason phrase and leaves the counter
            // untouched.
            return new SessionState() { IsError = true, ErrorDescription = response.ReasonPhrase };
        }

        /// <summary>
        /// A new HttpClient is created for every call. The relative paths posted later are resolved
        /// against BaseAddress.
        /// </summary>
        private HttpClient CreateClient(string serverAddress, int timeoutSeconds)
        {
            // ServicePointManager is static, so this resets the TLS protocol choice for the whole
            // process on every call.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;


            var client = new HttpClient();
            // The setting is read as seconds, so a value of 30 gives a 30-second limit per
            // request.
            client.Timeout = new TimeSpan(0, 0, 0, timeoutSeconds);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/xml"));

            client.BaseAddress = new Uri(serverAddress);

            return client;
        }

        /// <summary>
        /// Every signature uses UTF-8, so non-ASCII text in signed fields hashes as its UTF-8
        /// bytes.
        /// </summary>
        private string GetSign(string str)
        {
            return CreateSignature2(str, Encoding.UTF8);
        }
        
        private string CreateSignature2(string text, System.Text.Encoding encoding)
        {
            _log.Debug("{methodName} called", nameof(CreateSignature2));
            
            byte[] message = encoding.GetBytes(text);
            var sha256 = System.Security.Cryptography.SHA256.Create();
            // The SHA-256 digest is hex-encoded and lowercased, giving 64 lowercase hex
            // characters.
            var sign = BytesArrayToHexString(sha256.ComputeHash(message)).ToLower();
            
            _log.Debug("{methodName} result signature {resultSignature}", nameof(CreateSignature2), sign);
            return sign;
        }

        /// <summary>
        /// BitConverter renders bytes as "AB-01", and removing the dashes gives "AB01", which is
        /// uppercase until a caller lowercases it.
        /// </summary>
        public static string BytesArrayToHexString(byte[] bytes)
        {
            return System.BitConverter.ToString(bytes).Replace("-", "");          
        }
        /// <summary>
        /// With close set, the value is wrapped in a tag pair, so ("reqn", true, "41") gives
        /// "&lt;reqn&gt;41&lt;/reqn&gt;". Otherwise only the opening tag is returned, so closing
        /// tags are made by passing "/name". The value is inserted as is, without escaping.
        /// </summary>
        public string WT(string name, bool close, string value = null)
        {
            if (close)
                return "<" + name + ">" + value + "</" + name + ">";
            else
                return "<" + name + ">";
        }
    }
}
