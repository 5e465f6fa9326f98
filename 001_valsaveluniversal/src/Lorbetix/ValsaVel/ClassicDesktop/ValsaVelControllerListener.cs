namespace Lorbetix.ValsaVel.ClassicDesktop
{
    using System.Collections.Generic;

    /// <summary>
    /// The application's side of ValsaVelController: every event of the reader arrives through one
    /// of these methods, on a worker thread. The controller keeps the listener given to
    /// getInstance in its listener field and the relays call it without a null check.
    /// </summary>
    public interface ValsaVelControllerListener
    {
        void onRequestPinEntry(PinEntrySource pinEntrySource);
        void onRequestFinalConfirm();
        void onUsbConnected();
        void onRequestDisplayText(DisplayText displayText, string displayTextLanguage);
        void onRequestOnlineProcess(string tlv);
        void onUsbDisconnected();
        void onWaitingForCard(CheckCardMode checkCardMode);
        void onReturnCheckCardResult(CheckCardResult checkCardResult, Dictionary<string, string> decodeData);
        void onReturnCancelCheckCardResult(bool isSuccess);
        void onReturnDeviceInfo(Dictionary<string, string> deviceInfoData);
        void onRequestSetAmount();
        void onReturnTransactionResult(TransactionResult transResult);
        void onReturnBatchData(string tlv);
        void onBTDisconnected();
        void onReturnEncryptPinResult(bool isSuccess, Dictionary<string, string> data);
        void onReturnEncryptDataResult(bool isSuccess, Dictionary<string, string> data);
        void onReturnInjectSessionKeyResult(bool isSuccess, Dictionary<string, string> data);
        void onReturnCAPKList(List<CAPK> capkList);
        void onReturnCAPKDetail(CAPK capk);
        void onReturnCAPKLocation(string location);
        void onReturnUpdateCAPKResult(bool isSuccess);
        void onReturnRemoveCAPKResult(bool isSuccess);
        void onReturnEmvReportList(Dictionary<string, string> data);
        void onReturnEmvReport(string tlv);
        void onReturnReversalData(string tlv);
        void onReturnAmountConfirmResult(bool isConfirmed);
        void onReturnPinEntryResult(PinEntryResult pinEntryResult, Dictionary<string, string> data);
        void onReturnPrintResult(PrintResult printerResult);
        void onReturnAmount(Dictionary<string, string> data);
        void onReturnUpdateTerminalSettingResult(TerminalSettingStatus terminalSettingStatus);
        void onReturnUpdateTerminalSettingsResult(Dictionary<string, TerminalSettingStatus> data);
        void onReturnReadTerminalSettingResult(Dictionary<string, object> data);
        void onReturnEnableInputAmountResult(bool isSuccess);
        void onReturnDisableInputAmountResult(bool isSuccess);
        void onReturnPhoneNumber(PhoneEntryResult phoneEntryResult, string phoneNumber);
        void onReturnEmvCardDataResult(bool isSuccess, string tlv);
        void onReturnEmvCardNumber(bool isSuccess, string cardNumber);
        void onReturnPowerOnIccResult(bool isSuccess, string ksn, string atr, int atrLength);
        void onReturnPowerOffIccResult(bool isSuccess);
        void onReturnApduResult(bool isSuccess, Dictionary<string, object> data);
        void onRequestSelectApplication(List<string> appList);
        void onRequestSelectAccountType();
        void onRequestTerminalTime();
        void onRequestClearDisplay();
        void onWaitingReprintOrPrintNext();
        void onRequestPrintData(int index, bool isReprint);
        void onPrintDataCancelled();
        void onPrintDataEnd();
        void onBatteryLow(BatteryStatus batteryStatus);
        void onError(Error error, string errorMessage);
        void onSessionInitialized();
        void onSessionError(SessionError sessionError, string errorMessage);
        void onReturnReadGprsSettingsResult(bool isSuccess, Dictionary<string, object> data);
        void onReturnReadWiFiSettingsResult(bool isSuccess, Dictionary<string, object> data);
        void onReturnUpdateGprsSettingsResult(bool isSuccess, Dictionary<string, TerminalSettingStatus> data);
        void onReturnUpdateWiFiSettingsResult(bool isSuccess, Dictionary<string, TerminalSettingStatus> data);
        void onReturnUpdateDisplayStringResult(bool isSuccess, string errorMessage);
        void onDeviceHere(bool isHere);
        void onReturnNfcDataExchangeResult(bool isSuccess, Dictionary<string, string> data);
        void onReturnNfcDetectCardResult(NfcDetectCardResult nfcDetectCardResult, Dictionary<string, object> data);
        void onReturnUpdateAIDResult(Dictionary<string, TerminalSettingStatus> data);
        void onReturnReadAIDResult(Dictionary<string, object> data);
        void onPowerDown();
        void onPowerButtonPressed();
        void onDeviceReset(bool isSuccess, DeviceResetReason reason);
        void onReturnAccountSelectionResult(AccountSelectionResult accountSelectionResult, int selectedAccountType);
        void onReturnEnableAccountSelectionResult(bool isSuccess);
        void onReturnDisableAccountSelectionResult(bool isSuccess);
        void onReturnControlLEDResult(bool isSuccess, string errorMessage);
        void onReturnVasResult(VASResult result, Dictionary<string, object> data);
        void onRequestStartEmv();
        void onDeviceDisplayingPrompt();
        void onRequestKeypadResponse();
        void onReturnDisplayPromptResult(DisplayPromptResult result);
        void onEnterStandbyMode();
        void onReturnUpdateDisplaySettingsProgress(double percentage);
        void onReturnUpdateDisplaySettingsResult(bool isSuccess, string message);
        void onRequestDisplayLEDIndicator(ContactlessStatus status);
        void onRequestProduceAudioTone(ContactlessStatusTone tone);
        void onBTConnected();
        void onReturnFunctionKey(FunctionKey functionKey);
        void onReturnReadDisplayStringResult(bool isSuccess, Dictionary<string, string> data);
        void onReturnReadDisplaySettingsResult(bool isSuccess, Dictionary<string, object> data);
        void onPowerConnected(PowerSource powerSource, BatteryStatus batteryStatus);
    }
}
