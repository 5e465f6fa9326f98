using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using VelleRex;
using Classic = Lorbetix.ValsaVel.ClassicDesktop;

internal sealed class DeviceCommandBridge : IDeviceCallbacks {
    internal DeviceManager Device;
    internal DeviceCommandBridge(DeviceManager device) {
        Log(StringTable3.gfm(461805527));
        this.Device = device;
    }
    private void Log(string message) {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300() {
        Log(StringTable3.gfm(461805562));
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5() {
        Log(StringTable3.gfm(461805324));
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7() {
        Log(StringTable3.gfm(461805355));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(List<String> items) {
        Log(StringTable3.gfm(461805383));
    }
    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec() {
        Log(StringTable3.gfm(461805415));
    }
    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429() {
        Log(StringTable3.gfm(461805439));
    }
    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0() {
        Log(StringTable3.gfm(461805204));
    }
    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d() {
        Log(StringTable3.gfm(461805234));
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(List<String> items) {
        Log(StringTable3.gfm(461805256));
    }
    void IDeviceCallbacks.__n347edbba7b152a0585ee159b() {
        Log(StringTable3.gfm(461805288));
    }
    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80() {
        Log(StringTable3.gfm(461805056));
    }
    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198() {
        Log(StringTable3.gfm(461805085));
    }
    void IDeviceCallbacks.__n2b6a0dc9e9ebcdfd8c35788f() {
        Log(StringTable3.gfm(461805115));
    }
    void IDeviceCallbacks.__nf97f6aa033e06f8afd096779() {
        Log(StringTable3.gfm(461805137));
        this.Device.SendLockCommand();
    }
    void IDeviceCallbacks.__n7d4d3453f9da34eac9ca7c26() {
        Log(StringTable3.gfm(461805162));
        this.Device.SendUnlockCommand();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(valsavel_universal.CheckCardMode mode) {
        Log(StringTable3.gfm(461803904));
        this.Device.StartCheckCardAsync(RecordConverter.ToEmvCheckCardMode(mode));
    }
    void IDeviceCallbacks.__n06ba1548c392521a9d991bb2() {
        Log(StringTable3.gfm(461803935));
    }
    void IDeviceCallbacks.__n7faae0a59f2449d2cd150f57() {
        Log(StringTable3.gfm(461803971));
        this.Device.SendKeyCommand();
    }
    void IDeviceCallbacks.__nb4c3aea59c20ee759cf09e93() {
        Log(StringTable3.gfm(461803999));
        this.Device.SendSelfTestCommand();
    }
    void IDeviceCallbacks.__nf2b019a56a01ef56c2ddadff() {
        Log(StringTable3.gfm(461803779));
        this.Device.SendDisplayCommand();
    }
    void IDeviceCallbacks.__n2b016977cf878e18cfdb0693() {
        Log(StringTable3.gfm(461803804));
        this.Device.SendResetCommand();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(int value) {
        Log(StringTable3.gfm(461803838));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(DisplayMessage message, string text) {
        Log(string.Concat(new object[]
        {
            StringTable3.gfm(461803870),
            message,
            StringTable3.gfm(461819474),
            text
        }));
        this.Device.SendQbTextAsync(RecordConverter.ToUiMessage(message), text);
    }
    void IDeviceCallbacks.__n1b9910f42709328b816e94c9() {
        Log(StringTable3.gfm(461803658));
        this.Device.SendVersionCommand();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<string, string> values) {
        this.Device.SendObjectMapAsyncC(values);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(string text) {
        Log(StringTable3.gfm(461803717) + text);
        this.Device.SendTextAsyncF(text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(sl value) {
        Log(StringTable3.gfm(461803759));
        this.Device.cxm();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(int value, bool flag) {
        Log(StringTable3.gfm(461803525));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(List<string> items, bool flag) {
        Log(StringTable3.gfm(461803552));
        this.Device.SendPxListAsync(items);
    }
    void IDeviceCallbacks.__nc45f8e038736c6d5252f4a7b() {
        Log(StringTable3.gfm(461803589));
        this.Device.SendEmptyCommand();
    }
    void IDeviceCallbacks.__n3789051b3fe5356e25caf979() {
        Log(StringTable3.gfm(461803626));
        this.Device.cxl();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(Classic.AmountInputType inputType) {
        Log(StringTable3.gfm(461804423));
    }
    void IDeviceCallbacks.__n5e1fb1f5082326ae7121696a() {
        Log(StringTable3.gfm(461804450));
        this.Device.SendInfoCommand();
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(string text) {
        Log(StringTable3.gfm(461804476));
        this.Device.SendTextAsyncE(text);
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461804506));
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(bool flag) {
        Log(StringTable3.gfm(461804531));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461804311));
        if (options == null) {
            this.Device.SendFlagIntAsync(flag, string.Empty, 0);
            return;
        }
        string text = TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461824286));
        text = ((text != null) ? text : string.Empty);
        int length = text.Length;
        try {
            length = Convert.ToInt32(TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461824299)));
        } catch (Exception) {
            length = text.Length;
        }
        this.Device.SendFlagIntAsync(flag, text, length);
    }
    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(string text) {
        Log(StringTable3.gfm(461804332));
        this.Device.SendTextAsync(text);
    }
    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(bool flag) {
        Log(StringTable3.gfm(461804362));
        this.Device.SendFlagAsync(flag);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ParsedFields fields) {
        Log(StringTable3.gfm(461801947));
        this.Device.SendPxAsync(RecordConverter.ConvertRecordAToReading(fields));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(List<ParsedFields> fieldsList) {
        Log(StringTable3.gfm(461801968));
        List<PromptTextSet> converted = new List<PromptTextSet>();
        for (int index = 0; index < fieldsList.Count; index++) {
            converted.Add(RecordConverter.ConvertRecordAToReading(fieldsList[index]));
        }
        this.Device.SendPxListAsync(converted);
    }
    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(string text) {
        Log(StringTable3.gfm(461801743));
        this.Device.SendTextAsyncI(text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ReaderStatusA status, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461804396));
        this.Device.SendAsyncWithOptions(RecordConverter.ConvertReaderStatusA(status), options);
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461804172));
        this.Device.SendBeMapAsync(values);
    }
    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(bool flag) {
        Log(StringTable3.gfm(461804230));
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool flag, string text) {
        Log(StringTable3.gfm(461804269));
        this.Device.SendFlagTextAsyncD(flag, text);
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(bool flag, string text) {
        Log(StringTable3.gfm(461804046));
        this.Device.SendFlagTextAsyncB(flag, text);
    }
    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(bool flag, string text) {
        Log(StringTable3.gfm(461804076));
        this.Device.SendFlagTextAsyncC(flag, text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(String[] items) {
        Log(StringTable3.gfm(461804110));
        this.Device.SendStringArrayAsync(items);
    }
    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(string text) {
        Log(StringTable3.gfm(461801801));
        this.Device.SendTextAsyncJ(text);
    }
    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461801831));
        this.Device.SendCheckCardMapAsync(values);
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(String[] items) {
        Log(StringTable3.gfm(461804139));
        this.Device.SendStringArrayAsyncB(items);
    }
    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(bool flag) {
        Log(StringTable3.gfm(461802889));
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802929));
        this.Device.SendFlagAsyncWithOptionsB(flag, options);
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802967));
        this.Device.SendFlagAsyncWithOptions(flag, options);
    }
    void IDeviceCallbacks.OnReturnPowerOnIccResult(bool success, string first, string second, int length) {
        this.Device.SendDetailedAsync(success, first, second, length);
    }
    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(bool flag) {
        this.Device.SendFlagAsyncB(flag);
    }
    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(Dictionary<string, string> values) {
        Log(StringTable3.gfm(461802998));
        this.Device.SendBeMapAsyncB(values);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ReaderStatusA status, string text) {
        Log(StringTable3.gfm(461802762));
    }
    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(string text) {
        Log(StringTable3.gfm(461802798));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(qe value, string text) {
        Log(StringTable3.gfm(461802820));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ProtocolMode mode, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802848));
    }
    void IDeviceCallbacks.__n2b6a0dc9e9ebcdfd8c35788f(bool flag) {
        Log(StringTable3.gfm(461802625));
        this.Device.SendFlagAsyncC(flag);
    }
    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802663));
        try {
            string first = TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461802694));
            int number = Convert.ToInt32(TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461802700)));
            string second = TextAndDictionaryExtensions.GetFormatValue(options, StringTable3.gfm(461802716));
            this.Device.SendDetailedAsyncB(flag, second, first, number);
        } catch (Exception) {
            this.Device.SendDetailedAsyncB(false, string.Empty, string.Empty, 0);
        }
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(az value) {
        Log(StringTable3.gfm(461802730));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(TlvStatus status, string text) {
        Log(StringTable3.gfm(461802500));
        this.Device.SendBeTextAsync(RecordConverter.ToLoaderResult(status), text);
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(Dictionary<string, object> values) {
        Log(StringTable3.gfm(461802500));
        this.Device.SendBeMapAsync(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(string text) {
        Log(StringTable3.gfm(461802546));
        this.Device.SendTextAsyncC(text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ErrorCodeA error) {
        Log(StringTable3.gfm(461802573));
        this.Device.SendEmAsync(RecordConverter.ConvertErrorCodeA(error));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ErrorCodeA error, string text) {
        Log(StringTable3.gfm(461802573));
        this.Device.SendEmTextAsync(RecordConverter.ConvertErrorCodeA(error), text);
    }
    void IDeviceCallbacks.__nf97f6aa033e06f8afd096779(bool flag) {
        Log(StringTable3.gfm(461801770));
        this.Device.SendFlagAsyncD(flag);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(TlvStatus status) {
        Log(StringTable3.gfm(461802611));
        this.Device.SendBeAsync(RecordConverter.ToLoaderResult(status));
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(Dictionary<string, TlvStatus> values) {
        Log(StringTable3.gfm(461803423));
        this.Device.SendBeMapAsync(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<int, string> values) {
        Log(StringTable3.gfm(461803466));
        this.Device.SendBeMapAsync(values);
    }
    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198(string text) {
        Log(StringTable3.gfm(461803509));
        this.Device.SendCommandWithText(text);
    }
    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(bool flag, string text) {
        Log(StringTable3.gfm(461803293));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(dx value) {
        Log(StringTable3.gfm(461803327));
    }
    void IDeviceCallbacks.OnReturnUpdateDisplaySettingsProgress(double progress) {
        Log(StringTable3.gfm(461803349));
    }
    void IDeviceCallbacks.__nf89a2695c63c1240778cd5dd() {
        Log(StringTable3.gfm(461801895));
    }
    void IDeviceCallbacks.__n65242cc5e706f60d5c4b3f24() {
        Log(StringTable3.gfm(461801922));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(PromptKind kind) {
        Log(StringTable3.gfm(461803386));
        this.Device.SendGgAsync(RecordConverter.ConvertStatusFlagB(kind));
    }
    void IDeviceCallbacks.__na3d31dab276119de8c0fc51b() {
        Log(StringTable3.gfm(461803149));
    }
    void IDeviceCallbacks.__n7d4d3453f9da34eac9ca7c26(bool flag) {
        Log(StringTable3.gfm(461803178));
        this.Device.SendFlagAsyncE(flag);
    }
    void IDeviceCallbacks.__ne58b0fbe2a41005df01fba50() {
        Log(StringTable3.gfm(461803197));
    }
    void IDeviceCallbacks.__n9dae4eb3a346df9dcfcbfaaa() {
        Log(StringTable3.gfm(461803221));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ErrorCode4 code, string text) {
        Log(StringTable3.gfm(461803251));
        this.Device.SendGoTextAsync(RecordConverter.ConvertResponseCodeB(code), text);
    }
    void IDeviceCallbacks.__n2b6a0dc9e9ebcdfd8c35788f(string text) {
        Log(StringTable3.gfm(461803011));
        this.Device.SendTextLocal(text);
    }
    void IDeviceCallbacks.__n290d747114bbe31c0e820bb7(Dictionary<string, object> values) {
        Log(StringTable3.gfm(461803011));
        this.Device.SendObjectMapAsyncC(values);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(DataTag tag, string text) {
        Log(StringTable3.gfm(461803027));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(DataTag tag, gr value, string text) {
        Log(StringTable3.gfm(461803050));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(DataTag tag, bool flag) {
        Log(StringTable3.gfm(461803083));
    }
    void IDeviceCallbacks.__n5be1c3208631e199cb722288() {
        Log(StringTable3.gfm(461803108));
    }
    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198(bool flag) {
        Log(StringTable3.gfm(461801856));
    }
    void IDeviceCallbacks.__nedcc517edfd302815f7e6614() {
        Log(StringTable3.gfm(461801584));
        this.Device.SendCardCommand();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(LegacyEnvelopeState state, string text) {
        Log(StringTable3.gfm(461802387));
        this.Device.SendSqTextAsync(RecordConverter.ConvertQiToSq(state), text);
    }
    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461802019));
        this.Device.SendFlagOptionsAsync(flag, options);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(LegacyMode mode, Dictionary<string, object> options) {
        Log(StringTable3.gfm(461802053));
        this.Device.SendGsAsync(RecordConverter.ConvertGnToGs(mode), options);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<string, object> values) {
        Log(StringTable3.gfm(461802089));
        this.Device.SendBeMapAsyncB(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(Dictionary<string, TlvStatus> values) {
        Log(StringTable3.gfm(461800843));
        this.Device.SendBeMapAsyncB(RecordConverter.ConvertLoaderResultDictionary(values));
    }
    void IDeviceCallbacks.__n7ec942943b8f2ca6d999f309() {
        Log(StringTable3.gfm(461800875));
        this.Device.SendPrintCommand();
    }
    void IDeviceCallbacks.__n78e20e4ea14373d5e27e9a0b() {
        Log(StringTable3.gfm(461800895));
        this.Device.SendLedCommand();
    }
    void IDeviceCallbacks.OnPowerConnected(Classic.PowerSource source, Classic.BatteryStatus status) {
        this.Device.SendPowerStatusAsync(source, status);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(Classic.PowerSource source) {
        this.Device.SendPowerSourceAsync(source);
    }
    void IDeviceCallbacks.OnDeviceReset(bool flag, Classic.DeviceResetReason reason) {
        Log(StringTable3.gfm(461800922));
        this.Device.SendResetReasonAsync(flag, reason);
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(int value) {
        this.Device.SendIntAsync(value);
    }
    void IDeviceCallbacks.__n539b18f3fbafb2e7d0f492ed() {
        Log(StringTable3.gfm(461800940));
        this.Device.SendTamperCommand();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(PrioritySource source, int value) {
        Log(StringTable3.gfm(461800712));
        this.Device.SendAlIntAsync(RecordConverter.ConvertGdToAl(source), value);
    }
    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(bool flag) {
        Log(StringTable3.gfm(461800753));
        this.Device.SendFlagAsyncF(flag);
    }
    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(bool flag) {
        Log(StringTable3.gfm(461800803));
        this.Device.SendFlagAsyncG(flag);
    }
    void IDeviceCallbacks.__nde1185f5a46c04230e78196c() {
        Log(StringTable3.gfm(461800689));
        this.Device.SendBeepCommand();
    }
    void IDeviceCallbacks.__n579ac27850b3ab37a9aa698d(bool flag, string text) {
        Log(StringTable3.gfm(461800462));
        this.Device.SendFlagTextAsyncE(flag, text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(LevelSource source, Dictionary<string, object> options) {
        Log(StringTable3.gfm(461800493));
        this.Device.SendOdMapAsync(RecordConverter.ConvertQqToOd(source), options);
    }
    void IDeviceCallbacks.__n61cf7d6c023c764291e92d0a() {
        Log(StringTable3.gfm(461800523));
        this.Device.SendRemoveCommand();
    }
    void IDeviceCallbacks.__n4fa090fe8cf62ffd49787b18() {
        this.Device.SendEjectCommand();
    }
    void IDeviceCallbacks.__n7b52a3b0749d4476f892e86e() {
        this.Device.SendResumeCommand();
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(OrderSource source) {
        this.Device.SendGkAsync(RecordConverter.ConvertRyToGk(source));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(LevelSource2 source) {
        this.Device.SendWdAsync(RecordConverter.ConvertFnToWd(source));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(FlagSource source) {
        this.Device.SendArAsync(RecordConverter.ConvertPgToAr(source));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool flag) {
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(bool flag) {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool flag, string text) {
        this.Device.SendFlagTextAsyncF(flag, text);
    }
    void IDeviceCallbacks.__n589de5e1fa982ab6bf3e4429(bool flag, string text) {
    }
    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(bool flag, Dictionary<string, string> options) {
        Log(StringTable3.gfm(461771426));
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool flag, string first, string second, int length, string third) {
        Log(StringTable3.gfm(461771466));
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(string text) {
    }
    void IDeviceCallbacks.__ne69bcf7513af4f3bc6a2b7ec(Dictionary<string, string> values) {
    }
    void IDeviceCallbacks.__n4bba0b9ed7b2a5e7e040ebc0(string text) {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(ModeCode mode) {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(int first, int second, string text) {
        this.Device.SendIntIntTextAsync(first, second, text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(string text, bool flag) {
    }
    void IDeviceCallbacks.__n7d4d3453f9da34eac9ca7c26(string text) {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(string first, string second) {
    }
    void IDeviceCallbacks.__na16a0bec07d9b4dbe3343af5(string first, string second) {
    }
    void IDeviceCallbacks.__n1b9910f42709328b816e94c9(bool flag) {
    }
    void IDeviceCallbacks.__n347edbba7b152a0585ee159b(bool flag, string text) {
        this.Device.SendFlagTextAsyncG(flag, text);
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(bool flag, string first, string second) {
        this.Device.SendFlagTwoTextAsync(flag, first, second);
    }
    void IDeviceCallbacks.__n489f6ad27867a9a99a470f80(bool flag, string text) {
        this.Device.SendFlagTextAsyncH(flag, text);
    }
    void IDeviceCallbacks.__ncb93de084d4fdafb92b1b198(bool flag, string text) {
        this.Device.SendFlagTextAsyncI(flag, text);
    }
    void IDeviceCallbacks.__n5be1c3208631e199cb722288(bool flag) {
        this.Device.SendFlagAsyncH(flag);
    }
    void IDeviceCallbacks.__n06ba1548c392521a9d991bb2(string text) {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(string first, string second, string third) {
    }
    void IDeviceCallbacks.__n7faae0a59f2449d2cd150f57(string text) {
    }
    void IDeviceCallbacks.__n33c3c20029c88439a0142df8() {
    }
    void IDeviceCallbacks.__n072478294134d72a52dd3300(string first, string second, string third, string fourth) {
    }
}

internal sealed class StatusRequestCommand : RequestHandlerBase {
    internal StatusRequestCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }
    
    internal void RequestStatusPacket() {
        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }
            if (!State.IsReadyForCommand()) {
                return;
            }
            string packet = string.Empty;
            string payload = StringTable3.gfm(461825765);
            packet = packet + TagTable.edu + HexCodec.hyr(payload.Length / 2) + payload;
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786541, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.hyf(packet));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}

internal sealed class HexFlagCommand : HandlerBase {
    internal HexFlagCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }
    
    internal void ApplyHexFlag(List<TlvNode> nodes, bool flag) {
        string value = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        try {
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
            resultSink.RaiseContactlessCancelled(result);
        } catch (Exception) {
            resultSink.RaiseError(ErrorCode4.eyt, string.Empty);
        }
    }
}

internal sealed class NullCommand {

    public NullCommand() {
    }
}

internal sealed class HexFlagErrorCommand : HandlerBase {
    internal HexFlagErrorCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session) {
    }
    
    internal void ApplyHexFlagWithError(List<TlvNode> nodes, bool flag) {
        string value = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
        string error = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
        if (error != null) {
            resultSink.RaiseError(ErrorCode4.eys, HexCodec.hyh(error));
            return;
        }
        if (value != null) {
            try {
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

internal static class CryptoHelper {
    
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
    
    internal static string BuildDefaultKeyText(string seed) {
        return HexCodec.brm(BuildDefaultKey(HexCodec.hyf(seed)));
    }
    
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
    
    internal static string EncryptTextPair(string data, string key) {
        return HexCodec.brm(PadAndEncrypt(HexCodec.hyf(data), HexCodec.hyf(key)));
    }
    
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
    
    public static string EncryptHexText(string data, string key) {
        byte[] dataBytes = HexToBytes(data);
        byte[] keyBytes = HexToBytes(key);
        return BitConverter.ToString(EncryptBlock(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
    }
    
    public static byte[] EncryptBlock(byte[] data, byte[] key) {
        byte[] result;
        TripleDesCrypto2.TripleDesEncrypt(data, key, out result);
        return result;
    }
    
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
        TripleDES tripleDes = new TripleDESCryptoServiceProvider();
        tripleDes.IV = new byte[8];
        tripleDes.Padding = PaddingMode.None;
        tripleDes.Mode = CipherMode.CBC;
        tripleDes.Key = ExpandKey(key);
        return tripleDes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
    }
    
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
    
    public static string DecryptDesText(string data, string key) {
        byte[] dataBytes = HexToBytes(data);
        byte[] keyBytes = HexToBytes(key);
        return BitConverter.ToString(DecryptDesBytes(dataBytes, keyBytes)).Replace(StringTable3.gfm(461799908), string.Empty);
    }
    
    private static byte[] HexToBytes(string hex) {
        return HexCodec.hyf(hex);
    }
}
