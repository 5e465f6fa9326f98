// Stand-in for the WebMoney / SBP QR payment service that 006's WebMoneyProxy posts to
// (init_session, generate_qr_code, get_outinvoices, refund_order, SendInvoice). It checks every
// request's sign (SHA-256) with the POS secret keys of pos.txt beside it and init_session's crc,
// and keeps invoices and refunds in memory. The first get_outinvoices of an invoice answers state 0
// (waiting); later ones answer 6 (refused) for an amount over 10000.00 and 5 (paid) otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace WebMoneyServer
{
    class Invoice
    {
        public long InvoiceId;
        public decimal Amount;
        public decimal Refunded;
        public int Polls;
        public long WMID;

        public int State
        {
            get { return Polls <= 1 ? 0 : Amount > 10000m ? 6 : 5; }
        }
    }

    class Program
    {
        static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
        static readonly Dictionary<string, Invoice> Invoices = new Dictionary<string, Invoice>();
        static long _lastInvoiceId;

        static void Main(string[] args)
        {
            foreach (var line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pos.txt")))
            {
                var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && !line.StartsWith("#"))
                    Keys[parts[0]] = parts[1];
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("WebMoney stand-in on " + listener.Prefixes.First());

            while (true)
            {
                var ctx = listener.GetContext();
                string answer;
                try
                {
                    string body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    Console.WriteLine(ctx.Request.Url.AbsolutePath + " " + body);
                    answer = Handle(ctx.Request.Url.Segments.Last(), XDocument.Parse(body).Root);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    answer = null;
                }

                ctx.Response.StatusCode = answer == null ? 400 : 200;
                ctx.Response.ContentType = "application/xml; charset=utf-8";
                var bytes = Encoding.UTF8.GetBytes(answer ?? "");
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        static string Handle(string endpoint, XElement req)
        {
            string reqn = req.Element("reqn").Value;
            switch (endpoint)
            {
                case "init_session":
                {
                    var s = req.Element("createsession");
                    string pos = s.Element("posid").Value, order = s.Element("orderid").Value, amount = s.Element("amount").Value;
                    string error = CheckSign(req, s.Element("agent_id").Value + pos + s.Element("wmid").Value + reqn, pos, false);
                    if (error == null && Crc(string.Format("p={0}&order_id={1}&s={2}&{3}", pos, order, amount, Keys[pos])) != s.Element("crc").Value)
                        error = "wrong crc";
                    if (error == null)
                        NewInvoice(pos, order, amount, long.Parse(s.Element("wmid").Value));
                    return Response(error, reqn, new XElement("invoice", new XElement("orderid", order)));
                }
                case "generate_qr_code":
                {
                    var s = req.Element("generate_qr_code");
                    string pos = s.Element("posid").Value, order = s.Element("orderid").Value, amount = s.Element("amount").Value, ptype = s.Element("ptype").Value;
                    string error = CheckSign(req, pos + order + ptype + reqn, pos, true);
                    if (error != null)
                        return Response(error, reqn);
                    NewInvoice(pos, order, amount, 0);
                    return Response(null, reqn, new XElement("generate_qr_code",
                        new XElement("qr", string.Format("wmk:pay-at-pos&p={0}&order_id={1}&s={2}&t={3}", pos, order, amount, ptype))));
                }
                case "get_outinvoices":
                {
                    string pos = req.Element("posid").Value;
                    string order = req.Element("outinvoices").Element("order").Element("orderid").Value;
                    string error = CheckSign(req, pos + reqn, pos, true);
                    Invoice inv = null;
                    if (error == null && !Invoices.TryGetValue(pos + "/" + order, out inv))
                        error = "no invoice for order " + order;
                    if (error != null)
                        return Response(error, reqn);
                    inv.Polls++;
                    return Response(null, reqn, new XElement("invoices",
                        new XElement("invoiceid", inv.InvoiceId), new XElement("state", inv.State),
                        new XElement("orderid", order), new XElement("wmid", inv.WMID == 0 ? "" : inv.WMID.ToString())));
                }
                case "refund_order":
                {
                    var s = req.Element("refundorder");
                    string pos = s.Element("posid").Value, order = s.Element("orderid").Value;
                    decimal amount = decimal.Parse(s.Element("amount").Value, CultureInfo.InvariantCulture);
                    string error = CheckSign(req, pos + order + reqn, pos, true);
                    Invoice inv = null;
                    if (error == null && (!Invoices.TryGetValue(pos + "/" + order, out inv) || inv.State != 5))
                        error = "order " + order + " is not paid";
                    else if (error == null && (amount <= 0 || inv.Refunded + amount > inv.Amount))
                        error = "refund exceeds the paid amount";
                    else if (error == null)
                        inv.Refunded += amount;
                    return Response(error, reqn);
                }
                case "SendInvoice":
                {
                    var s = req.Element("sendinvoice");
                    string pos = req.Element("poscode").Value, order = s.Element("orderid").Value, amount = s.Element("amount").Value;
                    string signed = req.Element("agentid").Value + pos + reqn + req.Element("crs_id").Value + s.Element("wmid").Value + order
                        + decimal.Parse(amount, CultureInfo.InvariantCulture).ToString("0.00", CultureInfo.InvariantCulture);
                    string error = CheckSign(req, signed, pos, false);
                    if (error == null)
                        NewInvoice(pos, order, amount, long.Parse(s.Element("wmid").Value));
                    return Response(error, reqn);
                }
            }
            return null;
        }

        static void NewInvoice(string pos, string order, string amount, long wmid)
        {
            Invoices[pos + "/" + order] = new Invoice
            {
                InvoiceId = ++_lastInvoiceId,
                Amount = decimal.Parse(amount, CultureInfo.InvariantCulture),
                WMID = wmid
            };
        }

        /// <summary>
        /// Returns null when the POS is known and the sign matches the text (plus its key when
        /// withKey), otherwise the reason.
        /// </summary>
        static string CheckSign(XElement req, string text, string pos, bool withKey)
        {
            if (!Keys.ContainsKey(pos))
                return "unknown POS " + pos;
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text + (withKey ? Keys[pos] : "")));
                var sign = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                return sign == req.Element("sign").Value ? null : "wrong sign";
            }
        }

        static string Crc(string text)
        {
            using (var md5 = MD5.Create())
            {
                byte sum = 0;
                foreach (var b in md5.ComputeHash(Encoding.ASCII.GetBytes(text.ToLower())))
                    sum += b;
                return sum.ToString();
            }
        }

        static string Response(string error, string reqn, XElement extra = null)
        {
            return new XElement("w3s.response",
                new XElement("retval", error == null ? 0 : 1),
                new XElement("retdesc", error ?? ""),
                new XElement("reqn", reqn),
                extra).ToString();
        }
    }
}
