/*
 * Declares another overloaded callback contract whose members differ only by parameter types, so
 * the static type of each argument decides which member is called. Three aliases rename shared
 * types: ItemRecord is TlvStatus, LegacyDisplayMessage is DisplayMessage, and LegacyEmvCheckMode
 * is the wisepad_pcwd_ver1 CheckCardMode. That last alias keeps it apart from the CheckCardMode
 * enums of the namespaces imported here.
 */
using Lorbetix.ValsaVel.ClassicDesktop;
using emvswipeapi_pcwd;
using System.Collections.Generic;
using ItemRecord = TlvStatus;
using LegacyDisplayMessage = DisplayMessage;
using LegacyEmvCheckMode = wisepad_pcwd_ver1.CheckCardMode;

internal interface ITerminalCallbacks
{
    void OnEvent(LegacyEmvCheckMode p0);
    void OnEvent(ReaderStatusB p0, Dictionary<string, string> p1);
    void OnEvent(bool p0);
    void OnEvent(bool p0, Dictionary<string, string> p1);
    void OnPrompt(bool p0, Dictionary<string, string> p1);
    void OnEvent(RecordC p0, string p1);
    void OnEvent(Dictionary<string, string> p0);
    void OnEvent(List<ReceiptFields> p0);
    void OnEvent(ReceiptFields p0);
    void OnEvent(string p0);
    void OnPrompt(bool p0);
    void OnPrompt(Dictionary<string, string> p0);
    void OnPrompt(string p0);
    void OnEvent(ErrorCodeB p0);
    void OnResult(string p0);
    void OnMessage(string p0);
    void OnError(string p0);
    void OnEvent(bool p0, string p1, string p2, int p3);
    void OnResult(bool p0);
    void OnEvent(bool p0, string p1, int p2);
    void OnEvent(bool p0, string p1);
    void OnDisplay(string p0);
    void OnEvent(Dictionary<int, string> p0);
    void OnPrompt(bool p0, string p1);
    void OnResult(bool p0, string p1);
    void OnPrompt(bool p0, string p1, int p2);
    void OnMessage(bool p0);
    void OnEvent(RecordWithCount p0, string p1, int p2);
    void OnEvent(RecordWithCount p0, string p1);
    void OnResult(Dictionary<string, string> p0);
    void OnEvent(ItemRecord p0);
    void OnEvent(ItemRecord p0, string p1);
    void OnEvent(List<string> p0);
    void OnEvent();
    void OnPrompt();
    void OnProcess(string p0);
    void OnResult();
    void OnComplete(string p0);
    void OnMessage();
    void OnEvent(LegacyDisplayMessage p0);
    void OnError();
    void OnReset(string p0);
    void OnNotice(string p0);
    void OnDisplay();
    void OnEvent(RecordE p0);
    void OnError(bool p0);
    void OnEvent(ErrorCode3 p0, string p1);
    void OnProcess();
    /// <summary>
    /// ItemRecord is TlvStatus, so each dictionary value is a status number such as SUCCESS at 0 or
    /// TAG_NOT_FOUND at 1.
    /// </summary>
    void OnEvent(Dictionary<string, ItemRecord> p0);
    void OnEvent(Dictionary<string, object> p0);
}
