using System.Collections.Generic;
using LegacyEmvOption = StartMode;
using LegacyTransactionType = TransactionType;

/// <summary>
/// The legacy reader driver that DeviceManager routes requests to while the newer controller is
/// inactive; it reports to an ITerminalCallbacks (CallbackAdapter). Its own device command set is
/// not part of this source, so it holds no device session: every request but stop audio is
/// answered with ErrorCode3.SessionNotInitialized, which CallbackAdapter turns into
/// DeviceManager.OpenSession, handing the connection to the newer controller.
/// </summary>
internal sealed class IDataListener
{
    private ITerminalCallbacks callbacks;

    /// <summary>
    /// The connection mode last reported by a transport; DeviceManager.GetState reads it through
    /// ieg while the newer controller is inactive.
    /// </summary>
    private LegacySwipeMode mode;

    internal static IDataListener fvv(TransactionContext context)
    {
        return new IDataListener();
    }

    /// <summary>
    /// Tag-to-value map of a hex TLV string, the same map DeviceController.ParseQueryString gives.
    /// </summary>
    internal static Dictionary<string, string> ParseTags(string tlv)
    {
        return TlvReader.ParseTagMap(tlv);
    }

    /// <summary>
    /// Its one caller (DeviceManager.ProcessString) shows a string in and a string out, nothing of a
    /// conversion, so the text is returned as given.
    /// </summary>
    internal static string iej(string text)
    {
        return text;
    }

    internal void fvv(ITerminalCallbacks callbacks)
    {
        this.callbacks = callbacks;
    }

    internal LegacySwipeMode ieg()
    {
        return mode;
    }

    internal void Notify(LegacySwipeMode mode)
    {
        this.mode = mode;
    }

    internal void Notify(ErrorCode3 error, string text)
    {
        callbacks.OnEvent(error, text);
    }

    private void ReportNoSession()
    {
        Notify(ErrorCode3.SessionNotInitialized, string.Empty);
    }

    internal bool fvv(string first, string second, string third, LegacyTransactionType type)
    {
        ReportNoSession();
        return false;
    }

    internal void fvv(LegacyEmvOption option) { ReportNoSession(); }
    internal void fvv(FlagStatus status) { ReportNoSession(); }
    internal void fvv(Dictionary<int, string[]> data) { ReportNoSession(); }
    internal void fvv(string first, string second) { ReportNoSession(); }
    internal void fvv(int number) { ReportNoSession(); }
    internal void fvv(string text, int number) { ReportNoSession(); }
    internal void fvw(ReceiptFields record) { ReportNoSession(); }
    internal void fvz(Dictionary<string, string> data) { ReportNoSession(); }
    internal void fwa(bool flag) { ReportNoSession(); }
    internal void fwa(Dictionary<string, string> data) { ReportNoSession(); }
    internal void fwb(bool flag) { ReportNoSession(); }
    internal void fwb(Dictionary<string, string> data) { ReportNoSession(); }
    internal void fwc(bool flag) { ReportNoSession(); }
    internal void fwg() { ReportNoSession(); }
    internal void fwh() { ReportNoSession(); }
    internal void fwh(string text) { ReportNoSession(); }
    internal void fwi() { ReportNoSession(); }
    internal void fwi(string text) { ReportNoSession(); }
    internal void fwj() { ReportNoSession(); }
    internal void fwj(string text) { ReportNoSession(); }
    internal void fwk(string text) { ReportNoSession(); }
    internal void fwl() { ReportNoSession(); }
    internal void fwl(string text) { ReportNoSession(); }
    internal void fwm() { ReportNoSession(); }
    internal void fwm(string text) { ReportNoSession(); }
    internal void fwn() { ReportNoSession(); }
    internal void fwn(string text) { ReportNoSession(); }
    internal void fwo() { ReportNoSession(); }
    internal void fwo(string text) { ReportNoSession(); }
    internal void fwq() { ReportNoSession(); }
    internal void fwr() { ReportNoSession(); }
    internal void fwr(string text) { ReportNoSession(); }
    internal void fws() { ReportNoSession(); }
    internal void fws(string text) { ReportNoSession(); }
    internal void fwt() { ReportNoSession(); }
    internal void fwv() { ReportNoSession(); }
    internal void fww() { ReportNoSession(); }

    /// <summary>
    /// Start audio (DeviceManager calls it only in the NONE state): the mode becomes the audio one,
    /// SWIPE, which GetState reads as AUDIO, so the handover in OpenSession starts audio on the
    /// newer controller.
    /// </summary>
    internal void fwx()
    {
        mode = LegacySwipeMode.SWIPE;
        ReportNoSession();
    }

    /// <summary>
    /// Stop audio (called only in the AUDIO state): the mode goes back to Disabled, read as NONE.
    /// </summary>
    internal void fwy()
    {
        mode = LegacySwipeMode.Disabled;
    }
}
