/*
 * Declares one more listener contract that pairs parameterless forms of OnEvent, OnPrompt,
 * OnStatus, OnMessage, OnError, OnDisplay, OnProcess, OnComplete and OnReset with typed overloads,
 * plus OnConnect and OnDisconnect. Because only parameter types tell same-named members apart, the
 * compiler picks one from the static types of the arguments. An implementer must provide every
 * member.
 */
using System;
using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;
using System.Windows.Threading;

#region Delegate Prototypes

internal interface IWisepadCallbacks
{
    void OnEvent();
    void OnPrompt();
    void OnStatus();
    void OnMessage();
    /// <summary>
    /// Uses wisepad_pcwd_ver1.CheckCardMode; the unqualified name would resolve to the
    /// Lorbetix.ValsaVel.ClassicDesktop enum.
    /// </summary>
    void OnEvent(wisepad_pcwd_ver1.CheckCardMode p0);
    void OnEvent(CallbackKind p0, Dictionary<string, string> p1);
    void OnEvent(bool p0);
    void OnEvent(bool p0, Dictionary<string, string> p1);
    void OnEvent(DisplayRequest p0, string p1);
    void OnEvent(Dictionary<string, string> p0);
    void OnEvent(CardDataType p0, Dictionary<string, string> p1);
    void OnEvent(string p0);
    void OnPrompt(string p0);
    void OnStatus(string p0);
    void OnPrompt(bool p0);
    void OnEvent(ReadResult p0, Dictionary<string, string> p1);
    void OnEvent(AuthResult p0);
    void OnPrompt(Dictionary<string, string> p0);
    void OnEvent(SlotState p0);
    void OnEvent(SlotState p0, string p1);
    void OnStatus(bool p0);
    void OnMessage(bool p0);
    void OnEvent(List<SlotBag> p0);
    void OnEvent(SlotBag p0);
    void OnMessage(string p0);
    void OnError(bool p0);
    void OnStatus(Dictionary<string, string> p0);
    void OnError(string p0);
    void OnEvent(CardReadStatus p0, string p1);
    void OnEvent(bool p0, string p1);
    void OnPrompt(bool p0, string p1);
    void OnPrompt(bool p0, Dictionary<string, string> p1);
    void OnEvent(bool p0, string p1, string p2, int p3);
    void OnDisplay(bool p0);
    /// <summary>
    /// Sits beside OnEvent(bool, Dictionary&lt;string, string&gt;), and a Dictionary&lt;string,
    /// object&gt; argument binds only here, since the two dictionary types do not convert to each
    /// other.
    /// </summary>
    void OnEvent(bool p0, Dictionary<string, object> p1);
    void OnEvent(List<string> p0);
    void OnError();
    void OnEvent(ReaderEvent p0);
    void OnDisplay(string p0);
    void OnDisplay();
    void OnEvent(ConfigItem p0);
    void OnProcess();
    void OnProcess(string p0);
    void OnComplete(string p0);
    void OnComplete();
    void OnReset(string p0);
    void OnReset();
    /// <summary>
    /// Takes an int and then a bool, and no OnEvent(bool, int) exists, so swapping the argument
    /// order matches no member.
    /// </summary>
    void OnEvent(int p0, bool p1);
    void OnConnect();
    void OnEvent(SessionFlag p0);
    void OnEvent(ErrorCode p0, string p1);
    void OnDisconnect();
    void OnEvent(MessageSeverity p0, string p1);
}

#endregion
