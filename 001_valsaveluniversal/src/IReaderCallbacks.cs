/*
 * Declares a large reader callback contract made of overloads of OnEvent, OnPrompt, OnResult,
 * OnError, OnMessage, OnDisplay, OnProcess, OnComplete and OnReset, plus lifecycle members such as
 * OnConnect, OnTimeout and OnReady. Many members share a name and differ only in parameter types,
 * so the compiler picks the target from the static types of the arguments. The same call with a
 * differently typed argument therefore reaches a different member. The UiMessage alias brings
 * DisplayMessage in under another name for one overload.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;
using System.Windows;
using emvswipeapi_pcwd;
using UiMessage = DisplayMessage;

#region Delegate Prototypes

/// <summary>
/// Every member is abstract, so an implementing class must supply all of them, even the overloads
/// it ignores.
/// </summary>
internal interface IReaderCallbacks
{
    /// <summary>
    /// Takes the CheckCardMode from emvswipeapi_pcwd, not the Lorbetix.ValsaVel.ClassicDesktop enum
    /// of the same name; both namespaces are imported here, so the qualifier is required.
    /// </summary>
    void OnEvent(emvswipeapi_pcwd.CheckCardMode p0);
    void OnEvent(ReaderState p0, Dictionary<string, string> p1);
    void OnEvent(bool p0);
    void OnEvent(bool p0, Dictionary<string, string> p1);
    void OnEvent(bool p0, string p1, string p2, int p3);
    void OnPrompt(bool p0);
    void OnPrompt(bool p0, Dictionary<string, string> p1);
    void OnEvent(StatusKindB p0, string p1);
    void OnEvent(Dictionary<string, string> p0);
    void OnEvent(ErrorCode2 p0);
    /// <summary>
    /// OnEvent(null) will not compile, because null converts equally to string, string[],
    /// List&lt;string&gt; and each dictionary type, and none of these overloads is more specific;
    /// cast the null to choose one.
    /// </summary>
    void OnEvent(string p0);
    void OnPrompt(string p0);
    void OnResult(string p0);
    /// <summary>
    /// Has the same parameter list as OnEvent(bool, string, string, int), so only the method name
    /// tells them apart.
    /// </summary>
    void OnPrompt(bool p0, string p1, string p2, int p3);
    void OnResult(bool p0);
    void OnEvent(bool p0, string p1, int p2);
    void OnEvent(bool p0, string p1);
    void OnMessage(string p0);
    void OnEvent(Dictionary<int, string> p0);
    void OnPrompt(bool p0, string p1);
    void OnResult(bool p0, string p1);
    void OnPrompt(bool p0, string p1, int p2);
    void OnMessage(bool p0);
    void OnEvent(StatusValueB p0, string p1, int p2);
    void OnPrompt(Dictionary<string, string> p0);
    void OnEvent(TlvParseResult p0);
    void OnEvent(Dictionary<string, TlvParseResult> p0);
    void OnEvent(TlvParseResult p0, string p1);
    void OnEvent(Dictionary<string, object> p0);
    void OnEvent(List<string> p0);
    void OnEvent();
    void OnPrompt();
    void OnResult();
    void OnError(string p0);
    void OnMessage();
    void OnDisplay(string p0);
    void OnError();
    /// <summary>
    /// UiMessage is DisplayMessage, so the first argument's number is its position in that enum;
    /// for example, APPROVED is 2.
    /// </summary>
    void OnEvent(UiMessage p0, string p1);
    void OnDisplay();
    void OnProcess(string p0);
    void OnComplete(string p0);
    void OnProcess();
    void OnResult(Dictionary<string, string> p0);
    void OnComplete();
    void OnReset();
    void OnConnect();
    void OnEvent(List<PromptTextSet> p0);
    void OnEvent(PromptTextSet p0);
    void OnReset(string p0);
    void OnError(bool p0);
    void OnMessage(Dictionary<string, string> p0);
    void OnConnect(string p0);
    void OnEvent(ErrorCode2 p0, Dictionary<string, string> p1);
    void OnMessage(bool p0, string p1);
    void OnEvent(string[] p0);
    void OnPrompt(string[] p0);
    void OnResult(bool p0, Dictionary<string, string> p1);
    void OnEvent(LegacyModeValue p0, Dictionary<string, object> p1);
    void OnDisconnect();
    void OnEvent(EnvelopeState p0, string p1);
    void OnPrompt(Dictionary<string, object> p0);
    void OnPrompt(Dictionary<string, TlvParseResult> p0);
    void OnEvent(LegacyLevel p0, Dictionary<string, object> p1);
    void OnStart();
    void OnIdle();
    void OnTimeout();
    void OnEvent(StatusValue p0);
    void OnDisplay(bool p0);
    void OnEvent(ResponseSet p0, string p1);
    void OnCardDetected();
    void OnSignal();
    /// <summary>
    /// PowerSource, BatteryStatus and DeviceResetReason are qualified so they resolve to the
    /// Lorbetix.ValsaVel.ClassicDesktop enums.
    /// </summary>
    void OnEvent(Lorbetix.ValsaVel.ClassicDesktop.PowerSource p0, Lorbetix.ValsaVel.ClassicDesktop.BatteryStatus p1);
    void OnEvent(Lorbetix.ValsaVel.ClassicDesktop.PowerSource p0);
    void OnEvent(bool p0, Lorbetix.ValsaVel.ClassicDesktop.DeviceResetReason p1);
    /// <summary>
    /// OnEvent(0) binds here, not to OnEvent(TlvParseResult), because the literal 0 also converts
    /// to any enum but the identity conversion to int ranks higher.
    /// </summary>
    void OnEvent(int p0);
    void OnReady();
    void OnInitialized();
    void OnEvent(LegacyPriority p0, int p1);
    void OnProcess(bool p0);
    void OnComplete(bool p0);
    void OnError(bool p0, string p1);
    void OnSelectAccount();
    void OnCancel();
    void OnEvent(OrderValue p0);
    void OnEvent(LevelValue p0);
    void OnEvent(FlagValue p0);
    void OnDisplay(bool p0, string p1);
    void OnEvent(int p0, int p1, string p2);
    void OnResult(Dictionary<string, object> p0);
    void OnProcess(bool p0, string p1);
    void OnEvent(bool p0, string p1, string p2);
    void OnComplete(bool p0, string p1);
    void OnReset(bool p0, string p1);
    void OnReset(bool p0);
}
#endregion
