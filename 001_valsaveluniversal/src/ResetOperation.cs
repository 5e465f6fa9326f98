/// <summary>
/// Sends a data-less raw request at normal priority, then raises the result sink's tagged print
/// request unless skipResult is set.
/// </summary>
internal sealed class ResetOperation : HandlerBase
{
  internal ResetOperation(DeviceController controller, TerminalController terminal, DeviceSession session)
    : base(controller, terminal, session)
  {
  }

  internal void ResetAndNotify(bool skipResult)
  {
    statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461787658, PriorityLevels.Normal);
    if (!skipResult)
      resultSink.RaiseRequestPrintTagged();
  }
}
