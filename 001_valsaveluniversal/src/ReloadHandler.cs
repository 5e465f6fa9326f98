using System.Collections.Generic;
//====================


internal sealed class ReloadHandler : HandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal ReloadHandler(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------


  /// <summary>
  /// Take the inbound TLV list and forward the result.
  /// </summary>
  /// <param name="tlvList">The inbound TLV list.</param>
  /// <param name="fromRawDataOutputReceiver">True if we are parsing response from raw data output
  /// receiver, false otherwise.</param>
  internal void ForwardResult(System.Collections.Generic.List<TlvNode> tlvList,
                bool fromRawDataOutputReceiver)
  {
    // Reads the TLV node under this tag and converts its value with the codec before anything is
    // sent, so a parse failure here throws before the reader is signalled.
    string encryption = HexCodec.EmptyIfNull(TlvReader.FindNodeSorted(tlvList, TagTable.eoy).Value);

    // The reader is signalled even when the result comes from the raw data output receiver; only
    // the forward to the sink below is skipped.
    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784705, PriorityLevels.Normal);

    if (!fromRawDataOutputReceiver)
    {
      resultSink.RaiseStatusText(encryption);
    } //if
  //-----
    return;
  } //ForwardResult
} //ReloadHandler
//===================
