using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// Callback surface for the device. Many overloads share one name and differ only by parameter
/// types, so changing a parameter's type can move a call onto a different overload without any
/// compiler error.
/// </summary>
internal interface IDeviceCallbacks
{
    void __n072478294134d72a52dd3300();
    void __na16a0bec07d9b4dbe3343af5();
    void __n290d747114bbe31c0e820bb7();
    void __n072478294134d72a52dd3300(List<string> p0);
    void __ne69bcf7513af4f3bc6a2b7ec();
    void __n589de5e1fa982ab6bf3e4429();
    void __n4bba0b9ed7b2a5e7e040ebc0();
    void __n579ac27850b3ab37a9aa698d();
    void __na16a0bec07d9b4dbe3343af5(List<string> p0);
    void __n347edbba7b152a0585ee159b();
    void __n489f6ad27867a9a99a470f80();
    void __ncb93de084d4fdafb92b1b198();
    void __n2b6a0dc9e9ebcdfd8c35788f();
    void __nf97f6aa033e06f8afd096779();
    void __n7d4d3453f9da34eac9ca7c26();
    void __n072478294134d72a52dd3300(valsavel_universal.CheckCardMode p0);
    void __n06ba1548c392521a9d991bb2();
    void __n7faae0a59f2449d2cd150f57();
    void __nb4c3aea59c20ee759cf09e93();
    void __nf2b019a56a01ef56c2ddadff();
    void __n2b016977cf878e18cfdb0693();
    void __n072478294134d72a52dd3300(int p0);
    void __n072478294134d72a52dd3300(LevelSource2 p0);
    void __n072478294134d72a52dd3300(FlagSource p0);
    void __n072478294134d72a52dd3300(DisplayMessage p0, string p1);
    void __n1b9910f42709328b816e94c9();
    void __n072478294134d72a52dd3300(Dictionary<string, string> p0);
    void __n072478294134d72a52dd3300(string p0);
    void __n5be1c3208631e199cb722288();
    void __n072478294134d72a52dd3300(sl p0);
    void __n072478294134d72a52dd3300(bool p0);
    void __na16a0bec07d9b4dbe3343af5(bool p0);
    void __n072478294134d72a52dd3300(bool p0, string p1);
    void __na16a0bec07d9b4dbe3343af5(string p0);
    void __n072478294134d72a52dd3300(int p0, bool p1);
    void __n072478294134d72a52dd3300(List<string> p0, bool p1);
    void __nc45f8e038736c6d5252f4a7b();
    void __n3789051b3fe5356e25caf979();
    void __n072478294134d72a52dd3300(AmountInputType p0);
    void __n5e1fb1f5082326ae7121696a();
    void __n290d747114bbe31c0e820bb7(string p0);
    void __n072478294134d72a52dd3300(PrioritySource p0, int p1);
    void __na16a0bec07d9b4dbe3343af5(Dictionary<string, string> p0);
    void __n290d747114bbe31c0e820bb7(bool p0);
    void __n072478294134d72a52dd3300(bool p0, Dictionary<string, string> p1);
    void __ne69bcf7513af4f3bc6a2b7ec(string p0);
    void __ne69bcf7513af4f3bc6a2b7ec(bool p0);
    void __n072478294134d72a52dd3300(ParsedFields p0);
    void __n072478294134d72a52dd3300(List<ParsedFields> p0);
    void __n589de5e1fa982ab6bf3e4429(string p0);
    void __n072478294134d72a52dd3300(ReaderStatusA p0, Dictionary<string, string> p1);
    void __n290d747114bbe31c0e820bb7(Dictionary<string, string> p0);
    void __ne69bcf7513af4f3bc6a2b7ec(Dictionary<string, string> p0);
    void __n589de5e1fa982ab6bf3e4429(bool p0);
    void __n4bba0b9ed7b2a5e7e040ebc0(bool p0);
    void __n4bba0b9ed7b2a5e7e040ebc0(string p0);
    void __na16a0bec07d9b4dbe3343af5(bool p0, string p1);
    void __n290d747114bbe31c0e820bb7(bool p0, string p1);
    void __ne69bcf7513af4f3bc6a2b7ec(bool p0, string p1);
    void __n072478294134d72a52dd3300(string[] p0);
    void __n579ac27850b3ab37a9aa698d(string p0);
    void __n589de5e1fa982ab6bf3e4429(Dictionary<string, string> p0);
    void __na16a0bec07d9b4dbe3343af5(string[] p0);
    void __n579ac27850b3ab37a9aa698d(bool p0);
    void __n347edbba7b152a0585ee159b(bool p0);
    void __na16a0bec07d9b4dbe3343af5(bool p0, Dictionary<string, string> p1);
    void __n290d747114bbe31c0e820bb7(bool p0, Dictionary<string, string> p1);
    /// <summary>
    /// The parameter order matches PowerOnIccRelay's success, ksn, atr, atrLength.
    /// </summary>
    void OnReturnPowerOnIccResult(bool p0, string p1, string p2, int p3);
    void __n489f6ad27867a9a99a470f80(bool p0);
    void __ne69bcf7513af4f3bc6a2b7ec(bool p0, Dictionary<string, string> p1);
    void __n4bba0b9ed7b2a5e7e040ebc0(Dictionary<string, string> p0);
    void __n072478294134d72a52dd3300(ReaderStatusA p0, string p1);
    void __n347edbba7b152a0585ee159b(string p0);
    void __ncb93de084d4fdafb92b1b198(bool p0);
    void __n072478294134d72a52dd3300(qe p0, string p1);
    void __n072478294134d72a52dd3300(ProtocolMode p0, Dictionary<string, string> p1);
    void __n2b6a0dc9e9ebcdfd8c35788f(bool p0);
    void __n589de5e1fa982ab6bf3e4429(bool p0, Dictionary<string, string> p1);
    void __n072478294134d72a52dd3300(az p0);
    void __n072478294134d72a52dd3300(Dictionary<string, object> p0);
    void __n072478294134d72a52dd3300(bool p0, Dictionary<string, object> p1);
    void __n072478294134d72a52dd3300(TlvStatus p0, string p1);
    void __na16a0bec07d9b4dbe3343af5(Dictionary<string, object> p0);
    void __na16a0bec07d9b4dbe3343af5(bool p0, Dictionary<string, object> p1);
    void __n489f6ad27867a9a99a470f80(string p0);
    void __n072478294134d72a52dd3300(ErrorCodeA p0);
    void __n072478294134d72a52dd3300(ErrorCodeA p0, string p1);
    void __nf97f6aa033e06f8afd096779(bool p0);
    void __n072478294134d72a52dd3300(Dictionary<string, TlvStatus> p0);
    void __n072478294134d72a52dd3300(bool p0, Dictionary<string, TlvStatus> p1);
    void __n072478294134d72a52dd3300(TlvStatus p0);
    void __na16a0bec07d9b4dbe3343af5(Dictionary<string, TlvStatus> p0);
    void __na16a0bec07d9b4dbe3343af5(bool p0, Dictionary<string, TlvStatus> p1);
    void __n589de5e1fa982ab6bf3e4429(bool p0, string p1);
    void __n4bba0b9ed7b2a5e7e040ebc0(bool p0, Dictionary<string, string> p1);
    void __n072478294134d72a52dd3300(bool p0, string p1, string p2, int p3, string p4);
    void __n072478294134d72a52dd3300(Dictionary<int, string> p0);
    void __ncb93de084d4fdafb92b1b198(string p0);
    void __n4bba0b9ed7b2a5e7e040ebc0(bool p0, string p1);
    void __n072478294134d72a52dd3300(dx p0);
    /// <summary>
    /// The value is a percentage, and PowerConnectedRelay's controller sends 100 when an update
    /// finishes.
    /// </summary>
    void OnReturnUpdateDisplaySettingsProgress(double p0);
    void __nf89a2695c63c1240778cd5dd();
    void __n65242cc5e706f60d5c4b3f24();
    void __n072478294134d72a52dd3300(PromptKind p0);
    void __na3d31dab276119de8c0fc51b();
    void __n7d4d3453f9da34eac9ca7c26(bool p0);
    void __ne58b0fbe2a41005df01fba50();
    void __n9dae4eb3a346df9dcfcbfaaa();
    void __n072478294134d72a52dd3300(ErrorCode4 p0, string p1);
    void __nedcc517edfd302815f7e6614();
    void __n072478294134d72a52dd3300(LegacyEnvelopeState p0, string p1);
    void __n7ec942943b8f2ca6d999f309();
    void __n78e20e4ea14373d5e27e9a0b();
    void OnPowerConnected(PowerSource p0, BatteryStatus p1);
    void __n072478294134d72a52dd3300(PowerSource p0);
    /// <summary>
    /// The bool and reason match the onDeviceReset calls in ErrorRelay, which always pass false.
    /// </summary>
    void OnDeviceReset(bool p0, DeviceResetReason p1);
    void __na16a0bec07d9b4dbe3343af5(int p0);
    void __n539b18f3fbafb2e7d0f492ed();
    void __nde1185f5a46c04230e78196c();
    void __n579ac27850b3ab37a9aa698d(bool p0, string p1);
    void __n072478294134d72a52dd3300(LevelSource p0, Dictionary<string, object> p1);
    void __n61cf7d6c023c764291e92d0a();
    void __n4fa090fe8cf62ffd49787b18();
    void __n7b52a3b0749d4476f892e86e();
    void __n072478294134d72a52dd3300(OrderSource p0);
    void __n072478294134d72a52dd3300(ModeCode p0);
    void __n072478294134d72a52dd3300(int p0, int p1, string p2);
    void __n2b6a0dc9e9ebcdfd8c35788f(string p0);
    void __n290d747114bbe31c0e820bb7(Dictionary<string, object> p0);
    void __n072478294134d72a52dd3300(DataTag p0, string p1);
    void __n072478294134d72a52dd3300(DataTag p0, gr p1, string p2);
    void __n072478294134d72a52dd3300(DataTag p0, bool p1);
    void __n290d747114bbe31c0e820bb7(int p0);
    void __n06ba1548c392521a9d991bb2(bool p0);
    void __n579ac27850b3ab37a9aa698d(bool p0, Dictionary<string, string> p1);
    void __n347edbba7b152a0585ee159b(bool p0, Dictionary<string, string> p1);
    void __n7faae0a59f2449d2cd150f57(bool p0);
    void __nb4c3aea59c20ee759cf09e93(bool p0);
    void __nf2b019a56a01ef56c2ddadff(bool p0);
    void __n579ac27850b3ab37a9aa698d(Dictionary<string, string> p0);
    void __n2b016977cf878e18cfdb0693(bool p0);
    void __nf97f6aa033e06f8afd096779(string p0);
    void __n489f6ad27867a9a99a470f80(bool p0, Dictionary<string, string> p1);
    void __n072478294134d72a52dd3300(LegacyMode p0, Dictionary<string, object> p1);
    void __n072478294134d72a52dd3300(string p0, bool p1);
    void __n7d4d3453f9da34eac9ca7c26(string p0);
    void __n072478294134d72a52dd3300(string p0, string p1);
    void __na16a0bec07d9b4dbe3343af5(string p0, string p1);
    void __n1b9910f42709328b816e94c9(bool p0);
    void __n347edbba7b152a0585ee159b(bool p0, string p1);
    void __n072478294134d72a52dd3300(bool p0, string p1, string p2);
    void __n489f6ad27867a9a99a470f80(bool p0, string p1);
    void __ncb93de084d4fdafb92b1b198(bool p0, string p1);
    void __n5be1c3208631e199cb722288(bool p0);
    void __n06ba1548c392521a9d991bb2(string p0);
    void __n072478294134d72a52dd3300(string p0, string p1, string p2);
    void __n7faae0a59f2449d2cd150f57(string p0);
    void __n33c3c20029c88439a0142df8();
    void __n072478294134d72a52dd3300(string p0, string p1, string p2, string p3);
}

/// <summary>
/// Two overloads carry either a success flag with a message or a key-value map.
/// </summary>
internal interface IDisplayCallback
{
    void NotifyDisplay(bool p0, string p1);
    void NotifyDisplay(Dictionary<string, string> p0);
}

/// <summary>
/// IsReady is the only member here with a readable name; the others are left unnamed as they stand.
/// </summary>
internal interface IDeviceState
{
    void __na7edc9548a6dbde5fd748359();
    bool IsReady();
    object __n041c8f7adaa288b246985a02();
}

internal interface IDeviceCleanup
{
    void Release();
}

internal interface IDeviceSession
{
    IDeviceState GetState();
}
