using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BelugaPay;
using Lorbetix.ValsaVel.ClassicDesktop;
using Lorbetix.ValsaVelExampleApp.ClassicDesktop;
using Lorbetix.ValsaVelExampleApp.ClassicDesktop.Properties;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests.App
{
    /// <summary>
    /// The app's own rules, through MainForm's code: its start line (the exe run under mono in a
    /// folder of its own), and its listener as the SDK calls it, on a form whose handle exists so
    /// that the status log is written. The sale goes to the BelugaPay stand-in on a free port,
    /// named by the app's mposTransactionAddress setting, set in memory for the test.
    /// The form writes its files into the current directory; they are removed afterwards.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private const string Track2 = ";4152311234567890=25122010000000000000?";
        private const string ChipTlv = "5A0847617390010101199F2608A1B2C3D4E5F60718"; // pan, ARQC

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            File.Delete("resultados.json");
            File.Delete("device_info.json");
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void StartLineWithFewerThanFourItemsEndsInTheErrorPath()
        {
            Process few = StartApp("150.00,cajero@seldazo.example,Demo1234");
            string result = WaitForResult(few, TimeSpan.FromSeconds(30));
            Assert.NotNull(result);
            JObject error = JObject.Parse(result);
            Assert.Equal("0", (string)error["code"]);
            Assert.StartsWith("Error de conexion: No se están recibiendo los parámetros", (string)error["message"]);

            File.Delete(Path.Combine(_dir, "resultados.json"));
            Process four = StartApp("150.00,cajero@seldazo.example,Demo1234,no");
            Assert.Null(WaitForResult(four, TimeSpan.FromSeconds(6))); // past the USB try and the Bluetooth list
        }

        [Fact]
        public void DeviceInfoIsWrittenWithNullForWhatTheReaderDidNotTell()
        {
            using (MainForm form = new MainForm())
            {
                Listener(form).onReturnDeviceInfo(new Dictionary<string, string> { { "serialNumber", "WP0042" }, { "firmwareVersion", "1.0.3" } });
            }
            JObject info = JObject.Parse(File.ReadAllText("device_info.json"));
            Assert.Equal(28, info.Count);
            Assert.Equal("WP0042", (string)info["serialNumber"]);
            Assert.Equal("1.0.3", (string)info["firmwareVersion"]);
            Assert.Equal(JTokenType.Null, info["uid"].Type);
        }

        [Fact]
        public void SaleAnswerDecidesTheOnlineResultAndIsWrittenToResultados()
        {
            string data = Path.Combine(Path.GetTempPath(), "belugapay-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(data, "{\"users\":[{\"email\":\"caja@example.com\",\"password\":\"p1\",\"idUser\":9,"
                + "\"commerce\":{\"id\":77,\"name\":\"Caja\"}}],\"banks\":[{\"bin\":\"4\",\"name\":\"Banco Cuatro\"}]}");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Settings settings = Settings.Default;
            string shipped = settings.mposTransactionAddress;
            try
            {
                var requests = new StringWriter();
                using (var server = new BelugaPayServer(port, data, TextWriter.Synchronized(requests)))
                {
                    server.Start();
                    settings["mposTransactionAddress"] = server.Address;
                    string token;
                    using (var client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        token = (string)JObject.Parse(client.UploadString(server.Address + "oauth/user/login",
                            "{\"email\":\"caja@example.com\",\"password\":\"p1\"}"))["payload"]["token"];
                    }

                    JObject approved = Sale(token, "150.00", Swiped(Track2), "APPROVED", true);
                    Assert.Equal("200", (string)approved["code"]);
                    Assert.Equal("Aprobado", (string)approved["message"]);
                    Assert.Equal("Banco Cuatro", (string)approved["bank"]);
                    Assert.Equal("415231******7890", (string)approved["pan"]);
                    Assert.Matches("^[0-9]{6}$", (string)approved["auth"]);

                    Assert.Equal("Declinado", (string)Sale(token, "15000.00", Swiped(Track2), "DECLINED", false)["message"]);
                    Assert.Equal("Rechazado", (string)Sale(token, "150.00", Swiped(""), "RECHAZADO", false)["message"]);

                    // The chip card's check-card result sends no sale of its own: one sale, with the online process.
                    int sales = Regex.Matches(requests.ToString(), "/mpos/sale").Count;
                    JObject chip = Sale(token, "150.00", l =>
                    {
                        l.onReturnCheckCardResult(CheckCardResult.INSERTED_CARD, new Dictionary<string, string>());
                        l.onRequestOnlineProcess(ChipTlv);
                    }, "APPROVED", true);
                    Assert.Equal(sales + 1, Regex.Matches(requests.ToString(), "/mpos/sale").Count);
                    Assert.Equal("Aprobado", (string)chip["message"]);
                    Assert.Equal("476173******0119", (string)chip["pan"]);
                    Assert.Equal("Declinado", (string)Sale(token, "15000.00", l => l.onRequestOnlineProcess(ChipTlv), "DECLINED", false)["message"]);
                }
            }
            finally
            {
                settings["mposTransactionAddress"] = shipped;
                File.Delete(data);
            }
        }

        /// <summary>
        /// A card as the SDK reports it (swiped, or a chip asking for the online process), with the
        /// amount, commerce and token that onRequestSetAmount would have read from
        /// transferencia.json; returns resultados.json
        /// after checking the status the answer led to (the branch that sends 8A023030 or
        /// 8A023035) and whether the form counts the sale as approved. It runs on a thread of its
        /// own, so that an answer the app does not know (a message box) fails instead of waiting.
        /// </summary>
        private static JObject Sale(string token, string amount, Action<ValsaVelControllerListener> card, string status, bool approved)
        {
            string log = null;
            bool aprobado = false;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (MainForm form = new MainForm())
                    {
                        IntPtr handle = form.Handle;
                        typeof(MainForm).GetField("isFormLoaded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                        ValsaVelControllerListener listener = Listener(form);
                        Type type = listener.GetType();
                        type.GetField("amount").SetValue(listener, amount);
                        type.GetField("idCommerce").SetValue(listener, "77");
                        type.GetField("token").SetValue(listener, token);

                        card(listener);

                        log = ((RichTextBox)typeof(MainForm).GetField("statusTextBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
                        aprobado = form.aprobado;
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            }) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(30)), "the sale did not end");
            Assert.Null(error);
            Assert.StartsWith(status + Environment.NewLine, log);
            Assert.Equal(approved, aprobado);
            return JObject.Parse(File.ReadAllText("resultados.json"));
        }

        private static Action<ValsaVelControllerListener> Swiped(string track2)
        {
            return l => l.onReturnCheckCardResult(CheckCardResult.SWIPED, new Dictionary<string, string>
            {
                { "formatID", "32" }, { "serviceCode", "201" }, { "encTrack2", track2 }, { "ksn", "FFFF0001" }
            });
        }

        private static ValsaVelControllerListener Listener(MainForm form)
        {
            Type type = typeof(MainForm).GetNestedType("MyValsaVelControllerListener", BindingFlags.NonPublic);
            return (ValsaVelControllerListener)Activator.CreateInstance(type, form);
        }

        private Process StartApp(string startLine)
        {
            Directory.CreateDirectory(_dir);
            return Process.Start(new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\" \"" + startLine + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = _dir
            });
        }

        /// <summary>
        /// resultados.json once the app has written it, or null if it has not within the wait;
        /// the app must still be running either way (its error path waits behind a message box).
        /// </summary>
        private string WaitForResult(Process app, TimeSpan wait)
        {
            string path = Path.Combine(_dir, "resultados.json");
            try
            {
                Stopwatch clock = Stopwatch.StartNew();
                while (clock.Elapsed < wait && !File.Exists(path))
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(200);
                Assert.False(app.HasExited, "the app ended early");
                return File.Exists(path) ? File.ReadAllText(path) : null;
            }
            finally
            {
                if (!app.HasExited)
                {
                    app.Kill();
                }
                app.WaitForExit();
            }
        }
    }
}
