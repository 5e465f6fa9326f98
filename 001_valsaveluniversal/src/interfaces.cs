/*
 * Declares callback and lifecycle contracts for a device. IDeviceCallbacks is a large set of event
 * methods whose names cover connection changes, card reading, display, printing, firmware and
 * errors; several names are overloaded by parameter list, so an implementer must supply each
 * overload separately. IDisplayCallback offers two display notifications, one with a flag and text
 * and one with a string dictionary. IDeviceSession returns an IDeviceState, which reports
 * readiness through IsReady, and IDeviceCleanup adds a single Release step.
 */
using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// Any class implementing this must give a body to every member, even ones it never uses, since
/// none has a default.
/// </summary>
internal interface IDeviceCallbacks
{
    /// <summary>
    /// Parameterless members carry no data, so a receiver learns only that the event happened.
    /// </summary>
    void OnAudioDevicePlugged();
    void OnDeviceDisconnected();
    void OnUnraisedEvent();
    void OnReceiveApduCommands(List<string> p0);
    void OnBluetoothConnected();
    void OnBluetoothDisconnected();
    void OnDevicePluggedIn();
    void OnDeviceUnplugged();
    void OnReceiveMsrData(List<string> p0);
    void OnAudioDeviceUnplugged();
    void OnAudioDeviceRemoved();
    void OnAudioDeviceChanged();
    void OnDevicePlugged();
    void OnUsbConnected();
    void OnUsbDisconnected();
    /// <summary>
    /// The parameter type is named with the valsavel_universal namespace, so it resolves there
    /// regardless of what the using directive brings in.
    /// </summary>
    void OnRequestCheckCard(valsavel_universal.CheckCardMode p0);
    void OnRequestSelectApplication();
    void OnRequestOnlineProcess();
    void OnRequestMsrData();
    void OnReceiveInterac();
    void OnReceiveCommandApdu();
    void OnRequestSelectAccountType(int p0);
    void OnReturnUpdateFirmwareResult(LevelSource2 p0);
    void OnRequestUpdateFirmware(FlagSource p0);
    void OnRequestDisplayMessage(DisplayMessage p0, string p1);
    void OnRequestPrintTagged();
    void OnReceivePrintData(Dictionary<string, string> p0);
    void OnReturnPinKey(string p0);
    void OnRequestMerchantSignature();
    void OnReturnLedStatus(sl p0);
    void OnReturnStopAudio(bool p0);
    void OnAudioAutoConfigCompleted(bool p0);
    void OnEmvCardDataResult(bool p0, string p1);
    void OnReadError(string p0);
    void OnReturnEnableBypassAmountConfirmation(int p0, bool p1);
    void OnReturnReadCardResult(List<string> p0, bool p1);
    void OnRequestBypassAmountConfirmation();
    void OnFirmwareUpdateBatteryCheck();
    void OnRequestHandleAmountInput(AmountInputType p0);
    void OnRequestFinalConfirm();
    void OnReturnDisplayMessageResult(string p0);
    /// <summary>
    /// Overloads the parameterless OnRequestFinalConfirm above; callers pick the form by passing or
    /// omitting the PrioritySource and int.
    /// </summary>
    void OnRequestFinalConfirm(PrioritySource p0, int p1);
    void OnReturnEncryptedCardData(Dictionary<string, string> p0);
    void OnReturnStartAudioSync(bool p0);
    void OnReturnMsrData(bool p0, Dictionary<string, string> p1);
    void OnReturnCaptureScreenData(string p0);
    void OnReturnStartPairingResult(bool p0);
    void OnReturnCheckCardResult(ParsedFields p0);
    /// <summary>
    /// Takes a list of ParsedFields instead of one, so single and multiple results go to different
    /// overloads.
    /// </summary>
    void OnReturnCheckCardResult(List<ParsedFields> p0);
    void OnReturnGetPosInfoResult(string p0);
    void OnReturnEmvReportResult(ReaderStatusA p0, Dictionary<string, string> p1);
    void OnReturnReadMifareUltralightResult(Dictionary<string, string> p0);
    void OnReturnWriteMifareUltralightResult(Dictionary<string, string> p0);
    void OnReturnWaitingForCardResult(bool p0);
    void OnReturnGetBatteryLevelResult(bool p0);
    void OnReturnPrinterError(string p0);
    void OnReturnStartEmvReason(bool p0, string p1);
    void OnReturnCheckCardResultReason(bool p0, string p1);
    void OnReturnEmvTransactionFailedReason(bool p0, string p1);
    void OnReturnDetectedUsbDevices(string[] p0);
    void OnReturnApiResult(string p0);
    void OnReturnEmvTagData(Dictionary<string, string> p0);
    void OnReturnCertificateList(string[] p0);
    void OnReturnStartLedsPowerLow(bool p0);
    void OnReturnStartLedsFirmwareUpdate(bool p0);
    void OnReturnDisableAccountResult(bool p0, Dictionary<string, string> p1);
    void OnReturnChangePinResult(bool p0, Dictionary<string, string> p1);
    /// <summary>
    /// OnReturnIccResult below has the same first four parameter types plus a trailing string.
    /// </summary>
    void OnReturnPowerOnIccResult(bool p0, string p1, string p2, int p3);
    void OnReturnTransactionResult(bool p0);
    void OnReturnBatchData(bool p0, Dictionary<string, string> p1);
    void OnReturnSetTerminalSettingResult(Dictionary<string, string> p0);
    void OnReturnReaderStatus(ReaderStatusA p0, string p1);
    void OnUnraisedText(string p0);
    void OnReturnContactlessTransactionResult(bool p0);
    void OnReturnResult(qe p0, string p1);
    void OnReturnProtocolData(ProtocolMode p0, Dictionary<string, string> p1);
    void OnReturnContactlessTransactionCanceled(bool p0);
    void OnReturnWriteCardDataResult(bool p0, Dictionary<string, string> p1);
    void OnRequestSelection(az p0);
    void OnReturnSessionData(Dictionary<string, object> p0);
    void OnReturnOperationResult(bool p0, Dictionary<string, object> p1);
    void OnReturnTlvStatus(TlvStatus p0, string p1);
    void OnReturnConfigData(Dictionary<string, object> p0);
    void OnReturnSettingsResult(bool p0, Dictionary<string, object> p1);
    void OnReturnCommandResult(string p0);
    /// <summary>
    /// OnError has three overloads: code only, code with text, and an ErrorCode4 with text; an
    /// implementer needs all three.
    /// </summary>
    void OnError(ErrorCodeA p0);
    void OnError(ErrorCodeA p0, string p1);
    void OnReturnStartAudioOut(bool p0);
    void OnReturnTlvResults(Dictionary<string, TlvStatus> p0);
    void OnReturnTlvCheckResult(bool p0, Dictionary<string, TlvStatus> p1);
    /// <summary>
    /// Overloads the two-argument OnReturnTlvStatus above, dropping the string.
    /// </summary>
    void OnReturnTlvStatus(TlvStatus p0);
    void OnReturnTlvUpdateResults(Dictionary<string, TlvStatus> p0);
    void OnReturnTlvUpdateResult(bool p0, Dictionary<string, TlvStatus> p1);
    void OnReturnEncryptDataResult(bool p0, string p1);
    void OnReturnKeyUpdateResult(bool p0, Dictionary<string, string> p1);
    void OnReturnIccResult(bool p0, string p1, string p2, int p3, string p4);
    /// <summary>
    /// Keyed by int, unlike the string-keyed dictionaries elsewhere in this interface.
    /// </summary>
    void OnReturnIndexedData(Dictionary<int, string> p0);
    void OnReturnLog(string p0);
    void OnReturnInjectKeyResult(bool p0, string p1);
    void OnNotify(dx p0);
    void OnReturnUpdateDisplaySettingsProgress(double p0);
    void OnPeripheralWillSleep();
    void OnScanQrCodeResult();
    void OnRequestPrompt(PromptKind p0);
    void OnTrackDataCancelled();
    void OnReturnPromptResult(bool p0);
    void OnDisplayDataResult();
    void OnCommandApduResult();
    void OnError(ErrorCode4 p0, string p1);
    void OnModemSessionMessageResult();
    void OnLegacyEnvelope(LegacyEnvelopeState p0, string p1);
    void OnRequestLedsBeepOption();
    void OnRequestCardGuideStyle();
    /// <summary>
    /// Same argument types, in the same order, as the listener call in PowerConnectedRelay.
    /// </summary>
    void OnPowerConnected(PowerSource p0, BatteryStatus p1);
    void OnPowerSourceChanged(PowerSource p0);
    /// <summary>
    /// Same argument types as the onDeviceReset calls in ErrorRelay.NotifyErrorOrReset.
    /// </summary>
    void OnDeviceReset(bool p0, DeviceResetReason p1);
    void OnReturnBluetoothRssi(int p0);
    void OnFirmwareUpdateBegin();
    void OnFirmwareUpdateEnd();
    void OnReceiveHmac(bool p0, string p1);
    /// <summary>
    /// Overloads the parameterless OnRequestOnlineProcess; this form adds a LevelSource and an
    /// object-valued dictionary.
    /// </summary>
    void OnRequestOnlineProcess(LevelSource p0, Dictionary<string, object> p1);
    void OnAudioTimeout();
    void OnPrinterHot();
    void OnRequestAudioSync();
    void OnRequestPersistentConfigData(OrderSource p0);
    void OnRequestNfcPpse(ModeCode p0);
    void OnReturnBatteryStatus(int p0, int p1, string p2);
    void OnRequestEnableInputAmount(string p0);
    void OnReturnPowerSaveTimer(Dictionary<string, object> p0);
    /// <summary>
    /// Three OnRequestPrintData overloads share DataTag as the first parameter and differ in what
    /// follows: a string, a LegacyMode with a string, or a bool.
    /// </summary>
    void OnRequestPrintData(DataTag p0, string p1);
    void OnRequestPrintData(DataTag p0, LegacyMode p1, string p2);
    void OnRequestPrintData(DataTag p0, bool p1);
    void OnReturnStartBeepResult(int p0);
    void OnReturnReadPairingKeyResult(bool p0);
    void OnReturnSetMasterKeyResult(bool p0, Dictionary<string, string> p1);
    void OnReturnUpdateAidResult(bool p0, Dictionary<string, string> p1);
    void OnReturnVerifyEncryptedPinResult(bool p0);
    void OnReturnReadStandardCardResult(bool p0);
    void OnReturnStartLedsFirmwareUpdateAndCancel(bool p0);
    void OnReturnDeviceInfo(Dictionary<string, string> p0);
    void OnReturnReadDesfireResult(bool p0);
    void OnReturnNfcDataExchangeResult(string p0);
    void OnReturnReadCardDataResult(bool p0, Dictionary<string, string> p1);
    void OnReturnLegacyModeData(LegacyMode p0, Dictionary<string, object> p1);
    void OnReturnDisplayTextResult(string p0, bool p1);
    void OnRequestTrackData(string p0);
    void OnReturnLcdDisplayModeResult(string p0, string p1);
    void OnReturnKeyValue(string p0, string p1);
    void OnReturnPrintResult(bool p0);
    void OnReturnBarcodeResult(bool p0, string p1);
    void OnReturnTransferResult(bool p0, string p1, string p2);
    void OnReturnExchangeResult(bool p0, string p1);
    void OnReturnUpdateResult(bool p0, string p1);
    void OnReturnSignatureResult(bool p0);
    void OnReturnQueryResult(string p0);
    void OnReturnConnectionInfo(string p0, string p1, string p2);
    void OnReturnStatusText(string p0);
    void OnDeviceReady();
    void OnReturnRecord(string p0, string p1, string p2, string p3);
}

/// <summary>
/// Two overloads of one name, a flag with text or a string dictionary; an implementer must supply
/// both.
/// </summary>
internal interface IDisplayCallback
{
    void NotifyDisplay(bool p0, string p1);
    void NotifyDisplay(Dictionary<string, string> p0);
}

/// <summary>
/// Reached through IDeviceSession.GetState, so a caller gets readiness from a session's state
/// object.
/// </summary>
internal interface IDeviceState
{
    void __na7edc9548a6dbde5fd748359();
    bool IsReady();
    object __n041c8f7adaa288b246985a02();
}

/// <summary>
/// Release takes no arguments and returns nothing, so it gives the caller no report of success or
/// failure.
/// </summary>
internal interface IDeviceCleanup
{
    void Release();
}

/// <summary>
/// GetState is the only member, linking a session to its IDeviceState.
/// </summary>
internal interface IDeviceSession
{
    IDeviceState GetState();
}
