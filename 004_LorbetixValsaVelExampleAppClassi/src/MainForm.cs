/*
 * Runs one card payment on a card terminal from a borderless Windows form, taking the amount,
 * login and cashback from the first command-line argument. Start-up timers connect to the terminal
 * over USB and fall back to a Bluetooth serial port, then log in over HTTP, look up the commerce
 * id, save them to transferencia.json and start an EMV transaction. The nested listener receives
 * the controller's callbacks, posts the sale to the transaction server, writes the outcome to
 * resultados.json and reports progress as status strings. appendStatus matches some of those exact
 * strings to update the form and arm the closing timers, so the strings are the link between
 * callbacks and UI.
 */
using Lorbetix.ValsaVel.ClassicDesktop;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Paired with SendMenssage in the two mouse-down handlers, which use them together so the
        /// borderless form can be dragged by its panels.
        /// </summary>
        [DllImport("user32.DLL", EntryPoint = "ReleaseCapture")]
        private static extern void ReleaseCapture();

        /// <summary>
        /// Called only by the mouse-down handlers, right after ReleaseCapture.
        /// </summary>
        [DllImport("user32.DLL", EntryPoint = "SendMessage")]
        private static extern void SendMenssage(IntPtr hwnd, int wmsg, int wrparam, int lparam);



        /// <summary>
        /// Key-mode names; keyMode defaults to DATA_KEY.
        /// </summary>
        internal const string DATA_KEY = "Data Key";
        internal const string DATA_KEY_VAR = "Data Key Var";
        internal const string PIN_KEY_VAR = "PIN Key Var";

        /// <summary>
        /// Encryption-mode names; encryptionMode defaults to CBC.
        /// </summary>
        internal const string ECB = "ECB";
        internal const string CBC = "CBC";


        /// <summary>
        /// Set by promptForAmount only after the controller accepts the amount; the final-confirm
        /// dialog shows this value.
        /// </summary>
        internal String amount = "";
        internal String cashbackAmount = "";
        /// <summary>
        /// Static, so these key strings and their empty encrypted and check-value counterparts are
        /// shared by every MainForm instance rather than held per form.
        /// </summary>
        internal static String masterKey = "MASTER_KEY_PLACEHOLDER";
        internal static String mkskKsn = "1023456789ABCDEFFEDC";
        internal static String pinSessionKey = "PIN_SESSION_KEY_PLACEHOLDER";
        internal static String encryptedPinSessionKey = "";
        internal static String pinKcv = "";
        internal static String dataSessionKey = "DATA_SESSION_KEY_PLACEHOLDER";
        internal static String encryptedDataSessionKey = "";
        internal static String dataKcv = "";
        internal static String trackSessionKey = "TRACK_SESSION_KEY_PLACEHOLDER";
        internal static String encryptedTrackSessionKey = "";
        internal static String trackKcv = "";
        internal static String macSessionKey = "MAC_SESSION_KEY_PLACEHOLDER";
        internal static String encryptedMacSessionKey = "";
        internal static String macKcv = "";
        internal static String qrCodeData = "1234567890ABCDEF";
        internal static int aidCounter = 0;
        internal static bool isDisplayText = true;
        internal static bool isAAMVA = false;
        /// <summary>
        /// Sent as the checkCardMode entry when startEmv builds its request.
        /// </summary>
        private static CheckCardMode checkCardMode = CheckCardMode.SWIPE;
        /// <summary>
        /// Each timeout below is added to the startEmv request as a string only when it is zero or
        /// more; with the current values all seven are sent.
        /// </summary>
        private static int checkCardTimeout = 120;
        private static int setAmountTimeout = 120;
        private static int selectAppTimeout = 120;
        private static int finalConfirmTimeout = 120;
        private static int onlineProcessTimeout = 30;
        private static int pinEntryTimeout = 120;
        private static int selectAccountTypeTimeout = 120;

        /// <summary>
        /// Kept parallel to portInfoComboBox.Items: each scan adds one PortInfo per combo entry in
        /// the same order, so a SelectedIndex can index this list to get the port name.
        /// </summary>
        private List<PortInfo> portInfos = new List<PortInfo> { };

        internal TransactionType transactionType = TransactionType.GOODS;
        internal CurrencyCharacter[] currencyCharacter = new CurrencyCharacter[] { CurrencyCharacter.A, CurrencyCharacter.B, CurrencyCharacter.C };
        public String bdk = "BDK_PLACEHOLDER";
        /// <summary>
        /// Singleton obtained in the constructor; every terminal command goes through it and its
        /// events come back through MyValsaVelControllerListener.
        /// </summary>
        private ValsaVelController valsaVelController;
        /// <summary>
        /// Filled from the device-info callback.
        /// </summary>
        internal String uid = null;
        internal String ksn = "";
        private List<byte[]> receipts;
        internal Boolean isApduEncrypted = true;
        internal String keyMode = DATA_KEY;
        internal String encryptionMode = CBC;
        internal Boolean isPKCS7 = false;
        /// <summary>
        /// Gate for appendStatus: false until Load runs and set false again by timer2 during
        /// shutdown, so late callbacks no longer touch the form.
        /// </summary>
        private bool isFormLoaded = false;
        /// <summary>
        /// Static so the listener can compute elapsed time in onReturnTransactionResult; reset by
        /// each startEmv.
        /// </summary>
        internal static long startTime;
        public bool continuar = false;
        /// <summary>
        /// Set when an APPROVED status arrives; cerrar_sistema then exits at once instead of
        /// running the cancel-and-disconnect sequence on timer2.
        /// </summary>
        public bool aprobado = false;
        public string json_login = null;
        public string oauth_result = "";
        public string payload_result = "";
        /// <summary>
        /// token and idUser come from the login response in timer1_Tick, idCommerce from the
        /// commerce lookup that follows; an empty string means that step did not succeed.
        /// </summary>
        public string token = "";
        public string idCommerce = "";
        public string idUser = "";
        /// <summary>
        /// Set by appendStatus on a USB or Bluetooth connected status; timerinicio checks it on its
        /// fourth tick to decide whether to try Bluetooth.
        /// </summary>
        public bool conexionexitosa = false;
        /// <summary>
        /// Name of the Bluetooth device to look for; loaded from or saved to bbpbt.json.
        /// </summary>
        public string Nombre_Dispositivo = "";
        /// <summary>
        /// ticksinicio counts timerinicio ticks, ticks counts timer1 and tick counts timer2; each
        /// handler acts only on specific counts.
        /// </summary>
        int ticksinicio = 0;
        int ticks = 0;
        int tick3 = 0;
        int tick = 0;
        /// <summary>
        /// Filled from the command-line argument by recibir_argumentos; email and password go to
        /// the login request, monto and Cashback to the transfer file and the amount prompt.
        /// </summary>
        public string email_usu = "";
        public string password_usu = "";
        public string monto = "";
        public string Cashback = "";

        /// <summary>
        /// The controller is a singleton created with a listener bound to this form, so callbacks
        /// can reach the form's fields and methods.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            valsaVelController = ValsaVelController.getInstance(new MyValsaVelControllerListener(this));
            ValsaVelController.setDebugLogEnabled(true);
            this.Text = "SeldaZo ";
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Set before anything that may append status, since appendStatus ignores everything
            // until this flag is true.
            isFormLoaded = true;
            btnconectar.Visible = true;
            btncancelar.Visible = false;
            lblnotificacion.Text = "Cargando...";
            // The 0 to 100 range matches timer3_Tick, which adds 2 per tick and closes the app
            // when the value reaches exactly 100.
            progressBar2.Value = 0;
            progressBar2.Minimum = 0;
            progressBar2.Maximum = 100;
            // The designer creates timer1, timer2 and timerinicio already enabled; stopping all
            // four here keeps them idle until the flow starts them, otherwise timer2 alone would
            // shut the application down after three ticks.
            timer1.Stop();
            timer2.Stop();
            timerinicio.Stop();
            timer3.Stop();
            // Parsing comes last so a missing-argument error can already use the loaded form.
            recibir_argumentos();
        }
        public void recibir_argumentos()
        {
            // GetCommandLineArgs puts the program path at index 0, so the payload is args[1], a
            // single comma-separated string in the order amount, email, password, cashback; for
            // example "150.00,a,b,no" gives four fields.
            string[] args = Environment.GetCommandLineArgs();
            string[] resultArray = (args.Length > 1) ? (args[1]).Split(',') : new string[0];
            // Fields beyond the fourth are ignored; fewer than four writes an error result and
            // schedules the close through error_de_conexion without starting the connection timer.
            if (resultArray.Length >= 4)
            {
                monto = resultArray[0];
                email_usu = resultArray[1];
                password_usu = resultArray[2];
                Cashback = resultArray[3];
                timerinicio.Start();
            }
            else
            {
                var message = "No se están recibiendo los parámetros de inicio de sesión.";
                error_de_conexion(message);
                return;
            }

        }

        /// <summary>
        /// Runs once per second, per the designer interval of 1000 ms.
        /// </summary>
        private void timerinicio_Tick(object sender, EventArgs e)
        {
            ticksinicio++;
            // First tick tries USB; success arrives later as a "USB connected." status, which sets
            // conexionexitosa and starts timer1.
            if (ticksinicio == 1)
            {
                appendStatus("Connecting USB...");
                valsaVelController.startUsb();
            }
            // Three seconds later, if no connection was reported, the Bluetooth path takes over
            // and the timer is disposed; when USB did connect the timer keeps ticking but no later
            // count triggers anything.
            if (ticksinicio == 4)
            {
                if (!conexionexitosa)
                {
                    conn_bt_auto();
                    timerinicio.Dispose();
                }
            }
        }
        /// <summary>
        /// Tries to reconnect automatically to the device named in Nombre_Dispositivo. On a worker
        /// thread it lists serial ports whose PNPDeviceID begins with BTHENUM, or every serial port
        /// name if none, then selects the saved name and connects; if the name is absent it falls
        /// back to emparejar_bt for a manual choice. Combo box changes are marshalled with Invoke,
        /// and any exception ends the scan silently.
        /// </summary>
        private void emparejar_bt_mod()
        {
            lbldispositivo.Text = "Conectando dispositivo...";
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Invoke blocks until the UI thread has cleared both lists, so they start
                    // empty and aligned before new entries are added.
                    portInfoComboBox.Invoke(new MethodInvoker(delegate
                    {
                        portInfoComboBox.Items.Clear();
                        portInfos.Clear();
                        portInfoComboBox.Enabled = false;
                    }));

                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_SerialPort where PNPDeviceID like 'BTHENUM%'");
                    ManagementObjectCollection collection = searcher.Get();

                    foreach (var device in collection)
                    {
                        string deviceID = device["DeviceID"].ToString();
                        string pnpDeviceID = device["PNPDeviceID"].ToString();

                        Console.WriteLine(deviceID + " " + pnpDeviceID);

                        string mac;
                        try
                        {
                            // The address is taken between the last '&' and the last '_': for an
                            // id ending in "&001122334455_C00000000", s lands after the '&' and
                            // the result is "001122334455". If no '_' follows the last '&', the
                            // length is negative, Substring throws and the port is skipped.
                            int s = pnpDeviceID.LastIndexOf('&') + 1;
                            int e = pnpDeviceID.LastIndexOf('_');
                            mac = pnpDeviceID.Substring(s, e - s);
                        }
                        catch
                        {
                            continue; // no mac address, not a bt sps
                        }

                        // A port whose extracted address is all zeros is skipped.
                        if (mac == "000000000000") continue;

                        // The twelve hex digits become six bytes in the given order, and the
                        // device name is looked up from that address.
                        BluetoothAddress ba = BluetoothAddress.CreateFromBigEndian(hexToByteArray(mac));
                        BluetoothDeviceInfo bt = new BluetoothDeviceInfo(ba);

                        string deviceName = bt.DeviceName;

                        // Added to portInfos and the combo box together to keep both lists
                        // index-aligned.
                        portInfos.Add(new PortInfo(deviceID, deviceName));

                        portInfoComboBox.Invoke(new MethodInvoker(delegate
                        {
                            portInfoComboBox.Items.Add(deviceName);
                        }));
                    }

                    // if no paired port, try to find comm port
                    if (portInfoComboBox.Items.Count == 0)
                    {
                        // Fallback when no Bluetooth port was listed: every serial port name is
                        // offered with an empty device name. Invoke is synchronous, so ports[i] is
                        // read before i advances.
                        var ports = SerialPort.GetPortNames();

                        for (int i = 0; i < ports.Length; i++)
                        {
                            portInfos.Add(new PortInfo(ports[i], ""));

                            portInfoComboBox.Invoke(new MethodInvoker(delegate
                            {
                                portInfoComboBox.Items.Add(ports[i]);
                            }));
                        }

                    }

                    // Contains runs on the worker thread against the names just added; only an
                    // exact name match leads to an automatic connection.
                    if (portInfoComboBox.Items.Contains(Nombre_Dispositivo))
                    {
                        portInfoComboBox.SelectedText = Nombre_Dispositivo;
                        portInfoComboBox.Invoke(new MethodInvoker(delegate
                        {
                            // Setting SelectedItem raises SelectedIndexChanged, which runs
                            // portInfoComboBox_SelectedIndexChanged_1 for the same item before
                            // this delegate continues.
                            portInfoComboBox.SelectedItem = Nombre_Dispositivo;
                            if (portInfoComboBox.Items.Count == 0)
                            {
                                portInfoComboBox.Text = "No se encontraron dispositivos";
                                searchPairedBtDevicesButton.Visible = true;
                                btnconbt.Visible = true;
                            }
                            else
                            {
                                // The selected index maps into portInfos to get the COM port name
                                // passed to connectBT; success is reported later by onBTConnected.
                                if (portInfoComboBox.SelectedIndex >= 0)
                                {
                                    appendStatus("Connecting Bluetooth...");
                                    valsaVelController.connectBT(portInfos[portInfoComboBox.SelectedIndex].portName);
                                }
                                else
                                {
                                    MessageBox.Show("No ha seleccionado un dispositivo Bluetooth");
                                }
                            }
                        }));

                    }
                    else
                    {
                        // Starts a fresh scan on another thread that leaves the choice to the
                        // user.
                        MessageBox.Show("No se encontró el dispositivo. Favor de seleccionar uno nuevo");
                        emparejar_bt();
                    }
                }
                catch
                {

                }
            });


            thread.Start();
        }
        /// <summary>
        /// Reads the last chosen device from bbpbt.json in the working directory; with no file or
        /// an empty name it falls back to the manual list, otherwise it shows the Bluetooth group
        /// and tries the saved device.
        /// </summary>
        private void conn_bt_auto()
        {
            string path = "bbpbt.json";
            if (File.Exists(path))
            {
                //Nombre del Dipositivo
                using (StreamReader file = File.OpenText(path))
                {
                    string text2 = file.ReadToEnd();
                    BTconn btconn = JsonConvert.DeserializeObject<BTconn>(text2);
                    Nombre_Dispositivo = btconn.Nombre_Dispositivo;
                }
                if (String.IsNullOrEmpty(Nombre_Dispositivo))
                {
                    conn_bt();
                }
                else
                {
                    gbbt.Visible = true;
                    emparejar_bt_mod();
                }
            }
            else
            {
                conn_bt();
            }
        }
        /// <summary>
        /// Manual path: updates the labels, starts a scan and shows the Bluetooth group so the user
        /// can pick a port.
        /// </summary>
        private void conn_bt()
        {
            lbldispositivo.Text = "Seleccione un dispositivo";
            lblnotificacion.Text = "No se ha encotrado el dispositivo,\r\nInténtelo de nuevo.";
            emparejar_bt();
            gbbt.Visible = true;
        }
        /// <summary>
        /// Runs every second once a connection is reported. Tick 1 asks for device info, which
        /// fills the serial number the sale request needs; tick 3 logs in, looks up the commerce,
        /// writes transferencia.json and starts EMV. progressBar1 has maximum 4, so the three
        /// increments stay in range.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            ticks++;
            progressBar1.Value++;
            if (ticks == 1)
            {
                btnconectar.Visible = false;
                btncancelar.Visible = false;
                setStatus("Getting device info...");
                // The answer arrives in onReturnDeviceInfo, which stores serialNumber and writes
                // device_info.json before the EMV transaction starts two ticks later.
                valsaVelController.getDeviceInfo();
            }
            if (ticks == 3)
            {
                // Stopped first so the blocking HTTP calls below cannot be re-entered by further
                // ticks.
                timer1.Stop();

                try
                {
                    // Forces TLS 1.2 for this and every later request in the process.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.oauthAddress + "oauth/user/login");
                    request.ContentType = "application/json";
                    request.Method = "POST";
                    using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                    {
                        // Body is JSON with the email and password taken from the command line.
                        datoslogin post = new datoslogin
                        {
                            email = (email_usu),
                            password = (password_usu)
                        };
                        json_login = JsonConvert.SerializeObject(post);
                        streamWriter.Write(json_login);
                    }
                    // GetResponse throws WebException for error status codes, which the catch
                    // below handles.
                    var response = (HttpWebResponse)request.GetResponse();
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        oauth_result = sr.ReadToEnd();
                        // token and idUser are read from the payload object of the login response.
                        Elements resultados = JsonConvert.DeserializeObject<Elements>(oauth_result);
                        token = resultados.payload.token.ToString();
                        idUser = resultados.payload.idUser.ToString();

                    }
                }
                catch (WebException wex)
                {
                    // For an HTTP error status the server's body is shown next to the status
                    // description; every WebException then records a connection error and arms the
                    // close timer.
                    if (wex.Status == WebExceptionStatus.ProtocolError)
                    {
                        var response = wex.Response as HttpWebResponse;
                        if (response != null)
                        {
                            string responseFromServer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                            string error = String.Format("{0} {1}", response.StatusDescription, responseFromServer);
                            MessageBox.Show(error);

                        }
                    }
                    var message = "Error al momento de iniciar sesión.";
                    error_de_conexion(message);
                }
                // The commerce lookup runs only when both values are present; otherwise the user
                // just sees a message.
                if (String.IsNullOrEmpty(token) || String.IsNullOrEmpty(idUser))
                {
                    MessageBox.Show("Error generando el token de la transacción.");
                }
                else
                {
                    try
                    {

                        // Uses the bearer token from the login; the commerce id is taken from the
                        // first element of payload.data.
                        HttpWebRequest request2 = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.mposDashboardAddress + "api/user/" + idUser + "/commerce");
                        request2.Headers["Authorization"] = "Bearer " + token;
                        var response2 = (HttpWebResponse)request2.GetResponse();
                        using (StreamReader sr2 = new StreamReader(response2.GetResponseStream()))
                        {
                            payload_result = sr2.ReadToEnd();
                            dynamic payload = JsonConvert.DeserializeObject(payload_result);
                            idCommerce = payload.payload.data[0].id.ToString();
                        }

                    }
                    catch (WebException wex)
                    {
                        if (wex.Status == WebExceptionStatus.ProtocolError)
                        {
                            var response = wex.Response as HttpWebResponse;
                            if (response != null)
                            {
                                string responseFromServer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                                string error = String.Format("{0} {1}", response.StatusDescription, responseFromServer);
                                MessageBox.Show(error);

                            }
                        }
                        var message = "Error al momento de crear el token de autorización.";
                        error_de_conexion(message);
                    }

                }
                // The EMV transaction starts only when a commerce id was obtained; otherwise
                // timer1 stays stopped and the run ends only through the close timer or the user.
                if (!String.IsNullOrEmpty(idCommerce))
                {
                    string json_transferencia = null;
                    // Fields a to d hold amount, commerce id, token and cashback;
                    // onRequestSetAmount reads the same file back into the listener, so this write
                    // must happen before startEmv.
                    transferir post = new transferir
                    {
                        a = monto,
                        b = idCommerce,
                        c = token,
                        d = Cashback
                    };
                    json_transferencia = JsonConvert.SerializeObject(post);
                    string path = "transferencia.json";
                    File.WriteAllText(path, json_transferencia);
                    // Disposed rather than stopped, so this tick sequence cannot run again.
                    timer1.Dispose();
                    ticks = 0;
                    progressBar1.Visible = false;

                    setStatus("Starting EMV...");
                    startEmv();

                }

            }

        }

        /// <summary>
        /// Same as appendStatus; callers use either name.
        /// </summary>
        private void setStatus(String s)
        {
            appendStatus(s);
        }

        /// <summary>
        /// Prepends s to the log and, for certain exact strings, changes the form: connection
        /// states, PIN prompt, card prompt and the final results that enable timer3. Callbacks
        /// report through here, so changing a status string where it is produced silently breaks
        /// the matching branch. All work runs on the UI thread through Invoke.
        /// </summary>
        private void appendStatus(String s)
        {
            if (!isFormLoaded) return;

            this.Invoke(new MethodInvoker(delegate
            {
                try
                {
                    // Checked again inside the delegate because timer2 may clear the flag between
                    // the call and its execution.
                    if (!isFormLoaded) return;

                    // Once the log reaches 100000 characters it is emptied before the new line
                    // goes in, bounding its size.
                    if (statusTextBox.Text.Length >= 100000)
                    {
                        statusTextBox.Text = "";
                    }

                    // Newest status goes on top.
                    statusTextBox.Text = s + Environment.NewLine + statusTextBox.Text;

                    // Either connection message starts timer1, which drives device info, login and
                    // EMV, and hides the connect buttons and the Bluetooth group.
                    if (s == "USB connected." || s == "Bluetooth connected.")
                    {
                        conexionexitosa = true;
                        lblnotificacion.Text = "Terminal Electrónica conectada.";
                        btnconectar.Visible = false;
                        btnconbt.Visible = false;
                        gbbt.Visible = false;
                        timer1.Start();
                    }
                    else if (s == "USB disconnected" && isFormLoaded)
                    {
                        lblnotificacion.Text = "La Terminal electrónica no está conectada.";
                        btnconectar.Visible = true;
                    }
                    else if (s == "Enter PIN:")
                    {
                        lblnotificacion.Text = "Ingrese su PIN.";
                        btncancelar.Visible = true;
                    }
                    else if (s == "SWIPE_OR_INSERT")
                    {
                        // Matches only a bare status; onRequestDisplayText output carries a
                        // language suffix, so this compares against strings like the card mode
                        // name onWaitingForCard reports.
                        lblnotificacion.Text = "Inserte o deslice la tarjeta.";
                    }
                    else if (s == "PIN_OK, en")
                    {
                        // Matches the text onRequestDisplayText builds, display text plus ", "
                        // plus the language, for a PIN_OK prompt in language "en".
                        lblnotificacion.Text = "PIN Correcto.";
                    }
                    else if (s == "APPROVED")
                    {
                        // Each final result arms timer3, which closes the app about five seconds
                        // later; only APPROVED sets aprobado, so the close skips the cancel
                        // sequence.
                        lblnotificacion.Text = "Aprobado, cerrando conexión";
                        aprobado = true;
                        timer3.Enabled = true;
                        btncancelar.Visible = false;


                    }
                    else if (s == "DECLINED")
                    {
                        lblnotificacion.Text = "Declinado, cerrando conexión.";
                        timer3.Enabled = true;

                    }
                    else if (s == "RECHAZADO")
                    {
                        lblnotificacion.Text = "Rechazado, cerrando conexión.";
                        timer3.Enabled = true;

                    }
                    else if (s == "OTRO")
                    {
                        lblnotificacion.Text = "Error de conexión con el servidor, \r\nCerrando conexión.";
                        timer3.Enabled = true;

                    }
                    else if (s == "TERMINATED" || s == "Cancel check card success")
                    {
                        // "TERMINATED" can come through the transaction result callback and the
                        // other text from onReturnCancelCheckCardResult; both write the
                        // cancellation result file before closing.
                        lblnotificacion.Text = "Operación Cancelada. \r\nCerrando conexión";
                        this.cancelado_por_usuario();
                        btncancelar.Visible = false;
                        timer3.Enabled = true;
                    }
                }
                catch (ObjectDisposedException) { }
            }));
        }
        /// <summary>
        /// Overwrites resultados.json with code "0" and a user-cancel message; that file carries
        /// the run's result.
        /// </summary>
        private void cancelado_por_usuario()
        {
            resultado_req post = new resultado_req
            {
                code = "0",
                message = "Cancelado por el usuario",
                transactionID = "",
                bank = "",
                pan = ""

            };
            string json_resultado = JsonConvert.SerializeObject(post);
            string path_resultado = "resultados.json";
            File.WriteAllText(path_resultado, json_resultado);
        }
        /// <summary>
        /// Overwrites resultados.json with code "0" and the given message, tells the user, and
        /// enables timer3 so the app closes after the progress bar fills. It touches the label
        /// directly, so it must run on the UI thread.
        /// </summary>
        private void error_de_conexion(string mensaje)
        {
            resultado_req post = new resultado_req
            {
                code = "0",
                message = "Error de conexion: " + mensaje,
                transactionID = "",
                bank = "",
                pan = ""

            };
            string json_resultado = JsonConvert.SerializeObject(post);
            string path_resultado = "resultados.json";
            File.WriteAllText(path_resultado, json_resultado);
            MessageBox.Show("Error de conexión con el servidor, \r\nCerrando conexión.");
            lblnotificacion.Text = "Error de conexión con el servidor, \r\ncerrando conexión.";
            timer3.Enabled = true;
        }
        /// <summary>
        /// timer3 keeps the default 100 ms interval, so adding 2 per tick reaches 100 after 50
        /// ticks, about five seconds.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            progressBar2.Visible = true;
            progressBar2.Value += 2;
            // Exactly 100 is reachable since progressBar2 starts at 0 and steps by 2.
            if (progressBar2.Value == 100)
            {
                timer3.Stop();
                cerrar_sistema();

            }
        }
        /// <summary>
        /// Builds the start request: START option, terminal time, display-text flag, card mode and
        /// the non-negative timeouts as strings. The terminal's next steps come back as listener
        /// callbacks such as onRequestSetAmount, the card events and the online-process request.
        /// </summary>
        internal void startEmv()
        {
            startTime = Utils.CurrentTimeMillis();
            // Twelve digits, two each for year, month, day, hour on the 24-hour clock, minute and
            // second.
            String terminalTime = DateTime.Now.ToString("yyMMddHHmmss");
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.put("emvOption", EmvOption.START);
            data.put("terminalTime", terminalTime);
            data.put("enableDisplayText", isDisplayText);
            data.put("checkCardMode", checkCardMode);

            if (checkCardTimeout >= 0) data.put("checkCardTimeout", checkCardTimeout + "");
            if (setAmountTimeout >= 0) data.put("setAmountTimeout", setAmountTimeout + "");
            if (selectAppTimeout >= 0) data.put("selectApplicationTimeout", selectAppTimeout + "");
            if (finalConfirmTimeout >= 0) data.put("finalConfirmTimeout", finalConfirmTimeout + "");
            if (onlineProcessTimeout >= 0) data.put("onlineProcessTimeout", onlineProcessTimeout + "");
            if (pinEntryTimeout >= 0) data.put("pinEntryTimeout", pinEntryTimeout + "");
            if (selectAccountTypeTimeout >= 0) data.put("selectAccountTypeTimeout", selectAccountTypeTimeout + "");

            valsaVelController.startEmv(data);
        }

        /// <summary>
        /// Only mode 0 does anything. Sends the command-line amount and cashback to the terminal;
        /// the fields used later by the final-confirm dialog are updated only if the controller
        /// accepts them, and a refusal ends the run through error_de_conexion.
        /// </summary>
        internal void promptForAmount(int mode)
        {
            if (mode == 0)
            {
                lblnotificacion.Text = "Por favor, confirme el monto en la \r\nTerminal Electrónica.";
                // "no" and an empty value both mean no cashback and are sent as an empty string.
                if(Cashback == "no" || String.IsNullOrEmpty(Cashback))
                {
                    Cashback = "";
                }
                // These locals shadow the fields of the same name; the fields are assigned through
                // this only after success.
                var amount = monto;
                var cashbackAmount = Cashback;
                String currencyCode = "484";
                CurrencyCharacter[] currencyCharacters = new CurrencyCharacter[] { CurrencyCharacter.DOLLAR };
                var transactionType = TransactionType.GOODS;

                Dictionary<string, object> data = new Dictionary<string, object>();

                data.put("amount", amount);
                data.put("cashbackAmount", cashbackAmount);
                data.put("transactionType", transactionType);
                data.put("currencyCode", currencyCode);
                data.put("currencyCharacters", currencyCharacters);

                Boolean isSuccess = valsaVelController.setAmount(data);
                if (isSuccess)
                {
                    this.amount = amount;
                    this.cashbackAmount = cashbackAmount;
                    this.transactionType = transactionType;
                    this.currencyCharacter = currencyCharacters;
                    setStatus("Please confirm amount on WisePad");
                }
                else
                {
                    error_de_conexion("No se pudo establecer el monto en la Terminal Electrónica.");
                }
            }
        }
        /// <summary>
        /// Graceful shutdown at one-second ticks: clearing isFormLoaded first keeps callbacks such
        /// as the cancel result from updating the form or writing the cancellation file again. Tick
        /// 1 cancels any card read, tick 2 stops USB if that is the connection mode, tick 3 exits.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            isFormLoaded = false;
            tick++;
            if (tick == 1)
            {

                lblnotificacion.Text = "Cerrando...";
                valsaVelController.cancelCheckCard();

            }
            if (tick == 2)
            {
                if (valsaVelController.getConnectionMode() == ConnectionMode.USB)
                {
                    valsaVelController.stopUsb();
                }

            }
            if (tick == 3)
            {
                timer2.Dispose();
                Application.Exit();

            }
        }
        /// <summary>
        /// Converts pairs of hex digits to bytes: "A1B2" gives {0xA1, 0xB2}. An odd trailing digit
        /// is ignored and a non-hex pair throws FormatException, which in the scans ends the whole
        /// listing.
        /// </summary>
        private static byte[] hexToByteArray(string hex)
        {
            byte[] array = new byte[hex.Length / 2];
            for (int i = 0; i < array.Length; ++i)
            {
                array[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return array;
        }

        /// <summary>
        /// Shows the name of every key pressed; F6 runs the normal close.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            string pressedkey = e.KeyCode.ToString();
            MessageBox.Show(pressedkey);
            if (pressedkey == "F6")
            {
                cerrar_sistema();
            }

        }

        /// <summary>
        /// Hides the Bluetooth group; the chevron icon in the group's corner is wired here.
        /// </summary>
        private void iconPictureBox1_Click_1(object sender, EventArgs e)
        {
            gbbt.Visible = false;
        }

        private void btnconbt_Click(object sender, EventArgs e)
        {
            gbbt.Visible = true;
        }

        private void searchPairedBtDevicesButton_Click(object sender, EventArgs e)
        {
            emparejar_bt();
        }
        /// <summary>
        /// Manual Bluetooth scan. Same listing as emparejar_bt_mod on a worker thread, but it only
        /// fills the combo box and enables it when entries exist; the user's selection then
        /// triggers portInfoComboBox_SelectedIndexChanged_1, which saves and connects. With nothing
        /// found it shows the search and Bluetooth buttons so the user can retry.
        /// </summary>
        private void emparejar_bt()
        {
            lbldispositivo.Text = "Seleccione un dispositivo:";
            Thread thread = new Thread(() =>
            {
                try
                {
                    portInfoComboBox.Invoke(new MethodInvoker(delegate
                    {
                        portInfoComboBox.Items.Clear();
                        portInfos.Clear();
                        portInfoComboBox.Enabled = false;
                        portInfoComboBox.Text = "Buscando dispositivos...";
                    }));

                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_SerialPort where PNPDeviceID like 'BTHENUM%'");
                    ManagementObjectCollection collection = searcher.Get();

                    foreach (var device in collection)
                    {
                        string deviceID = device["DeviceID"].ToString();
                        string pnpDeviceID = device["PNPDeviceID"].ToString();

                        Console.WriteLine(deviceID + " " + pnpDeviceID);

                        string mac;
                        try
                        {
                            // Same address extraction as in emparejar_bt_mod, with the same skip
                            // when the id has no '_' after its last '&'.
                            int s = pnpDeviceID.LastIndexOf('&') + 1;
                            int e = pnpDeviceID.LastIndexOf('_');
                            mac = pnpDeviceID.Substring(s, e - s);
                        }
                        catch
                        {
                            continue; // no mac address, not a bt sps
                        }

                        if (mac == "000000000000") continue;

                        BluetoothAddress ba = BluetoothAddress.CreateFromBigEndian(hexToByteArray(mac));
                        BluetoothDeviceInfo bt = new BluetoothDeviceInfo(ba);

                        string deviceName = bt.DeviceName;

                        portInfos.Add(new PortInfo(deviceID, deviceName));

                        portInfoComboBox.Invoke(new MethodInvoker(delegate
                        {
                            portInfoComboBox.Items.Add(deviceName);
                        }));
                    }

                    // if no paired port, try to find comm port
                    if (portInfoComboBox.Items.Count == 0)
                    {
                        // Fallback offering each serial port name; index alignment with portInfos
                        // holds as in emparejar_bt_mod.
                        var ports = SerialPort.GetPortNames();

                        for (int i = 0; i < ports.Length; i++)
                        {
                            portInfos.Add(new PortInfo(ports[i], ""));

                            portInfoComboBox.Invoke(new MethodInvoker(delegate
                            {
                                portInfoComboBox.Items.Add(ports[i]);
                            }));
                        }
                    }

                    portInfoComboBox.Invoke(new MethodInvoker(delegate
                    {
                        // Checked on the UI thread after all additions, so the count is final.
                        if (portInfoComboBox.Items.Count == 0)
                        {
                            portInfoComboBox.Text = "No se encontraron dispositivos";
                            searchPairedBtDevicesButton.Visible = true;
                            btnconbt.Visible = true;
                        }
                        else
                        {
                            portInfoComboBox.Text = "";
                            portInfoComboBox.Enabled = true;
                        }
                    }));
                }
                catch
                {

                }
            });


            thread.Start();
        }

        /// <summary>
        /// Saves the chosen name to bbpbt.json so the next launch can reconnect to it through
        /// conn_bt_auto, then connects. Also runs when emparejar_bt_mod selects the saved item in
        /// code.
        /// </summary>
        private void portInfoComboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // Clearing the items can leave no selection; nothing is done then.
            if (portInfoComboBox.SelectedItem == null) return;
            Nombre_Dispositivo = portInfoComboBox.SelectedItem.ToString();
            if (String.IsNullOrEmpty(Nombre_Dispositivo))
            {
                MessageBox.Show("Seleccione otro dispositivo.");
            }
            else
            {
                string json_bt = null;
                string path = "bbpbt.json";
                BTconn post = new BTconn
                {
                    Nombre_Dispositivo = Nombre_Dispositivo,
                };
                json_bt = JsonConvert.SerializeObject(post);
                File.WriteAllText(path, json_bt);
                btn_conectar();

            }
        }

        /// <summary>
        /// Looks up the port name in portInfos by the combo's SelectedIndex, relying on both lists
        /// being filled in the same order.
        /// </summary>
        private void btn_conectar()
        {
            if (portInfoComboBox.SelectedIndex >= 0)
            {
                appendStatus("Connecting Bluetooth...");
                valsaVelController.connectBT(portInfos[portInfoComboBox.SelectedIndex].portName);
            }
            else
            {
                MessageBox.Show("No ha seleccionado un dispositivo Bluetooth");
            }
        }

        private void btnmin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void btnclose_Click(object sender, EventArgs e)
        {
            cerrar_sistema();
        }
        /// <summary>
        /// Overwrites transferencia.json with a serialized empty string, so the token and commerce
        /// id no longer remain in it, then exits at once when approved or otherwise through
        /// timer2's cancel and USB-stop sequence.
        /// </summary>
        void cerrar_sistema()
        {
            string json_transferencia = "";
            string contenido = JsonConvert.SerializeObject(json_transferencia);
            string path = "transferencia.json";
            File.WriteAllText(path, contenido);

            if (!aprobado)
            {
                timer2.Start();
            }
            else
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Manual USB attempt; success is reported as "USB connected.", which starts timer1.
        /// </summary>
        private void btnentrar_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Conectando por vía USB, verifique que el cable esté conectado y la terminal esté encendida.");
            gbbt.Visible = false;
            appendStatus("Connecting USB...");
            valsaVelController.startUsb();
        }

        /// <summary>
        /// Writes the cancellation result right away; the terminal's confirmation later arrives as
        /// "Cancel check card success" and makes appendStatus close the app.
        /// </summary>
        private void btncancelar_Click(object sender, EventArgs e)
        {
            setStatus("Cancelling check card...");
            valsaVelController.cancelCheckCard();
            cancelado_por_usuario();
        }

        /// <summary>
        /// Lets the user drag the borderless window by this panel.
        /// </summary>
        private void pnlfichaexerno_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMenssage(this.Handle, 0x112, 0xf012, 0);
        }

        /// <summary>
        /// Same drag behaviour for the header panel.
        /// </summary>
        private void pnlencabezado_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMenssage(this.Handle, 0x112, 0xf012, 0);

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Receives the controller's callbacks for this form. It turns them into status strings
        /// through appendStatus, keeps the device and card data the sale request needs, and posts
        /// the sale to the transaction server. Its own amount, commerce id, token and cashback come
        /// from transferencia.json, not from the form's fields.
        /// </summary>
        private class MyValsaVelControllerListener : ValsaVelControllerListener
        {
            /// <summary>
            /// Monitor object used only by startDelay.
            /// </summary>
            private readonly Object sharedMonitor = new Object();
            private readonly int DELAY_CONSTANT = 2000;
            private MainForm mainForm = null;
            public string vendorID = "";
            public string uid = "";
            public string trackKsn = "";
            public string terminalSettingVersion = "";
            public string serialNumber = "";
            public string sdkVersion = "";
            public string productID = "";
            public string productId = "";
            public string pinKsn = "";
            public string macKsn = "";
            public string isUsbConnected = "";
            public string isSupportedTrack3 = "";
            public string isSupportedTrack2 = "";
            public string isSupportedTrack1 = "";
            public string isSupportedNfc = "";
            public string isCharging = "";
            public string hardwareVersion = "";
            public string formatID_json = "";
            public string firmwareVersion = "";
            public string firmwareID = "";
            public string emvKsn = "";
            public string deviceSettingVersion = "";
            public string caKeyVersion = "";
            public string bootloaderVersion = "";
            public string bootloaderID = "";
            public string bID = "";
            public string batteryPercentage = "";
            public string batteryLevel = "";

            /// <summary>
            /// Keeps the form so callbacks can report status and reach its controller.
            /// </summary>
            public MyValsaVelControllerListener(MainForm mainForm)
            {
                this.mainForm = mainForm;
            }
            /// <summary>
            /// Blocks the calling thread for up to delayInMs; Monitor.Wait releases the lock while
            /// waiting and returns early only if another thread pulses sharedMonitor.
            /// </summary>
            public void startDelay(int delayInMs)
            {
                lock (sharedMonitor)
                {
                    Monitor.Wait(sharedMonitor, delayInMs);
                }
            }
            /// <summary>
            /// US English format, 12-hour clock with milliseconds and AM/PM, used to stamp every
            /// callback line.
            /// </summary>
            internal string getCurrentTime()
            {
                return DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt", new System.Globalization.CultureInfo("en-US"));
            }

            internal void setStatus(String s)
            {
                mainForm.appendStatus(s);
            }

            /// <summary>
            /// Only a keypad source produces the "Enter PIN:" status that makes appendStatus prompt
            /// the user and show the cancel button.
            /// </summary>
            void ValsaVelControllerListener.onRequestPinEntry(PinEntrySource pinEntrySource)
            {
                setStatus("(" + getCurrentTime() + ") [onRequestPinEntry]");
                setStatus("PIN entry source: " + pinEntrySource);

                if (pinEntrySource == PinEntrySource.KEYPAD)
                {
                    setStatus("Enter PIN:");
                }
            }



            /// <summary>
            /// The dialog runs modally on the UI thread through Invoke and its answer goes back to
            /// the terminal; if the dialog closes with any other exit state, no result is sent.
            /// </summary>
            void ValsaVelControllerListener.onRequestFinalConfirm()
            {
                setStatus("(" + getCurrentTime() + ") [onRequestFinalConfirm]");
                mainForm.Invoke(new MethodInvoker(delegate
                {
                    String text = "Monto: $" + mainForm.amount;
                    FinalConfirmForm finalConfirm = new FinalConfirmForm(text);
                    finalConfirm.ShowDialog(mainForm);
                    if (finalConfirm.exitState == FinalConfirmForm.ExitState.CANCEL)
                    {
                        mainForm.valsaVelController.sendFinalConfirmResult(false);
                    }
                    else if (finalConfirm.exitState == FinalConfirmForm.ExitState.SET)
                    {
                        mainForm.valsaVelController.sendFinalConfirmResult(true);
                    }
                }));
            }


            void ValsaVelControllerListener.onUsbConnected()
            {
                setStatus("(" + getCurrentTime() + ") [onUsbConnected]");

                setStatus("USB connected.");
            }
            void ValsaVelControllerListener.onRequestDisplayText(DisplayText displayText, String displayTextLanguage)
            {
                setStatus("(" + getCurrentTime() + ") [onRequestDisplayText]");
                setStatus(displayText.ToString() + ", " + displayTextLanguage);
            }

            /// <summary>
            /// Chip-transaction values from the online-process TLV: value_9F27 and ARQC hold tags
            /// 9F27 and 9F26, value_tlv the whole TLV sent as encEmvTags, and inputmode is "CHIP"
            /// or "BANDA".
            /// </summary>
            public string value_9F27 = "";
            //VARIABLES NUEVAS PARA ANALIZAR LA RESPUESTA DEL SERVIDOR
            public string ARQC = "";
            public string value_tlv = "";
            public string inputmode = "";
            /// <summary>
            /// Chip path: records the TLV, logs its decoded tags in sorted order, posts the sale
            /// and answers the terminal according to the server's code and message.
            /// </summary>
            void ValsaVelControllerListener.onRequestOnlineProcess(string tlv)
            {
                value_tlv = tlv;
                inputmode = "CHIP";
                setStatus("(" + getCurrentTime() + ") [onRequestOnlineProcess]");
                string result = "Online process requested" + Environment.NewLine;

                Dictionary<String, String> decodeData = ValsaVelController.decodeTlv(tlv);
                var arr = decodeData.Keys.ToList();
                arr.Sort();
                foreach (string key in arr)
                {
                    // A tag containing a lowercase letter is skipped only when its all-uppercase
                    // form is also present, so each tag is listed once.
                    if (Regex.Match(key, ".*[a-z].*").Success && decodeData.ContainsKey(key.ToUpper()))
                    {
                        // non-capital tags have their captial equivalents, skip it
                        continue;
                    }
                    string res = decodeData[key];
                    result += key + ": " + res + Environment.NewLine;
                    if (key == "9F27")
                    {
                        value_9F27 = res;
                    }
                    if (key == "9F26")
                    {
                        ARQC = res;
                    }
                }
                setStatus(result);
                var resultado = send_request();
                // Approval needs both code "200" and message "Aprobado"; decline and rejection are
                // recognized by message alone and answered with the same value. Any other result
                // sends no online result and shows the message, while the "OTRO" status arms the
                // close.
                if (resultado[0] == "200" && resultado[1] == "Aprobado")
                {
                    mainForm.valsaVelController.sendOnlineProcessResult("8A023030");
                    setStatus("APPROVED");

                }

                else if (resultado[1] == "Declinado")
                {
                    setStatus("DECLINED");
                    //Responder DECLINE
                    mainForm.valsaVelController.sendOnlineProcessResult("8A023035");

                }

                else if (resultado[1] == "Rechazado")
                {
                    setStatus("RECHAZADO");
                    //Responder Decline
                    mainForm.valsaVelController.sendOnlineProcessResult("8A023035");

                }

                else
                {
                    setStatus("OTRO");
                    MessageBox.Show("Error: " + resultado[1]);
                }
            }
            /// <summary>
            /// Swipe data from onReturnCheckCardResult, and the sale fields loaded from
            /// transferencia.json by onRequestSetAmount.
            /// </summary>
            public string encTrack1 = "";
            public string encTrack2 = "";
            public string ksn = "";
            public string amount = "";
            public string idCommerce = "";
            public string token = "";
            public string Cashback = "";
            private string mpos_result = "";
            /// <summary>
            /// Posts the sale and returns six strings: code, message, transaction id, auth code,
            /// issuing bank and PAN. Every call also overwrites resultados.json with them. Failures
            /// do not throw out of here: a WebException yields code "0" and "Error de conexion",
            /// any other exception keeps values already read and fills the rest with defaults.
            /// </summary>
            private string[] send_request()
            {
                string[] values = new string[6];
                try
                {
                    HttpWebRequest hit = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.mposTransactionAddress + "mpos/sale");
                    hit.ContentType = "application/json";
                    hit.Headers["Authorization"] = "Bearer " + token;
                    hit.Method = "POST";
                    using (var streamWriter = new StreamWriter(hit.GetRequestStream()))
                    {
                        // Swipes carry no cryptogram, so a single "." is sent in its place.
                        if (inputmode == "BANDA")
                        {
                            ARQC = ".";
                        }
                        // amount and idCommerce are parsed here; text that does not parse, such as
                        // an empty amount, throws and ends in the generic catch. Double.Parse uses
                        // the current culture, so "150.50" reads as 150.5 only where '.' is the
                        // decimal separator. serialNumber must already be set by
                        // onReturnDeviceInfo.
                        request post = new request
                        {
                            amount = Double.Parse(amount),
                            arqc = ARQC,
                            codeL = serialNumber,
                            data = "",
                            encEmvTags = value_tlv,
                            geoLatitude = (0.000000),
                            geoLongitude = (0.000000),
                            payNum = (0),
                            interest = false,
                            serialNum = serialNumber,
                            track1 = encTrack1,
                            track2 = encTrack2,
                            ksn = ksn,
                            hook = false,
                            idCommerce = Int32.Parse(idCommerce),
                            inputMode = inputmode,
                            readerType = "BLUETOOTH_PIN_PAD",
                            tip = (0.0)
                        };
                        string json_transferencia = JsonConvert.SerializeObject(post);
                        streamWriter.Write(json_transferencia);
                    }
                    var response = (HttpWebResponse)hit.GetResponse();
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        mpos_result = streamReader.ReadToEnd();

                        dynamic dcs = JsonConvert.DeserializeObject(mpos_result);

                        // Fields are read in order; if a later path such as data.transaction is
                        // missing the binder throws, and the values already set survive in the
                        // generic catch.
                        values[0] = (dcs.code).ToString();
                        values[1] = dcs.message.ToString();
                        values[2] = dcs.data.transaction.transactionId.ToString();
                        values[3] = dcs.data.transaction.authCode.ToString();
                        values[4] = dcs.data.transaction.issuingBank.ToString();
                        values[5] = dcs.data.transaction.pan.ToString();
                    }
                }

                catch (WebException wex)
                {
                    // All six are overwritten, so the caller sees the connection-error message
                    // rather than any partial response.
                    values[0] = "0";
                    values[1] = "Error de conexion";
                    values[2] = "0";
                    values[3] = "0";
                    values[4] = "0";
                    values[5] = "0";
                    {
                        if (wex.Status == WebExceptionStatus.ProtocolError)
                        {
                            var response = wex.Response as HttpWebResponse;
                            if (response != null)
                            {
                                string responseFromServer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                                string error = String.Format("{0} {1}", response.StatusDescription, responseFromServer);

                                MessageBox.Show("Error de conexión al servidor del banco: " + error);


                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Keeps what the response already supplied and defaults only the null slots.
                    values[0] = values[0] ?? "0";
                    values[1] = values[1] ?? "Error de conexion";
                    for (int i = 2; i < values.Length; i++)
                    {
                        values[i] = values[i] ?? "0";
                    }
                }
                // Written for every outcome, success or failure.
                resultado_req post2 = new resultado_req
                {
                    code = values[0],
                    message = values[1],
                    transactionID = values[2],
                    auth = values[3],
                    bank = values[4],
                    pan = values[5]

                };
                string json_resultado = JsonConvert.SerializeObject(post2);
                string path_resultado = "resultados.json";
                File.WriteAllText(path_resultado, json_resultado);
                return values;
            }
            /// <summary>
            /// Produces the exact "USB disconnected" text that appendStatus uses to show the USB
            /// button again.
            /// </summary>
            void ValsaVelControllerListener.onUsbDisconnected()
            {
                setStatus("(" + getCurrentTime() + ") [onUsbDisconnected]");
                setStatus("USB disconnected");
            }

            /// <summary>
            /// The card mode name is logged bare, which is what the "SWIPE_OR_INSERT" branch in
            /// appendStatus compares against.
            /// </summary>
            void ValsaVelControllerListener.onWaitingForCard(CheckCardMode checkCardMode)
            {
                setStatus("(" + getCurrentTime() + ") [onWaitingForCard]");
                setStatus(checkCardMode.ToString());
            }

            /// <summary>
            /// Swipe path. inputmode is set to "BANDA" for every result, but only a SWIPED result
            /// collects encTrack1, encTrack2 and ksn, may start PIN entry and posts the sale; other
            /// results are only logged.
            /// </summary>
            void ValsaVelControllerListener.onReturnCheckCardResult(CheckCardResult checkCardResult, Dictionary<String, String> decodeData)
            {
                inputmode = "BANDA";
                setStatus("(" + getCurrentTime() + ") [onReturnCheckCardResult]");
                setStatus(checkCardResult + Environment.NewLine);

                if (checkCardResult == CheckCardResult.SWIPED)
                {
                    string formatID = decodeData.get("formatID");
                    string sc = decodeData.get("serviceCode");

                    string result = "";
                    if (decodeData != null)
                    {
                        var arr = decodeData.Keys.ToList();
                        arr.Sort();
                        foreach (string key in arr)
                        {
                            String res = decodeData.get(key);
                            result += key + ": " + res + Environment.NewLine;
                            if (key == "encTrack1")
                            {
                                encTrack1 = res;
                            }
                            if (key == "encTrack2")
                            {
                                encTrack2 = res;
                            }
                            if (key == "ksn")
                            {
                                ksn = res;
                            }

                        }
                    }
                    setStatus(result);

                    // A service code ending in 0 or 6 starts keypad PIN entry with a timeout of
                    // 120, issued on the UI thread; the sale request below follows in this same
                    // call.
                    if (sc != null && (sc.EndsWith("0") || sc.EndsWith("6")))
                    {
                        mainForm.Invoke(new MethodInvoker(delegate
                        {
                            Dictionary<string, object> data = new Dictionary<string, object>();
                            data.put("pinEntryTimeout", 120);
                            mainForm.valsaVelController.startPinEntry(data);
                        }));
                    }
                }
                else
                {
                    var result = "";
                    if (decodeData != null)
                    {
                        var arr = decodeData.Keys.ToList();
                        arr.Sort();
                        foreach (String key in arr)
                        {
                            string res = decodeData.get(key);
                            result += key + ": " + res + Environment.NewLine;
                        }
                    }
                    setStatus(result);
                }
                // Non-swipe results end here without a sale request.
                if (checkCardResult != CheckCardResult.SWIPED) return;
                var resultado = send_request();
                // Same mapping as onRequestOnlineProcess, except APPROVED is reported before the
                // terminal is answered.
                if (resultado[0] == "200" && resultado[1] == "Aprobado")
                {
                    setStatus("APPROVED");
                    mainForm.valsaVelController.sendOnlineProcessResult("8A023030");

                }

                else if (resultado[1] == "Declinado")
                {
                    setStatus("DECLINED");
                    //Responder DECLINE
                    mainForm.valsaVelController.sendOnlineProcessResult("8A023035");

                }

                else if (resultado[1] == "Rechazado")
                {
                    setStatus("RECHAZADO");
                    //Responder Decline
                    mainForm.valsaVelController.sendOnlineProcessResult("8A023035");

                }
                else
                {
                    setStatus("OTRO");
                    MessageBox.Show("Error: " + resultado[1]);
                }



            }
            /// <summary>
            /// Both strings go straight to appendStatus; only the success text is matched there,
            /// and it triggers the cancellation result and close.
            /// </summary>
            void ValsaVelControllerListener.onReturnCancelCheckCardResult(bool isSuccess)
            {
                setStatus("(" + getCurrentTime() + ") [onReturnCancelCheckCardResult]");
                if (isSuccess)
                {
                    mainForm.appendStatus("Cancel check card success");
                }
                else
                {
                    mainForm.appendStatus("Cancel check card fail");
                }

            }

            /// <summary>
            /// Copies each device-info entry into the listener's fields, keeps uid on the form too,
            /// logs all entries sorted and writes device_info.json.
            /// </summary>
            void ValsaVelControllerListener.onReturnDeviceInfo(Dictionary<String, String> deviceInfoData)
            {

                setStatus("(" + getCurrentTime() + ") [onReturnDeviceInfo]");
                mainForm.uid = deviceInfoData.get("uid");
                string formatID = deviceInfoData.get("formatID");
                vendorID = deviceInfoData.get("vendorID");
                uid = deviceInfoData.get("uid");
                trackKsn = deviceInfoData.get("trackKsn");
                terminalSettingVersion = deviceInfoData.get("terminalSettingVersion");
                // serialNumber is later sent as both codeL and serialNum in the sale request.
                serialNumber = deviceInfoData.get("serialNumber");
                sdkVersion = deviceInfoData.get("sdkVersion");
                productID = deviceInfoData.get("productID");
                productId = deviceInfoData.get("productId");
                pinKsn = deviceInfoData.get("pinKsn");

                macKsn = deviceInfoData.get("macKsn");
                isUsbConnected = deviceInfoData.get("isUsbConnected");
                isSupportedTrack3 = deviceInfoData.get("isSupportedTrack3");
                isSupportedTrack2 = deviceInfoData.get("isSupportedTrack2");
                isSupportedTrack1 = deviceInfoData.get("isSupportedTrack1");
                isSupportedNfc = deviceInfoData.get("isSupportedNfc");
                isCharging = deviceInfoData.get("isCharging");
                hardwareVersion = deviceInfoData.get("hardwareVersion");
                formatID_json = deviceInfoData.get("formatID");
                firmwareVersion = deviceInfoData.get("firmwareVersion");
                firmwareID = deviceInfoData.get("firmwareID");
                emvKsn = deviceInfoData.get("emvKsn");
                deviceSettingVersion = deviceInfoData.get("deviceSettingVersion");
                caKeyVersion = deviceInfoData.get("caKeyVersion");
                bootloaderVersion = deviceInfoData.get("bootloaderVersion");
                bootloaderID = deviceInfoData.get("bootloaderID");
                bID = deviceInfoData.get("bID");
                batteryPercentage = deviceInfoData.get("batteryPercentage");
                batteryLevel = deviceInfoData.get("batteryLevel");


                String result = "";
                if (deviceInfoData != null)
                {
                    var arr = deviceInfoData.Keys.ToList();
                    arr.Sort();
                    foreach (String key in arr)
                    {
                        String res = deviceInfoData.get(key);
                        result += key + ": " + res + Environment.NewLine;
                    }
                }
                setStatus(result);
                serializar_deviceinfo();
            }
            /// <summary>
            /// Writes the stored device-info fields as indented JSON to device_info.json,
            /// overwriting any previous file.
            /// </summary>
            public void serializar_deviceinfo()
            {
                string json_deviceinfo = null;

                DeviceInfo post = new DeviceInfo
                {
                    vendorID = vendorID,
                    uid = uid,
                    trackKsn = trackKsn,
                    terminalSettingVersion = terminalSettingVersion,
                    serialNumber = serialNumber,
                    sdkVersion = sdkVersion,
                    productID = productID,
                    productId = productId,
                    pinKsn = pinKsn,
                    macKsn = macKsn,
                    isUsbConnected = isUsbConnected,
                    isSupportedTrack3 = isSupportedTrack3,
                    isSupportedTrack2 = isSupportedTrack2,
                    isSupportedTrack1 = isSupportedTrack1,
                    isSupportedNfc = isSupportedNfc,
                    isCharging = isCharging,
                    hardwareVersion = hardwareVersion,
                    formatID = formatID_json,
                    firmwareVersion = firmwareVersion,
                    firmwareID = firmwareID,
                    emvKsn = emvKsn,
                    deviceSettingVersion = deviceSettingVersion,
                    caKeyVersion = caKeyVersion,
                    bootloaderVersion = bootloaderVersion,
                    bootloaderID = bootloaderID,
                    bID = bID,
                    batteryPercentage = batteryPercentage,
                    batteryLevel = batteryLevel
                };
                json_deviceinfo = JsonConvert.SerializeObject(post, Formatting.Indented);
                string path = "device_info.json";
                File.WriteAllText(path, json_deviceinfo);

            }
            /// <summary>
            /// Prompts the terminal for the amount first, synchronously on the UI thread, then
            /// loads amount, commerce id, token and cashback from transferencia.json; the file must
            /// exist, which timer1_Tick ensures by writing it before startEmv.
            /// </summary>
            void ValsaVelControllerListener.onRequestSetAmount()
            {
                setStatus("(" + getCurrentTime() + ") [onRequestSetAmount]");
                mainForm.Invoke(new MethodInvoker(delegate
                {
                    mainForm.promptForAmount(0);
                }));
                using (StreamReader file = File.OpenText("transferencia.json"))
                {
                    string text2 = file.ReadToEnd();

                    transferir transferencia = JsonConvert.DeserializeObject<transferir>(text2);
                    this.amount = transferencia.a;
                    this.idCommerce = transferencia.b;
                    this.token = transferencia.c;
                    this.Cashback = transferencia.d;
                }
            }
            /// <summary>
            /// Logs the result and the milliseconds since startEmv set startTime; the result name
            /// also passes through appendStatus, where TERMINATED ends the run.
            /// </summary>
            void ValsaVelControllerListener.onReturnTransactionResult(TransactionResult transResult)
            {
                setStatus("(" + getCurrentTime() + ") [onReturnTransactionResult]");
                setStatus(transResult + "");
                setStatus("Time used: " + (Utils.CurrentTimeMillis() - MainForm.startTime) + "ms");
            }


            /// <summary>
            /// Logs the batch TLV tags sorted, skipping lowercase duplicates as in
            /// onRequestOnlineProcess.
            /// </summary>
            void ValsaVelControllerListener.onReturnBatchData(string tlv)
            {
                setStatus("(" + getCurrentTime() + ") [onReturnBatchData]");

                String result = "Batch data: " + Environment.NewLine;
                Dictionary<String, String> decodeData = ValsaVelController.decodeTlv(tlv);
                var arr = decodeData.Keys.ToList();
                arr.Sort();
                foreach (String key in arr)
                {
                    if (Regex.Match(key, ".*[a-z].*").Success && decodeData.ContainsKey(key.ToUpper()))
                    {
                        // non-capital tags have their captial equivalents, skip it
                        continue;
                    }
                    String res = decodeData.get(key);
                    result += key + ": " + res + Environment.NewLine;
                }
                setStatus(result);
            }


            /// <summary>
            /// Public rather than an explicit interface member; its "Bluetooth connected." status
            /// is what starts timer1 on a Bluetooth connection.
            /// </summary>
            public void onBTConnected()
            {
                setStatus("(" + getCurrentTime() + ") [onBTConnected]");
                setStatus("Bluetooth connected.");
            }

            /// <summary>
            /// This and every callback after it has an empty body, so Bluetooth disconnects, device
            /// errors, PIN-entry results and the other events below change nothing in the form.
            /// </summary>
            void ValsaVelControllerListener.onBTDisconnected()
            {

            }


            void ValsaVelControllerListener.onReturnEncryptPinResult(bool isSuccess, Dictionary<String, String> data)
            {

            }

            void ValsaVelControllerListener.onReturnEncryptDataResult(bool isSuccess, Dictionary<String, String> data)
            {

            }

            void ValsaVelControllerListener.onReturnInjectSessionKeyResult(bool isSuccess, Dictionary<String, String> data)
            {

            }


            void ValsaVelControllerListener.onReturnCAPKList(List<CAPK> capkList)
            {

            }

            void ValsaVelControllerListener.onReturnCAPKDetail(CAPK capk)
            {

            }

            void ValsaVelControllerListener.onReturnCAPKLocation(string location)
            {
            }

            void ValsaVelControllerListener.onReturnUpdateCAPKResult(bool isSuccess)
            {

            }

            void ValsaVelControllerListener.onReturnRemoveCAPKResult(bool isSuccess)
            {

            }


            void ValsaVelControllerListener.onReturnEmvReportList(Dictionary<string, string> data)
            {

            }

            void ValsaVelControllerListener.onReturnEmvReport(string tlv)
            {

            }

            void ValsaVelControllerListener.onReturnReversalData(string tlv)
            {

            }

            void ValsaVelControllerListener.onReturnAmountConfirmResult(bool isConfirmed)
            {

            }

            void ValsaVelControllerListener.onReturnPinEntryResult(PinEntryResult pinEntryResult, Dictionary<String, String> data)
            {
            }

            void ValsaVelControllerListener.onReturnPrintResult(PrintResult printerResult)
            {

            }

            void ValsaVelControllerListener.onReturnAmount(Dictionary<string, string> data)
            {

            }

            void ValsaVelControllerListener.onReturnUpdateTerminalSettingResult(TerminalSettingStatus terminalSettingStatus)
            {

            }

            void ValsaVelControllerListener.onReturnUpdateTerminalSettingsResult(Dictionary<string, TerminalSettingStatus> data)
            {

            }

            void ValsaVelControllerListener.onReturnReadTerminalSettingResult(Dictionary<String, Object> data)
            {

            }

            void ValsaVelControllerListener.onReturnEnableInputAmountResult(bool isSuccess)
            {
            }

            void ValsaVelControllerListener.onReturnDisableInputAmountResult(bool isSuccess)
            {
            }

            void ValsaVelControllerListener.onReturnPhoneNumber(PhoneEntryResult phoneEntryResult, string phoneNumber)
            {

            }

            void ValsaVelControllerListener.onReturnEmvCardDataResult(bool isSuccess, string tlv)
            {

            }

            void ValsaVelControllerListener.onReturnEmvCardNumber(bool isSuccess, string cardNumber)
            {

            }

            void ValsaVelControllerListener.onReturnPowerOnIccResult(bool isSuccess, string ksn, string atr, int atrLength)
            {

            }

            void ValsaVelControllerListener.onReturnPowerOffIccResult(bool isSuccess)
            {

            }

            void ValsaVelControllerListener.onReturnApduResult(bool isSuccess, Dictionary<String, Object> data)
            {
            }

            void ValsaVelControllerListener.onRequestSelectApplication(List<String> appList)
            {

            }

            void ValsaVelControllerListener.onRequestSelectAccountType()
            {

            }

            void ValsaVelControllerListener.onRequestTerminalTime()
            {

            }

            void ValsaVelControllerListener.onRequestClearDisplay()
            {
            }


            void ValsaVelControllerListener.onWaitingReprintOrPrintNext()
            {
            }

            void ValsaVelControllerListener.onRequestPrintData(int index, bool isReprint)
            {

            }

            void ValsaVelControllerListener.onPrintDataCancelled()
            {
            }

            void ValsaVelControllerListener.onPrintDataEnd()
            {
            }

            void ValsaVelControllerListener.onBatteryLow(BatteryStatus batteryStatus)
            {
            }

            void ValsaVelControllerListener.onError(Error error, String errorMessage)
            {
            }


            void ValsaVelControllerListener.onSessionInitialized()
            {

            }

            void ValsaVelControllerListener.onSessionError(SessionError sessionError, String errorMessage)
            {

            }

            void ValsaVelControllerListener.onReturnReadGprsSettingsResult(bool isSuccess, Dictionary<String, Object> data)
            {

            }

            void ValsaVelControllerListener.onReturnReadWiFiSettingsResult(bool isSuccess, Dictionary<String, Object> data)
            {

            }

            void ValsaVelControllerListener.onReturnUpdateGprsSettingsResult(bool isSuccess, Dictionary<string, TerminalSettingStatus> data)
            {

            }

            void ValsaVelControllerListener.onReturnUpdateWiFiSettingsResult(bool isSuccess, Dictionary<string, TerminalSettingStatus> data)
            {

            }

            void ValsaVelControllerListener.onReturnUpdateDisplayStringResult(bool isSuccess, string errorMessage)
            {
            }



            void ValsaVelControllerListener.onDeviceHere(bool isHere)
            {

            }

            void ValsaVelControllerListener.onReturnNfcDataExchangeResult(bool isSuccess, Dictionary<string, string> data)
            {

            }

            void ValsaVelControllerListener.onReturnNfcDetectCardResult(NfcDetectCardResult nfcDetectCardResult, Dictionary<string, Object> data)
            {

            }

            void ValsaVelControllerListener.onReturnUpdateAIDResult(Dictionary<string, TerminalSettingStatus> data)
            {

            }

            void ValsaVelControllerListener.onReturnReadAIDResult(Dictionary<string, Object> data)
            {

            }

            void ValsaVelControllerListener.onPowerDown()
            {

            }

            void ValsaVelControllerListener.onPowerButtonPressed()
            {

            }

            void ValsaVelControllerListener.onDeviceReset(bool isSuccess, DeviceResetReason reason)
            {
            }

            void ValsaVelControllerListener.onReturnAccountSelectionResult(AccountSelectionResult accountSelectionResult, int selectedAccountType)
            {

            }

            void ValsaVelControllerListener.onReturnEnableAccountSelectionResult(bool isSuccess)
            {

            }

            void ValsaVelControllerListener.onReturnDisableAccountSelectionResult(bool isSuccess)
            {

            }

            void ValsaVelControllerListener.onReturnControlLEDResult(bool isSuccess, string errorMessage)
            {
            }

            void ValsaVelControllerListener.onReturnVasResult(VASResult result, Dictionary<String, Object> data)
            {

            }

            void ValsaVelControllerListener.onRequestStartEmv()
            {

            }

            void ValsaVelControllerListener.onDeviceDisplayingPrompt()
            {

            }

            void ValsaVelControllerListener.onRequestKeypadResponse()
            {

            }

            void ValsaVelControllerListener.onReturnDisplayPromptResult(DisplayPromptResult result)
            {
            }


            void ValsaVelControllerListener.onEnterStandbyMode()
            {
            }

            void ValsaVelControllerListener.onReturnUpdateDisplaySettingsProgress(double percentage)
            {
            }

            void ValsaVelControllerListener.onReturnUpdateDisplaySettingsResult(bool isSuccess, String message)
            {
            }

            void ValsaVelControllerListener.onRequestDisplayLEDIndicator(ContactlessStatus status)
            {
            }

            void ValsaVelControllerListener.onRequestProduceAudioTone(ContactlessStatusTone tone)
            {
            }

            void ValsaVelControllerListener.onReturnReadDisplayStringResult(bool isSuccess, Dictionary<String, String> data)
            {
            }

            void ValsaVelControllerListener.onReturnReadDisplaySettingsResult(bool isSuccess, Dictionary<String, Object> data)
            {
            }

            void ValsaVelControllerListener.onPowerConnected(PowerSource powerSource, BatteryStatus batteryStatus)
            {
            }

            public void onReturnFunctionKey(FunctionKey funcKey)
            {
            }


        }

        /// <summary>
        /// Pairs a port name, which connectBT receives, with the device name shown in the combo
        /// box; in the serial-port fallback the device name is empty.
        /// </summary>
        public class PortInfo
        {
            public string portName { get; set; }
            public string deviceName { get; set; }

            public PortInfo(string portName, string deviceName)
            {
                this.portName = portName;
                this.deviceName = deviceName;
            }
        }
    }
}
