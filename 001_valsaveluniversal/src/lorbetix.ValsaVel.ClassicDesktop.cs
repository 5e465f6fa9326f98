/*
 * Connects a card-reader device API to a DeviceManager and provides the payload work behind
 * several terminal commands. DeviceCommandBridge receives each IDeviceCallbacks event and logs a
 * string-table message. Many handlers then forward the event's data to a matching DeviceManager
 * send method, and RecordConverter translates enum and record types between the two APIs.
 * StatusRequestCommand frames a TLV request and queues it under the shared session lock. The two
 * hex-flag commands read TLV nodes and report a boolean or an error through resultSink.
 * CryptoHelper supplies DES and Triple-DES helpers (CBC, zero IV, no cipher padding) over byte
 * arrays and hex strings.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using VelleRex;
using Classic = Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// Implements every IDeviceCallbacks member explicitly, so these handlers can only be called
/// through an interface reference. Each handler that forwards does so right after its log call,
/// with no state of its own between calls.
/// </summary>
internal sealed class DeviceCommandBridge : IDeviceCallbacks {
    /// <summary>
    /// Set once by the constructor. Every forwarding handler dereferences it without a null check,
    /// so a null device makes the first forwarding callback throw NullReferenceException.
    /// </summary>
    internal DeviceManager Device;
    /// <summary>
    /// The log call runs before the field is assigned, so it must not depend on Device.
    /// </summary>
    internal DeviceCommandBridge(DeviceManager device) {
        Log(StringTable3.gfm(461805527));
        this.Device = device;
    }
    private void Log(string message) {
    }
    void IDeviceCallbacks.OnAudioDevicePlugged() {
        Log(StringTable3.gfm(461805562));
    }
    void IDeviceCallbacks.OnDeviceDisconnected() {
        Log(StringTable3.gfm(461805324));
    }
    void IDeviceCallbacks.OnUnraisedEvent() {
        Log(StringTable3.gfm(461805355));
    }
    void IDeviceCallbacks.OnReceiveApduCommands(List<String> items) {
        Log(StringTable3.gfm(461805383));
    }
    void IDeviceCallbacks.OnBluetoothConnected() {
        Log(StringTable3.gfm(461805415));
    }
    void IDeviceCallbacks.OnBluetoothDisconnected() {
        Log(StringTable3.gfm(461805439));
    }
    void IDeviceCallbacks.OnDevicePluggedIn() {
        Log(StringTable3.gfm(461805204));
    }
    void IDeviceCallbacks.OnDeviceUnplugged() {
        Log(StringTable3.gfm(461805234));
    }
    void IDeviceCallbacks.OnReceiveMsrData(List<String> items) {
        Log(StringTable3.gfm(461805256));
    }
    void IDeviceCallbacks.OnAudioDeviceUnplugged() {
        Log(StringTable3.gfm(461805288));
    }
    void IDeviceCallbacks.OnAudioDeviceRemoved() {
        Log(StringTable3.gfm(461805056));
    }
    void IDeviceCallbacks.OnAudioDeviceChanged() {
        Log(StringTable3.gfm(461805085));
    }
    void IDeviceCallbacks.OnDevicePlugged() {
        Log(StringTable3.gfm(461805115));
    }
    void IDeviceCallbacks.OnUsbConnected() {
        Log(StringTable3.gfm(461805137));
        // A USB connect is answered with the lock command, and the matching disconnect handler
        // sends the unlock command.
        this.Device.SendLockCommand();
    }
    void IDeviceCallbacks.OnUsbDisconnected() {
        Log(StringTable3.gfm(461805162));
        this.Device.SendUnlockCommand();
    }
    void IDeviceCallbacks.OnRequestCheckCard(valsavel_universal.CheckCardMode mode) {
        Log(StringTable3.gfm(461803904));
        // The reader's check-card mode is converted into the EMV mode type before the asynchronous
        // start, because DeviceManager does not take the callback's enum directly.
        this.Device.StartCheckCardAsync(RecordConverter.ToEmvCheckCardMode(mode));
    }
    void IDeviceCallbacks.OnRequestSelectApplication() {
        Log(StringTable3.gfm(461803935));
    }
    void IDeviceCallbacks.OnRequestOnlineProcess() {
        Log(StringTable3.gfm(461803971));
        this.Device.SendKeyCommand();
    }
    void IDeviceCallbacks.OnRequestMsrData() {
        Log(StringTable3.gfm(461803999));
        this.Device.SendSelfTestCommand();
    }
    void IDeviceCallbacks.OnReceiveInterac() {
        Log(StringTable3.gfm(461803779));
        this.Device.SendDisplayCommand();
    }
    void IDeviceCallbacks.OnReceiveCommandApdu() {
        Log(StringTable3.gfm(461803804));
        this.Device.SendResetCommand();
    }
    void IDeviceCallbacks.OnRequestSelectAccountType(int value) {
        Log(StringTable3.gfm(461803838));
    }
    void IDeviceCallbacks.OnRequestDisplayMessage(DisplayMessage message, string text) {
        // The object[] overload of Concat calls ToString on the DisplayMessage enum, so the log
        // gets the member's name rather than the separate text argument.
        Log(string.Concat(new object[]
        {
            StringTable3.gfm(461803870),
            message,
            StringTable3.gfm(461819474),
            text
        }));
        // The converted UI message and the raw text are sent together, so the receiver gets both
        // the message kind and its wording.
        this.Device.SendQbTextAsync(RecordConverter.ToUiMessage(message), text);
    }
    void IDeviceCallbacks.OnRequestPrintTagged() {
        Log(StringTable3.gfm(461803658));
        this.Device.SendVersionCommand();
    }
    void IDeviceCallbacks.OnReceivePrintData(Dictionary<string, string> values) {
        // Forwards the dictionary as received, with no conversion and no log call.
        this.Device.SendObjectMapAsyncC(values);
    }
    void IDeviceCallbacks.OnReturnPinKey(string text) {
        Log(StringTable3.gfm(461803717) + text);
        this.Device.SendTextAsyncF(text);
    }
    void IDeviceCallbacks.OnReturnLedStatus(sl value) {
        Log(StringTable3.gfm(461803759));
        this.Device.RaiseGenericEventAsync();
    }
    void IDeviceCallbacks.OnReturnEnableBypassAmountConfirmation(int value, bool flag) {
        Log(StringTable3.gfm(461803525));
    }
    void IDeviceCallbacks.OnReturnReadCardResult(List<string> items, bool flag) {
        Log(StringTable3.gfm(461803552));
        // Passes the string list straight through, and the flag argument is not forwarded. The
        // multi-record check-card overload below sends converted PromptTextSet lists through the
        // same method name.
        this.Device.SendPxListAsync(items);
    }
    void IDeviceCallbacks.OnRequestBypassAmountConfirmation() {
        Log(StringTable3.gfm(461803589));
        this.Device.SendEmptyCommand();
    }
    void IDeviceCallbacks.OnFirmwareUpdateBatteryCheck() {
        Log(StringTable3.gfm(461803626));
        this.Device.RaisePromptAsync();
    }
    void IDeviceCallbacks.OnRequestHandleAmountInput(Classic.AmountInputType inputType) {
        Log(StringTable3.gfm(461804423));
    }
    void IDeviceCallbacks.OnRequestFinalConfirm() {
        Log(StringTable3.gfm(461804450));
        this.Device.SendInfoCommand();
    }
    void IDeviceCallbacks.OnReturnDisplayMessageResult(string text) {
        Log(StringTable3.gfm(461804476));
        this.Device.SendTextAsyncE(text);
    }
    void IDeviceCallbacks.OnReturnEncryptedCardData(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461804506));
    }
    void IDeviceCallbacks.OnReturnStartAudioSync(bool flag) {
        Log(StringTable3.gfm(461804531));
    }
    void IDeviceCallbacks.OnReturnMsrData(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461804311));
        // A null options map still produces a reply, sending the flag with empty text and length
        // 0.
        if (options == null) {
            this.Device.SendFlagIntAsync(flag, string.Empty, 0);
            return;
        }
        // A null lookup result is normalised to an empty string, so text.Length below never
        // throws.
        string text = TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461824286));
        text = ((text != null) ? text : string.Empty);
        int length = text.Length;
        try {
            // The explicit length comes from a second key. Convert.ToInt32 turns a null string
            // into 0, so a missing length key gives 0 rather than the text length. For text "ABCD"
            // with a length value "12", 12 is sent.
            length = Convert.ToInt32(TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461824299)));
        } catch (Exception) {
            // A lookup or conversion failure, such as the value "x", falls back to the text
            // length. For "ABCD" that sends 4.
            length = text.Length;
        }
        this.Device.SendFlagIntAsync(flag, text, length);
    }
    void IDeviceCallbacks.OnReturnCaptureScreenData(string text) {
        Log(StringTable3.gfm(461804332));
        this.Device.SendTextAsync(text);
    }
    void IDeviceCallbacks.OnReturnStartPairingResult(bool flag) {
        Log(StringTable3.gfm(461804362));
        this.Device.SendFlagAsync(flag);
    }
    void IDeviceCallbacks.OnReturnCheckCardResult(ParsedFields fields) {
        Log(StringTable3.gfm(461801947));
        // A single parsed record is converted into the reading type before it is sent.
        this.Device.SendPxAsync(RecordConverter.ConvertRecordAToReading(fields));
    }
    void IDeviceCallbacks.OnReturnCheckCardResult(List<ParsedFields> fieldsList) {
        Log(StringTable3.gfm(461801968));
        List<PromptTextSet> converted = new List<PromptTextSet>();
        // Converts the records in list order, so the index order of the sent list matches the
        // order received. A null list throws at fieldsList.Count.
        for (int index = 0; index < fieldsList.Count; index++) {
            converted.Add(RecordConverter.ConvertRecordAToReading(fieldsList[index]));
        }
        this.Device.SendPxListAsync(converted);
    }
    void IDeviceCallbacks.OnReturnGetPosInfoResult(string text) {
        Log(StringTable3.gfm(461801743));
        this.Device.SendTextAsyncI(text);
    }
    void IDeviceCallbacks.OnReturnEmvReportResult(ReaderStatusA status, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461804396));
        // Only the status is converted. The options dictionary goes through unchanged.
        this.Device.SendAsyncWithOptions(RecordConverter.ConvertReaderStatusA(status), options);
    }
    void IDeviceCallbacks.OnReturnReadMifareUltralightResult(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461804172));
        this.Device.SendBeMapAsync(values);
    }
    void IDeviceCallbacks.OnReturnGetBatteryLevelResult(bool flag) {
        Log(StringTable3.gfm(461804230));
    }
    void IDeviceCallbacks.OnReturnStartEmvReason(bool flag, string text) {
        Log(StringTable3.gfm(461804269));
        this.Device.SendFlagTextAsyncD(flag, text);
    }
    void IDeviceCallbacks.OnReturnCheckCardResultReason(bool flag, string text) {
        Log(StringTable3.gfm(461804046));
        this.Device.SendFlagTextAsyncB(flag, text);
    }
    void IDeviceCallbacks.OnReturnEmvTransactionFailedReason(bool flag, string text) {
        Log(StringTable3.gfm(461804076));
        this.Device.SendFlagTextAsyncC(flag, text);
    }
    void IDeviceCallbacks.OnReturnDetectedUsbDevices(String[] items) {
        Log(StringTable3.gfm(461804110));
        this.Device.SendStringArrayAsync(items);
    }
    void IDeviceCallbacks.OnReturnApiResult(string text) {
        Log(StringTable3.gfm(461801801));
        this.Device.SendTextAsyncJ(text);
    }
    void IDeviceCallbacks.OnReturnEmvTagData(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461801831));
        this.Device.SendCheckCardMapAsync(values);
    }
    void IDeviceCallbacks.OnReturnCertificateList(String[] items) {
        Log(StringTable3.gfm(461804139));
        this.Device.SendStringArrayAsyncB(items);
    }
    void IDeviceCallbacks.OnReturnStartLedsFirmwareUpdate(bool flag) {
        Log(StringTable3.gfm(461802889));
    }
    void IDeviceCallbacks.OnReturnDisableAccountResult(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802929));
        this.Device.SendFlagAsyncWithOptionsB(flag, options);
    }
    void IDeviceCallbacks.OnReturnChangePinResult(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802967));
        this.Device.SendFlagAsyncWithOptions(flag, options);
    }
    void IDeviceCallbacks.OnReturnPowerOnIccResult(bool success, string first, string second, int length) {
        // Forwards all four ICC power-on values in their original order, with no log call.
        this.Device.SendDetailedAsync(success, first, second, length);
    }
    void IDeviceCallbacks.OnReturnTransactionResult(bool flag) {
        this.Device.SendFlagAsyncB(flag);
    }
    void IDeviceCallbacks.OnReturnBatchData(bool success, Dictionary<string, string> data) {
        Log(StringTable3.gfm(461801601));
    }
    void IDeviceCallbacks.OnReturnSetTerminalSettingResult(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461802998));
        this.Device.SendBeMapAsyncB(values);
    }
    void IDeviceCallbacks.OnReturnReaderStatus(ReaderStatusA status, string text) {
        Log(StringTable3.gfm(461802762));
    }
    void IDeviceCallbacks.OnUnraisedText(string text) {
        Log(StringTable3.gfm(461802798));
    }
    void IDeviceCallbacks.OnReturnResult(qe value, string text) {
        Log(StringTable3.gfm(461802820));
    }
    void IDeviceCallbacks.OnReturnProtocolData(ProtocolMode mode, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802848));
    }
    void IDeviceCallbacks.OnReturnContactlessTransactionCanceled(bool flag) {
        Log(StringTable3.gfm(461802625));
        this.Device.SendFlagAsyncC(flag);
    }
    void IDeviceCallbacks.OnReturnWriteCardDataResult(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802663));
        // One try block covers all three lookups and the integer conversion, so any single failure
        // replaces the whole reply.
        try {
            string first = TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461802694));
            // The number is read with Convert.ToInt32, so a non-numeric or out-of-range value
            // throws and goes to the catch.
            int number = Convert.ToInt32(TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461802700)));
            string second = TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461802716));
            // The arguments are sent in the order flag, second, first, number, which differs from
            // the order in which they were read.
            this.Device.SendDetailedAsyncB(flag, second, first, number);
        } catch (Exception) {
            // On any exception the callback's flag is ignored and a failure reply is sent: false,
            // two empty strings and 0.
            this.Device.SendDetailedAsyncB(false, string.Empty, string.Empty, 0);
        }
    }
    void IDeviceCallbacks.OnRequestSelection(az value) {
        Log(StringTable3.gfm(461802730));
    }
    void IDeviceCallbacks.OnReturnTlvStatus(TlvStatus status, string text) {
        Log(StringTable3.gfm(461802500));
        // The TLV status is converted into the loader result type. The two-argument version also
        // sends the text, and the one-argument overload further down sends the status alone.
        this.Device.SendBeTextAsync(RecordConverter.ToLoaderResult(status), text);
    }
    void IDeviceCallbacks.OnReturnConfigData(Dictionary<string, object> values) {
        Log(StringTable3.gfm(461802500));
        // A dictionary of objects is converted into the loader result map before it is sent.
        this.Device.SendBeMapAsync(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.OnReturnSettingsResult(bool success, Dictionary<string, object> data) {
        Log(StringTable3.gfm(461801683));
    }
    void IDeviceCallbacks.OnReturnCommandResult(string text) {
        Log(StringTable3.gfm(461802546));
        this.Device.SendTextAsyncC(text);
    }
    void IDeviceCallbacks.OnError(ErrorCodeA error) {
        Log(StringTable3.gfm(461802573));
        // The ErrorCodeA overloads convert the code the same way and differ only in whether the
        // text is sent too.
        this.Device.SendEmAsync(RecordConverter.ConvertErrorCodeA(error));
    }
    void IDeviceCallbacks.OnError(ErrorCodeA error, string text) {
        Log(StringTable3.gfm(461802573));
        this.Device.SendEmTextAsync(RecordConverter.ConvertErrorCodeA(error), text);
    }
    void IDeviceCallbacks.OnReturnStartAudioOut(bool flag) {
        Log(StringTable3.gfm(461801770));
        this.Device.SendFlagAsyncD(flag);
    }
    void IDeviceCallbacks.OnReturnTlvStatus(TlvStatus status) {
        Log(StringTable3.gfm(461802611));
        this.Device.SendBeAsync(RecordConverter.ToLoaderResult(status));
    }
    void IDeviceCallbacks.OnReturnTlvUpdateResults(Dictionary<string, TlvStatus> values) {
        Log(StringTable3.gfm(461803423));
        // Each TLV status in the map is converted into a loader result through the same dictionary
        // converter used for object maps.
        this.Device.SendBeMapAsync(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.OnReturnTlvUpdateResult(bool success, Dictionary<string, TlvStatus> data) {
        Log(StringTable3.gfm(461801507));
    }
    void IDeviceCallbacks.OnReturnIndexedData(Dictionary<int, string> values) {
        Log(StringTable3.gfm(461803466));
        this.Device.SendBeMapAsync(values);
    }
    void IDeviceCallbacks.OnReturnLog(string text) {
        Log(StringTable3.gfm(461803509));
        this.Device.SendCommandWithText(text);
    }
    void IDeviceCallbacks.OnReturnInjectKeyResult(bool flag, string text) {
        Log(StringTable3.gfm(461803293));
    }
    void IDeviceCallbacks.OnNotify(dx value) {
        Log(StringTable3.gfm(461803327));
    }
    void IDeviceCallbacks.OnReturnUpdateDisplaySettingsProgress(double progress) {
        Log(StringTable3.gfm(461803349));
    }
    void IDeviceCallbacks.OnPeripheralWillSleep() {
        Log(StringTable3.gfm(461801895));
    }
    void IDeviceCallbacks.OnScanQrCodeResult() {
        Log(StringTable3.gfm(461801922));
    }
    void IDeviceCallbacks.OnRequestPrompt(PromptKind kind) {
        Log(StringTable3.gfm(461803386));
        // The prompt kind is mapped into DeviceManager's status flag type before it is sent.
        this.Device.SendGgAsync(RecordConverter.ConvertStatusFlagB(kind));
    }
    void IDeviceCallbacks.OnTrackDataCancelled() {
        Log(StringTable3.gfm(461803149));
    }
    void IDeviceCallbacks.OnReturnPromptResult(bool flag) {
        Log(StringTable3.gfm(461803178));
        this.Device.SendFlagAsyncE(flag);
    }
    void IDeviceCallbacks.OnDisplayDataResult() {
        Log(StringTable3.gfm(461803197));
    }
    void IDeviceCallbacks.OnCommandApduResult() {
        Log(StringTable3.gfm(461803221));
    }
    void IDeviceCallbacks.OnError(ErrorCode4 code, string text) {
        Log(StringTable3.gfm(461803251));
        // This third OnError overload takes ErrorCode4 and converts it through a different
        // function from the ErrorCodeA overloads.
        this.Device.SendGoTextAsync(RecordConverter.ConvertResponseCodeB(code), text);
    }
    void IDeviceCallbacks.OnRequestEnableInputAmount(string text) {
        Log(StringTable3.gfm(461803011));
        this.Device.SendTextLocal(text);
    }
    void IDeviceCallbacks.OnReturnPowerSaveTimer(Dictionary<string, object> values) {
        Log(StringTable3.gfm(461803011));
        this.Device.SendObjectMapAsyncC(values);
    }
    void IDeviceCallbacks.OnRequestPrintData(DataTag tag, string text) {
        Log(StringTable3.gfm(461803027));
    }
    void IDeviceCallbacks.OnRequestPrintData(DataTag tag, LegacyMode value, string text) {
        Log(StringTable3.gfm(461803050));
    }
    void IDeviceCallbacks.OnRequestPrintData(DataTag tag, bool flag) {
        Log(StringTable3.gfm(461803083));
    }
    void IDeviceCallbacks.OnReturnStartBeepResult(int value) {
        Log(StringTable3.gfm(461802404));
    }
    void IDeviceCallbacks.OnReturnReadPairingKeyResult(bool success) {
        Log(StringTable3.gfm(461802463));
    }
    void IDeviceCallbacks.OnReturnSetMasterKeyResult(bool success, Dictionary<string, string> data) {
        Log(StringTable3.gfm(461802245));
    }
    void IDeviceCallbacks.OnReturnUpdateAidResult(bool success, Dictionary<string, string> data) {
        Log(StringTable3.gfm(461802287));
    }
    void IDeviceCallbacks.OnReturnVerifyEncryptedPinResult(bool success) {
        Log(StringTable3.gfm(461802317));
    }
    void IDeviceCallbacks.OnReturnReadStandardCardResult(bool success) {
        Log(StringTable3.gfm(461802358));
    }
    void IDeviceCallbacks.OnReturnStartLedsFirmwareUpdateAndCancel(bool success) {
        Log(StringTable3.gfm(461802137));
    }
    void IDeviceCallbacks.OnReturnDeviceInfo(Dictionary<string, string> data) {
        Log(StringTable3.gfm(461802179));
    }
    void IDeviceCallbacks.OnReturnReadDesfireResult(bool success) {
        Log(StringTable3.gfm(461802201));
    }
    void IDeviceCallbacks.OnReturnNfcDataExchangeResult(string text) {
        Log(StringTable3.gfm(461801987));
    }
    void IDeviceCallbacks.OnRequestMerchantSignature() {
        Log(StringTable3.gfm(461803108));
    }
    void IDeviceCallbacks.OnReturnContactlessTransactionResult(bool flag) {
        Log(StringTable3.gfm(461801856));
    }
    void IDeviceCallbacks.OnModemSessionMessageResult() {
        Log(StringTable3.gfm(461801584));
        this.Device.SendCardCommand();
    }
    void IDeviceCallbacks.OnLegacyEnvelope(LegacyEnvelopeState state, string text) {
        Log(StringTable3.gfm(461802387));
        // The legacy envelope state is converted before it is sent along with the text.
        this.Device.SendSqTextAsync(RecordConverter.ConvertQiToSq(state), text);
    }
    void IDeviceCallbacks.OnReturnReadCardDataResult(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802019));
        this.Device.SendFlagOptionsAsync(flag, options);
    }
    void IDeviceCallbacks.OnReturnLegacyModeData(LegacyMode mode, Dictionary<string, object> options) {
        Log(StringTable3.gfm(461802053));
        // Only the mode is converted. The object dictionary goes through as received.
        this.Device.SendGsAsync(RecordConverter.ConvertGnToGs(mode), options);
    }
    void IDeviceCallbacks.OnReturnSessionData(Dictionary<string, object> values) {
        Log(StringTable3.gfm(461802089));
        this.Device.SendBeMapAsyncB(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.OnReturnOperationResult(bool success, Dictionary<string, object> data) {
        Log(StringTable3.gfm(461801642));
    }
    void IDeviceCallbacks.OnReturnTlvResults(Dictionary<string, TlvStatus> values) {
        Log(StringTable3.gfm(461800843));
        this.Device.SendBeMapAsyncB(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.OnReturnTlvCheckResult(bool success, Dictionary<string, TlvStatus> data) {
        Log(StringTable3.gfm(461801716));
    }
    void IDeviceCallbacks.OnRequestLedsBeepOption() {
        Log(StringTable3.gfm(461800875));
        this.Device.SendPrintCommand();
    }
    void IDeviceCallbacks.OnRequestCardGuideStyle() {
        Log(StringTable3.gfm(461800895));
        this.Device.SendLedCommand();
    }
    void IDeviceCallbacks.OnPowerConnected(Classic.PowerSource source, Classic.BatteryStatus status) {
        // Power events forward the Classic enum values directly, with no conversion and no log
        // call.
        this.Device.SendPowerStatusAsync(source, status);
    }
    void IDeviceCallbacks.OnPowerSourceChanged(Classic.PowerSource source) {
        this.Device.SendPowerSourceAsync(source);
    }
    void IDeviceCallbacks.OnDeviceReset(bool flag, Classic.DeviceResetReason reason) {
        Log(StringTable3.gfm(461800922));
        this.Device.SendResetReasonAsync(flag, reason);
    }
    void IDeviceCallbacks.OnReturnBluetoothRssi(int value) {
        this.Device.SendIntAsync(value);
    }
    void IDeviceCallbacks.OnFirmwareUpdateBegin() {
        Log(StringTable3.gfm(461800940));
        this.Device.SendTamperCommand();
    }
    void IDeviceCallbacks.OnRequestFinalConfirm(PrioritySource source, int value) {
        Log(StringTable3.gfm(461800712));
        // The priority source is converted, and the integer goes through unchanged.
        this.Device.SendAlIntAsync(RecordConverter.ConvertGdToAl(source), value);
    }
    void IDeviceCallbacks.OnReturnWaitingForCardResult(bool flag) {
        Log(StringTable3.gfm(461800753));
        this.Device.SendFlagAsyncF(flag);
    }
    void IDeviceCallbacks.OnReturnStartLedsPowerLow(bool flag) {
        Log(StringTable3.gfm(461800803));
        this.Device.SendFlagAsyncG(flag);
    }
    void IDeviceCallbacks.OnFirmwareUpdateEnd() {
        Log(StringTable3.gfm(461800689));
        this.Device.SendBeepCommand();
    }
    void IDeviceCallbacks.OnReceiveHmac(bool flag, string text) {
        Log(StringTable3.gfm(461800462));
        this.Device.SendFlagTextAsyncE(flag, text);
    }
    void IDeviceCallbacks.OnRequestOnlineProcess(LevelSource source, Dictionary<string, object> options) {
        Log(StringTable3.gfm(461800493));
        // The level source is converted before the object map is sent with it.
        this.Device.SendOdMapAsync(RecordConverter.ConvertQqToOd(source), options);
    }
    void IDeviceCallbacks.OnAudioTimeout() {
        Log(StringTable3.gfm(461800523));
        this.Device.SendRemoveCommand();
    }
    void IDeviceCallbacks.OnPrinterHot() {
        this.Device.SendEjectCommand();
    }
    void IDeviceCallbacks.OnRequestAudioSync() {
        this.Device.SendResumeCommand();
    }
    void IDeviceCallbacks.OnRequestPersistentConfigData(OrderSource source) {
        // The last three forwarding handlers each convert a single enum and send it, with no log
        // call.
        this.Device.SendGkAsync(RecordConverter.ConvertRyToGk(source));
    }
    void IDeviceCallbacks.OnReturnUpdateFirmwareResult(LevelSource2 source) {
        this.Device.SendWdAsync(RecordConverter.ConvertFnToWd(source));
    }
    void IDeviceCallbacks.OnRequestUpdateFirmware(FlagSource source) {
        this.Device.SendArAsync(RecordConverter.ConvertPgToAr(source));
    }
    void IDeviceCallbacks.OnReturnStopAudio(bool flag) {
    }
    void IDeviceCallbacks.OnAudioAutoConfigCompleted(bool flag) {
    }
    void IDeviceCallbacks.OnEmvCardDataResult(bool flag, string text) {
        this.Device.SendFlagTextAsyncF(flag, text);
    }
    void IDeviceCallbacks.OnReturnEncryptDataResult(bool flag, string text) {
    }
    void IDeviceCallbacks.OnReturnKeyUpdateResult(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461771426));
    }
    void IDeviceCallbacks.OnReturnIccResult(bool flag, string first, string second, int length, string third) {
        Log(StringTable3.gfm(461771466));
    }
    void IDeviceCallbacks.OnReadError(string text) {
    }
    void IDeviceCallbacks.OnReturnWriteMifareUltralightResult(Dictionary<string, string> values) {
    }
    void IDeviceCallbacks.OnReturnPrinterError(string text) {
    }
    void IDeviceCallbacks.OnRequestNfcPpse(ModeCode mode) {
    }
    void IDeviceCallbacks.OnReturnBatteryStatus(int first, int second, string text) {
        this.Device.SendIntIntTextAsync(first, second, text);
    }
    void IDeviceCallbacks.OnReturnDisplayTextResult(string text, bool flag) {
    }
    void IDeviceCallbacks.OnRequestTrackData(string text) {
    }
    void IDeviceCallbacks.OnReturnLcdDisplayModeResult(string first, string second) {
    }
    void IDeviceCallbacks.OnReturnKeyValue(string first, string second) {
    }
    void IDeviceCallbacks.OnReturnPrintResult(bool flag) {
    }
    void IDeviceCallbacks.OnReturnBarcodeResult(bool flag, string text) {
        this.Device.SendFlagTextAsyncG(flag, text);
    }
    void IDeviceCallbacks.OnReturnTransferResult(bool flag, string first, string second) {
        this.Device.SendFlagTwoTextAsync(flag, first, second);
    }
    void IDeviceCallbacks.OnReturnExchangeResult(bool flag, string text) {
        this.Device.SendFlagTextAsyncH(flag, text);
    }
    void IDeviceCallbacks.OnReturnUpdateResult(bool flag, string text) {
        this.Device.SendFlagTextAsyncI(flag, text);
    }
    void IDeviceCallbacks.OnReturnSignatureResult(bool flag) {
        this.Device.SendFlagAsyncH(flag);
    }
    void IDeviceCallbacks.OnReturnQueryResult(string text) {
    }
    void IDeviceCallbacks.OnReturnConnectionInfo(string first, string second, string third) {
    }
    void IDeviceCallbacks.OnReturnStatusText(string text) {
    }
    void IDeviceCallbacks.OnDeviceReady() {
    }
    void IDeviceCallbacks.OnReturnRecord(string first, string second, string third, string fourth) {
    }
}

/// <summary>
/// Builds one status-request packet and queues it, touching the shared session state only while
/// holding its lock.
/// </summary>
internal sealed class StatusRequestCommand : RequestHandlerBase {
    internal StatusRequestCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }
    
    internal void RequestStatusPacket() {
        // Holding State.syncLock across the readiness checks, the retry reset, the pendingRequest
        // assignment and the enqueue keeps concurrent callers from interleaving these steps.
        lock (State.syncLock) {
            // Returns quietly, with no error raised, when the session cannot be made ready or is
            // not ready for a command.
            if (!State.EnsureReady()) {
                return;
            }
            if (!State.IsReadyForCommand()) {
                return;
            }
            string packet = string.Empty;
            string payload = StringTable3.gfm(461825765);
            // The packet is the tag, then the encoded payload length in bytes, then the payload.
            // The payload is hex text, so its byte count is half its character count: 6 hex
            // characters give a length of 3.
            packet = packet + TagTable.edu + HexCodec.EncodeLength(payload.Length / 2) + payload;
            // The retry counter is reset before the new request replaces pendingRequest, so the
            // new request starts at zero. The object that is stored is the same one that is
            // queued.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786541, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(packet));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}

/// <summary>
/// Reads one TLV node as a hex number and reports it through resultSink as a contactless-cancel
/// boolean.
/// </summary>
internal sealed class HexFlagCommand : HandlerBase {
    internal HexFlagCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }
    
    /// <summary>
    /// The flag parameter is not read. The result comes only from the node's value.
    /// </summary>
    internal void ApplyHexFlag(List<TlvNode> nodes, bool flag) {
        string value = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        try {
            // Parsed as base 16. "00" gives 0 and reports true, "01" gives 1 and reports false,
            // "02" reaches the default case and raises eyt, and non-hex text such as "zz" throws
            // and also raises eyt.
            int code = Convert.ToInt32(value, 16);
            bool result;
            switch (code) {
            case 0: {
                result = true;
            }
            break;
            case 1: {
                result = false;
            }
            break;
            default: {
                resultSink.RaiseError(ErrorCode4.eyt, string.Empty);
                return;
            }
            }
            // Runs only for codes 0 and 1, because the default case returns before this line.
            resultSink.RaiseContactlessCancelled(result);
        } catch (Exception) {
            resultSink.RaiseError(ErrorCode4.eyt, string.Empty);
        }
    }
}

/// <summary>
/// Holds no state, and its constructor does nothing.
/// </summary>
internal sealed class NullCommand {

    public NullCommand() {
    }
}

/// <summary>
/// Works like HexFlagCommand, but first checks an error node, and reports the parsed result as a
/// start-audio-out result.
/// </summary>
internal sealed class HexFlagErrorCommand : HandlerBase {
    internal HexFlagErrorCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }
    
    internal void ApplyHexFlagWithError(List<TlvNode> nodes, bool flag) {
        string value = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        string error = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
        // The error node takes precedence: if present, its hex content is decoded to text and
        // raised as eys, and the value node is ignored even when it is also present.
        if (error != null) {
            resultSink.RaiseError(ErrorCode4.eys, HexCodec.HexToText(error));
            return;
        }
        // With no error node, a missing value raises eyt through the else branch.
        if (value != null) {
            try {
                // Uses the same mapping as HexFlagCommand: 0 reports true, 1 reports false, any
                // other number or a parse failure raises eyt.
                int code = Convert.ToInt32(value, 16);
                bool result;
                switch (code) {
                case 0: {
                    result = true;
                }
                break;
                case 1: {
                    result = false;
                }
                break;
                default: {
                    resultSink.RaiseError(ErrorCode4.eyt, string.Empty);
                    return;
                }
                }
                if (result) {
                    resultSink.RaiseStartAudioOutResult(true);
                } else {
                    resultSink.RaiseStartAudioOutResult(false);
                }
            } catch (Exception) {
                resultSink.RaiseError(ErrorCode4.eyt, string.Empty);
            }
        } else {
            resultSink.RaiseError(ErrorCode4.eyt, string.Empty);
            return;
        }
    }
}

/// <summary>
/// Every cipher here runs in CBC mode with an all-zero IV and PaddingMode.None, so the caller must
/// supply input whose length is a multiple of 8. PadAndEncrypt is the one path that pads first.
/// </summary>
internal static class CryptoHelper {
    
    /// <summary>
    /// An 8-byte seed produces a 16-byte key: the seed, followed by each seed byte XOR 0xFF. A seed
    /// byte 0x12 thus pairs with 0xED at the same position plus 8. Any other seed length returns
    /// the array as allocated, and a null seed throws.
    /// </summary>
    internal static byte[] BuildDefaultKey(byte[] seed) {
        byte[] key = new byte[16];
        key[0] = 0x00;
        key[1] = 0x00;
        key[2] = 0x00;
        key[3] = 0x00;
        key[4] = 0x00;
        key[5] = 0x00;
        key[6] = 0x00;
        key[7] = 0x00;
        key[8] = 0x00;
        key[9] = 0x00;
        key[10] = 0x00;
        key[11] = 0x00;
        key[12] = 0x00;
        key[13] = 0x00;
        key[14] = 0x00;
        key[15] = 0x00;
        if (seed.Length == 8) {
            for (int index = 0; index < 8; index++) {
                key[index] = seed[index];
                key[index + 8] = (byte)(seed[index] ^ 255);
            }
        }
        return key;
    }
    
    /// <summary>
    /// Hex in and hex out over BuildDefaultKey, so an 8-byte key needs 16 hex characters.
    /// </summary>
    internal static string BuildDefaultKeyText(string seed) {
        return HexCodec.BytesToHex(BuildDefaultKey(HexCodec.HexToBytes(seed)));
    }
    
    /// <summary>
    /// Builds a 24-byte Triple-DES key: an 8-byte key becomes K|K|K, a 16-byte key becomes
    /// K1|K2|K1, and a 24-byte key is copied in two parts. Other lengths return the freshly
    /// allocated array with no key bytes copied in.
    /// </summary>
    private static byte[] ExpandKey(byte[] key) {
        byte[] expanded = new byte[24];
        if (key.Length == 8) {
            Array.Copy(key, 0, expanded, 0, 8);
            Array.Copy(key, 0, expanded, 8, 8);
            Array.Copy(key, 0, expanded, 16, 8);
        } else if (key.Length == 16) {
            Array.Copy(key, expanded, 16);
            Array.Copy(key, 0, expanded, 16, 8);
        } else if (key.Length == 24) {
            Array.Copy(key, expanded, 16);
            Array.Copy(key, 16, expanded, 16, 8);
        }
        return expanded;
    }
    
    /// <summary>
    /// Decodes both hex arguments, pads and encrypts, then hex-encodes the ciphertext.
    /// </summary>
    internal static string EncryptTextPair(string data, string key) {
        return HexCodec.BytesToHex(PadAndEncrypt(HexCodec.HexToBytes(data), HexCodec.HexToBytes(key)));
    }
    
    /// <summary>
    /// Always appends 1 to 8 bytes, each holding the pad count. A 13-byte input gets 3 bytes of
    /// 0x03 to reach 16, and a 16-byte input gets a full extra block of eight 0x08 bytes. The
    /// result's length is therefore always a multiple of 8, which the unpadded cipher below
    /// requires.
    /// </summary>
    internal static byte[] PadAndEncrypt(byte[] data, byte[] key) {
        int padLength = (8 - (data.Length % 8));
        int totalLength = (data.Length + padLength);
        byte[] padded = new byte[totalLength];
        Array.Copy(data, 0, padded, 0, data.Length);
        for (int index = 0; index < padLength; index++) {
            padded[(totalLength - 1 - index)] = ((byte)(padLength));
        }
        return EncryptDesBytes(padded, key);
    }
    
    /// <summary>
    /// Goes through TripleDesCrypto2 rather than EncryptDesBytes. BitConverter.ToString yields
    /// uppercase hex pairs joined by hyphens, and the string-table value is then removed from that
    /// output with Replace.
    /// </summary>
    public static string EncryptHexText(string data, string key) {
        byte[] dataBytes = HexToBytes(data);
        byte[] keyBytes = HexToBytes(key);
        return BitConverter.ToString(EncryptBlock(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
    }
    
    /// <summary>
    /// Wraps TripleDesCrypto2's out-parameter API so callers get the ciphertext as a return value.
    /// </summary>
    public static byte[] EncryptBlock(byte[] data, byte[] key) {
        byte[] result;
        TripleDesCrypto2.TripleDesEncrypt(data, key, out result);
        return result;
    }
    
    /// <summary>
    /// The decrypting counterpart of EncryptBlock, using the same TripleDesCrypto2 routine family.
    /// </summary>
    public static byte[] DecryptBlock(byte[] data, byte[] key) {
        byte[] result;
        TripleDesCrypto2.TripleDesDecrypt(data, key, out result);
        return result;
    }
    
    public static string DecryptHexText(string data, string key) {
        byte[] dataBytes = HexToBytes(data);
        byte[] keyBytes = HexToBytes(key);
        return BitConverter.ToString(DecryptBlock(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
    }
    
    public static string EncryptDesText(string data, string key) {
        byte[] dataBytes = HexToBytes(data);
        byte[] keyBytes = HexToBytes(key);
        return BitConverter.ToString(EncryptDesBytes(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
    }
    
    /// <summary>
    /// An 8-byte key selects single DES. Any other length uses Triple-DES with the key widened by
    /// ExpandKey, so a 16-byte key runs as K1|K2|K1. With no padding, TransformFinalBlock throws
    /// CryptographicException when the data length is not a multiple of 8.
    /// </summary>
    public static byte[] EncryptDesBytes(byte[] data, byte[] key) {
        DES des;
        if (key.Length == 8) {
            des = new DESCryptoServiceProvider();
            des.IV = new byte[8];
            des.Padding = PaddingMode.None;
            des.Mode = CipherMode.CBC;
            des.Key = key;
            return des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
        }
        // Reached for every key length other than 8, including lengths ExpandKey does not handle.
        TripleDES tripleDes = new TripleDESCryptoServiceProvider();
        tripleDes.IV = new byte[8];
        tripleDes.Padding = PaddingMode.None;
        tripleDes.Mode = CipherMode.CBC;
        tripleDes.Key = ExpandKey(key);
        return tripleDes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
    }
    
    /// <summary>
    /// Mirrors EncryptDesBytes with the same key rules. The padding bytes added by PadAndEncrypt
    /// are not removed here, so the caller must strip them using the value of the last byte.
    /// </summary>
    public static byte[] DecryptDesBytes(byte[] data, byte[] key) {
        DES des;
        if (key.Length == 8) {
            des = new DESCryptoServiceProvider();
            des.IV = new byte[8];
            des.Padding = PaddingMode.None;
            des.Mode = CipherMode.CBC;
            des.Key = key;
            return des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
        }
        TripleDES tripleDes = new TripleDESCryptoServiceProvider();
        tripleDes.IV = new byte[8];
        tripleDes.Padding = PaddingMode.None;
        tripleDes.Mode = CipherMode.CBC;
        tripleDes.Key = ExpandKey(key);
        return tripleDes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
    }
    
    /// <summary>
    /// Hex in and hex out over DecryptDesBytes, with the same BitConverter formatting as the
    /// encrypt helpers.
    /// </summary>
    public static string DecryptDesText(string data, string key) {
        byte[] dataBytes = HexToBytes(data);
        byte[] keyBytes = HexToBytes(key);
        return BitConverter.ToString(DecryptDesBytes(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
    }
    
    /// <summary>
    /// Lets the public text helpers share the HexCodec decoder through a local name.
    /// </summary>
    private static byte[] HexToBytes(string hex) {
        return HexCodec.HexToBytes(hex);
    }
}
