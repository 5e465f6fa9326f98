// Stand-in for the three BelugaPay services that 004's MainForm calls, on one HttpListener at
// 127.0.0.1 (the app's three address settings all point here):
//   POST /oauth/user/login            {"email","password"} checked against the data file's users;
//                                     answers a new token and the user's id, or 401.
//   GET  /api/user/{idUser}/commerce  with "Authorization: Bearer <token>" of that user; answers
//                                     the user's commerce, or 401 / 403.
//   POST /mpos/sale                   with the bearer token, for the token user's commerce (else
//                                     401 / 403); answers Aprobado, Declinado or Rechazado with a
//                                     transaction id, auth code, issuing bank and masked pan.
// Sale rule: a sale without card data (inputMode BANDA without track2, CHIP without EMV tags,
// any other input mode) is Rechazado; else an amount not above 0 or above 10000.00 is
// Declinado; else Aprobado. The pan is read from a plain track 2 or from tag 5A / 57 of the EMV
// tags; the bank is the data file's bank with the longest BIN prefix of it. Transaction ids count
// from 100001; only an approved sale gets an auth code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelugaPay
{
    public class BelugaPayServer : IDisposable
    {
        private class Commerce
        {
            public long id { get; set; }
            public string name { get; set; }
        }

        private class User
        {
            public string email { get; set; }
            public string password { get; set; }
            public long idUser { get; set; }
            public Commerce commerce { get; set; }
        }

        private class Bank
        {
            public string bin { get; set; }
            public string name { get; set; }
        }

        private class Data
        {
            public List<User> users { get; set; } = new List<User>();
            public List<Bank> banks { get; set; } = new List<Bank>();
        }

        private const decimal SaleLimit = 10000.00m;

        private static readonly Regex CommercePath = new Regex("^/api/user/([^/]*)/commerce$");
        private static readonly Regex Track2Pan = new Regex(@"^[;%B]?(\d{12,19})[=D^]");

        private readonly HttpListener _listener = new HttpListener();
        private readonly Data _data;
        private readonly TextWriter _log;
        private readonly object _lock = new object();
        private readonly Dictionary<string, User> _sessions = new Dictionary<string, User>();
        private readonly Random _random = new Random();
        private long _nextTransaction = 100001;
        private Thread _thread;

        public string Address { get; private set; }

        public BelugaPayServer(int port, string dataFile, TextWriter log = null)
        {
            _data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
            _log = log ?? TextWriter.Null;
            Address = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Address);
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status;
            object answer;
            string path = context.Request.Url.AbsolutePath;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Match commerce = CommercePath.Match(path);
                if (context.Request.HttpMethod == "POST" && path == "/oauth/user/login")
                {
                    status = Login(body, out answer);
                }
                else if (context.Request.HttpMethod == "GET" && commerce.Success)
                {
                    status = GetCommerce(context.Request, commerce.Groups[1].Value, out answer);
                }
                else if (context.Request.HttpMethod == "POST" && path == "/mpos/sale")
                {
                    status = Sale(context.Request, body, out answer);
                }
                else
                {
                    status = 404;
                    answer = Error(404, "No encontrado");
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is ArgumentException
                || e is InvalidCastException || e is OverflowException)
            {
                status = 400;
                answer = Error(400, "Solicitud no válida");
            }
            _log.WriteLine("{0} {1} -> {2} {3}", context.Request.HttpMethod, path, status, JsonConvert.SerializeObject(answer));
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object Error(int code, string message)
        {
            return new { code, message };
        }

        private int Login(string body, out object answer)
        {
            JObject login = JObject.Parse(body);
            string email = (string)login["email"];
            string password = (string)login["password"];
            User user = _data.users.FirstOrDefault(u =>
                string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase) && u.password == password);
            if (user == null)
            {
                answer = Error(401, "Usuario o contraseña incorrectos");
                return 401;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (_lock)
            {
                _sessions[token] = user;
            }
            answer = new { code = 200, message = "OK", payload = new { token, idUser = user.idUser } };
            return 200;
        }

        private User Session(HttpListenerRequest request)
        {
            string authorization = request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            {
                return null;
            }
            User user;
            lock (_lock)
            {
                _sessions.TryGetValue(authorization.Substring(7).Trim(), out user);
            }
            return user;
        }

        private int GetCommerce(HttpListenerRequest request, string idUser, out object answer)
        {
            User user = Session(request);
            if (user == null)
            {
                answer = Error(401, "Token no válido");
                return 401;
            }
            if (idUser != user.idUser.ToString(CultureInfo.InvariantCulture))
            {
                answer = Error(403, "El usuario no corresponde al token");
                return 403;
            }
            answer = new { code = 200, message = "OK", payload = new { data = new[] { new { user.commerce.id, user.commerce.name } } } };
            return 200;
        }

        private int Sale(HttpListenerRequest request, string body, out object answer)
        {
            User user = Session(request);
            if (user == null)
            {
                answer = Error(401, "Token no válido");
                return 401;
            }
            JObject sale = JObject.Parse(body);
            if ((long?)sale["idCommerce"] != user.commerce.id)
            {
                answer = Error(403, "El comercio no corresponde al token");
                return 403;
            }
            decimal amount = (decimal?)sale["amount"] ?? 0m;
            string inputMode = (string)sale["inputMode"];
            string track2 = (string)sale["track2"] ?? "";
            string emvTags = (string)sale["encEmvTags"] ?? "";

            bool cardData = inputMode == "BANDA" ? track2.Length > 0
                : inputMode == "CHIP" && emvTags.Length > 0;
            string message = !cardData ? "Rechazado"
                : amount <= 0 || amount > SaleLimit ? "Declinado"
                : "Aprobado";

            Match track = Track2Pan.Match(track2);
            string pan = track.Success ? track.Groups[1].Value : PanFromTlv(emvTags) ?? "";
            Bank bank = _data.banks.Where(b => pan.Length > 0 && pan.StartsWith(b.bin, StringComparison.Ordinal))
                .OrderByDescending(b => b.bin.Length).FirstOrDefault();
            string transactionId;
            string authCode = "";
            lock (_lock)
            {
                transactionId = (_nextTransaction++).ToString(CultureInfo.InvariantCulture);
                if (message == "Aprobado")
                {
                    authCode = _random.Next(0, 1000000).ToString("D6", CultureInfo.InvariantCulture);
                }
            }
            answer = new
            {
                code = 200,
                message,
                data = new
                {
                    transaction = new
                    {
                        transactionId,
                        authCode,
                        issuingBank = bank == null ? "" : bank.name,
                        pan = Mask(pan)
                    }
                }
            };
            return 200;
        }

        private static string Mask(string pan)
        {
            if (pan.Length < 10)
            {
                return new string('*', pan.Length);
            }
            return pan.Substring(0, 6) + new string('*', pan.Length - 10) + pan.Substring(pan.Length - 4);
        }

        /// <summary>
        /// The pan in a BER-TLV hex string: tag 5A, or tag 57 (track 2 equivalent) up to its D.
        /// Constructed tags are searched inside; an odd or cut string gives null.
        /// </summary>
        private static string PanFromTlv(string tlv)
        {
            int i = 0;
            try
            {
                while (i + 4 <= tlv.Length)
                {
                    int first = Convert.ToInt32(tlv.Substring(i, 2), 16);
                    int tagEnd = i + 2;
                    if ((first & 0x1F) == 0x1F)
                    {
                        while ((Convert.ToInt32(tlv.Substring(tagEnd, 2), 16) & 0x80) != 0)
                        {
                            tagEnd += 2;
                        }
                        tagEnd += 2;
                    }
                    string tag = tlv.Substring(i, tagEnd - i).ToUpperInvariant();
                    int length = Convert.ToInt32(tlv.Substring(tagEnd, 2), 16);
                    int valueStart = tagEnd + 2;
                    if (length > 0x80)
                    {
                        int count = length & 0x7F;
                        length = Convert.ToInt32(tlv.Substring(valueStart, count * 2), 16);
                        valueStart += count * 2;
                    }
                    string value = tlv.Substring(valueStart, length * 2).ToUpperInvariant();
                    if (tag == "5A")
                    {
                        return value.TrimEnd('F');
                    }
                    if (tag == "57" && value.IndexOf('D') > 0)
                    {
                        return value.Substring(0, value.IndexOf('D'));
                    }
                    if ((first & 0x20) != 0)
                    {
                        string inner = PanFromTlv(value);
                        if (inner != null)
                        {
                            return inner;
                        }
                    }
                    i = valueStart + length * 2;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (FormatException)
            {
            }
            return null;
        }
    }
}
