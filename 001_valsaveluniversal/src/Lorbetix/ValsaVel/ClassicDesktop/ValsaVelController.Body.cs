namespace Lorbetix.ValsaVel.ClassicDesktop
{
    using System;
    using System.Collections.Generic;
    using LORBETIX_BLUETOOTH;

    /// <summary>
    /// The application's entry to the reader. It owns the internal stack (TransactionContext,
    /// DeviceController and its terminal and session) and hands each request to it; the events the
    /// stack raises come back through DeviceEventForwarder and ControllerCallbacks to the hXX
    /// methods here, which pass them to the application's listener.
    /// </summary>
    public partial class ValsaVelController
    {
        private static ValsaVelController instance = null;
        private static readonly object instanceLock = new object();

        /// <summary>
        /// Set once a USB link has reported itself connected; never cleared.
        /// </summary>
        internal static bool usbConnected = false;

        internal ValsaVelControllerListener listener;
        internal InternalListener internalListener;

        private readonly TransactionContext context;
        private readonly DeviceController device;

        private ValsaVelController(ValsaVelControllerListener listener)
        {
            this.listener = listener;
            context = new TransactionContext(this, new ErrorDetails());
            device = DeviceController.GetInstance(context);
            device.SetCallbacks(new DeviceEventForwarder(this));
            device.SetDisplayCallback(new ControllerCallbacks(this));
            Logger2.SetDeviceController(this);
        }

        /// <summary>
        /// The controller is one per process; a later call only replaces the listener.
        /// </summary>
        public static ValsaVelController getInstance(ValsaVelControllerListener listener)
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new ValsaVelController(listener);
                }
                else
                {
                    instance.listener = listener;
                }
                return instance;
            }
        }

        public static void setDebugLogEnabled(bool enabled)
        {
            Logger2.SetLoggingEnabled(enabled);
        }

        public static Dictionary<string, string> decodeTlv(string tlv)
        {
            return DeviceController.ParseQueryString(tlv);
        }

        public void startUsb()
        {
            device.ConnectUsb();
        }

        public void stopUsb()
        {
            device.DisconnectUsb();
        }

        /// <summary>
        /// Opens the reader's Bluetooth serial port by name; the link reports itself through
        /// onBTConnected once the reader has answered the handshake.
        /// </summary>
        public void connectBT(string portName)
        {
            device.ConnectBluetoothPort(new BluetoothPort(portName));
        }

        public ConnectionMode getConnectionMode()
        {
            switch (device.GetCurrentStateKind())
            {
                case ConnectionKind.AUDIO:
                    return ConnectionMode.AUDIO;
                case ConnectionKind.BLUETOOTH:
                    return ConnectionMode.BLUETOOTH;
                case ConnectionKind.BLUETOOTH_LE:
                    return ConnectionMode.SERIAL;
                case ConnectionKind.USB:
                    return ConnectionMode.USB;
                default:
                    return ConnectionMode.NONE;
            }
        }

        public void getDeviceInfo()
        {
            device.RunBfOperation();
        }

        public void startEmv(Dictionary<string, object> data)
        {
            device.StartEmv(ToInternal(data));
        }

        public bool setAmount(Dictionary<string, object> data)
        {
            return device.SetAmount(ToInternal(data));
        }

        public void startPinEntry(Dictionary<string, object> data)
        {
            device.StartPinEntry(ToInternal(data));
        }

        public void sendFinalConfirmResult(bool isConfirmed)
        {
            device.SendFinalConfirmResult(isConfirmed);
        }

        public void sendOnlineProcessResult(string tlv)
        {
            device.SendPayload(tlv);
        }

        public void cancelCheckCard()
        {
            device.CancelTransaction();
        }

        /// <summary>
        /// Stores each value the application gives under its public key again under the id the
        /// internal commands read it by (the ids DeviceManager uses for the same fields), with the
        /// public enums turned into the internal ones. Keys the internal commands read under ids the
        /// code does not name are not passed on, nor is an empty text, which stands for no value.
        /// </summary>
        private static Dictionary<string, object> ToInternal(Dictionary<string, object> data)
        {
            Dictionary<string, object> request = new Dictionary<string, object>();
            if (data == null)
            {
                return request;
            }
            foreach (KeyValuePair<string, object> entry in data)
            {
                object value = entry.Value;
                if (value == null || value.Equals(string.Empty))
                {
                    continue;
                }
                switch (entry.Key)
                {
                    case "emvOption":
                        request[StringTable3.gfm(461824356)] = value is EmvOption ? ByName<valsavel_universal.EmvOption>(value) : value;
                        break;
                    case "checkCardMode":
                        request[StringTable3.gfm(461825158)] = value is CheckCardMode ? ByName<valsavel_universal.CheckCardMode>(value) : value;
                        break;
                    case "checkCardTimeout":
                        request[StringTable3.gfm(461825178)] = value;
                        break;
                    case "amount":
                        request[ResourceStrings.Text73] = value;
                        break;
                    case "cashbackAmount":
                        request[ResourceStrings.Text75] = value;
                        break;
                    case "currencyCode":
                        request[ResourceStrings.Text72] = value;
                        break;
                    case "transactionType":
                        request[StringTable3.gfm(461826619)] = value is TransactionType ? ByName<ProductType>(value) : value;
                        break;
                }
            }
            return request;
        }

        /// <summary>
        /// The internal enum member of the public one's name: the two orders differ (the public
        /// CheckCardMode starts with SWIPE_OR_INSERT, the internal one with SWIPE).
        /// </summary>
        private static object ByName<T>(object value)
        {
            return Enum.Parse(typeof(T), value.ToString());
        }

        // Events of the internal stack, one per forwarder callback. Where this listener has no
        // callback for an event, the method only ends it here.

        internal void onUsbConnected()
        {
            listener.onUsbConnected();
        }

        internal void onUsbDisconnected()
        {
            listener.onUsbDisconnected();
        }

        internal void onBTConnected()
        {
            listener.onBTConnected();
        }

        internal void onBTDisconnected()
        {
            listener.onBTDisconnected();
        }

        /// <summary>
        /// The reader asks for the amount (the request whose answer setAmount sends).
        /// </summary>
        internal void onRequestSetAmount()
        {
            listener.onRequestSetAmount();
        }

        internal void onRequestSetAmount(AmountInputType inputType)
        {
            listener.onRequestSetAmount();
        }

        /// <summary>
        /// The reader asks the host to confirm the transaction; sendFinalConfirmResult answers.
        /// </summary>
        internal void onRequestFinalConfirm()
        {
            listener.onRequestFinalConfirm();
        }

        internal void onEnterStandbyMode()
        {
            listener.onEnterStandbyMode();
        }

        internal void hio() { }
        internal void hip() { }
        internal void hiu() { }
        internal void hiv() { }
        internal void hiw() { }
        internal void hiz() { }
        internal void hja() { }
        internal void hjc() { }
        internal void hjd() { }
        internal void hje() { }
        internal void hjf() { }
        internal void hjg() { }
        internal void hjh() { }
        internal void hji() { }
        internal void hjj() { }
        internal void hit() { }
        internal void hhz(bool audioPlugged, bool reserved) { }

        internal void onReturnDeviceInfo(Dictionary<string, string> deviceInfo)
        {
            listener.onReturnDeviceInfo(deviceInfo);
        }

        internal void onWaitingForCard(CheckCardMode mode)
        {
            listener.onWaitingForCard(mode);
        }

        internal void onReturnCheckCardResult(CheckCardResult result, Dictionary<string, string> data)
        {
            listener.onReturnCheckCardResult(result, ToPublic(data));
        }

        /// <summary>
        /// The card data with the two tracks also under the public keys the application reads them
        /// by: the reader stack (ResponseHandler, from its track 1 and track 2 tags) and both older
        /// stacks (RecordParser, CardDataParser, as encTrack1 and encTrack2) store them under these
        /// two ids.
        /// </summary>
        private static Dictionary<string, string> ToPublic(Dictionary<string, string> data)
        {
            string track;
            if (data != null && data.TryGetValue(StringTable3.Get(461800226), out track))
            {
                data["encTrack1"] = track;
            }
            if (data != null && data.TryGetValue(StringTable3.Get(461800253), out track))
            {
                data["encTrack2"] = track;
            }
            return data;
        }

        internal void onReturnCheckCardResult(CheckCardResult result, string text)
        {
            onReturnCheckCardResult(result, new Dictionary<string, string>());
        }

        internal void onRequestPinEntry(PinEntrySource source)
        {
            listener.onRequestPinEntry(source);
        }

        internal void onReturnPinEntryResult(PinEntryResult result, Dictionary<string, string> data)
        {
            listener.onReturnPinEntryResult(result, data);
        }

        /// <summary>
        /// The reader's online request: the TLV data for the host to authorise.
        /// </summary>
        internal void onRequestOnlineProcess(string tlv)
        {
            new OnlineProcessRelay() { tlv = tlv, controller = this }.Notify();
        }

        internal void onReturnTransactionResult(TransactionResult result, Dictionary<string, string> data)
        {
            new TransactionResultRelay() { result = result, controller = this }.Notify();
        }

        internal void onReturnTransactionResult(TransactionResult result, string message)
        {
            new TransactionResultRelay() { result = result, controller = this }.Notify();
        }

        /// <summary>
        /// The reply to cancelCheckCard.
        /// </summary>
        internal void onReturnCancelCheckCardResult(bool success)
        {
            listener.onReturnCancelCheckCardResult(success);
        }

        internal void onRequestDisplayText(DisplayText text, string language)
        {
            new DisplayTextRelay() { text = text, message = language, controller = this }.Notify();
        }

        /// <summary>
        /// An error goes to the listener as a device reset or an error, and to the internal
        /// listener as its fixed text, with the kind of the last error the context recorded.
        /// </summary>
        internal void onError(Error error, string message)
        {
            ErrorRelay relay = new ErrorRelay() { error = error, message = message, detail = context.GetEventSink().GetKind(), controller = this };
            relay.NotifyErrorOrReset();
            if (internalListener != null)
            {
                relay.NotifyInternal();
            }
        }

        internal void onSessionError(SessionError error, string message)
        {
            listener.onSessionError(error, message);
        }

        internal void onDeviceReset(bool success, DeviceResetReason reason)
        {
            listener.onDeviceReset(success, reason);
        }

        internal void onPowerConnected(PowerSource source, BatteryStatus status)
        {
            new PowerConnectedRelay() { source = source, status = status, controller = this }.Notify();
        }

        internal void hhz(PowerSource source) { }

        internal void onBatteryLow(BatteryStatus status)
        {
            new BatteryLowRelay() { status = status, controller = this }.Notify();
        }

        internal void onRequestSelectApplication(List<string> applications)
        {
            new SelectApplicationRelay() { applications = applications, controller = this }.Notify();
        }

        internal void onReturnAccountSelectionResult(AccountSelectionResult result, int selectedAccount)
        {
            new AccountSelectionRelay() { result = result, selectedAccount = selectedAccount, controller = this }.Notify();
        }

        internal void onReturnCAPKDetail(CAPK capk)
        {
            new CapkDetailRelay() { capk = capk, controller = this }.Notify();
        }

        internal void onReturnCAPKList(List<CAPK> capkList)
        {
            listener.onReturnCAPKList(capkList);
        }

        internal void onRequestProduceAudioTone(ContactlessStatusTone tone)
        {
            listener.onRequestProduceAudioTone(tone);
        }

        internal void onReturnDisplayPromptResult(DisplayPromptResult result)
        {
            new DisplayPromptRelay() { result = result, controller = this }.Notify();
        }

        internal void onReturnFunctionKey(FunctionKey key)
        {
            new FunctionKeyRelay() { key = key, controller = this }.Notify();
        }

        internal void onReturnNfcDetectCardResult(NfcDetectCardResult result, Dictionary<string, object> data)
        {
            new NfcDetectCardRelay() { result = result, data = data, controller = this }.Notify();
        }

        internal void onReturnPhoneNumber(PhoneEntryResult result, string phoneNumber)
        {
            new PhoneNumberRelay() { result = result, phoneNumber = phoneNumber, controller = this }.Notify();
        }

        internal void onReturnVasResult(VASResult result, Dictionary<string, object> data)
        {
            new VasResultRelay() { result = result, data = data, controller = this }.Notify();
        }

        internal void onReturnUpdateTerminalSettingResult(TerminalSettingStatus status)
        {
            new TerminalSettingRelay() { status = status, controller = this }.Notify();
        }

        internal void onReturnUpdateTerminalSettingResult(TerminalSettingStatus status, string message)
        {
            new TerminalSettingRelay() { status = status, controller = this }.Notify();
        }

        internal void onReturnUpdateTerminalSettingsResult(Dictionary<string, TerminalSettingStatus> statuses)
        {
            listener.onReturnUpdateTerminalSettingsResult(statuses);
        }

        internal void onReturnReadTerminalSettingResult(Dictionary<string, object> data)
        {
            new ReadTerminalSettingRelay() { data = data, controller = this }.Notify();
        }

        internal void onReturnUpdateGprsSettingsResult(bool success, Dictionary<string, TerminalSettingStatus> statuses)
        {
            new GprsSettingsRelay() { success = success, statuses = statuses, controller = this }.Notify();
        }

        internal void onReturnUpdateWiFiSettingsResult(bool success, Dictionary<string, TerminalSettingStatus> statuses)
        {
            listener.onReturnUpdateWiFiSettingsResult(success, statuses);
        }

        internal void onReturnUpdateAIDResult(Dictionary<string, TerminalSettingStatus> statuses)
        {
            listener.onReturnUpdateAIDResult(statuses);
        }

        internal void onReturnReadAIDResult(Dictionary<string, object> data)
        {
            listener.onReturnReadAIDResult(data);
        }

        internal void onReturnApduResult(bool success, Dictionary<string, object> data)
        {
            new ApduRelay() { success = success, data = data, controller = this }.Notify();
        }

        internal void onReturnReadGprsSettingsResult(bool success, Dictionary<string, object> data)
        {
            listener.onReturnReadGprsSettingsResult(success, data);
        }

        internal void onReturnReadDisplaySettingsResult(bool success, Dictionary<string, object> data)
        {
            new ReadDisplaySettingsRelay() { data = data, scope = new adl() { hps = success, hpt = this } }.Notify();
        }

        internal void onReturnPowerOnIccResult(bool success, string ksn, string atr, int atrLength)
        {
            new PowerOnIccRelay() { success = success, ksn = ksn, atr = atr, atrLength = atrLength, controller = this }.Notify();
        }

        internal void onReturnEmvCardDataResult(bool success, string tlv)
        {
            listener.onReturnEmvCardDataResult(success, tlv);
        }

        internal void onReturnInjectSessionKeyResult(bool success, Dictionary<string, string> data)
        {
            listener.onReturnInjectSessionKeyResult(success, data);
        }

        internal void onReturnUpdateDisplaySettingsResult(bool success, string message)
        {
            new DisplaySettingsRelay() { success = success, message = message, controller = this }.Notify();
        }

        internal void onReturnUpdateDisplayStringResult(bool success, string message)
        {
            listener.onReturnUpdateDisplayStringResult(success, message);
        }

        internal void onReturnControlLEDResult(bool success, string message)
        {
            new ControlLedRelay() { success = success, message = message, controller = this }.Notify();
        }

        internal void onReturnEmvReportList(Dictionary<string, string> data)
        {
            listener.onReturnEmvReportList(data);
        }

        internal void hhz(bool success, Dictionary<string, string> data) { }
        internal void hhz(bool success, string message) { }
        internal void hhz(bool success, string first, string second) { }
        internal void hhz(bool success, string first, string second, int number, string third) { }
        internal void hhz(Dictionary<int, string> data) { }
        internal void hhz(int value) { }
        internal void hhz(int value, bool flag) { }
        internal void hhz(int first, int second, string text) { }
        internal void hia(Dictionary<string, string> data) { }
        internal void hia(bool success, Dictionary<string, string> data) { }
        internal void hia(bool success, string message) { }
        internal void hia(bool success, string first, string second, int number) { }
        internal void hia(int value) { }
        internal void hib(bool success, string message) { }
        internal void hib(Dictionary<string, object> data) { }
        internal void hib(int value) { }
        internal void hic(Dictionary<string, string> data) { }
        internal void hic(bool success, Dictionary<string, string> data) { }
        internal void hid(bool success) { }
        internal void hid(bool success, Dictionary<string, string> data) { }
        internal void hid(string text) { }
        internal void hie(bool success) { }
        internal void hif(bool success) { }
        internal void hif(string text) { }
        internal void hig(bool success) { }
        internal void hig(bool success, string text) { }
        internal void hig(string text) { }
        internal void hih(bool success) { }
        internal void hih(string text) { }
        internal void hii(bool success) { }
        internal void hii(string text) { }
        internal void hij(bool success) { }
        internal void hij(string text) { }
        internal void hil(bool success) { }
        internal void him(bool success) { }
        internal void hin(bool success) { }
        internal void hin(string text) { }
        internal void hio(bool success) { }
        internal void hio(string text) { }

        /// <summary>
        /// The card-check result that the display callback carries, for the internal listener.
        /// </summary>
        internal void onReturnCheckCardResult(bool success, string message)
        {
            new InternalStatusRelay() { success = success, message = message, controller = this }.Notify();
        }

        internal void onReturnNameValuePairs(Dictionary<string, string> data)
        {
            new InternalDataRelay() { data = data, controller = this }.Notify();
        }

        private sealed partial class EnableInputAmountRelay
        {
            internal ValsaVelController hpz;
            internal bool hpy;
        }

        /// <summary>
        /// The owner and the success flag that the display-settings relays read.
        /// </summary>
        private sealed class adl
        {
            internal bool hps;
            internal ValsaVelController hpt;
        }
    }
}
