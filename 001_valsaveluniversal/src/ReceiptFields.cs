/// <summary>
/// Mutable set of receipt text fields, each starting as an empty string rather than null; the class
/// has no behavior of its own.
/// </summary>
internal sealed class ReceiptFields {
    internal string MerchantName = string.Empty;
    internal string MerchantId = string.Empty;
    internal string TerminalId = string.Empty;
    internal string ReceiptHeader = string.Empty;
    internal string ReceiptFooter = string.Empty;
    internal string AuthCode = string.Empty;
    internal string ResponseText = string.Empty;

    public ReceiptFields() {

    }

}
